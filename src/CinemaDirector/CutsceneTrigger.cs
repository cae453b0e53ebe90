using UnityEngine;

namespace CinemaDirector
{
    /// <summary>
    /// Starts its cutscene the way StartMethod says; OnStart plays it when the scene starts.
    /// </summary>
    public class CutsceneTrigger : MonoBehaviour
    {
        public StartMethod StartMethod;
        public Cutscene Cutscene;

        private void Start()
        {
            if (StartMethod == StartMethod.OnStart && Cutscene != null)
            {
                Cutscene.Play();
            }
        }
    }
}
