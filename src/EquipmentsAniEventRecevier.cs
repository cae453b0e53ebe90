/*
 * Receives animation events on an equipped character and forwards them to the BottleWeaponCtrl on
 * the same object; if the character controller is not a BottleWeaponCtrl, each handler returns
 * without effect. Handlers that call EventPreProcess stop when it returns false, while the
 * deactivate and mesh handlers skip that check. DeadShow hands the whole object back to
 * ObjectPoolManager.
 */
using UnityEngine;

public class EquipmentsAniEventRecevier : BaseAnimationEventHandler
{
    BaseCharacterCtrl _ctrl;

    protected override void Awake()
    {
		base.Awake ();
        // Fetched once, so the controller must already be on this object when Awake runs.
        _ctrl = GetComponent<BaseCharacterCtrl>();
    }

    void ActiveOwnerOwnerHandEquipments(AnimationEvent e)
    {
		// The handler passes itself and the event to the base class and acts only when it returns
		// true.
		if (!EventPreProcess(ActiveOwnerOwnerHandEquipments, e))
		{
			return;
		}
        BottleWeaponCtrl ctrl = _ctrl as BottleWeaponCtrl;
        if(ctrl == null)
        {
            return;
        }
        ctrl.ActiveOwnerOwnerHandEquipments();
    }

    void DeactiveOwnerHandEquipments(AnimationEvent e)
    {
        BottleWeaponCtrl ctrl = _ctrl as BottleWeaponCtrl;
        if(ctrl == null)
        {
            return;
        }
        ctrl.DeactiveOwnerHandEquipments();
    }

    void ActiveCompleteBottle(AnimationEvent e)
    {
		if (!EventPreProcess(ActiveCompleteBottle, e))
		{
			return;
		}
        BottleWeaponCtrl ctrl = _ctrl as BottleWeaponCtrl;
        if(ctrl == null)
        {
            return;
        }
        ctrl.ActiveCompleteBottle();
    }
    
    void ActiveBroeknBottle(AnimationEvent e)
    {
		if (!EventPreProcess(ActiveBroeknBottle, e))
		{
			return;
		}
        BottleWeaponCtrl ctrl = _ctrl as BottleWeaponCtrl;
        if(ctrl == null)
        {
            return;
        }
        ctrl.ActiveBroeknBottle();
    }

	void ActiveBottleMesh(AnimationEvent e)
	{
		BottleWeaponCtrl ctrl = _ctrl as BottleWeaponCtrl;
		if(ctrl == null)
		{
			return;
		}
		ctrl.ActiveBottleMesh();
	}

	void DeactiveBottleMesh(AnimationEvent e)
	{
		BottleWeaponCtrl ctrl = _ctrl as BottleWeaponCtrl;
		if(ctrl == null)
		{
			return;
		}
		ctrl.DeactiveBottleMesh();
	}

	void BottleDeadShow(AnimationEvent e)
	{
		if (!EventPreProcess(BottleDeadShow, e))
		{
			return;
		}
		BottleWeaponCtrl ctrl = _ctrl as BottleWeaponCtrl;
		if(ctrl == null)
		{
			return;
		}
		ctrl.BottleDeadShow();
	}


	void DeadShow(AnimationEvent e)
	{
		if (!EventPreProcess(DeadShow, e))
		{
			return;
		}		
		// Pooled rather than destroyed, so the object may be reused later.
		ObjectPoolManager.Get().PoolObject(gameObject);
	}

 



}
