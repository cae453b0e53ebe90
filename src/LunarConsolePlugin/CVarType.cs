/*
 * Value kinds a console variable can hold: Boolean, Integer, Float or String.
 */
namespace LunarConsolePlugin
{
    public enum CVarType
    {
        Boolean,
        Integer,
        Float,
        String
    }
}
