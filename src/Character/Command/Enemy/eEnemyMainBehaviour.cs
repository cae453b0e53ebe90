/*
 * Names the two main behaviour kinds an enemy can have, REGULAR and TREASURE_GOBLIN.
 */
using UnityEngine;

namespace Character.Command.Enemy
{
    public enum eEnemyMainBehaviour
    {
        REGULAR,
        TREASURE_GOBLIN,
    }
}
