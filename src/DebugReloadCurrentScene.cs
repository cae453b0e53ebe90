/*
 * Reloads the current scene from a button or, when SceneMenuMgr.ENABLE_KEYBOARD_TEST_FUNCTION is
 * true, from the R key. The object is visible only with the debug panel. Unity calls Update only
 * on active objects, so the R key works only while the panel shows.
 */
using UnityEngine;
using UnityEngine.UI;

public class DebugReloadCurrentScene : MonoBehaviour
{
    [SerializeField]
    private Button _button;
    
	// Use this for initialization
	void Awake () 
    {
        ToggleDebugPanelButton.DebugPanelActivatedEvent += this.Activate;
        ToggleDebugPanelButton.DebugPanelDeactivatedEvent += this.Deactivate;
	    this.Deactivate();
    }

    void OnDestroy()
    {
        ToggleDebugPanelButton.DebugPanelActivatedEvent -= this.Activate;
        ToggleDebugPanelButton.DebugPanelDeactivatedEvent -= this.Deactivate;
    }


    void Update()
    {
        if (SceneMenuMgr.ENABLE_KEYBOARD_TEST_FUNCTION == false)
        {
            return;
        }

        if (Input.GetKeyDown(KeyCode.R))
        {
            this.ClickHandler();
        }
    }

    void Activate()
    {
        this.gameObject.SetActive(true);
    }

    void Deactivate()
    {
        this.gameObject.SetActive(false);
    }



    /// <summary>
    /// The R key path also runs here and disables the button.
    /// </summary>
    public void ClickHandler()
    {
        GlobalManager.Instance.DoingFighterCountDown = true;
        // Blocks further clicks while the load runs.
        this._button.interactable = false;
        UILoadingPage.Instance.ActiveWithoutFadeIn();
        UILoadingPage.Instance.PlayYellowLoadingBGM();
        // Adds SwitchToDummy to the event raised before the next scene, then reloads the scene
        // named by Application.loadedLevelName.
        LoadSceneManager.DoBeforeGoToNextSceneEvent += GameplayStrategy.Get ().SwitchToDummy;
        LoadSceneManager.Instance.LoadScene(Application.loadedLevelName);
    }
}
