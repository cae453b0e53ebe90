/*
 * A MonoBehaviour that stays alive across scene loads calls PlayerPrefsSwitch.Initial in Awake and
 * Terminate when the application quits.
 */
using UnityEngine;

public static class PlayerPrefsSwitch
{
    private static bool ms_prefsInitialized = false;

    public static void Initial()
    {
  
    }

    public static void Terminate()
    {
    
    }
}

public class PlayerPrefsSwitchInjector : MonoBehaviour
{
    void Awake()
    {
        DontDestroyOnLoad(gameObject);
        PlayerPrefsSwitch.Initial();
    }

    void OnApplicationQuit()
    {
        PlayerPrefsSwitch.Terminate();
    }
}
