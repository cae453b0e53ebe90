/*
 * Lazily provides one SingleTapDetectorManager, adding it to a GameObject named
 * EllerelDefine.SINGLETON_NAME that is found in the scene or created.
 */
using UnityEngine;
using System;
using Lean;

public class SingleTapDetectorManager : MonoBehaviour
{   
    private static SingleTapDetectorManager ms_Instance;

    public Action< LeanFinger > SingleTapEvent;

    private void Initial()
    {
    }

    void OnDestroy()
    {
        // Clearing the static lets the next Get add a fresh component.
        ms_Instance = null;
    }

    public static SingleTapDetectorManager Get()
    {
        if( ms_Instance == null )
        {
            var go = GameObject.Find( EllerelDefine.SINGLETON_NAME );
            if( go == null )
            {
                go = new GameObject();
                go.name = EllerelDefine.SINGLETON_NAME;
            }
            ms_Instance = go.AddComponent< SingleTapDetectorManager >();
            ms_Instance.Initial();
        }
        return ms_Instance;
    }
}
