/*
 * Runs the distance bar for the runner mode and the icons that travel along it. Enemy icons are
 * cloned from goEnemyIcon under rtSpawnIconRoot, bound to their owner and tracked in iconList
 * until UnRegisterIcon removes and destroys them. Awake must run before any registration because
 * it creates iconList. The start and end points and the player icon are exposed for the code that
 * places icons.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Main distance fill bar for runner main mode
/// bind with UI hud
/// </summary>
public class UIRunnerDistanceBar : MonoBehaviour
{
    static private UIRunnerDistanceBar ms_Instance;

    public void Initial()
    {
        this.Deactivate();
    }

    public void Activate()
    {
        rtRoot.gameObject.SetActive(true);
    }

    public void Deactivate()
    {
        rtRoot.gameObject.SetActive(false);
    }

    // make sure in spawnRoot is over everything
    public void MoveToTop(Transform t)
    {
        // Detaching first makes the re-parent append the icon as the last child, which UGUI draws
        // over its siblings.
        t.SetParent(null);
        t.SetParent(rtSpawnIconRoot);
    }

    public UIRunnerDistanceBar_Icon RegisterIcon(GameObject register)
    {
        // The clone copies the template's active state, so it is activated explicitly below.
        GameObject duplicate = Instantiate(goEnemyIcon);
        duplicate.transform.SetParent(rtSpawnIconRoot);
        duplicate.SetActive(true);
        var ins = duplicate.GetComponent<UIRunnerDistanceBar_Icon>();
        ins.SetOwner(register);

        iconList.Add(ins);

        return ins;
    }

    /// <summary>
    /// Removes the icon from tracking and destroys its GameObject, so the caller must not use the
    /// icon afterwards.
    /// </summary>
    public void UnRegisterIcon(UIRunnerDistanceBar_Icon icon)
    {
        iconList.Remove(icon);
        Destroy(icon.gameObject);
    }

    public UIRunnerDistanceBar_Icon GetPlayerIcon()
    {
        return iconPlayer;
    }

    public RectTransform RtEndPoint { get { return rtEndPoint; } }
    public RectTransform RtStartPoint { get { return rtStartPoint; } }

    /// <summary>
    /// Falls back to a scene search when Awake has not run yet or the instance was cleared in
    /// OnDestroy.
    /// </summary>
    static public UIRunnerDistanceBar Get()
    {
        if (ms_Instance == null)
        {
            ms_Instance = FindObjectOfType<UIRunnerDistanceBar>();
        }
        return ms_Instance;
    }

    #region Private
    [SerializeField]
    private RectTransform rtRoot;
    [SerializeField]
    private RectTransform rtEndPoint;
    [SerializeField]
    private RectTransform rtStartPoint;
    [SerializeField]
    private RectTransform rtSpawnIconRoot;
    [SerializeField]
    private UIRunnerDistanceBar_Icon iconPlayer;
    [SerializeField]
    private GameObject goEnemyIcon;
    [SerializeField]
    private GameObject goEncounter;

    /// <summary>
    /// Enemy icons currently on the bar; the player icon is a separate serialized field and is not
    /// in this list.
    /// </summary>
    private IList<UIRunnerDistanceBar_Icon> iconList;
    void Awake()
    {
        ms_Instance = this;

        iconList = new List<UIRunnerDistanceBar_Icon>();
    }

    void OnDestroy()
    {
        ms_Instance = null;
    }
    #endregion
}
