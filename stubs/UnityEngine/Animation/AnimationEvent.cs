// Stand-in for UnityEngine.AnimationEvent: the argument the engine passes to an animation event's receiver.
namespace UnityEngine
{
    public class AnimationEvent
    {
        public string functionName = "";
        public float time;
        public string stringParameter = "";
        public float floatParameter;
        public int intParameter;
        public Object objectReferenceParameter;
        public SendMessageOptions messageOptions = SendMessageOptions.RequireReceiver;
        public AnimatorStateInfo animatorStateInfo;
        public AnimatorClipInfo animatorClipInfo;

        public AnimationEvent()
        {
        }
    }
}
