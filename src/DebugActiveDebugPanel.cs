/*
 * Singleton debug panel that shows or hides itself on Start per SceneMenuMgr.SHOW_DEBUG_PANEL, and
 * moves itself to last sibling so it draws above its siblings.
 */
using UnityEngine;

public class DebugActiveDebugPanel : MonoBehaviour {
    public static  DebugActiveDebugPanel Instance { get; private set; }

    private void Awake() {
        Instance = this;
    }

    private void Start() {
        gameObject.SetActive(SceneMenuMgr.SHOW_DEBUG_PANEL);
        transform.SetAsLastSibling();
    }

    public void SetActivePanel(bool open) {
        gameObject.SetActive(open);
    }
}
