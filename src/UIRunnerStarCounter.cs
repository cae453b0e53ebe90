/*
 * Stores a star count and shows it as text under a root object it can show or hide. Get returns
 * the instance set in Awake, and returns null after OnDestroy. On Start the root may be shifted
 * down for some screen ratios.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIRunnerStarCounter : MonoBehaviour
{
	static UIRunnerStarCounter ms_Instance;

	public int CurrentStarCount
	{
		get { return _currentStarCount; }
		// Setting the count doesn't refresh the text; UpdateView does that.
		set { _currentStarCount = value; }
	}

	[SerializeField]
	private RectTransform _rtRoot;

	[SerializeField]
	private Text _text;

	int _currentStarCount;

	private void Awake()
	{
		ms_Instance = this;
	}

	// Use this for initialization
	void Start()
	{
		CheckUILayout();
	}

	void OnDestroy()
	{
		ms_Instance = null;
	}

	public void Deactive()
	{
		_rtRoot.gameObject.SetActive(false);
	}

	public void Activate()
	{
		_rtRoot.gameObject.SetActive(true);
	}

	public void UpdateView()
	{
		Activate();

		_text.text = _currentStarCount.ToString();
	}

	private void CheckUILayout()
	{
		if (!HamsterdamParameter.Instance.UsingParam.EnablePartialUIPositionChange)
		{
			return;
		}

		// Runs once, from Start: 4:3 moves the root down 125 units, 16:10 down 25, and any other
		// resolution leaves it unchanged.
		switch (UIResolutionMgr.Instance.NowResolution)
		{
			case eResolutionType.eRESOLUTION_4X3:
				var v3 = _rtRoot.anchoredPosition;
				_rtRoot.anchoredPosition = new Vector2(v3.x, v3.y - 125);
				break;

			case eResolutionType.eRESOLUTION_16X10:
				var v3_16 = _rtRoot.anchoredPosition;
				_rtRoot.anchoredPosition = new Vector2(v3_16.x, v3_16.y - 25);
				break;
		}
	}

	// Update is called once per frame
	void Update()
	{

	}

	public static UIRunnerStarCounter Get()
	{
		return ms_Instance;
	}
}
