/*
 * Event asset describing a hit effect. It holds particle systems for a normal hit and a blocked
 * hit, the rig part each attaches to, a rotation, draw and parenting flags, and an FMOD one-shot
 * name. The argument property flattens some of these into a quoted key/value string sent under the
 * function name HitEffect. ParentName and BlockedParentName turn the rig enums into bone-name
 * strings.
 */
using UnityEngine;

public class HitEffectEventData : EventData
{
    /// <summary>
    /// Member values are explicit and not contiguous; since Unity stores enum fields as their
    /// numbers, existing values should stay as they are when members are added.
    /// </summary>
    public enum ParentEffectEnemyRig
    {
        None = 0,
        Face = 1,
        Head = 2,
        Stomach = 3,
        Weapon_Hand = 4,
        Opposite_Hand = 5,
        Tail = 6,
        WorldJoint = 7,

        LeftHand = 8,
        RightHand = 9,
        LeftFoot = 10,
        RightFoot = 11,

        Spine3 = 100,
        BottleLip = 200,
        TailEnd = 201
    }

    public ParticleSystem particles;
    public ParticleSystem blockedParticles;

    public ParentEffectEnemyRig parentNameEnemy = ParentEffectEnemyRig.None;

    public ParentEffectEnemyRig blockedParentNameEnemy = ParentEffectEnemyRig.None;
    [TooltipAttribute("Sets the startRotation on ParticleSystem")]
    public float rotation = 0;

    public bool perfect = false;
    [TooltipAttribute("Is this a effect draw on all gameobjects in world space?")] public bool drawOnTop = false;
    [TooltipAttribute("Set rig as the parent?")] public bool setParent;
    [TooltipAttribute("Using PositionConstraint?")] public bool positionConstraint = false;



    [HeaderAttribute(
        "---------------------------------------------------------------------------------------------------------")]
    [SerializeField] private bool _mustHasEnemyInA = false;



    [TooltipAttribute("The FMOD OneShot event, if any.")]
    public string fmodOneShot = string.Empty;

    /// <summary>
    /// Every value is written inside quotes, with booleans as True or False, e.g.
    /// {"rigName":"Head", "effectName":"Spark", "rotation":"0", "fmodOneShot":"",
    /// "drawOnTop":"False", "positionConstraint":"False"}.
    /// </summary>
    public override string argument
    {
        get
        {
            string rigName = string.Empty;
            // The raw enum name is used here, so Weapon_Hand is sent as Weapon_Hand rather than
            // the Hand that ParentName returns.
            rigName = parentNameEnemy.ToString();

            return "{" +
                   string.Format(
                       "\"rigName\":\"{0}\", \"effectName\":\"{1}\", \"rotation\":\"{2}\", \"fmodOneShot\":\"{3}\", \"drawOnTop\":\"{4}\", \"positionConstraint\":\"{5}\"",
                       rigName, particles == null ? string.Empty : particles.name, rotation, fmodOneShot,
                       drawOnTop, positionConstraint) + "}";
        }
    }

    /// <summary>
    /// None maps to an empty string, the two hand members map to Hand and OppositeHand, and every
    /// other member maps to its enum name.
    /// </summary>
    public string ParentName
    {
        get
        {
            if (parentNameEnemy == ParentEffectEnemyRig.None)
            {
                return string.Empty;
            }

            if (parentNameEnemy == ParentEffectEnemyRig.Weapon_Hand)
            {
                return "Hand";
            }

            if (parentNameEnemy == ParentEffectEnemyRig.Opposite_Hand)
            {
                return "OppositeHand";
            }

            return parentNameEnemy.ToString();
        }
    }

    /// <summary>
    /// Unlike ParentName, None falls back to Head, so this property never returns an empty name.
    /// </summary>
    public string BlockedParentName
    {
        get
        {
            if (blockedParentNameEnemy == ParentEffectEnemyRig.None)
            {
                return "Head";
            }

            if (blockedParentNameEnemy == ParentEffectEnemyRig.Weapon_Hand)
            {
                return "Hand";
            }

            if (blockedParentNameEnemy == ParentEffectEnemyRig.Opposite_Hand)
            {
                return "OppositeHand";
            }

            return blockedParentNameEnemy.ToString();
        }
    }

    public override string functionName
    {
        get { return "HitEffect"; }
    }






    /// <summary>
    /// Read-only view of the serialized _mustHasEnemyInA flag.
    /// </summary>
    public bool MustHasEnemyInA  //華麗轉身限定傷害Collier的啟用
    {
        get
        {
            return this._mustHasEnemyInA;
        }
    }
}
