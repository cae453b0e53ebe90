using System;
using UnityEngine;

/// <summary>
/// Create New Button in Inspector.
/// example:
///[InspectorButton("OnButtonClicked")]
///bool clickMe;
///
///[InspectorButton("OnButton2Clicked", ButtonWidth = 200)]
///bool clickMe2;
///
///void OnButtonClicked() {
///	Debug.Log("button pressed");
///}
///
///void OnButton2Clicked() {
///	Debug.Log("button 2 pressed");
///}
/// </summary>
[AttributeUsage(AttributeTargets.Field)]
public class InspectorButtonAttribute : PropertyAttribute {

	/// <summary>
	/// Read when each attribute is constructed, so changing it affects only attributes created
	/// afterwards.
	/// </summary>
	public static float kDefaultButtonWidth = 80;

	public readonly string MethodName;

	/// <summary>
	/// Starts as the default width and can be overridden through ButtonWidth.
	/// </summary>
	private float _buttonWidth = kDefaultButtonWidth;

	public InspectorButtonAttribute(string MethodName) {
		this.MethodName = MethodName;
	}

	/// <summary>
	/// Button's Width (pixel) ，default value is 80.
	/// </summary>
	public float ButtonWidth {
		get {
			return _buttonWidth;
		}
		set {
			_buttonWidth = value;
		}
	}
}
