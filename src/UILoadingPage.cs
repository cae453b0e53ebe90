/*
 * Drives a full-screen loading page and two short screen-transition masks. Active shows the page
 * and starts a self-rescheduling chain of four text steps that animates trailing dots. Close or
 * disabling the object cancels that chain, and Close also stops the looping loading music.
 * FlashCutEffect and BlackFadeEffect each run a fade-in tween whose completion starts a fade-out
 * tween, then hide their mask.
 */
using System;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class UILoadingPage : MonoBehaviour
{
    [SerializeField] public GameObject win_LoadingPage;
    [SerializeField] Image pic_LoadingPicture;
    [SerializeField] TextMeshProUGUI lab_Loading;
    [SerializeField] GameObject win_WhiteBG;
    [SerializeField] Image pic_White;
    [SerializeField] GameObject win_BlackBG;
    [SerializeField] Image pic_Black;
    /// <summary>
    /// Holds the flash-in phase; FlashCutEffect kills it before restarting so an old OnUpdate stops
    /// writing the mask colour.
    /// </summary>
    Tween AlphaTween;
    Tween AlphaTweenBack;
    Tween BlackAlphaTween;

    private static UILoadingPage instance;
    
    public static UILoadingPage Instance
    {
        get { return instance; }
        private set { }
    }

    private void Awake()
    {
        // Each Awake overwrites the static reference, so with several instances Instance returns
        // the last one awakened.
        instance = this;
    }

    protected virtual void OnEnable()
    {
        
    }
    
    protected virtual void OnDisable()
    {
        // All four steps are removed because the dot chain may be waiting on any one of them.
        this.RemoveDelayCall(LoadingText0);
        this.RemoveDelayCall(LoadingText1);
        this.RemoveDelayCall(LoadingText2);
        this.RemoveDelayCall(LoadingText3);
        AlphaTween.Kill();
        AlphaTweenBack.Kill();
        BlackAlphaTween.Kill();
    }

    private void OnDestroy()
    {
        // Stops the loop started by PlayYellowLoadingBGM in case the page is destroyed without
        // Close being called.
        FMODAudioManager.Get().StopLoopSound(FMODAudioManager.GetDefaultDesc().GenericUserInterfaceFMODParams.YellowLoadingScreenMusic);
    }


    private void Start()
    {
    }
    
    public void PlayYellowLoadingBGM()
    {
        FMODAudioManager.Get().PlayLoopSound(FMODAudioManager.GetDefaultDesc().GenericUserInterfaceFMODParams.YellowLoadingScreenMusic);
    }


    public void Active()
    {
        // Starts the dot cycle at once; it keeps rescheduling itself until Close or OnDisable
        // removes it.
        LoadingText0();
        float TargetAlpha = 255;
        float duration = 0.5f;

        win_LoadingPage.SetActive(true);

        if(UITutorial.Instance != null)
        {
            UITutorial.Instance.EnableTutorialUI(false);
        }
    }

    /// <summary>
    /// 不跑FadeIn效果
    /// </summary>
    public void ActiveWithoutFadeIn()
    {
        if (lab_Loading)
        {
            // Writes the three-dot text once without starting the dot cycle, and unlike Active
            // skips the text if the label is unassigned.
            lab_Loading.text = StringDataMgr.Instance.GetString("Str_Loading_01") + " . . .";
        }
        
        win_LoadingPage.SetActive(true);
        if (UITutorial.Instance != null)
        {
            UITutorial.Instance.EnableTutorialUI(false);
        }
    }

    /// <summary>
    /// Steps 0 to 3 form a loop: each sets the loading string plus zero to three dots and schedules
    /// the next 0.3 s later, so one full cycle takes 1.2 s.
    /// </summary>
    void LoadingText0()
    {
        lab_Loading.text = StringDataMgr.Instance.GetString("Str_Loading_01");
        this.SetDelayCall(0.3f, LoadingText1);
    }

    void LoadingText1()
    {
        lab_Loading.text = StringDataMgr.Instance.GetString("Str_Loading_01") + " .";
        this.SetDelayCall(0.3f, LoadingText2);
    }

    void LoadingText2()
    {
        lab_Loading.text = StringDataMgr.Instance.GetString("Str_Loading_01") +" . .";
        this.SetDelayCall(0.3f, LoadingText3);
    }

    void LoadingText3()
    {
        lab_Loading.text = StringDataMgr.Instance.GetString("Str_Loading_01") + " . . .";
        this.SetDelayCall(0.3f, LoadingText0);
    }


    public void Close()
    {
        FMODAudioManager.Get().StopLoopSound(FMODAudioManager.GetDefaultDesc().GenericUserInterfaceFMODParams.YellowLoadingScreenMusic);

        // Close does not stop the flash or black fade tweens; AlphaTween is only completed here.
        win_LoadingPage.SetActive(false);
        this.RemoveDelayCall(LoadingText0);
        this.RemoveDelayCall(LoadingText1);
        this.RemoveDelayCall(LoadingText2);
        this.RemoveDelayCall(LoadingText3);
        // Kill(true) jumps the flash-in tween to its end and runs its OnComplete, which sets the
        // mask opaque and starts the fade-back tween.
        AlphaTween.Kill(true);
    }


    #region FlashCutEffect
    public void FlashCutEffect()
    {
        //显示白色遮罩层
        win_WhiteBG.SetActive(true);
        float TargetAlpha = 255;
        // Half the configured duration goes to each phase, so 0.6 gives 0.3 s fading in and 0.3 s
        // fading out.
        float duration = EllerelParameter.Instance.UsingParam.FlashCutEffectDuration / 2f;

        //执行渐出效果
        AlphaTween.Kill();
        pic_White.color = new Color(pic_White.color.r, pic_White.color.g, pic_White.color.b, 0f);
        float CurrentAlpha = pic_White.color.a;
        // Alpha is written on a 0 to 255 scale and divided by 255 for Color, so the target is 1;
        // the captured CurrentAlpha is shared by both phases.
        AlphaTween = DOTween.To(() => CurrentAlpha, (localA) =>
        {
            CurrentAlpha = localA;
        }, TargetAlpha / 255, duration).SetEase(Ease.OutQuart).OnUpdate(() =>
        {
            pic_White.color = new Color(pic_White.color.r, pic_White.color.g, pic_White.color.b, CurrentAlpha);
        }).OnComplete(() =>
        {
            pic_White.color = new Color(pic_White.color.r, pic_White.color.g, pic_White.color.b, 1f);

            TargetAlpha = 0;
            AlphaTweenBack.Kill();
            // Resets the shared value to 1 so the fade back starts fully opaque.
            CurrentAlpha = pic_White.color.a;
            AlphaTweenBack = DOTween.To(() => CurrentAlpha, (localA) =>
            {
                CurrentAlpha = localA;
            }, TargetAlpha / 255, duration).SetEase(Ease.InQuart).OnUpdate(() =>
            {
                pic_White.color = new Color(pic_White.color.r, pic_White.color.g, pic_White.color.b, CurrentAlpha);
            }).OnComplete(() =>
            {
                pic_White.color = new Color(pic_White.color.r, pic_White.color.g, pic_White.color.b, 0f);

                //隱藏白色遮罩層
                win_WhiteBG.SetActive(false);
            }).Play();
        }).Play();
    }
    #endregion

    #region BlackFadeEffect
    public void BlackFadeEffect(Action DoEvent = null)
    {
        //显示黑色遮罩层
        win_BlackBG.SetActive(true);
        float TargetAlpha = 255;
        float duration = 0.2f;

        //执行渐出效果
        BlackAlphaTween.Kill();
        pic_Black.color = new Color(pic_Black.color.r, pic_Black.color.g, pic_Black.color.b, 0f);
        float CurrentAlpha = pic_Black.color.a;
        BlackAlphaTween = DOTween.To(() => CurrentAlpha, (localA) =>
        {
            CurrentAlpha = localA;
        }, TargetAlpha / 255, duration).SetEase(Ease.InQuart).OnUpdate(() =>
        {
            pic_Black.color = new Color(pic_Black.color.r, pic_Black.color.g, pic_Black.color.b, CurrentAlpha);
        }).OnComplete(() =>
        {
            // The callback runs at the fully black point, before the fade back, so work done in it
            // happens while the screen is covered; a null action is skipped.
            DoEvent?.Invoke();

            pic_Black.color = new Color(pic_Black.color.r, pic_Black.color.g, pic_Black.color.b, 1f);

            TargetAlpha = 0;
            // Uses BlackAlphaTween for the fade back, kept apart from the flash effect's tweens.
            BlackAlphaTween.Kill();
            CurrentAlpha = pic_Black.color.a;
            // The fade back takes another 0.2 s, so the whole effect lasts 0.4 s, easing InQuart
            // in and OutQuart out.
            BlackAlphaTween = DOTween.To(() => CurrentAlpha, (localA) =>
            {
                CurrentAlpha = localA;
            }, TargetAlpha / 255, duration).SetEase(Ease.OutQuart).OnUpdate(() =>
            {
                pic_Black.color = new Color(pic_Black.color.r, pic_Black.color.g, pic_Black.color.b, CurrentAlpha);
            }).OnComplete(() =>
            {
                pic_Black.color = new Color(pic_Black.color.r, pic_Black.color.g, pic_Black.color.b, 0f);

                //隱藏黑色遮罩層
                win_BlackBG.SetActive(false);
            }).Play();
        }).Play();
    }
    #endregion

    // Update is called once per frame
    void Update()
    {
    }
}
