/*
 * Shows and hides a caution bar while playing a looping warning sound. The singleton is set in
 * Awake. OnDestroy clears it and stops the loop, so the sound does not outlast the bar. Get
 * returns null before Awake.
 */
using UnityEngine;

public class UILowScreenCautionBar : MonoBehaviour 
{
    private static UILowScreenCautionBar ms_Instance = null;

    [SerializeField]
    private RectTransform _root;

    void Awake()
    {
        ms_Instance = this;
    }

    void OnDestroy()
    {
        ms_Instance = null;
        FMODAudioManager.Get().StopLoopSound(FMODAudioManager.GetDefaultDesc().ThirdBossFightParams.BottomWarningUIEvent);
    }

    public void Activate()
    {
        // Moving the bar to first sibling makes it draw behind its sibling UI elements.
        _root.SetAsFirstSibling();
        _root.gameObject.SetActive(true);
        FMODAudioManager.Get().PlayLoopSound(FMODAudioManager.GetDefaultDesc().ThirdBossFightParams.BottomWarningUIEvent);
    }

    public void Deactivate()
    {
        _root.gameObject.SetActive(false);
        FMODAudioManager.Get().StopLoopSound(FMODAudioManager.GetDefaultDesc().ThirdBossFightParams.BottomWarningUIEvent);
    }

    static public UILowScreenCautionBar Get()
    {
        return ms_Instance;
    }
}
