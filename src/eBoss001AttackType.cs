/// <summary>
/// Boss attack patterns, numbered 0 to 6 in declaration order.
/// </summary>
public enum eBoss001AttackType
{
	RIGHT_HAND_A_0, RIGHT_HAND_A_1,
	LEFT_HAND_A_1, LEFT_HAND_A_2,
	DOUBLE_HAND_A_01, DOUBLE_HAND_A_12,
	BEATUP,
}
