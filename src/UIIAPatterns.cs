/*
 * Maps pattern names to prefabs through a ScriptableObject, then spawns and tracks UI pattern
 * widgets. UIIAPatterns is a lazy singleton that loads that asset from Resources when first built.
 * AddPattern instantiates the named prefab on a canvas and remembers it as the running pattern. A
 * handler on the widget's success and fail events forgets it again. AddScaredWIdget puts another
 * named prefab inside an existing widget at a random position and reorders the children so widget
 * children stay last. Destroy only drops the singleton, so the next Get builds a new one and loads
 * the asset again.
 */
using System;
using System.Collections.Generic;
using Ellerel.UI.CustomStructure;
using UnityEngine;

public class UIIAPatternDescription : ScriptableObject
{
    [SerializeField]
    public CustomPatternDescription[] _data;

    //get obj
    public GameObject GetPrefab(string name)
    {
        // Linear search using culture-sensitive string comparison. With duplicate names the first
        // entry wins, and an unknown name gives null.
        foreach (CustomPatternDescription confLocation in _data)
        {
            if (confLocation.name.CompareTo(name) == 0)
            {
                return confLocation.prefab;
            }
        } // for
          //no such name
        return null;
    } // func
} // class
public class UIIAPatterns
{
    private static UIIAPatterns ms_Instance;

    static public readonly string PUSH_AND_COUNTER = "PushAndCounter";

    static readonly string DESC_RESOURCE_PATH = "Descriptions/UIIAPatternDescription";
    private UIIAPatternDescription _descs;

    //目前執行中的指令
    private BaseIAWidget _currentRunningPattern;

    private UIIAPatterns()
    {
        _currentRunningPattern = null;
        // Resources.Load returns null when no asset exists at this path, and every method that
        // reads _descs needs it.
        _descs = Resources.Load<UIIAPatternDescription>(DESC_RESOURCE_PATH);
    } // func

    public void Initial()
    {
        foreach (CustomPatternDescription location in _descs._data)
        {
        }
    } // func

    /** Functions
 * 
 * 
*/
    public void Destroy()
    {
        ms_Instance = null;
    } // func

    public BaseIAWidget AddPattern(string name, Canvas canvas)
    {
        // 前偵測是否有指令的新增
        if (_currentRunningPattern != null)
        {
            // This is only a log; the new pattern is still created and replaces the tracked one.
            Debug.Log("UIIAPatterns: there is another pattern running, " + _currentRunningPattern.name);
        } // if

        // 偵測時候存在指令, 但是不存在的話, 就當作指令存在但是沒被要求
        GameObject prefab = _descs.GetPrefab(name);
        if (prefab == null)
        {
            Debug.Log(_descs.name + " doesn't have the pattern '" + name + "'.");
            return null;
        } // if

        // 實體化指令
        GameObject uiObject = GameObject.Instantiate<GameObject>(prefab);
        // Passing false keeps the prefab's local layout values instead of preserving its world
        // position under the canvas.
        uiObject.transform.SetParent(canvas.transform, false);
        // The prefab root must carry a BaseIAWidget, because the event subscriptions below
        // dereference it.
        _currentRunningPattern = uiObject.GetComponent<BaseIAWidget>();

        // 通知老子執行成功
        BaseIAWidget widget = _currentRunningPattern;
        // The handler captures itself so ClearCurrentRunningPattern can unsubscribe this exact
        // delegate. It also captures this widget, so a late event cannot clear a newer pattern.
        Action clear = null;
        clear = () => this.ClearCurrentRunningPattern(widget, clear);
        _currentRunningPattern.OnSuccessfulEvents += clear;
        _currentRunningPattern.OnFailEvents += clear;

        return _currentRunningPattern;
    } // func

    //添加一個驚訝表情--------
    public void AddScaredWIdget(BaseIAWidget parentWidget, string name)
    {
        // Random position, -500 to 500 horizontally and -180 to 150 vertically, in the parent's
        // anchored space.
        float posX = UnityEngine.Random.Range(-500f, 500f);
        float posY = UnityEngine.Random.Range(-180f, 150f);
        //小工具UI
        GameObject prefab = _descs.GetPrefab(name);
        if (prefab == null)
        {
            Debug.Log(_descs.name + " doesn't have the pattern '" + name + "'.");
            return;
        } // if

        // 脫鉤
        IList<Transform> childTransforms = new List<Transform>();
        // Children are copied to a list first, because reparenting changes the transform's child
        // enumeration.
        foreach (Transform t in parentWidget.transform)
        {
            childTransforms.Add(t);
        } // foreach
        foreach (Transform ct in childTransforms)
        {
            ct.SetParent(null, false);
        } // foreach

        // 實體化指令
        GameObject uiObject = GameObject.Instantiate<GameObject>(prefab);
        // Every old child has been detached, so the new object becomes the first child.
        uiObject.transform.SetParent(parentWidget.transform, false);

        // 部分脫鉤 (UI 不可以脫)
        foreach (Transform ct in childTransforms)
        {
            if (ct.GetComponent<BaseIAWidget>() == null)
                ct.SetParent(parentWidget.transform, false);
        } // foreach
        foreach (Transform ct in childTransforms)
        {
            if (ct.GetComponent<BaseIAWidget>() != null)
                ct.SetParent(parentWidget.transform, false);
        } // foreach

        // The cast gives null unless the prefab root has a RectTransform.
        var uiObjectRectTransform = uiObject.transform as RectTransform;
        uiObjectRectTransform.anchoredPosition = new Vector2(posX, posY);
    } // func

    private void ClearCurrentRunningPattern(BaseIAWidget widget, Action clear)
    {
        // Unsubscribes from both events of the finished widget so it no longer calls back here, and
        // forgets it only if it is still the tracked one.
        widget.OnSuccessfulEvents -= clear;
        widget.OnFailEvents -= clear;

        if (_currentRunningPattern == widget)
        {
            _currentRunningPattern = null;
        } // if
    } // func

    public bool HasPatternRunning()
    {
        return _currentRunningPattern != null;
    } // func

    /** Static of class
 * 
 * 
*/
    public static UIIAPatterns Get()
    {
        if (ms_Instance == null)
        {
            ms_Instance = new UIIAPatterns();
        } // if

        return ms_Instance;
    } // func
} // class
