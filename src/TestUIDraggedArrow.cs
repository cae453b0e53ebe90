using UnityEngine;

/// <summary>
/// Test way to throw an enemy: instead of tapping the enemy's head, the player drags an arrow
/// (a TestUIBouncyDrag) into the throw area. DebugUseThisToThrowEnemy picks this way; the throw
/// button shows the arrow (Activate) while a throw is offered and hides it (Deactive) after.
/// A scene without the arrow gets a hidden one that is switched off.
/// </summary>
public class TestUIDraggedArrow : MonoBehaviour
{
    private static TestUIDraggedArrow ms_Instance;

    public bool DebugUseThisToThrowEnemy;

    [SerializeField]
    private GameObject _root;

    public static TestUIDraggedArrow Get()
    {
        if (ms_Instance == null)
        {
            ms_Instance = FindObjectOfType<TestUIDraggedArrow>();
        }
        if (ms_Instance == null)
        {
            ms_Instance = new GameObject("TestUIDraggedArrow").AddComponent<TestUIDraggedArrow>();
        }
        return ms_Instance;
    }

    private void Awake()
    {
        if (ms_Instance == null)
        {
            ms_Instance = this;
        }
    }

    private void OnDestroy()
    {
        if (ms_Instance == this)
        {
            ms_Instance = null;
        }
    }

    public void Activate()
    {
        if (_root != null)
        {
            _root.SetActive(true);
        }
    }

    public void Deactive()
    {
        if (_root != null)
        {
            _root.SetActive(false);
        }
    }
}
