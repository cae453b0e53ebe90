using System;
using UnityEngine.SceneManagement;

/// <summary>
/// The one way the game leaves a scene. Listeners of DoBeforeGoToNextSceneEvent belong to the scene
/// being left (they unhook input handlers, stop animators, switch the strategy to dummy), so they
/// are called once, just before the load, and then dropped.
/// A plain object, not a component, so it lives across scene loads.
/// </summary>
public class LoadSceneManager
{
    public static event Action DoBeforeGoToNextSceneEvent;

    private static LoadSceneManager ms_Instance;

    public static LoadSceneManager Instance
    {
        get
        {
            if (ms_Instance == null)
            {
                ms_Instance = new LoadSceneManager();
            }
            return ms_Instance;
        }
    }

    private LoadSceneManager()
    {
    }

    public void LoadScene(string sceneName)
    {
        Action beforeLoad = DoBeforeGoToNextSceneEvent;
        DoBeforeGoToNextSceneEvent = null;
        if (beforeLoad != null)
        {
            beforeLoad();
        }

        SceneManager.LoadScene(sceneName);
    }
}
