/*
 * Flies a thrown citizen along a tween to a goal near the plane, then either on to the boss or off
 * into a bounce-away. Initial must run first: it readies the four flight curves, wires their
 * completion callbacks and creates the first tween so later Kill calls always have a target.
 * FlyingToPlane and FlyingToBoss each pick the mini-boss or the normal curve by the current
 * strategy. _currentFlyingData carries the active curve between the flights. BounceAway and
 * FlyingToBoss read the goal that FlyingToPlane stored in it.
 */
using UnityEngine;

using Ellerel.Utility.CustomStructure;
using DG.Tweening;

public class BossFightProjectileCitizen : BaseCharacterCtrl
{
	public BossFightProjectileCitizen() { }

	[SerializeField] private Transform _moveRoot;
	/// <summary>
	/// Flights move the whole transform along a straight tween, while the height curve writes only
	/// this root's local Y, which layers the arc on top.
	/// </summary>
	[SerializeField] private Transform _heightRoot;
	[SerializeField] private GameObject _trailRendererObject;
	[SerializeField] private Renderer _citizenRenderer;
	[SerializeField] private SimpleFlyingCurveData _flyingToPlaneData;
	[SerializeField] private SimpleFlyingCurveData _bounceAwayData;
	[SerializeField] private SimpleFlyingCurveData _flyingToBossData;

	[Header("Mini Boss Flying Curves")]
	[SerializeField] private SimpleFlyingCurveData _miniBossflyingToPlaneData;
	[SerializeField] private SimpleFlyingCurveData _miniBossflyingToBossData;
	/// <summary>
	/// Only one tween runs at a time: each flight kills this one before assigning a new one.
	/// </summary>
	private Tweener _tweener;
	private SimpleFlyingCurveData _currentFlyingData;
	/// <summary>
	/// Unit vector from the launch point to the plane goal. BounceAway reuses it to push its target
	/// past that goal.
	/// </summary>
	private Vector3 _direction = Vector3.zero;
	private ColorTwoValueAtttribute _citizenColorPreset;
	private FMODAudioDescription _usingFMODDesc;
	private RigDictionary _rigDictionary;
	private Transform _bossTransform;

	private System.Action _finishCallback;
	private System.Action<BossFightProjectileCitizen> _hitBossCallback;

	public Transform BossTransform { set { _bossTransform = value; } }
	public ColorTwoValueAtttribute CitizenColorPreset { get { return _citizenColorPreset; } }
	public System.Action<BossFightProjectileCitizen> HitBossCallback { set { _hitBossCallback = value; } }
	public System.Action FinishCallback { get { return _finishCallback; } set { _finishCallback = value; } }
	public void Initial()
	{
		_usingFMODDesc = FMODAudioManager.GetDefaultDesc();

		_flyingToBossData.Initial( gameObject );
		_flyingToPlaneData.Initial( gameObject );
		_miniBossflyingToPlaneData.Initial( gameObject );
		_miniBossflyingToBossData.Initial( gameObject );
		_rigDictionary = _animator.GetComponent<RigDictionary>();

		// Both plane flights end in BounceAway unless the early stop in FlyingToPlane kills the
		// tween first.
		_flyingToPlaneData.CompleteCallback = () =>
		{
			BounceAway();
		};

		_miniBossflyingToPlaneData.CompleteCallback = () =>
		{
			BounceAway();
		};

		// Both boss flights report the hit and then destroy this citizen.
		_flyingToBossData.CompleteCallback = () =>
		{
			_hitBossCallback.TryInvoke( this );
			Destroy( gameObject );
		};

		_miniBossflyingToBossData.CompleteCallback = () =>
		{
			_hitBossCallback.TryInvoke( this );
			Destroy( gameObject );
		};

		_tweener = HamsterdamExtensions.CreateDummyTween();
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();
	}

	public void SetColorPreset( ColorTwoValueAtttribute preset )
	{
		_citizenColorPreset = preset;

		if ( _citizenRenderer != null )
		{
			_citizenRenderer.materials.ForEach( ( m ) =>
			{
				RandomCitizenColorsDescription.Get().SetCitizenMaterial( m, preset );
			} );
		}
	}

	public void FlyingToPlane( Transform goal, Vector3? assignPosition = null )
	{
		if ( GameplayStrategy.Get().GetCurrentStrategy().StrategyEnumId == eStrategy.FIRST_MINI_BOSS_FIGHT )
		{
			_currentFlyingData = _miniBossflyingToPlaneData;
		}
		else
		{
			_currentFlyingData = _flyingToPlaneData;
		}
		

		_currentFlyingData.Goal = goal;
		var data = _currentFlyingData;

		// With a position given, the height root starts at the curve's value for progress 0 rather
		// than at its current height.
		if ( assignPosition != null && assignPosition.HasValue )
		{
			float height = data.HeightCurve.Evaluate( 0 );
			_heightRoot.localPosition = Vector3.up * height;
		}

		transform.position += data.FromOffset;
		// Measured after FromOffset is applied, so the direction starts from the offset launch
		// point.
		_direction = ( data.Goal.position - transform.position ).normalized;

		_tweener.Kill();
		_tweener = DOTween.To(
			() => transform.position,
			( value ) => { transform.position = value; },
			data.Goal.position + data.GoalOffset,
			data.Duration )
			.SetEase( data.MoveCurve )
			.OnUpdate( () =>
		{
			// Height follows the elapsed fraction of the tween. At half the duration it uses
			// HeightCurve.Evaluate(0.5).
			float height = data.HeightCurve.Evaluate( _tweener.ElapsedPercentage() );
			_heightRoot.localPosition = Vector3.up * height;

			if ( _tweener.ElapsedPercentage() >= 0.95f )
			{
				//Threshold before attacking
				var ext = PlayerCtrlPhase4.Instance.GetComponent<PlayerCtrlBossFightExt>();
				int playerCurrentIndex = ext.CurrentLocIndex;
				if ( !PlayerCtrlPhase4.Instance.IsInState<DummyState>() && BossFightManager.Get().GetMoveLocatorByIndex( playerCurrentIndex, 0 ) == _currentFlyingData.Goal )
				{
					// In DOTween, Kill skips OnComplete, so no bounce-away follows. That is why
					// the finish callback is invoked here, and the citizen is snapped onto the
					// goal with both roots zeroed.
					_tweener.Kill();
					_finishCallback.TryInvoke();

					transform.position = _currentFlyingData.Goal.position;
					_moveRoot.localPosition = Vector3.zero;
					_heightRoot.localPosition = Vector3.zero;

					PlayerCtrlPhase4.Instance.AM.SetTrigger( HashIDs.DoThrow );
					_animator.SetTrigger( HashIDs.DoNext );
				}
			}
		} ).OnComplete( () => { _finishCallback.TryInvoke(); data.CompleteCallback.Invoke(); } );
	}

	public void FlyingToBoss()
	{
		_trailRendererObject.SetActive( false );
		// Runs before _currentFlyingData is replaced, so it still holds the plane goal.
		// FlyingToPlane must therefore have been called first.
		transform.position = _currentFlyingData.Goal.position;

		if ( GameplayStrategy.Get().GetCurrentStrategy().StrategyEnumId == eStrategy.FIRST_MINI_BOSS_FIGHT )
		{
			_currentFlyingData = _miniBossflyingToBossData;
		}
		else
		{
			_currentFlyingData = _flyingToBossData;
		}

		_currentFlyingData.Goal = _bossTransform;
		var data = _currentFlyingData;

		transform.position += data.FromOffset;
		_tweener.Kill();
		_tweener = DOTween.To(
			() => transform.position,
			( value ) => { transform.position = value; },
			data.Goal.position + data.GoalOffset,
			data.Duration )
			.SetEase( data.MoveCurve )
			.OnUpdate( () =>
			{
				float height = data.HeightCurve.Evaluate( _tweener.ElapsedPercentage() );
				_heightRoot.localPosition = Vector3.up * height;
			} ).OnComplete( () => { data.CompleteCallback.Invoke(); } );

			AchievementDataMgr.Instance.SetAchievementDataValue( "ACHIEVE18", 1 );
	}

	/// <summary>
	/// Reached when a plane flight completes without the early stop, and clears the no-miss flag.
	/// </summary>
	private void BounceAway()
	{
		_animator.SetTrigger( HashIDs.FailAttack );

		_currentFlyingData = _bounceAwayData;

		if (GameplayStrategy.Get().GetCurrentStrategy().StrategyEnumId == eStrategy.FIRST_MINI_BOSS_FIGHT)
		{
			_currentFlyingData.Goal = _miniBossflyingToPlaneData.Goal;
		}
		else
		{
			_currentFlyingData.Goal = _flyingToPlaneData.Goal;
		}

		var data = _currentFlyingData;

		_tweener.Kill();
		// The target lies 70 units past the plane goal along _direction. For _direction (0,0,1) it
		// is the goal plus (0,0,70).
		_tweener = DOTween.To(
			() => transform.position,
			( value ) => { transform.position = value; },
			data.Goal.position + _direction * 70,
			data.Duration )
			.SetEase( data.MoveCurve )
			.OnUpdate( () =>
			{
				float height = data.HeightCurve.Evaluate( _tweener.ElapsedPercentage() );
				_heightRoot.localPosition = Vector3.up * height;
			} ).OnComplete( () =>
			{
				Destroy( gameObject );
			} );

		PrototypePhase4Manager.Instance.NoMissHamster = false;
	}
}
