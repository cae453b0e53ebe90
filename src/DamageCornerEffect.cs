/*
 * Shows a full-screen damage overlay through a static Instance. StartEffect stretches the
 * GUITexture over the screen, sets its alpha to _InitialAlpha and activates it. Update then holds
 * that alpha for _stayDuration, fades it linearly to _targetAlpha over _alphaLatency, and finally
 * deactivates it. Awake must run before StartEffect, because Awake is what sets Instance.
 */
using UnityEngine;

public class DamageCornerEffect : MonoBehaviour
{
    [SerializeField]
    private GUITexture _cornerGuiTexture;
    [SerializeField]
    private float _InitialAlpha = 0.5f;
    [SerializeField]
    private float _targetAlpha = 0.1f;
    [SerializeField]
    private float _stayDuration = 0.1f;
    [SerializeField]
    private float _alphaLatency = 0.1f;

    static DamageCornerEffect Instance;

    private float _debugCurrentAlpha;
    private float _accuTransitionTime;
    private bool _stayCurrentAlpha = false;
    private bool _transition = false;
    void Awake()
    {
        Instance = this;
        _cornerGuiTexture.gameObject.SetActive(false);
    }
    void Update()
    {
        if (!_transition)
            return;

        _accuTransitionTime += Time.deltaTime;

        if (_stayCurrentAlpha)
        {
            if (_accuTransitionTime < _stayDuration)
                return;

            _stayCurrentAlpha = false;
            // Resetting the timer when the hold ends makes the fade begin at t = 0.
            _accuTransitionTime = 0;
            return;
        }

        // t is clamped to 1. With _alphaLatency 0.1 and 0.05 s elapsed, t is 0.5, so the alpha
        // moves from 0.5 to 0.5 + 0.5 * (0.1 - 0.5) = 0.3.
        float t = (_accuTransitionTime / _alphaLatency) > 1 ? 1 : (_accuTransitionTime / _alphaLatency);
        float newAlpha = (_InitialAlpha) + (t * (_targetAlpha - _InitialAlpha));
        _cornerGuiTexture.color = new Color(_cornerGuiTexture.color.r, _cornerGuiTexture.color.g, _cornerGuiTexture.color.b, newAlpha);
        _debugCurrentAlpha = newAlpha;
        if (_accuTransitionTime >= _alphaLatency)
        {
            Hide();
        }
    }


    public static void StartEffect()
    {
        Rect newRect = new Rect(-Screen.width / 2, -Screen.height / 2, Screen.width, Screen.height);
        Instance._cornerGuiTexture.pixelInset = newRect;


        Instance._cornerGuiTexture.color = new Color(Instance._cornerGuiTexture.color.r, Instance._cornerGuiTexture.color.g, Instance._cornerGuiTexture.color.b, Instance._InitialAlpha);
        Instance._cornerGuiTexture.gameObject.SetActive(true);
        Instance._accuTransitionTime = 0;
        Instance._stayCurrentAlpha = true;
        Instance._transition = true;
    }

    void Hide()
    {
        Instance._cornerGuiTexture.gameObject.SetActive(false);
        Instance._transition = false;
    }
}
