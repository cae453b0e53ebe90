/*
 * DUMMY is 0, while MULTI_PARRY and PARRY_IN_B take explicit values 1000 and 1001.
 */
namespace Ellerel.Action.CustomStructure
{
    public enum eActionType
    {
        DUMMY,

        MULTI_PARRY = 1000,
        PARRY_IN_B = 1001,
    }
}
