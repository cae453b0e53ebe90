using UnityEngine;

/// <summary>
/// This is a global description.
/// Store the path of the cutscenes.
/// </summary>
public class CutsceneDescription : ScriptableObject 
{	
	[SerializeField]
	private CutscenePreset	_testSplashScreenCutScene;
	[SerializeField]
	private CutscenePreset	_testSplashScreenCutScene2;
	[SerializeField]
	private CutscenePreset	_testSplashScreenCutScene3;
	[SerializeField]
	private CutscenePreset[]	_presets;
}
