/*
 * Each dropdown item finds its option index and interactable state once in Start and forwards
 * clicks on interactable items to the shared controller.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class UIDropdownItemCtrl : MonoBehaviour, IPointerClickHandler {
	[SerializeField] UIDropdownCtrl _dropDownCtrl;
	int _itemIndex;

	Toggle _toggle;

	// Use this for initialization
	void Start() {
		_toggle = GetComponentInChildren<Toggle>();
		// The first sibling is skipped, so the second child maps to option 0.
		_itemIndex = transform.GetSiblingIndex() - 1;

		_toggle.interactable = _dropDownCtrl.IsInteractable(_itemIndex);
	}


	public void OnPointerClick(PointerEventData eventData) {
		if (!_toggle.IsInteractable()) {
			return;
		}

		_dropDownCtrl.ItemClickProcess(_itemIndex);
	}

}
