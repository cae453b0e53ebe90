/// <summary>
/// Supported languages; ENGLISH is an alias with the same value as ENG.
/// </summary>
public enum LANGUAGE : int {
    ENG,
    TRADITIONAL_CHINESE,
    SIMPLIFIED_CHINESE,
    FRENCH,
    GERMAN,
    ITALIAN,
    POLISH,
    PORTUGESE_BR,
    RUSSIAN,
    SPANISH,
    JAPANESE,
    KOREAN,
    ENGLISH = ENG
}
