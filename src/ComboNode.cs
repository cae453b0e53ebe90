using UnityEngine;

//ScriptableObject for defining combos.  Basically a node/tree chain structure
public class ComboNode : ScriptableObject
{
    public ComboNode()
    {

    }

    /// <summary>
    /// Only maxValue is checked, so a range such as 0 to 0 counts as no effect no matter what its
    /// minimum is.
    /// </summary>
    public bool CausesKnockback { get { return !(this.knockbackVelocity.maxValue == 0); } }
    public bool CausesStun { get { return !(this.stunTime.maxValue == 0); } }

    // In response to an input, choose what the next combo step will be.
    public ComboNode GetNextNode(PlayerAction action)
    {
        // Any action other than HeavyAttack follows the light path, and a null path ends the
        // combo.
        return action == PlayerAction.HeavyAttack ? this.heavyAttackPath : this.lightAttackPath;
    }

    [SerializeField]
    public ComboNode lightAttackPath;
    [SerializeField]
    public ComboNode heavyAttackPath;
    [SerializeField]
    public int damage;

    [SerializeField]
    public bool reusesLastTarget;

    [SerializeField]
    public bool countsAsParry = false;

    [SerializeField]
    public string animationName;

    [SerializeField]
    public bool requiresTarget = true;

	//How much velocity we will apply to our target when they get hit with this attack
	[SerializeField]
	public MuseRange knockbackVelocity  =   new MuseRange(0f, 0f);

	//How much time (in seconds) our target will stop moving when they get hit with this attack
	[SerializeField]
	public MuseRange stunTime   =   new MuseRange(0f, 0f);
}
