namespace Ellerel.Manager
{
	/// <summary>
	/// Game-wide events that equipment items listen to. The fight code raises a Begin event when a
	/// phase starts (an execution, a TIA pattern, ...) and the matching End event when it ends; an
	/// equipped item subscribes while it is worn.
	/// </summary>
	public class GenericEventManager
	{
		private static GenericEventManager ms_Instance;

		public static GenericEventManager Get()
		{
			if (ms_Instance == null)
			{
				ms_Instance = new GenericEventManager();
			}
			return ms_Instance;
		}

		public System.Action BeginTIAEvents;
		public System.Action EndTIAEvents;

		public System.Action BeginLessHitsEexecutionEvents;
		public System.Action EndLessHitsEexecutionEvents;

		public System.Action BeginMoreHitMorePowerEexecutionEvents;
		public System.Action EndMoreHitMorePowerEexecutionEvents;

		public System.Action BeginLessHitButWeakExecutionEvents;
		public System.Action EndLessHitButWeakExecutionEvents;

		public System.Action BeginWeakExecution2EnemiesEvents;
		public System.Action EndWeakExecution2EnemiesEvents;

		public System.Action BeginGiveSeedsEvents;
		public System.Action EndGiveSeedsEvents;

		public System.Action BeginRegenHPOverTimeEvents;
		public System.Action EndRegenHPOverTimeEvents;

		public System.Action BeginKOsCostMoreEvent;
		public System.Action EndKOsCostMoreEvent;

		public System.Action BeginWeakKOEvents;
		public System.Action EndWeakKOEvents;
	}
}
