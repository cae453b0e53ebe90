/*
 * Holds two resource bars, PnC and execution, that start hidden. Start sets their maxima from
 * their thresholds. Their buttons are wired to ClickBar while the component is enabled, and
 * UpdateFillAmount animates an Image fill toward a ratio with a short DOTween tween.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using Ellerel;

public class UIUnlinkedResources : MonoBehaviour
{

	public static UIUnlinkedResources Instance { get; private set; }

	[SerializeField]
	public GameObject win_PnCBar;
	[SerializeField]
	private Image pic_PnCFill;
	[SerializeField]
	public GameObject btn_PnC;
	[SerializeField]
	private GameObject btn_Bar;

	[SerializeField]
	public GameObject win_ExecutionBar;
	[SerializeField]
	private Image pic_ExecutionFill;

	private int MaxPnCValue = 25;
	private int MaxExecutionValue = 25;

	private int NowPnCValue;
	private int NowExecutionValue;

	public int PnC_THRESHOLD = 5;
	int EXECUTION_THRESHOLD = 12;

	private static float TWEEN_BAR_DURATION = 0.05f;

	private Tween tweenPnCBar;
	private Tween tweenExecuBar;

	protected virtual void OnEnable()
	{
		// Paired with RemoveAllListeners in OnDisable, so repeated enable cycles leave one runtime
		// listener per button instead of stacking them.
		btn_PnC.GetComponent<Button>().onClick.AddListener(() => ClickBar(btn_PnC));
		btn_Bar.GetComponent<Button>().onClick.AddListener(() => ClickBar(btn_Bar));
	}

	//Once disabled, all of the previously registered delegates are unregistered.
	protected virtual void OnDisable()
	{
		btn_PnC.GetComponent<Button>().onClick.RemoveAllListeners();
		btn_Bar.GetComponent<Button>().onClick.RemoveAllListeners();
	}

	void Awake()
	{
		Instance = this;
	}
	void Start()
	{
		win_PnCBar.SetActive( false );
		win_ExecutionBar.SetActive( false );
		// The execution maximum comes from the active parameter set, replacing the default of 25.
		// The PnC maximum is PnC_THRESHOLD, which is 5 unless changed in the inspector.
		EXECUTION_THRESHOLD = EllerelParameter.Instance.UsingParam.ExecutionResourcesParameter.ExecutionResourcesThreshold;
		MaxPnCValue = PnC_THRESHOLD;
		MaxExecutionValue = EXECUTION_THRESHOLD;
	}

	void UpdateFillAmount( Image pic_Fill, float NewRatio ,Tween tweenBar)
	{
		// Kill(false) stops the previous tween without completing it, so the new tween starts from
		// the fill currently shown.
		tweenBar.Kill(false);
		tweenBar = DOTween.To(() => pic_Fill.fillAmount,
				   value => pic_Fill.fillAmount = value,
				   NewRatio, TWEEN_BAR_DURATION);
	}

	/// <summary>
	/// Button : Click
	/// </summary>
	/// <param name="btn"></param>
	void ClickBar( GameObject btn )
	{
		

	}

	private void Update()
	{
		
	}
}
