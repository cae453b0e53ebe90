/*
 * Fades an additive flash material: the static call, which needs an awakened instance, sets alpha
 * to the peak and resets the timer, then each frame lowers it toward zero.
 */
using UnityEngine;

public class FlashEffectTest: MonoBehaviour
{
    [SerializeField] private Material _flashAdditive;

    private void Awake()
    {
        Instance = this;
        _flashAdditive.SetColorA(0f);
    }

    private static FlashEffectTest Instance;

    private float _accuTime;
    [SerializeField] private float _maxAlpha = 0.8f, _decayTime = 1f;

    private void Update()
    {
        if (_flashAdditive.GetColorA() != 0f)
        {
            DecayFlashMaterialAlpha();
        }
    }

    private void DecayFlashMaterialAlpha()
    {
        _accuTime += Time.deltaTime;
        // Lerp clamps its factor, so once _accuTime reaches _decayTime the alpha is 0 and decay
        // stops.
        var alpha = Mathf.Lerp(_maxAlpha, 0, _accuTime / _decayTime);
        _flashAdditive.SetColorA(alpha);
    }

    public static void PlayFightAdditiveEffect()
    {
        Instance._accuTime = 0f;
        Instance._flashAdditive.SetColorA(Instance._maxAlpha);
    }
}
