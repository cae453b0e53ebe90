/*
 * On Awake, writes "ver:" plus the version string into the assigned TextMeshPro label, if one is
 * set.
 */
using UnityEngine;
using TMPro;

public class UIVersionNumber : MonoBehaviour {
    [SerializeField] TextMeshProUGUI _text;

    private void Awake() {
        if (_text != null) {
            _text.text = "ver:" + HamsterdamDefine.GetVersionString();
        }
    }
}
