/// <summary>
/// Names four axes, X through W, numbered 0 to 3 in order.
/// </summary>
public enum Axis
{
    X,
    Y,
    Z,
    W
}
