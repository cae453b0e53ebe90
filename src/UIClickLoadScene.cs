/*
 * A button that loads a configured scene, either when clicked or when gamepad B is pressed, except
 * while the world map scene is loaded. It also sets a localised quit label, with a sprite icon
 * when an Xbox controller is connected.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class UIClickLoadScene : MonoBehaviour {
	[SerializeField] string _loadSceneName;
	[SerializeField] TextMeshProUGUI lab_Quit;

	Button _button;

	void Awake() {
		_button = GetComponent<Button>();

		// Without a Button, the gamepad handler is not subscribed either.
		if (_button == null) {
			return;
		}

		_button.onClick.AddListener(LoadScene);
		// The static event outlives this object, so OnDestroy unsubscribes it.
		GamepadController.OnPressButtonB += LoadScene;
	}

	void Start() {
		UpdateTextLanguage();
	}

	void UpdateTextLanguage() {
		if (GlobalManager.Instance.IsConnectXBoxController()) {
			// The TMP sprite tag puts icon 2 before the localised text.
			lab_Quit.text = "<sprite index=2> " + StringDataMgr.Instance.GetString("Str_Pause_02");
		}
		else {
			lab_Quit.text = StringDataMgr.Instance.GetString("Str_Pause_02");
		}
	}

	void OnDestroy() {
		GamepadController.OnPressButtonB -= LoadScene;
		if (_button == null) {
			return;
		}
		_button.onClick.RemoveListener(LoadScene);
	}

	private void LoadScene() {
		//if we are in the WorldMap, do nothing
		if (Application.loadedLevelName == "CoreMechanicPhase4_3DWorldMap") {
			return;
		}

		// Both triggers are unhooked once loading starts, so repeated presses do not queue further
		// loads.
		GamepadController.OnPressButtonB -= LoadScene;

		LoadSceneManager.Instance.LoadScene(_loadSceneName);
		if (_button == null) {
			return;
		}
		_button.onClick.RemoveListener(LoadScene);
	}
}
