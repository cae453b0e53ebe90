/*
 * Player runner speeds. Horizontal speed is 40 plus the grinding, dash-skid and running offsets,
 * floored at zero, unless AbsSpeed overrides the sum. Vertical speed is JumpSpeed alone.
 */
namespace Ellerel.Character.CustomStructure
{
    public class PlayerRunnerHSpeed
    {
        public const float BaseHSpeed = 40f;
        public float GrindingSpeed;
        public float DashSkidSpeed;
        public float DefaultRunningSpeedOffset;
        /// <summary>
        /// float.MinValue is the sentinel for no override; any other value is returned as is, with
        /// no floor.
        /// </summary>
        public float AbsSpeed = float.MinValue;

        public PlayerRunnerHSpeed()
        {
            
        }
        
        public float GetCalcSpeed()
        {
            if (AbsSpeed != float.MinValue)
            {
                return AbsSpeed;
            }

            // Example: grinding 5, dash-skid -50 and offset 0 give 40 + 5 - 50 = -5, which is
            // floored to 0.
            float speed = BaseHSpeed + GrindingSpeed + DashSkidSpeed + DefaultRunningSpeedOffset;
            speed = (speed <= 0f) ? 0f : speed;
            
            return speed;
        }
    }

    public class PlayerRunnerVSpeed
    {
        public const float BaseVSpeed = 0f;
        public float JumpSpeed;
        
        public PlayerRunnerVSpeed()
        {
            
        }

        public float GetCalcSpeed()
        {
            float speed = JumpSpeed;
            return speed;
        }
    }
}
