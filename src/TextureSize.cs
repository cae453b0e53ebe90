/// <summary>
/// Power-of-two texture edge lengths, from 16 to 4096, whose integer values equal the size.
/// </summary>
public enum TextureSize : int {
    _16   = 16,
    _32   = 32,
    _64   = 64,
    _128  = 128,
    _256  = 256,
    _512  = 512,
    _1024 = 1024,
    _2048 = 2048,
    _4096 = 4096
}
