/*
 * Plist formats: Auto at 0, then Binary and Xml.
 */
namespace PlistCS
{
    public enum plistType
    {
        Auto,
        Binary,
        Xml
    }
}
