/// <summary>
/// Dialog speakers with explicit values from NONE (0) to ENEMY (3).
/// </summary>
public enum eDialogCharacter
{
    NONE                                    = 0,
    PIMM                                    = 1,
    GRANDPA                                 = 2,
    ENEMY                                   = 3
}
