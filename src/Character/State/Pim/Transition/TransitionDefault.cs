namespace Character.State.Pim.Transition
{
	/// <summary>
	/// Transition state with no behaviour of its own beyond the base class.
	/// </summary>
	public class TransitionDefault : BaseStateOfPim
	{
		public TransitionDefault()
		{

		}

		
		internal override void OnEnter (BaseStateMachine sm)
		{
			base.OnEnter (sm);

			// Nothing to do.
		}

		
		internal override void OnExit ()
		{
			base.OnExit ();

			// Nothing to do.
		}
	}
}
