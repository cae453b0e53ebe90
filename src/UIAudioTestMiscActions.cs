/*
 * If an enemy is in A, sends it back to B, clears it from the manager and sets the camera's
 * ToDefault flag to false.
 */
using UnityEngine;

public class UIAudioTestMiscActions : MonoBehaviour {
    public void ClearA() {
        if (PrototypePhase4Manager.Instance.CurrentEnemyInA != null) {
            PrototypePhase4Manager.Instance.CurrentEnemyInA.BackToB();
            PrototypePhase4Manager.Instance.ClearCurrentEnemyInA();
            Ellerel.CustomCamera.CameraCtrl.Get().Animator.SetBool("ToDefault", false);
        }
    }
}
