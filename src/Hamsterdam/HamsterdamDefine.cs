/// <summary>
/// The game's constants under its later name. Every constant lives in EllerelDefine (Defines.cs);
/// this class reaches the same members, so both names give the same values and share the custom
/// state id counter.
/// </summary>
public class HamsterdamDefine : EllerelDefine
{
}
