/// <summary>
/// Explicit values 0 to 3; NORMAL is what an unset field reads as.
/// </summary>
public enum eDamageLabelType
{
    NORMAL		=	0,  // ex) 012, or 019
	PERFECT_ATK	=	1,  // ex) PERFECT
	CHARGE_ATK	=	2,  // ex) CHARGED
	KO			=	3   // ex) KO
}
