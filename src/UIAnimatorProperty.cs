/*
 * Defines how a UI animation reads, writes and interpolates one kind of property on a Unity
 * object. Each subclass fixes the target type and value type and exposes a shared, stateless
 * Instance. Callers can capture a start state with GetTargetState, blend toward an end state with
 * Lerp, and apply the result with SetTargetState.
 */
using UnityEngine;
using UnityEngine.UI;

public abstract class UIAnimatorProperty<TTarget, TProperty> where TTarget : UnityEngine.Object
{
	public abstract TProperty GetTargetState(TTarget target);

	public abstract void SetTargetState(TTarget target, TProperty value);

	public abstract TProperty Lerp(TProperty from, TProperty to, float progress);
}
public class UIAnimatorToggleProperty : UIAnimatorProperty<GameObject, bool>
{
	public static readonly UIAnimatorToggleProperty Instance = new UIAnimatorToggleProperty();
	public override bool GetTargetState(GameObject target)
	{
		return target.activeSelf;
	}

	public override void SetTargetState(GameObject target, bool value)
	{
		target.SetActive(value);
	}

	public override bool Lerp(bool from, bool to, float progress)
	{
		// Booleans cannot blend, so the value switches at the midpoint: progress 0.5 still gives
		// from, and 0.51 gives to.
		return progress > 0.5 ? to : from;
	}
}
public class UIAnimatorScaleProperty : UIAnimatorProperty<RectTransform, Vector2>
{
	public static readonly UIAnimatorScaleProperty Instance = new UIAnimatorScaleProperty();

	public override Vector2 GetTargetState(RectTransform target)
	{
		// localScale is a Vector3, and the implicit conversion to Vector2 drops z.
		return target.localScale;
	}

	public override void SetTargetState(RectTransform target, Vector2 value)
	{
		// z is always written as 1, whatever it was before.
		target.localScale = new Vector3(value.x, value.y, 1f);
	}

	public override Vector2 Lerp(Vector2 from, Vector2 to, float progress)
	{
		return MathLib.Lerp(from, to, progress);
	}
}
public class UIAnimatorAnchorProperty : UIAnimatorProperty<RectTransform, Vector2>
{
	public static readonly UIAnimatorAnchorProperty Instance = new UIAnimatorAnchorProperty();

	public override Vector2 GetTargetState(RectTransform target)
	{
		return target.anchoredPosition;
	}

	public override void SetTargetState(RectTransform target, Vector2 value)
	{
		// anchoredPosition is measured relative to the anchors, not in world space.
		target.anchoredPosition = value;
	}

	public override Vector2 Lerp(Vector2 from, Vector2 to, float progress)
	{
		return MathLib.Lerp(from, to, progress);
	}
}
public class UIAnimatorSizeDeltaProperty : UIAnimatorProperty<RectTransform, Vector2>
{
	public static readonly UIAnimatorSizeDeltaProperty Instance = new UIAnimatorSizeDeltaProperty();

	public override Vector2 GetTargetState(RectTransform target)
	{
		return target.sizeDelta;
	}

	public override void SetTargetState(RectTransform target, Vector2 value)
	{
		// sizeDelta is the size beyond the area spanned by the anchors, so it equals the actual
		// size only when the anchors coincide.
		target.sizeDelta = value;
	}

	public override Vector2 Lerp(Vector2 from, Vector2 to, float progress)
	{
		return MathLib.Lerp(from, to, progress);
	}
}
public class UIAnimatorColorProperty : UIAnimatorProperty<Graphic, Color>
{
	public static readonly UIAnimatorColorProperty Instance = new UIAnimatorColorProperty();

	public override Color GetTargetState(Graphic target)
	{
		return target.color;
	}

	public override void SetTargetState(Graphic target, Color value)
	{
		// Graphic is the base class of uGUI Image and Text, so one property serves both.
		target.color = value;
	}

	public override Color Lerp(Color from, Color to, float progress)
	{
		return MathLib.Lerp(from, to, progress);
	}
}
public class UIAnimatorCanvasAlphaProperty : UIAnimatorProperty<CanvasGroup, float>
{
	public static readonly UIAnimatorCanvasAlphaProperty Instance = new UIAnimatorCanvasAlphaProperty();

	public override float GetTargetState(CanvasGroup target)
	{
		return target.alpha;
	}

	public override void SetTargetState(CanvasGroup target, float value)
	{
		// CanvasGroup alpha multiplies the alpha of every graphic under the group.
		target.alpha = value;
	}

	public override float Lerp(float from, float to, float progress)
	{
		return MathLib.Lerp(from, to, progress);
	}
}
