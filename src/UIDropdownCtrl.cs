/*
 * Sits between a Dropdown and its item objects: items ask IsInteractable for their index and
 * report clicks through ItemClickProcess, which raises OnItemClickEvent.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System;
using System.Collections.Generic;
using UnityEngine.EventSystems;

public class UIDropdownCtrl : MonoBehaviour {

	public Action<int> OnItemClickEvent;
	/// <summary>
	/// By default every item is interactable.
	/// </summary>
	public Func<int, bool> IsItemInteractableCallback = DefaultInteractable;

	Dropdown _dropdown;


	void Awake() {

	}

	void Start() {
	}

	public bool IsInteractable(int itemIndex) {
		return IsItemInteractableCallback(itemIndex);
	}

	public void ItemClickProcess(int itemIndex) {
		if (OnItemClickEvent != null) {
			OnItemClickEvent(itemIndex);
		}
	}


	public void SetItemInteractableCallback(Func<int, bool> callback) {
		IsItemInteractableCallback = callback;
	}

	public void SetOptions(IList<string> options) {

		Dropdown().ClearOptions();
		// AddOptions takes a List, so an IList that is not already one is copied.
		Dropdown().AddOptions(options as List<string> ?? new List<string>(options));
	}

	static bool DefaultInteractable(int itemIndex) {
		return true;
	}

	/// <summary>
	/// Looks up the Dropdown on first use and caches it.
	/// </summary>
	public Dropdown Dropdown() {
		if (_dropdown == null) {
			_dropdown = GetComponent<Dropdown>();
		}

		return _dropdown;
	}
}
