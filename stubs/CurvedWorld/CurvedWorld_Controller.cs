// Stand-in for Curved World (VacuumShaders.CurvedWorld): the controller keeps the bend settings and pivot and bends
// points with a plain formula; the camera component keeps its field of view. No shader is driven.
using UnityEngine;

namespace VacuumShaders.CurvedWorld
{
    public enum BEND_TYPE
    {
        ClassicRunner_X_Positive,
        cylindrical,
    }

    public class CurvedWorld_Controller : MonoBehaviour
    {
        // The active controller.
        public static CurvedWorld_Controller get;

        public BEND_TYPE bendType = BEND_TYPE.ClassicRunner_X_Positive;
        public Transform pivotPoint;

        public float _V_CW_Bend_X;
        public float _V_CW_Bias_X;
        public float _V_CW_Bend_Z;
        public float _V_CW_Bias_Z;

        private void Awake()
        {
            get = this;
        }

        private void OnEnable()
        {
            get = this;
        }

        private void OnDestroy()
        {
            if (get == this)
            {
                get = null;
            }
        }

        public Vector3 TransformPoint(Vector3 point)
        {
            return TransformPoint(point, bendType);
        }

        // Where the bent world shows a point. A disabled controller bends nothing. Past its bias distance from the
        // pivot, each bend moves the point by bend * distance^2 / 1000.
        public Vector3 TransformPoint(Vector3 point, BEND_TYPE bend)
        {
            if (!enabled)
            {
                return point;
            }
            Vector3 pivot = pivotPoint != null ? pivotPoint.position : Vector3.zero;
            Vector3 offset = point - pivot;
            switch (bend)
            {
                case BEND_TYPE.ClassicRunner_X_Positive:
                    // The run goes along +X: ahead of the pivot the world turns sideways (Z) by the X bend and
                    // drops (Y) by the Z bend.
                    point.z += Bent(_V_CW_Bend_X, offset.x, _V_CW_Bias_X);
                    point.y -= Bent(_V_CW_Bend_Z, offset.x, _V_CW_Bias_Z);
                    break;
                case BEND_TYPE.cylindrical:
                    // A cylinder lying along the axes through the pivot: the world drops with the distance along
                    // X (X bend) and along Z (Z bend), on both sides.
                    point.y -= Bent(_V_CW_Bend_X, Mathf.Abs(offset.x), _V_CW_Bias_X);
                    point.y -= Bent(_V_CW_Bend_Z, Mathf.Abs(offset.z), _V_CW_Bias_Z);
                    break;
            }
            return point;
        }

        private static float Bent(float bend, float distance, float bias)
        {
            float d = Mathf.Max(0f, distance - bias);
            return bend * d * d * 0.001f;
        }
    }
}
