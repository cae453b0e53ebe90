// Stand-in for UnityEngine.Cursor: the mouse cursor's visibility, kept as set.
namespace UnityEngine
{
    public static class Cursor
    {
        public static bool visible { get; set; } = true;
    }
}
