/*
 * Holds the scene's BlindedUIStatusEffect and exposes it through a static Get. Awake sets the
 * instance, Start initializes the effect after every Awake has run, and OnDestroy clears the
 * instance. An inspector context menu runs a test that activates the effect and deactivates it two
 * seconds later.
 */
using Ellerel.UI.CustomStructure;
using UnityEngine;

public class UIStatusEffects : MonoBehaviour
{
    #region Unity Methods + ...

    [SerializeField]
    [ContextMenuItem("Debug_TestBlindedUIStatusEffect", "Debug_TestBlindedUIStatusEffect")]
    private BlindedUIStatusEffect _blindedUIStatusEffect = null;
    private static UIStatusEffects ms_Instance = null;
    private void Awake()
    {
        ms_Instance = this;
    }
    private void Start()
    {
        // Initial runs in Start, after every Awake, so the main image's alpha is recorded before
        // any activation from later code.
        _blindedUIStatusEffect.Initial();
    }

    private void OnDestroy()
    {
        ms_Instance = null;
    }
    #endregion

    #region Debug methods

    private void Debug_TestBlindedUIStatusEffect()
    {
        _blindedUIStatusEffect.Activate();
        // Deactivate runs 2 seconds after activation.
        HamsterdamExtensions.SetDelayCall(this, 2.0f, _blindedUIStatusEffect.Deactivate);
    }
    #endregion

    #region public methods
    public BlindedUIStatusEffect BlindedUIStatusEffect
    {
        get => _blindedUIStatusEffect;
    }
    public static UIStatusEffects Get()
    {
        return ms_Instance;
    }
    #endregion
}
