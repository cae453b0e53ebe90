/*
 * Runs one cage in a boss fight. It sets itself up as empty, boarded or holding a citizen, counts
 * taps on a boarded cage until it breaks, and tweens itself down to a stored goal position.
 * Initial puts a dummy tween in _tweening and resets the tap count. SetFallingGoal stores the
 * target that DoFalling moves toward, so it must be called first. _tweening holds the one active
 * move and is swapped for a dummy tween after it is stopped or finishes. The landing effects and
 * AttachObject only act while the current strategy is one of the two third-boss fights.
 */
using DG.Tweening;
using Ellerel.Character.CustomStructure;
using Ellerel.Parameter.CustomStructure;
using System;
using UnityEngine;
using UnityEngine.EventSystems;

public class BossFightCageCtrl : MonoBehaviour, IPointerClickHandler
{
	[Header("---------------------")]
	[SerializeField]
	private int _requireTapAmountToBreakCage = 3;

	[SerializeField]
	private GameObject _goRoot;

	[SerializeField]
	private GameObject _goLock;

	[SerializeField]
	private GameObject _goBoardsIntact;

	[SerializeField]
	private GameObject _goBoardsBroken;

	[SerializeField]
	private GameObject _goCitizen;

	[SerializeField]
	private GameObject _goDoor;

	[SerializeField]
	private Renderer _citizenRenderer;

	[SerializeField]
	private Animator _animator;

	[SerializeField]
	private Transform _climbLocator;

	[SerializeField]
	private HitEffectEventData _onBlockedCageTapEffect;

	[Header("---------------------")]
	[SerializeField]
	private HitEffectEventData _onBlockedCageTapDestructionEffect;

	[Header("---------------------")]
	[SerializeField]
	private float _horizonFallingDuration = 0.5f;

	[SerializeField]
	private AnimationCurve _horizonFallingCurve;

	[SerializeField]
	private float _verticalFallingDuration = 0.8f;

	[SerializeField]
	private AnimationCurve _verticalFallingCurve;

	[SerializeField]
	private HitEffectEventData _onCageDestructionEffect;

	private Vector3 _fallingGoal;

	private int _fallingIndex;

	private Tween _tweening;

	private bool _isFalling;

	/// <summary>
	/// Reset only in Initial. After a break the cage is no longer BLOCK, so further taps stop
	/// adding to it.
	/// </summary>
	private int _accuTapAmount;

	private bool _isDoorOpen;

	private eBossFightCage _type;

	public GameObject GoBoardsBroken => _goBoardsBroken;

	public Animator Animator => _animator;

	public eBossFightCage Type => _type;

	public bool IsFalling => _isFalling;

	public int FallingIndex => _fallingIndex;

	public Transform ClimbLocator => _climbLocator;

	public void Initial()
	{
		_isFalling = false;
		_accuTapAmount = 0;
		_tweening = HamsterdamExtensions.CreateDummyTween();
		_goDoor.SetActive(true);
		_goCitizen.SetActive(false);
		// Only the visual root gets the random yaw, between -5 and 5 degrees, so the falling
		// transform keeps its own rotation.
		_goRoot.transform.localRotation = Quaternion.Euler(0f, UnityEngine.Random.Range(-5f, 5f), 0f);
		ColorTwoValueAtttribute randomPreset = RandomCitizenColorsDescription.Get().GetRandomPreset();
		if (randomPreset != null)
		{
			// Applies the chosen colour preset to every material on the citizen renderer. This is
			// skipped when no preset is returned.
			_citizenRenderer.materials.ForEach(delegate(Material m)
			{
				RandomCitizenColorsDescription.Get().SetCitizenMaterial(m, randomPreset);
			});
		}
	}

	public void TryRemoveBoard(bool removeAll)
	{
		// A cage holding a citizen keeps its lock and boards untouched, whatever removeAll is.
		if (_type == eBossFightCage.HAS_CITIZEN)
		{
			return;
		}
		if (!removeAll)
		{
			_goBoardsIntact.SetActive(false);
			_goBoardsBroken.SetActive(true);
		}
		else
		{
			SetType(eBossFightCage.EMPTY);
		}
	}

	public void TryOpenDoor()
	{
		if (!_isDoorOpen)
		{
			_isDoorOpen = true;
			_animator.SetTrigger("DoOpenGate");
		}
	}

	public void TryCloseDoor()
	{
		if (_isDoorOpen)
		{
			_isDoorOpen = false;
			_animator.SetTrigger("DoCloseGate");
		}
	}

	/// <summary>
	/// BLOCK and RELEASE_CITIZEN leave citizen visibility as it was, and RELEASE_CITIZEN also
	/// leaves the boards alone. With initialClick set, the type change counts as one tap, which
	/// only has an effect when the new type is BLOCK.
	/// </summary>
	public void SetType(eBossFightCage type, bool initialClick = false)
	{
		_type = type;
		switch (type)
		{
		case eBossFightCage.EMPTY:
			_goBoardsIntact.SetActive(false);
			_goBoardsBroken.SetActive(false);
			_goLock.SetActive(false);
			_goCitizen.SetActive(false);
			break;
		case eBossFightCage.BLOCK:
			_goBoardsIntact.SetActive(true);
			_goBoardsBroken.SetActive(false);
			_goLock.SetActive(false);
			break;
		case eBossFightCage.HAS_CITIZEN:
			_goBoardsIntact.SetActive(false);
			_goBoardsBroken.SetActive(false);
			_goLock.SetActive(true);
			_goCitizen.SetActive(true);
			break;
		case eBossFightCage.RELEASE_CITIZEN:
			_goLock.SetActive(false);
			_goCitizen.GetComponent<Animator>().SetTrigger(HashIDs.DoNext);
			break;
		}
		if (initialClick)
		{
			// Passing null works because OnPointerClick never reads its argument.
			OnPointerClick(null);
		}
	}

	public void SetType(SpawnCageTypeRatio spawnRatio, bool initialClick = false)
	{
		SetType(spawnRatio.GetRandomType(), initialClick);
	}

	public void SetFallingIndex(int index)
	{
		_fallingIndex = index;
	}

	public void SetFallingGoal(Vector3 goal)
	{
		_fallingGoal = goal;
		_isFalling = true;
	}

	public void DoFalling(float delayTime = 0f, bool horizontalCages = false, Action completeCallback = null)
	{
		if (horizontalCages)
		{
			DoFalling(delayTime, _horizonFallingDuration, completeCallback, _horizonFallingCurve);
		}
		else
		{
			DoFalling(delayTime, _verticalFallingDuration, completeCallback, _verticalFallingCurve);
		}
	}

	public void DoFalling(float delayTime = 0f, float duration = 0.5f, Action completeCallback = null, AnimationCurve curve = null)
	{
		// A null curve falls back to the horizontal curve.
		curve = ((curve == null) ? _horizonFallingCurve : curve);
		_animator.SetTrigger(HashIDs.Fall);
		string cageStartToFallEvent = FMODAudioManager.GetDefaultDesc().ThirdBossFightParams.CageStartToFallEvent;
		FMODAudioManager.Get().PlayOneShot(cageStartToFallEvent);
		Transform t = base.transform;
		// Stops any earlier move, so two tweens never write the position at once.
		_tweening.Kill();
		// Tweens the world position from where it is now to _fallingGoal over duration seconds,
		// after delayTime.
		_tweening = DOTween.To(() => t.position, delegate(Vector3 value)
		{
			t.position = value;
		}, _fallingGoal, duration).SetEase(curve).SetDelay(delayTime).OnComplete(delegate
		{
			// Under any other strategy the completion does nothing: _isFalling stays true and
			// completeCallback is not invoked.
			if (GameplayStrategy.Get().GetCurrentStrategy().StrategyEnumId == eStrategy.THIRD_BOSS_FIGHT || GameplayStrategy.Get().GetCurrentStrategy().StrategyEnumId == eStrategy.THIRD_MINI_BOSS_FIGHT)
			{
				_isFalling = false;
				completeCallback?.Invoke();
				_tweening = HamsterdamExtensions.CreateDummyTween();
				if (_type == eBossFightCage.BLOCK)
				{
					// A boarded cage that lands less than 1 unit from the player becomes EMPTY.
					float distanceToPimm = Vector3.Distance(base.transform.position, PlayerCtrlPhase4.Instance.transform.position);
					if (distanceToPimm < 1f)
					{
						SetType(eBossFightCage.EMPTY);
					}
				}
				cageStartToFallEvent = FMODAudioManager.GetDefaultDesc().ThirdBossFightParams.CageLandsFallEvent;
				FMODAudioManager.Get().PlayOneShot(cageStartToFallEvent);
			}
		});
	}

	public void StopFalling(bool complete = true)
	{
		// With complete true, DOTween jumps the tween to its end first, so the OnComplete logic in
		// DoFalling still runs.
		_tweening.Kill(complete);
		_tweening = HamsterdamExtensions.CreateDummyTween();
	}

	public void HitPlayerOnThisCage()
	{
		int platformIndex = ThirdBossFightObjects.Get().GetPlatformIndex(this);
		PlayerCtrl3rdBossFightExt component = PlayerCtrlPhase4.Instance.GetComponent<PlayerCtrl3rdBossFightExt>();
		// The player is hurt only when standing on the platform index this cage occupies.
		if (!(component == null) && component.StandPlatformIndex == platformIndex)
		{
			component.PlatformBreakHurt(this);
		}
	}

	public void AttachObject(Transform t)
	{
		if (GameplayStrategy.Get().GetCurrentStrategy().StrategyEnumId == eStrategy.THIRD_BOSS_FIGHT || GameplayStrategy.Get().GetCurrentStrategy().StrategyEnumId == eStrategy.THIRD_MINI_BOSS_FIGHT)
		{
			t.SetParent(_climbLocator);
			t.localPosition = Vector3.zero;
		}
	}

	public void UnAttachObjects()
	{
		Transform locator = _climbLocator.transform;
		// Walks backward because each SetParent(null) removes a child from the locator and shifts
		// the later indices down.
		for (int i = locator.childCount - 1; i >= 0; i--)
		{
			locator.GetChild(i).SetParent(null);
		}
	}

	public void Break()
	{
		if (_onCageDestructionEffect != null)
		{
			HamsterdamEffects.Get().EnableOnceParticle(_onCageDestructionEffect, GetComponent<RigDictionary>());
		}
		HitPlayerOnThisCage();
		if (_type == eBossFightCage.HAS_CITIZEN)
		{
			// Breaking a cage that still holds a citizen clears the no-miss flag for this fight.
			StageDataMgr.Instance.NoMissHamsterInBoss3Phase1 = false;
		}
	}

	public void ClickOnce()
	{
		OnPointerClick(null);
	}

	public void OnPointerClick(PointerEventData pointerEventData)
	{
		if (Type == eBossFightCage.BLOCK)
		{
			if (_onBlockedCageTapEffect != null)
			{
				HamsterdamEffects.Get().EnableOnceParticle(_onBlockedCageTapEffect, GetComponent<RigDictionary>());
			}
			_accuTapAmount++;
			// The first tap only swaps the boards.
			if (_accuTapAmount == 1)
			{
				TryRemoveBoard(false);
			}
			// With the threshold at 3, taps 1 and 2 leave the cage boarded and tap 3 empties it.
			if (_accuTapAmount >= _requireTapAmountToBreakCage)
			{
				TryRemoveBoard(true);
				if (_onBlockedCageTapDestructionEffect != null)
				{
					HamsterdamEffects.Get().EnableOnceParticle(_onBlockedCageTapDestructionEffect, GetComponent<RigDictionary>());
				}
				// Sets the achievement value to 1 each time a cage is broken by taps.
				AchievementDataMgr.Instance.SetAchievementDataValue("ACHIEVE16", 1);
			}
		}
	}
}
