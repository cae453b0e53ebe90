/// <summary>
/// Single-bit plane flags from A_1 to C_3; ALL sets the low 16 bits.
/// </summary>
public enum eBossFightPlane
{
    A_1 = 1 << 0,
    A_2 = 1 << 1,
    A_3 = 1 << 2,

    B_1 = 1 << 3,
    B_2 = 1 << 4,
    B_3 = 1 << 5,

    C_1 = 1 << 6,
    C_2 = 1 << 7,
    C_3 = 1 << 8,

    ALL = 0x0000FFFF
}
