/*
 * Holds per-character tuning as ScriptableObject assets: a base set of prefab, health, movement,
 * turning and reel-animation values, with PlayerData adding combo settings and TrashMobData adding
 * attack and defeat timing. Every field is public and also marked SerializeField, so other code
 * reads these values directly.
 */
using UnityEngine;

public class CharacterData : ScriptableObject
{
    [SerializeField]
    public GameObject prefab;

    [SerializeField]
    public int maxHealth = 200;

    [SerializeField]
    public float maxSpeed = 15;

    [SerializeField]
    public float acceleration = 30;

    [SerializeField]
    public float turnSpeedRunning = 30;

    [SerializeField]
    public float turnSpeedPivot = 180;

    [SerializeField]
    public float turnThresholdPivot = 2;

    [SerializeField]
    public float turnThresholdRunning = 40;

    [SerializeField]
    public float waypointDetectionRadius = 0.5f;

    /// <summary>
    /// Two reel animation names are the default.
    /// </summary>
    [SerializeField]
    public string[] reelAnimationNames = new string[] { "Reel", "Reel2" };
}

public class PlayerData : CharacterData
{
    [SerializeField]
    public ComboNode rootComboNode;

    [SerializeField]
    public ComboNode parryNode;

    [SerializeField]
    public bool badTapBreaksCombo;

    [SerializeField]
    public float comboTime = 5f;        // time before combo timeout

    [SerializeField]
    public bool timeoutBreaksCombo = true;
}

public class TrashMobData : CharacterData
{
    [SerializeField]
    public int attackDamage = 50;

    [SerializeField]
    public float afterAttackWaitTime = 0.2f;

    [SerializeField]
    public float defeatedFadeTime = 1f;
}
