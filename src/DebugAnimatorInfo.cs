using UnityEngine;

/// <summary>
/// Lazy singleton that loads the four animator state descriptions from Resources on first Get.
/// </summary>
public class DebugAnimatorInfo 
{
	private static readonly string		PIMM_DESC = "Descriptions/PimmAnimatorStateDescription";
	private static readonly string		ENEMY_DESC = "Descriptions/EnemyAnimatorStateDescription";
	private static readonly string		CAMERA_DESC = "Descriptions/CameraAnimatorStateDescription";
	private static readonly string		PIMM_RUNNER_DESC = "Descriptions/PimmRunnerAnimatorStateDescription";

	private static DebugAnimatorInfo	ms_Instance;

	private AnimatorStateDescription	_pimmAnimatorStateDesc;
	private AnimatorStateDescription	_enemyAnimatorStateDesc;
	private AnimatorStateDescription	_cameraAnimatorStateDesc;
	private AnimatorStateDescription	_pimmRunnerAnimatorStateDesc;


	private void Initial()
	{
		// A missing asset at one of these paths leaves that property null; there is no check for
		// it.
		this._pimmAnimatorStateDesc = Resources.Load<AnimatorStateDescription>(PIMM_DESC);
		this._enemyAnimatorStateDesc = Resources.Load<AnimatorStateDescription>(ENEMY_DESC);
		this._cameraAnimatorStateDesc = Resources.Load<AnimatorStateDescription>(CAMERA_DESC);
		this._pimmRunnerAnimatorStateDesc = Resources.Load<AnimatorStateDescription>(PIMM_RUNNER_DESC);
	}

	
	public AnimatorStateDescription PimmAnimatorStateDesc { get { return this._pimmAnimatorStateDesc; } }


	public AnimatorStateDescription EnemyAnimatorStateDesc { get { return this._enemyAnimatorStateDesc; } }


	public AnimatorStateDescription CameraAnimatorStateDesc { get { return this._cameraAnimatorStateDesc; } }


	public AnimatorStateDescription PimmRunnerAnimatorStateDesc { get { return this._pimmRunnerAnimatorStateDesc; } }


	public static DebugAnimatorInfo Get()
	{
		// Initial runs only once, so assets added to Resources after the first Get are not picked
		// up.
		if(ms_Instance == null)
		{
			ms_Instance = new DebugAnimatorInfo();
			ms_Instance.Initial();
		}
		return ms_Instance;
	}
}
