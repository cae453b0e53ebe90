using System;
using DG.Tweening;
using UnityEngine;

/// <summary>
/// The game's helpers under their earlier name. Each member does the same as the one of the same
/// name in HamsterdamExtensions, which holds the extension methods (only one class may, or the
/// calls written as this.SetDelayCall(...) would be ambiguous).
/// </summary>
public static class EllerelExtensions
{
	public enum eEditorGameObjectIcon
	{
		LABEL,
		ICON_NAME
	}

	public static void SetDelayCall(object owner, float delay, Action callback, int repeatTimes = 0, bool ignoreTimeScale = false)
	{
		HamsterdamExtensions.SetDelayCall(owner, delay, callback, repeatTimes, ignoreTimeScale);
	}

	public static void RemoveDelayCall(object owner, Action callback)
	{
		HamsterdamExtensions.RemoveDelayCall(owner, callback);
	}

	public static Tweener CreateDummyTween()
	{
		return HamsterdamExtensions.CreateDummyTween();
	}

	public static T ParseEnum<T>(string value) where T : struct
	{
		return HamsterdamExtensions.ParseEnum<T>(value);
	}

	public static T ParseEnum<T>(int value) where T : struct
	{
		return HamsterdamExtensions.ParseEnum<T>(value);
	}

	public static bool HasParameter(Animator animator, int nameHash)
	{
		return HamsterdamExtensions.HasParameter(animator, nameHash);
	}

	public static Component CopyComponent(Component original, GameObject destination)
	{
		return HamsterdamExtensions.CopyComponent(original, destination);
	}

	public static float DistancePointToRectangle(Vector2 point, Rect rect)
	{
		return HamsterdamExtensions.DistancePointToRectangle(point, rect);
	}
}
