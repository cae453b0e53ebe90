/*
 * Looks up an IK controller by name among serialized mappings and returns a shared placeholder
 * when no name matches. The placeholder is a static DummyIkControl added, hidden and unsaved, to
 * the first instance that wakes, so an unknown name still yields an object whose calls only log.
 */
using Ellerel.Animation.CustomStructure;
using UnityEngine;

public class IKControls : MonoBehaviour
{
    [SerializeField]
    private CustomIkNameMapping[] _iKControls;

    private static DummyIkControl DUMMY;
    private void Awake()
    {
        if (DUMMY == null)
        {
            DUMMY = gameObject.AddComponent<DummyIkControl>();///AddComponent 添加物种类
            DUMMY.hideFlags = HideFlags.HideInHierarchy | HideFlags.NotEditable |
                              HideFlags.DontSave;
        }
    }

    public IKControl GetIKControl(string name)
    {
        foreach (CustomIkNameMapping map in _iKControls)
        {
            if (map.Name != name)
                continue;

            return map.IKControl;
        }

        return DUMMY;
    }
}
