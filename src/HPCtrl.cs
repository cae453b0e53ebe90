/*
 * Tracks one object's HP between zero and maxHP, reporting changes through HPChangeEvent and
 * reaching zero through HPOverEvent. While locked, every setter except SetZeroHP does nothing.
 */
using System;
using UnityEngine;

public class HPCtrl : MonoBehaviour
{
	[SerializeField]
	private float nowHP = 0.0f;

	[SerializeField]
	private float maxHP = 0.0f;
	
	public Action<float> HPChangeEvent = null;

	public Action HPOverEvent = null;

	private bool _lock = false;

	void Start () {
	
	}
    
    public void InitHP()
    {
        nowHP = maxHP;

        // With the debug toggle on, every object except those two names starts at 20 HP.
        if (gameObject.name != "Player_ph4" && gameObject.name != "Boss001" && DebugWeakEnemyToggle.Get().IsEnable)
        {
            nowHP = 20;
        }
    }

	public void Lock()
	{
		_lock = true;
	}

	public void UnLock()
	{
		_lock = false;
	}

    public void SetMaxHP(float NewMaxHP)
    {
        if (_lock)
            return;

        maxHP = NewMaxHP;

		InitHP ();
    }

    public void IncreaseHP(float value)
    {
        if (_lock)
            return;

        // An object at zero HP cannot be healed here.
        if (nowHP <= 0.0f)
            return;
        nowHP = Mathf.Clamp(nowHP + value, 0.0f, maxHP);
        if (HPChangeEvent != null)
        {
            HPChangeEvent.Invoke(value);
        }
    }

    public void ReduceHP(float Subtrahend, float minHP = 0.0f)
    {
        if (_lock)
            return;

        // An object at zero HP cannot be damaged further either.
        if (nowHP <= 0.0f)
            return;

        // The event gets the requested amount negated, not the actual change: at 10 HP,
        // ReduceHP(30) leaves 0 and reports -30.
        nowHP = Mathf.Clamp(nowHP - Subtrahend, minHP, float.MaxValue);
        if (HPChangeEvent != null)
        {
            HPChangeEvent.Invoke(Subtrahend * -1.0f);
        }
        if (nowHP <= 0.0f && HPOverEvent != null)
        {
            HPOverEvent.Invoke();
        }
    }

    public void SetNowHP(float value)
    {
        if (_lock)
            return;

        float newHP = Mathf.Clamp(value, 0.0f, maxHP);
        // Unlike ReduceHP, this reports old minus new, so a drop is positive.
        float subtrahend = nowHP - newHP;
        nowHP = newHP;
        HPChangeEvent.TryInvoke(subtrahend);

        if(nowHP <= 0.0f)
        {
            HPOverEvent.TryInvoke();
        }
    }

    public void SetZeroHP()
    {
        // Bypasses the lock and fires no event.
        nowHP = 0.0f;
    }

    //! 數值相減小於0則會被Clamp住，故此處判斷應用近似為0來判斷(2017/2/21)
    public bool IsDead()
    {
        // Rounding makes 0.4 HP count as dead.
        return Mathf.Round(nowHP) <= 0.0f;
    }
    // Update is called once per frame
    void Update () {
	
	}

    public float NowHP
    {
        get { return nowHP;}
    }

    public float MaxHP
    {
        get { return maxHP; }
    }

}
