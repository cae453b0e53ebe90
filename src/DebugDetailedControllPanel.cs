/*
 * Initializes the enemy and other debug controls on Awake and tears them down on destroy. It
 * refreshes the enemy readout each frame only while the root's own active flag is set, and it
 * exposes a setter for the scene's ambient light color.
 */
using Ellerel.Debugging.CustomStructure;
using UnityEngine;

public class DebugDetailedControllPanel : MonoBehaviour {
    [SerializeField]
    private GameObject _root;
    [SerializeField]
    private EnemyDetailedControl _enemyDetailedControl;
    [SerializeField]
    private OtherDetailedControl _otherDetailedControl;

    private void Awake() {
        _enemyDetailedControl.Initial();
        _otherDetailedControl.Initial();
    }

    private void OnDestroy() {
        _enemyDetailedControl.Destroy();
        _otherDetailedControl.Destroy();
    }

    private void Update() {
        if (!_root.activeSelf) { return; }

        _enemyDetailedControl.Update();
    }


    #region Test Other

    public void Debug_ChangeAmbientColor(Color c) {
        RenderSettings.ambientLight = c;
    }
    #endregion
}
