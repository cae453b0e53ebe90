/*
 * Calls MotionController.Get() on Awake, then asynchronously loads the SplashScreen scene 2.2
 * seconds after Start.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using Ellerel;

public class SystemFirstInitials : MonoBehaviour 
{
	
	void Awake() 
	{
		MotionController.Get();
	}
	
	void Start () 
	{
		// Invoke finds the method by its name string, so renaming LoadSplashScreen silently stops
		// the load.
		Invoke("LoadSplashScreen", 2.2f);
	}

	void LoadSplashScreen()
	{
		SceneManager.LoadSceneAsync("SplashScreen");
	}

}
