/*
 * Component whose Unity Start and OnDestroy hooks have empty bodies.
 */
using UnityEngine;

public class LunarConsoleUserDefineActions : MonoBehaviour
{
    void Start()
    {
        
    }

    void OnDestroy()
    {
        
    }
}
