/*
 * Moves a UI marker along a bar between a start icon and a goal icon according to how far an owner
 * object is from a world goal. Callers give the icon and world endpoints, set an owner and enable
 * updating. Each frame, Update then maps the owner's remaining distance onto the span between the
 * two icon positions. Once the owner is destroyed, the marker unregisters itself from
 * UIRunnerDistanceBar.
 */
using UnityEngine;
using Ellerel.UI.CustomStructure;

public class UIRunnerDistanceBar_Icon : MonoBehaviour
{
	#region --- SERIALIZE FIELD ---------------------------------------------------------------------------------
	[SerializeField] private RectTransform rtRoot;

	[Header("Don't need to assign these 10 fields, it's for debugging")]
	[SerializeField] private GameObject _goOwner;
	[SerializeField] private RectTransform _rtIconStart;
	[SerializeField] private RectTransform _rtIconGoal;
	[SerializeField] private Vector3 _startIconPosition;
	[SerializeField] private Vector3 _goalIconPosition;
	[SerializeField] private Transform _startWorldTransform;
	[SerializeField] private Transform _goalWorldTransform;
	[SerializeField] private Vector3 _startWorldPosition;
	[SerializeField] private Vector3 _goalWorldPosition;
	[SerializeField] private bool _update;

	[Header("--------OPT-------")]
	[SerializeField] private RectTransform _rtOnImage;
	[SerializeField] private RectTransform _rtOffImage;
	#endregion


	#region --- PRIVATE VARIABLE --------------------------------------------------------------------------------
	private eUIRunnerDistanceBarMode _usingMode;
	#endregion


	#region --- MONOBEHAVIOUR METHOD ----------------------------------------------------------------------------
	private void Awake()
	{
		if (rtRoot == null)
		{
			// Falls back to this object's own transform, so SetPosition and Update have a root to
			// move.
			rtRoot = transform as RectTransform;
		}

		// The marker starts in its off state until a caller switches it on.
		SetStatus(false);
	}
	#endregion


	#region --- PUBLIC METHOD -----------------------------------------------------------------------------------
	public void Deactivate()
	{
		gameObject.SetActive(false);
	}

	public void Activate()
	{
		gameObject.SetActive(true);
	}

	public void SetStatus(bool isOn)
	{
		// Both images are optional, and nothing is toggled unless both are assigned.
		if (_rtOffImage == null || _rtOnImage == null)
		{
			return;
		}

		_rtOnImage.gameObject.SetActive(isOn);
		_rtOffImage.gameObject.SetActive(!isOn);
	}

	public void SetPosition(Vector3 position)
	{
		rtRoot.position = position;
	}

	public void SetOwner(GameObject go)
	{
		_goOwner = go;
	}

	public void EnableUpdate()
	{
		_update = true;
	}

	public void DisableUpdate()
	{
		_update = false;
	}

	public void SetIconRectTransforms(RectTransform start, RectTransform goal)
	{
		_rtIconStart = start;
		_rtIconGoal = goal;

		// Icon positions are captured once here, so later moves of the icons are not followed.
		_startIconPosition = start.position;
		_goalIconPosition = goal.position;
	}

	public void ClearIconRectTransforms()
	{
		_rtIconStart = null;
		_rtIconGoal = null;
	}

	public void SetWorldTransformsMode(Transform start, Transform goal)
	{
		_usingMode = eUIRunnerDistanceBarMode.WORLD_TRANSFORM;

		_startWorldTransform = start;
		_goalWorldTransform = goal;

		// The start and goal distance is fixed now, while the goal transform itself is read again
		// in every Update.
		_startWorldPosition = start.position;
		_goalWorldPosition = goal.position;
	}

	public void SetTimeElapsedMode(float startTime, float currentTime, float goalTime)
	{
		_usingMode = eUIRunnerDistanceBarMode.TIME_ELAPSED;
	}
	#endregion


	#region --- PRIVATE METyOD ----------------------------------------------------------------------------------
	private void Update()
	{
		if (_update == false)
		{
			return;
		}

		// Unity's null check also catches an owner that has been destroyed.
		if (_goOwner == null)
		{
			UIRunnerDistanceBar.Get().UnRegisterIcon(this);
			return;
		}

		if (_rtIconStart == null || _rtIconGoal == null)
		{
			return;
		}

		float maxDistance = Vector3.Distance(_startWorldPosition, _goalWorldPosition);
		float distanceToGoal = Vector3.Distance(_goOwner.transform.position, _goalWorldTransform.position);

		// For example, with a goal 100 units from the start and the owner 25 units away, the ratio
		// is 0.25. An owner farther away than the start clamps to 1.
		float lerpRatio = distanceToGoal / maxDistance;
		lerpRatio = Mathf.Clamp01(lerpRatio);

		// The interpolation runs from goal to start, so a ratio of 0 places the marker on the goal
		// icon.
		Vector3 iconPosition = Vector3.Lerp(_goalIconPosition, _startIconPosition, lerpRatio);
		rtRoot.position = iconPosition;
	}
	#endregion
}
