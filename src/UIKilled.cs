/*
 * Shows the player's point total as text, counting the label toward PrototypePhase4Manager's point
 * value with a short linear tween, and gives the label's position in world space.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class UIKilled : MonoBehaviour
{
    [SerializeField] Text txt_Killed;
    [SerializeField] Text txt_KilledOutline;

    //Manager
    public static UIKilled Instance { get; private set; }

    //Tween
    static float TWEEN_DURATION = 0.25f;

    //Privates
    int currentPoint;
    Tween tween;

    private void Awake()
    {
        Instance = this;
    }

    private void Start()
    {
        txt_Killed.text = "Point : 0";
        txt_KilledOutline.text = "Point : 0";

        // A placeholder tween, so the first Kill in UpdateKilledInfo has something to act on.
        tween = HamsterdamExtensions.CreateDummyTween();
        currentPoint = PrototypePhase4Manager.Instance.GetPoint;

        //disable reycast interaction
        txt_Killed.raycastTarget = false;
        txt_KilledOutline.raycastTarget = false;
    }
    
    public void UpdateKilledInfo()
    {
        tween.Kill();
        // Each call restarts from the value currently shown, so quick successive updates keep
        // counting smoothly; OnUpdate rewrites both labels at every step.
        tween = DOTween.To(() => currentPoint, point => currentPoint = point, PrototypePhase4Manager.Instance.GetPoint, TWEEN_DURATION)
            .SetEase(Ease.Linear)
            .OnUpdate(UpdateLabelText);

    }

    void UpdateLabelText()
    {
        txt_Killed.text = "Point : " + currentPoint;
        txt_KilledOutline.text = "Point : " + currentPoint;
    }

    public Vector3 GetWorldPosOfLabel()
    {
        RectTransform rectPos = txt_Killed.GetComponent<RectTransform>();
        Vector3 rectPosition = RectTransformUtility.WorldToScreenPoint(null, rectPos.position);
        // The screen point is taken with a null camera; z 75 places the result 75 units in front
        // of the main camera.
        rectPosition.z = 75.0f;
        Vector3 worldPointOnScreen = Camera.main.ScreenToWorldPoint(rectPosition);
        return worldPointOnScreen;
    }
}
