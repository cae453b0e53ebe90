
/*
 * Holds one queued boss fight step as a pairing of an attack type and a fight action, stored in
 * plain read-write properties without validation.
 */
namespace Ellerel.Manager.CustomStructure
{
    public class Boss003FightQueueItem
    {
        private eBoss003AttackType _attackType;
        private eBoss003FightAction _actionType;
        
        public eBoss003AttackType AttackType
        {
            get => _attackType;
            set => _attackType = value;
        }
        
        public eBoss003FightAction ActionType
        {
            get => _actionType;
            set => _actionType = value;
        }
    }
}
