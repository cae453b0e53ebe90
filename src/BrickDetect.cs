using System;
using System.Collections.Generic;
using Lean;
using UnityEngine;

/// <summary>
/// The brick (garbage can) attack of the fighter scene. An enemy's throw animation first picks a
/// brick up (CreateProjectile) and then lets it fly at the player (ThrowGarbageCan). A swipe while
/// a thrown brick is in the air catches it: the brick is queued in LstBrickObj for the player's
/// kick, whose KickBrick animation event sends it back at the thrower.
/// Bricks thrown from position D go through ProjectileCtrl.BeBreak and LstProjectileObj instead.
/// </summary>
public class BrickDetect : MonoBehaviour
{
	public static BrickDetect Instance { get; private set; }

	/// <summary>
	/// Raised when a swipe catches a flying brick.
	/// </summary>
	public static Action SwipeOnEvent;

	/// <summary>
	/// Set while a swipe must not catch a brick (e.g. before a tutorial asks for it).
	/// </summary>
	public bool CanNotSwipeNow;

	/// <summary>
	/// True from the throw until the brick hits the player or is kicked.
	/// </summary>
	public bool IsThrowBrickNow;

	/// <summary>
	/// Caught bricks waiting for the player's kick, oldest first.
	/// </summary>
	public List<ProjectileCtrl> LstBrickObj = new List<ProjectileCtrl>();

	/// <summary>
	/// Bricks from position D broken by the player, waiting for the kick, oldest first.
	/// </summary>
	public List<ProjectileCtrl> LstProjectileObj = new List<ProjectileCtrl>();

	/// <summary>
	/// Bricks picked up by an enemy and not thrown yet.
	/// </summary>
	private readonly List<ProjectileCtrl> _heldBricks = new List<ProjectileCtrl>();

	private void Awake()
	{
		Instance = this;
	}

	private void OnDestroy()
	{
		if (Instance == this)
		{
			Instance = null;
		}
	}

	private void OnEnable()
	{
		LeanTouch.OnFingerSwipeUp += OnFingerSwipe;
		LeanTouch.OnFingerSwipeDown += OnFingerSwipe;
		LeanTouch.OnFingerSwipeLeft += OnFingerSwipe;
		LeanTouch.OnFingerSwipeRight += OnFingerSwipe;
	}

	private void OnDisable()
	{
		LeanTouch.OnFingerSwipeUp -= OnFingerSwipe;
		LeanTouch.OnFingerSwipeDown -= OnFingerSwipe;
		LeanTouch.OnFingerSwipeLeft -= OnFingerSwipe;
		LeanTouch.OnFingerSwipeRight -= OnFingerSwipe;
	}

	/// <summary>
	/// The enemy picks up a new brick: it is made from the pool and held at the enemy's hand.
	/// </summary>
	public void CreateProjectile(EnemyCtrlPhase4 enemy)
	{
		if (enemy == null || ObjPoolPhase4.Instance == null)
		{
			return;
		}
		GameObject go = ObjPoolPhase4.Instance.CreateSimpleBrick();
		ProjectileCtrl brick = go.GetComponent<ProjectileCtrl>();
		if (brick == null)
		{
			brick = go.AddComponent<ProjectileCtrl>();
		}
		brick.Enemy = enemy;

		Transform hand = enemy.RigDictionary != null ? enemy.RigDictionary.FindRigTransformByName("RightHand") : null;
		Transform holder = hand != null ? hand : enemy.transform;
		go.transform.position = holder.position;
		go.transform.SetParent(holder, true);

		_heldBricks.Add(brick);
	}

	/// <summary>
	/// Every held brick is let go towards the player.
	/// </summary>
	public void ThrowGarbageCan()
	{
		for (int i = 0; i < _heldBricks.Count; i++)
		{
			ProjectileCtrl brick = _heldBricks[i];
			if (brick != null)
			{
				brick.Throw();
			}
		}
		_heldBricks.Clear();
	}

	private void OnFingerSwipe(LeanFinger finger)
	{
		if (CanNotSwipeNow || !IsThrowBrickNow)
		{
			return;
		}
		ProjectileCtrl brick = FindFlyingBrick();
		if (brick == null)
		{
			return;
		}
		brick.OpenRotate(false);
		IsThrowBrickNow = false;

		if (SwipeOnEvent != null)
		{
			SwipeOnEvent();
		}
		// A brick from position D waits for the kick where KickBrick takes it (LstProjectileObj, through BeBreak).
		if (SceneMenuMgr.Instance.ProjectileFromPosD)
		{
			brick.BeBreak();
			return;
		}
		LstBrickObj.Add(brick);
		if (PlayerCtrlPhase4.Instance != null)
		{
			PlayerCtrlPhase4.Instance.KickProjectile(brick.Enemy);
		}
	}

	/// <summary>
	/// The thrown brick not yet caught: thrown bricks sit under the projectile root.
	/// </summary>
	private ProjectileCtrl FindFlyingBrick()
	{
		Transform root = LocatorManager.Get().GetLocator(eLocatorType.PROJETILE_ROOT);
		if (root == null)
		{
			return null;
		}
		foreach (ProjectileCtrl brick in root.GetComponentsInChildren<ProjectileCtrl>())
		{
			if (!LstBrickObj.Contains(brick) && !LstProjectileObj.Contains(brick))
			{
				return brick;
			}
		}
		return null;
	}
}
