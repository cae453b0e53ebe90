/*
 * Shows a full-screen corner overlay through a static singleton. Show stretches the texture over
 * the screen, resets it to the initial alpha and starts a fade. Update then ramps alpha linearly
 * toward the target over _alphaLatency seconds. Hide deactivates the overlay and stops the ramp.
 * Instance is set in Awake, so Show and Hide rely on that Awake having run.
 */
using UnityEngine;

public class BlackCornerEffect : MonoBehaviour
{
    [SerializeField]
    private GUITexture _cornerGuiTexture;

    [SerializeField]
    private float _InitialAlpha = 0.8f;

    [SerializeField]
    private float _targetAlpha = 1.0f;

    [SerializeField]
    private float _alphaLatency = 0.1f;

    private static BlackCornerEffect Instance;

    private float _debugCurrentAlpha = 0.0f;

    private float _accuTransitionTime = 0.0f;

    private bool _transition = false;

    // Use this for initialization
    void Awake ()
    {
        Instance = this;
        _cornerGuiTexture.gameObject.SetActive(false);
    }
	
	// Update is called once per frame
	void Update ()
    {
        if (!_transition)
        {
            return;
        }

        // Unscaled time keeps the fade running even when Time.timeScale is slowed or zero.
        _accuTransitionTime += Time.unscaledDeltaTime;

        // Progress is clamped to 1. With the defaults of 0.8 to 1.0 over 0.1 s, 0.05 s elapsed
        // gives figure 0.5 and alpha 0.9; from 0.1 s on, alpha holds at 1.0.
        float figure = (_accuTransitionTime / _alphaLatency) > 1.0f ? 1.0f : (_accuTransitionTime / _alphaLatency);
        float alpha = _InitialAlpha + figure * (_targetAlpha - _InitialAlpha);
        _cornerGuiTexture.color = new Color(_cornerGuiTexture.color.r,
            _cornerGuiTexture.color.g, _cornerGuiTexture.color.b, alpha);
        _debugCurrentAlpha = alpha;
    }

    public static void Show()
    {
        Rect r = new Rect(-Screen.width/2, -Screen.height/2, Screen.width, Screen.height);
        Instance._cornerGuiTexture.pixelInset = r;
        Instance._cornerGuiTexture.color = new Color(Instance._cornerGuiTexture.color.r,
            Instance._cornerGuiTexture.color.g, Instance._cornerGuiTexture.color.b, Instance._InitialAlpha);
        Instance._cornerGuiTexture.gameObject.SetActive(true);
        Instance._accuTransitionTime = 0.0f;
        Instance._transition = true;
    }

    public static void Hide()
    {
        Instance._cornerGuiTexture.gameObject.SetActive(false);
        Instance._transition = false;
    }
}
