// Stand-in for Curved World's Eagle Eye camera add-on (VacuumShaders.CurvedWorld.CurvedWorld_EagleEye): keeps the
// field of view and passes it to the camera it sits on.
using UnityEngine;

namespace VacuumShaders.CurvedWorld
{
    public class CurvedWorld_EagleEye : MonoBehaviour
    {
        // The active component.
        public static CurvedWorld_EagleEye get;

        [SerializeField]
        private float m_FieldOfView = 60f;

        public float fieldOfView
        {
            get { return m_FieldOfView; }
            set
            {
                m_FieldOfView = value;
                Camera camera = GetComponent<Camera>();
                if (camera != null)
                {
                    camera.fieldOfView = value;
                }
            }
        }

        private void Awake()
        {
            get = this;
            Camera camera = GetComponent<Camera>();
            if (camera != null)
            {
                m_FieldOfView = camera.fieldOfView;
            }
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
    }
}
