/*
 * Depending on the loaded scene, finishing the credits scroll either returns to the menu or closes
 * the world-map credits panel.
 */
using UnityEngine;

public class UIEndCreditsCtrl : MonoBehaviour {

	void Awake() {
	}

	void OnDestroy() {
	}

	public void EndCreditsScrollComplete() {
		if (Application.loadedLevelName == "EndCredits") {
			LoadSceneManager.Instance.LoadScene("MenuScene");
		}

		if (Application.loadedLevelName == "CoreMechanicPhase4_3DWorldMap") {
			MapCreditsCtrl.Instance.ClickClose();
		}
	}
}
