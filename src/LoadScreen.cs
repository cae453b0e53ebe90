/*
 * Loads a level through an intermediate scene. LoadLevel stores the target in a static field and
 * opens LoadScreen, whose Start begins an asynchronous load of that target, or of startMenuName
 * when none was set.
 */
using UnityEngine;

/// <summary>
/// LoadScreen class.
/// </summary>
public class LoadScreen : MonoBehaviour
{
    [SerializeField]
    private string startMenuName = "StartMenu";
    private const string LoadScreenName = "LoadScreen";
    private static string levelToLoad;

    private string loadingLevel;
    private AsyncOperation op;


    public static void LoadLevel(string levelName)
    {
        levelToLoad = levelName;
        Application.LoadLevel(LoadScreenName);
    }

    private void Start()
    {
        loadingLevel = !string.IsNullOrEmpty(levelToLoad) ? levelToLoad : startMenuName;
        op = Application.LoadLevelAsync(loadingLevel);
    }

    private void Update()
    {
        if (op != null)
            Debug.Log(op.progress);
    }
}
