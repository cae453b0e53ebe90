using UnityEngine;

/// <summary>
/// Small math helpers shared by the character movement and the UI animator. The Lerp overloads
/// do not clamp progress, so an eased progress that overshoots 0..1 (back, elastic) carries the
/// value past its end points.
/// </summary>
public static class MathLib
{
    public static readonly Vector3 V3Zero = new Vector3(0f, 0f, 0f);

    public static float Lerp(float from, float to, float progress)
    {
        return from + (to - from) * progress;
    }

    public static Vector2 Lerp(Vector2 from, Vector2 to, float progress)
    {
        return new Vector2(Lerp(from.x, to.x, progress), Lerp(from.y, to.y, progress));
    }

    public static Color Lerp(Color from, Color to, float progress)
    {
        return new Color(
            Lerp(from.r, to.r, progress),
            Lerp(from.g, to.g, progress),
            Lerp(from.b, to.b, progress),
            Lerp(from.a, to.a, progress));
    }
}
