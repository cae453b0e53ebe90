/*
 * Classifies the screen aspect ratio in Awake and adapts the UI to it. A ratio within 0.01 of 4:3,
 * 16:9 or 16:10 sets NowResolution. For 4:3 and 16:10, HamsterdamParameter switches decide whether
 * canvas reference resolutions change and whether the main camera viewport shrinks behind black
 * bars. Because this runs in Awake, UILifeMeter, HamsterdamParameter and the main camera must
 * already exist by then. The scene NewWorldProgression skips all of this.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class UIResolutionMgr : MonoBehaviour {

    public static UIResolutionMgr Instance;

    /// <summary>
    /// Keeps the enum's default value when no ratio matches or the check is skipped.
    /// </summary>
    public eResolutionType NowResolution;

    // Use this for initialization
    void Awake () {
        Instance = this;
        CheckResolution();
    }

    void Start () {

    }

    #region Resolution

    void CheckResolution()
    {

        // New Progression
        if (Application.loadedLevelName == "NewWorldProgression")
        {
            // In NewWorldProgression, neither the resolution type nor any canvas or camera is
            // changed.
            return;
        }

        // For example, 1024x768 gives 1.333, which matches 4:3, and 1366x768 gives 1.7786, within
        // 0.01 of 16:9 (1.7778). The three targets lie more than 0.02 apart, so at most one branch
        // runs.
        float OriValue = (float)Screen.width / (float)Screen.height;

        //-- 4:3 resolution
        if (Math.Abs(OriValue - (4.0f / 3.0f)) < 0.01)
        {
            // The 4:3 branch changes three canvases, while the 16:10 branch changes only the
            // default one.
            NowResolution = eResolutionType.eRESOLUTION_4X3;

            if (HamsterdamParameter.Instance.UsingParam.EnableCanvasScalerChange)
            {
                var CanvasScaler_Default = UILifeMeter.Instance.gameObject.GetComponent<CanvasScaler>();
                if (CanvasScaler_Default != null)
                {
                    // A reference of 1080x810 has the same 4:3 ratio as the screen.
                    CanvasScaler_Default.referenceResolution = new Vector2(1080, 810);
                }

                // The effect and screen-space canvases are found by name as siblings of the
                // life-meter canvas under the same parent.
                var CanvasScaler_Effect = CanvasScaler_Default.transform.parent.transform.Find("EffectCanvas").GetComponent<CanvasScaler>();
                if (CanvasScaler_Effect != null)
                {
                    CanvasScaler_Effect.referenceResolution = new Vector2(1080, 810);
                }

                var CanvasScaler_ScreenSpace = CanvasScaler_Default.transform.parent.transform.Find("ScreenSpaceCanvas").GetComponent<CanvasScaler>();
                if (CanvasScaler_ScreenSpace != null)
                {
                    CanvasScaler_ScreenSpace.referenceResolution = new Vector2(1080, 810);
                }

            }

            if ((HamsterdamParameter.Instance != null) && (HamsterdamParameter.Instance.UsingParam != null) && HamsterdamParameter.Instance.UsingParam.EnableViewportChange)
            {
                // The viewport starts at 15% of the height and covers 70%, leaving equal bands top
                // and bottom for the black bars.
                Camera.main.rect = new Rect(0, 0.15f, 1, 0.7f);

                var CanvasScaler_Default = UILifeMeter.Instance.gameObject.GetComponent<CanvasScaler>();
                GameObject GO_Black = CanvasScaler_Default.gameObject.transform.Find("win_BlackBG").gameObject;
                if( GO_Black != null)
                {
                    GO_Black.SetActive(true);
                    GameObject GO_BlackUp = GO_Black.transform.Find("pic_BlackUp").gameObject;
                    // Bars sit at ±346 when the reference resolution was changed.
                    GO_BlackUp.transform.localPosition = new Vector3(GO_BlackUp.transform.localPosition.x, 346, GO_BlackUp.transform.localPosition.z);
                    GameObject GO_BlackDown = GO_Black.transform.Find("pic_BlackDown").gameObject;
                    GO_BlackDown.transform.localPosition = new Vector3(GO_BlackDown.transform.localPosition.x, -346, GO_BlackDown.transform.localPosition.z);

                    //-- check changeReferencePoint
                    if (!HamsterdamParameter.Instance.UsingParam.EnableCanvasScalerChange)
                    {
                        // Without the reference change, the bars move to ±272, overwriting the
                        // positions just set.
                        GO_BlackUp = GO_Black.transform.Find("pic_BlackUp").gameObject;
                        GO_BlackUp.transform.localPosition = new Vector3(GO_BlackUp.transform.localPosition.x, 272, GO_BlackUp.transform.localPosition.z);
                        GO_BlackDown = GO_Black.transform.Find("pic_BlackDown").gameObject;
                        GO_BlackDown.transform.localPosition = new Vector3(GO_BlackDown.transform.localPosition.x, -272, GO_BlackDown.transform.localPosition.z);
                    }
                }
            }



        }

        //-- 16:9 resolution
        if (Math.Abs(OriValue - (16.0f / 9.0f)) < 0.01)
        {
            // 16:9 only records the type; no canvas or camera is altered.
            NowResolution = eResolutionType.eRESOLUTION_16X9;
        }

        //-- 16:10 resolution
        if (Math.Abs(OriValue - (16.0f / 10.0f)) < 0.01)
        {
            NowResolution = eResolutionType.eRESOLUTION_16X10;

            if (HamsterdamParameter.Instance.UsingParam.EnableCanvasScalerChange)
            {
                var CanvasScaler_Default = UILifeMeter.Instance.gameObject.GetComponent<CanvasScaler>();
                if (CanvasScaler_Default != null)
                {
                    // A reference of 1040x650 keeps the 16:10 ratio.
                    CanvasScaler_Default.referenceResolution = new Vector2(1040, 650);
                }
            }

            if ((HamsterdamParameter.Instance.UsingParam.EnableViewportChange))
            {
                // The viewport keeps the middle 90% of the height, leaving 5% bands top and
                // bottom.
                Camera.main.rect = new Rect(0, 0.05f, 1, 0.9f);

                var CanvasScaler_Default = UILifeMeter.Instance.gameObject.GetComponent<CanvasScaler>();
                GameObject GO_Black = CanvasScaler_Default.gameObject.transform.Find("win_BlackBG").gameObject;
                if (GO_Black != null)
                {
                    GO_Black.SetActive(true);
                    GameObject GO_BlackUp = GO_Black.transform.Find("pic_BlackUp").gameObject;
                    // Bars sit at ±355 with the changed reference resolution.
                    GO_BlackUp.transform.localPosition = new Vector3(GO_BlackUp.transform.localPosition.x, 355, GO_BlackUp.transform.localPosition.z);
                    GameObject GO_BlackDown = GO_Black.transform.Find("pic_BlackDown").gameObject;
                    GO_BlackDown.transform.localPosition = new Vector3(GO_BlackDown.transform.localPosition.x, -355, GO_BlackDown.transform.localPosition.z);

                    //-- check changeReferencePoint
                    if (!HamsterdamParameter.Instance.UsingParam.EnableCanvasScalerChange)
                    {
                        // Without the reference change, the bars move to ±332 instead.
                        GO_BlackUp.transform.localPosition = new Vector3(GO_BlackUp.transform.localPosition.x, 332, GO_BlackUp.transform.localPosition.z);
                        GO_BlackDown.transform.localPosition = new Vector3(GO_BlackDown.transform.localPosition.x, -332, GO_BlackDown.transform.localPosition.z);
                    }
                }
            }

        }

    }

    #endregion

    // Update is called once per frame
    void Update () {

    }
}
