using System;
using UnityEngine;

/// <summary>
/// Base of the interactive (TIA) widgets: buttons, swipes, trails and patterns of them that the
/// player must complete in time. The owner calls Initial, Activate and StartRunning; the widget
/// then reports through its events: OnStartRunningEvents when it starts, OnProgressSuccessfulEvents
/// for each part done, and OnSuccessfulEvents or OnFailEvents at the end. Each widget raises its
/// events itself in its overrides; the base methods are the common hooks and only Activate and
/// Deactivate (showing or hiding the widget, and taking input or not) do work here.
/// With DEBUG_AUTO_COMPLETE set, widgets turn every failure into a success.
/// </summary>
public class BaseIAWidget : MonoBehaviour
{
	public static bool DEBUG_AUTO_COMPLETE = false;

	public Action OnSuccessfulEvents;
	public Action OnFailEvents;
	public Action<BaseIAWidget> OnProgressSuccessfulEvents;
	public Action<BaseIAWidget> OnStartRunningEvents;

	// Set while the widget is deactivated: its input handlers ignore taps and swipes.
	protected bool _isDisable;

	public virtual void Initial()
	{
	}

	public virtual void StartRunning()
	{
	}

	public virtual void DoSuccessProcess()
	{
	}

	public virtual void DoProgressSuccessProcess()
	{
	}

	public virtual void DoFailProcess()
	{
	}

	public virtual void Activate()
	{
		_isDisable = false;
		gameObject.SetActive(true);
	}

	public virtual void Deactivate()
	{
		_isDisable = true;
		gameObject.SetActive(false);
	}

	public virtual void Update()
	{
	}

	protected virtual void OnDestroy()
	{
	}
}
