/*
 * Scene component that registers itself as a static instance in Awake, clears it in OnDestroy and
 * hands it out through Get, which returns null outside that span. ActiveEffect and DeactiveEffect
 * switch a debuff's visible feedback on and off. DRUNK changes the camera mode and its animator,
 * both fields of view and the rig particles. SCARED toggles particles, BLINDED toggles a UI
 * overlay, and any other type does nothing.
 */
using UnityEngine;
using Ellerel.CustomCamera;

public class PlayerStatusManager : MonoBehaviour
{
	private static PlayerStatusManager ms_Instance;

	void Awake()
	{
		// If several instances exist, Get returns the one that woke last.
		ms_Instance = this;
	}

	void OnDestroy()
	{
		ms_Instance = null;
	}

	// Use this for initialization
	void Start()
	{
	
	}
	
	// Update is called once per frame
	void Update()
	{
	}

	public void ActiveEffect(eDebuffType statusType)
	{
		switch( statusType )
		{
		case eDebuffType.DRUNK:
		{
			Ellerel.CustomCamera.CameraCtrl.Get().SetAnimationCamera(0.05F, this);
			Ellerel.CustomCamera.CameraCtrl.Get().Animator.SetTrigger( HashIDs.DoTransition );
			Ellerel.CustomCamera.CameraCtrl.Get().Animator.SetInteger( HashIDs.GenericType, 0 );
			Ellerel.CustomCamera.CameraCtrl.Get().Animator.SetFloat( HashIDs.IdleType, 2001.0F );
			CurvedWorld_Assistant.SetEagleEyeFOV(90F);
			Camera.main.fieldOfView = 21F;
			PlayerRigParticles.ActivateEffects(HamsterdamDefine.RE_DRUNK);
		}
			break;
		case eDebuffType.SCARED:
		{
			PlayerRigParticles.ActivateEffects(HamsterdamDefine.RE_SCARED);
		}
			break;
		case eDebuffType.BLINDED:
		{
			UIStatusEffects.Get().BlindedUIStatusEffect.Activate();
		}
			break;
		}
	}
	
	public void DeactiveEffect(eDebuffType statusType)
	{
		switch( statusType )
		{
		case eDebuffType.DRUNK:
		{
			// The undo sets both fields of view to 35 and the idle type to 0, fixed values rather
			// than whatever was in place before ActiveEffect ran.
			Ellerel.CustomCamera.CameraCtrl.Get().SetNonAnimationCamera(0.15F, this);
			Ellerel.CustomCamera.CameraCtrl.Get().Animator.SetTrigger( HashIDs.Reset );
			Ellerel.CustomCamera.CameraCtrl.Get().Animator.SetFloat( HashIDs.IdleType, 0F );
			CurvedWorld_Assistant.SetEagleEyeFOV(35F);
			Camera.main.fieldOfView = 35F;
			PlayerRigParticles.DeactivateEffects(HamsterdamDefine.RE_DRUNK);
		}
			break;
		case eDebuffType.SCARED:
		{
			PlayerRigParticles.DeactivateEffects(HamsterdamDefine.RE_SCARED);
		}
			break;
		case eDebuffType.BLINDED:
		{
			UIStatusEffects.Get().BlindedUIStatusEffect.Deactivate();
		}
			break;
		}
	}

	public static PlayerStatusManager Get()
	{
		return ms_Instance;
	}
	
}
