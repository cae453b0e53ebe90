// Stand-in for the Standard Assets image effect UnityStandardAssets.ImageEffects.MotionBlur: a camera component that
// keeps its settings; nothing is rendered.
using UnityEngine;

namespace UnityStandardAssets.ImageEffects
{
    public class MotionBlur : MonoBehaviour
    {
        [Range(0f, 0.92f)]
        public float blurAmount = 0.8f;
        public bool extraBlur = false;
    }
}
