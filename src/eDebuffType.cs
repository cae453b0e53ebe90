using System;

/// <summary>
/// Flags lets one value hold several debuffs; ALL = 0x7fffffff sets every non-sign bit.
/// </summary>
[Flags]
public enum eDebuffType
{
	NONE			= 0,

	DOT				= 1 << 0, // 0x00000001
	KO_ABSORB		= 1 << 1, // 0x00000002, PIM_HP PIM_REDUCE
	HEAL_ABSORB		= 1 << 2, // 0x00000004, HEAL_REDUCE
	DRUNK			= 1 << 3, // 0x00000008, BUTTON_REVERSE
    SCARED			= 1 << 4, // 0x00000010, SCARED
    BLINDED			= 1 << 5, // 0x00000020, BLIND

	ALL				= 0x7fffffff
}
