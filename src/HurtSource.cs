/// <summary>
/// Where a hit lands, sent to the animator's HurtOrgan parameter. Same numbering as eHurtOrgan:
/// the head is 0, the body 1.
/// </summary>
public enum HurtSource
{
    Head = 0,
    Body = 1,
}
