using CinemaDirector;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Make the cutscene 
/// - Skippable when tap screen.
/// - Change scene when fnished playing cutscene.
///
/// This class has one static member.
/// Please set the static string before adding to the scene
/// to let the cutscene change to different scene.
/// </summary>
public class CinemaDirectorObject : MonoBehaviour
{
	/// <summary>
	/// Used only when _loadScene is empty; being static, it stays set across instances and scene
	/// loads.
	/// </summary>
	public static string LoadSceneOnComplete = "MenuScene";


	[SerializeField]
	private Cutscene	_cutScene;
	[Header("Ignore cutscenes methods")]
	[SerializeField]
	private bool		_screenTapped = true;
	[SerializeField]
	private bool		_pressAttackButton = true;
	[Header("Cutscene complete methods, empty will judged by settings")]
	[SerializeField]
	private string		_loadScene = string.Empty;
	[SerializeField]
	private bool		_showLoadScreen = true;
	private bool		_hasComplete;

	private CutsceneHandler _cutsceneFinishedHandler;


	private void Awake()
	{
		FMODAudioManager.Get().PlayLoopSound(FMODAudioManager.GetDefaultDesc().GenericUserInterfaceFMODParams.StoryboardMusic);
		this._cutsceneFinishedHandler = 
				(cutscene, e) => { this.CutsceneFinishedHandler(); };
		// The lambda is kept in a field so OnDestroy can remove the same delegate.
		this._cutScene.CutsceneFinished += this._cutsceneFinishedHandler;
		// Subscribed only when the flag is set, while OnDestroy always unsubscribes, which is
		// harmless if the handler was never added.
		if (this._pressAttackButton)
			GamepadController.OnAttack += this.SkipCutscene;
	}
	private void Update()
	{
		if(this._hasComplete)
		{ return; }

		// A tap is only honoured while the cutscene says it may be skipped; the gamepad path does
		// not check this.
		if(this._cutScene.IsSkippable == false)
		{ return; }

		if(Input.GetMouseButtonDown(0) && this._screenTapped)
		{ this.SkipCutscene(); }
	}


	private void OnDestroy()
	{
		GamepadController.OnAttack -= this.SkipCutscene;
		this._cutScene.CutsceneFinished -= this._cutsceneFinishedHandler;
	}


	private void SkipCutscene()
	{
		if(this._hasComplete)
		{
			return;
		}

		this._cutScene.Skip();
		// The flag is set after Skip, so a finish event raised during Skip still runs the scene
		// load, and later taps are ignored.
		this._hasComplete = true;
	}


	private void CutsceneFinishedHandler()
	{
		this._hasComplete = true;
		FMODAudioManager.Get().StopLoopSound(FMODAudioManager.GetDefaultDesc().GenericUserInterfaceFMODParams.StoryboardMusic);
		if(this._showLoadScreen)
		{
			UILoadingScreen	loadScreen = UILoadingScreen.Get();
			
			loadScreen.Show();
		}
		// A scene set on this object wins over the static default.
		if(this._loadScene != string.Empty)
		{
			SceneManager.LoadSceneAsync(this._loadScene);
		}
		else
		{
			SceneManager.LoadSceneAsync(CinemaDirectorObject.LoadSceneOnComplete);
		}
	}
}
