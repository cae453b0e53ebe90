/*
 * Stage-selection window whose world buttons announce the chosen district. A click hides the
 * window and raises EnterDistrictMapEvents with the button's index; showing the window again
 * raises ExitDistrictMapEvents.
 */
using UnityEngine.UI;
using UnityEngine;
using System;

public class UIStageSelect : MonoBehaviour
{
    public static UIStageSelect Instance { get; private set; }
    public GameObject win_StageSelect;
    public GameObject[] btn_World;
    public static Action ExitDistrictMapEvents;
    public static Action<int> EnterDistrictMapEvents;

    protected virtual void OnEnable()
    {
        for (int i = 0; i < btn_World.Length; i++)
        {
            var btn = btn_World[i];
            btn_World[i].GetComponent<Button>().onClick.AddListener(() => { ClickWorld(btn); });
        }
    }

    protected virtual void OnDisable()
    {
        for (int i = 0; i < btn_World.Length; i++)
        {
            var btn = btn_World[i];
            btn_World[i].GetComponent<Button>().onClick.RemoveAllListeners();
        }
    }

    void Awake()
    {
        Instance = this;

        // The window starts visible in every scene except the one with this name.
        if (Application.loadedLevelName != "CoreMechanicPhase4_3DWorldMap")
        {
            win_StageSelect.SetActive(true);
        }
    }

    void Start()
    {
    }

    //Button Event
    public void ClickWorld(GameObject btn)
    {
        // The button's position in btn_World is the district number passed on; a button outside
        // the array gives -1.
        int district = Array.IndexOf(btn_World, btn);
        UIActive(false);
        EnterDistrictMapEvents.TryInvoke(district);
    }

    public void UIActive(bool IsActive)
    {
        win_StageSelect.SetActive(IsActive);

        if (IsActive == true)
        {
            ExitDistrictMapEvents.TryInvoke();
        }
    }

    // Update is called once per frame
    void Update()
    {
    }
}
