/*
 * Turns light, heavy and dodge inputs into Animator parameters and events. In debug mode inputs
 * come from mouse buttons; otherwise they come from flags that HandlePlayerInput sets from screen
 * gestures, filtered by the current Animator state tag, and Update consumes those flags once.
 * Attacks are picked by GetNextAttackIndex from four light and three heavy variants, using the
 * previous two attacks and per-transition timing tables. A dodge input only raises
 * onDodgeKeyInput, while SetPlayerDodge starts a timer that first blocks all input and later
 * clears IsDodging. SetPlayerHit ignores hits while dodging and knocks the player down on every
 * third hit.
 */
using UnityEngine;
using UnityEngine.Assertions;
using System.Collections.Generic;
using System.Collections;
using UnityStandardAssets.ImageEffects;

public class PlayerActionController : MonoBehaviour
{
	public event System.Action onDodgeKeyInput;
	public event System.Action onStartAttacking;
	public event System.Action onGotHitHigh;
	public event System.Action onKnockedDown;


	[SerializeField]
	private Animator _animator;

    [SerializeField]
    private GestureMap _gestureMap;

	private const int numOfLightAttacks = 4;
	private const int numOfHeavyAttacks = 3;
	[SerializeField]
	private float dodgeDelay = 0.1f;
	[SerializeField]
	private float dodgeTimeout = 0.3f;
	[SerializeField]
	private float dodgeChainExtension = 1.5f;
	public float DodgeChainExtension {
		get {
			return dodgeChainExtension;
		}
	}

	[SerializeField]
	private bool debug;
	[SerializeField]
	private bool verbose;

	// attack time maps
	private float[][] light2light;
	private float[][] light2heavy;
	private float[][] heavy2light;
	private float[][] heavy2heavy;

	void InitAttackTimeMap() {
		// light 2 light

        light2light = new float[4][];
		light2light[0] = new float[4];
		light2light[1] = new float[4];
		light2light[2] = new float[4];
		light2light[3] = new float[4];
		
		// The break leaves only [i][i] set, so light2light holds MaxValue on its diagonal and the
		// default 0 everywhere else.
		for (int l2l = 0; l2l < numOfLightAttacks; ++l2l) {
			for (int l2ln = 0; l2ln < numOfLightAttacks; ++l2ln) {
				if (l2l == l2ln) {
					light2light[l2l][l2ln] = float.MaxValue;
					break;
				}
			}
		}

		// light 2 heavy

		light2heavy = new float[4][];
		light2heavy[0] = new float[3];
		light2heavy[1] = new float[3];
		light2heavy[2] = new float[3];
		light2heavy[3] = new float[3];

		// Light 3 has no matching heavy index, so it may chain into any heavy attack.
		for (int l2h = 0; l2h < numOfLightAttacks; ++l2h) {
			for (int l2hn = 0; l2hn < numOfHeavyAttacks; ++l2hn) {
				if (l2h == l2hn) {
					light2heavy[l2h][l2hn] = float.MaxValue;
					break;
				}
			}
		}

		// heavy 2 light heavy
        heavy2light = new float[3][];
		heavy2light[0] = new float[4];
		heavy2light[1] = new float[4];
		heavy2light[2] = new float[4];
		
		for (int h2l = 0; h2l < numOfHeavyAttacks; ++h2l) {
			for (int h2ln = 0; h2ln < numOfLightAttacks; ++h2ln) {
				if (h2l == h2ln) {
					heavy2light[h2l][h2ln] = float.MaxValue;
					break;
				}
			}
		}

		// heavy 2 heavy
        heavy2heavy = new float[3][];
		heavy2heavy[0] = new float[3];
		heavy2heavy[1] = new float[3];
		heavy2heavy[2] = new float[3];
		
		for (int h2h = 0; h2h < numOfHeavyAttacks; ++h2h) {
			for (int h2hn = 0; h2hn < numOfHeavyAttacks; ++h2hn) {
				if (h2h == h2hn) {
					heavy2heavy[h2h][h2hn] = float.MaxValue;
					break;
				}
			}
		}
	}

	void Awake () {
		// The tables are built first, so they exist even when Awake returns early for a missing
		// Animator.
		InitAttackTimeMap();		

		if (_animator == null) {
			_animator = GetComponentInChildren<Animator>();
		}

		if (_animator == null) {
			Debug.LogError("Cannot find Animator for player");
			return;
		}

        if (_gestureMap == null) {
            // GestureMap comes from the object tagged GameController and stays null if none is
            // found.
            GameObject controller = GameObject.FindGameObjectWithTag("GameController");
            if (controller != null) {
                _gestureMap = controller.GetComponent<GestureMap>();
            }
        }
	}

	void OnDestroy() {
        PlayerManager manager = _animator.FindFirstAncestorComponent<PlayerManager>();
        if (manager != null) {
        }
		// Drops every subscriber when the object is destroyed.
		onStartAttacking = null;
		onDodgeKeyInput = null;
		onKnockedDown = null;
		onGotHitHigh = null;
    }

    private bool lightReceived;
    private bool heavyReceived;
    private bool dodgeReceived;

    void Update ()
	{
		// use a simple dodge timeout
		if (_dodgeTimer >= 0) {
			_dodgeTimer -= Time.deltaTime;
			if (_dodgeTimer >= dodgeDelay) {
				// cannot take any other actions
				return;
			}
			else if (_dodgeTimer < 0) {
				_dodgeTimer = 0;
				_animator.SetBool(HashIDs.IsDodging, false);
			}
        }

        // use gesture input on build
        bool lightButton = debug ? Input.GetMouseButtonDown(0) : lightReceived;
        bool heavyButton = debug ? Input.GetMouseButtonDown(1) : heavyReceived;
        bool dodgeButton = debug ? Input.GetMouseButtonDown(2) : dodgeReceived;
        // Flags are consumed whether or not they lead to an action, so each gesture acts at most
        // once.
        lightReceived = false;
        heavyReceived = false;
        dodgeReceived = false;

        // A dodge takes priority over an attack requested in the same frame.
        if (dodgeButton) { // can dodge in every attack frame
			PlayerInputDodge();
		}
		else {
            bool performAttack = lightButton || heavyButton;
            if (performAttack) {
                AnimatorStateInfo nextState = _animator.GetNextAnimatorStateInfo(0);
                // Attacks start only when no transition is pending (hash 0) or the pending one
                // leads to a stance-tagged state.
                if (performAttack && (nextState.fullPathHash == 0 || nextState.tagHash == HashIDs.StanceTag)) {
                    // Light wins when both buttons arrive in the same frame.
                    bool heavy = !lightButton && heavyButton;
                    AnimatorStateInfo currentState = _animator.GetCurrentAnimatorStateInfo(0);
                    bool atStance = currentState.tagHash == HashIDs.StanceTag;
                    int attackIndex = GetNextAttackIndex(heavy, atStance, currentState.normalizedTime);
                    if (attackIndex != -1) {
                        // The Animator's AttackType is 1-based, so index 0 is sent as 1.
                        SetPlayerAttack(heavy, attackIndex + 1);

                        // Shifts the history so the last two attacks are available for repeat
                        // exclusion.
                        prev2Heavy = prevHeavy;
                        prev2Attack = prevAttack;
                        prevHeavy = heavy;
                        prevAttack = attackIndex;
                        return;
                    }
                }
            }
        }
	}

	/// <summary>
	/// prevAttack of -1 means no attack yet, which makes the first pick fully random.
	/// </summary>
	private bool prevHeavy = true;
	private int prevAttack = -1;
	private bool prev2Heavy = true;
	private int prev2Attack = -1;

	private int GetNextAttackIndex(bool heavy, bool atStance, float timeInCurrentState) {
		int nextIndex = -1;
		int numOfAttacks = heavy ? numOfHeavyAttacks : numOfLightAttacks;

		// 因为动画不分组，易于在几个相同组的攻击中不断转换，少了合理性
		// 解决方法：1）随机跳出，2）引入第二命令（例如下一组攻击只能为4是4*3=12种，而不引入为3是3*4种）

		// no previous attack, simply get a random one then
		if (prevAttack == -1) {
			// Integer Random.Range excludes its upper bound, giving 0..3 for light or 0..2 for
			// heavy.
			nextIndex = Random.Range(0, numOfAttacks);
		}
		else {
			List<int> choices = new List<int>();

			// quick reset
			if (atStance) {
				// At stance any variant is allowed except an exact repeat: after light 2, a light
				// picks from 0, 1 and 3 and a heavy from 0, 1 and 2.
				for (int i = 0; i < numOfAttacks; i++) {
					if (prevHeavy != heavy || prevAttack != i) {
						choices.Add(i);
					}
				}
			}
			else {

				// 如果输入HL不够快，那么LHL或LLL的第一个L会穿透
				// 攻击2次不同的动画后进入第三次，能够进一步执行连招则避免这种穿透
				// 如果输入够快，不存在穿透问题

				// lookup possible attack indexes
				for (int i = 0; i < numOfAttacks; i++) {
					// Mid-attack, the table is chosen by the type change and indexed by the
					// previous attack; after light 1 a light may chain to 0, 2 or 3 once their 0
					// thresholds are met.
					if (heavy != prevHeavy) {
						if (heavy) {
							if (light2heavy[prevAttack][i] <= timeInCurrentState) {
								choices.Add(i);
							}
						}
						else {
							if (heavy2light[prevAttack][i] <= timeInCurrentState) {
								choices.Add(i);
							}
						}
					}
					else {
						if (heavy) {
							if (heavy2heavy[prevAttack][i] <= timeInCurrentState) {
								choices.Add(i);
							}
						}
						else {
							if (light2light[prevAttack][i] <= timeInCurrentState) {
								choices.Add(i);
							}
						}
					}
				}
			}

			// pick from the possible indexes intersect  all - result from 3 different groups
			if (heavy == prev2Heavy) {	// four attack move
				// Repeating the type from two attacks ago also excludes that index, so after heavy
				// 0 and heavy 1 a third heavy can only be 2; removing -1 or an absent index
				// changes nothing.
				choices.Remove(prev2Attack);
			}

			// With no choices the result stays -1 and Update starts no attack.
			if (choices.Count > 0) {
				nextIndex = choices[Random.Range(0, choices.Count)];
			}
			else {
				if (debug && verbose) {
					Debug.Log("nothing to chain");
				}
			}
		}
		return nextIndex;
	}

    public void HandlePlayerInput(ScreenGestures axis) {
        // Gestures only set flags here; the next Update acts on them.
        int tagHash = _animator.GetCurrentAnimatorStateInfo(0).tagHash;

        switch(axis) {
            case ScreenGestures.Tap: {
                // cannot override current non-attack action
                if (tagHash == HashIDs.DodgingTag 
				 || tagHash == HashIDs.ActingTag) {
                    return;
                }
                lightReceived = true;
                return;
            }

            // Swipes left and right both request a heavy attack.
            case ScreenGestures.SwipeLeft:
            case ScreenGestures.SwipeRight: {
				// cannot override current non-attack action
				if (tagHash == HashIDs.DodgingTag 
				 || tagHash == HashIDs.ActingTag) {
					return;
				}
                heavyReceived = true;
                return;
            }

            case ScreenGestures.SwipeUp: {
				// cannot override an on-going attack
				if (tagHash == HashIDs.AttackTag) {
					return;
				}
                dodgeReceived = true;
                return;
            }

            default: {
				// Any other gesture requests a dodge only while the current state is tagged
				// acting.
				if (tagHash != HashIDs.ActingTag
				 || tagHash == HashIDs.AttackTag) {
					return;
				}
                dodgeReceived = true;
                return;
            }
        }
    }

	private void SetPlayerAttack(bool heavy, int index) {
		// fire trigger and set values to affect animations
		_animator.SetTrigger(HashIDs.AttackTrigger);
		_animator.SetBool(HashIDs.AttackHeavy, heavy);
		_animator.SetInteger(HashIDs.AttackType, index);

		if (onStartAttacking != null) {
			onStartAttacking();
		}
	}

	/// <summary>
	/// Plays no animation itself; SetPlayerDodge does that.
	/// </summary>
	private void PlayerInputDodge() {
		if (onDodgeKeyInput != null) {
			onDodgeKeyInput();
		}
	}	

	private float _dodgeTimer;

	public bool IsDodging {
		get {
			return _dodgeTimer > 0;
		}
	}

	public void SetPlayerDodge() {
		_animator.SetTrigger(HashIDs.DodgeTrigger);
		_animator.SetBool(HashIDs.IsDodging, true);
		// Starts the countdown that Update uses to block input and later clear IsDodging.
		_dodgeTimer = dodgeTimeout;
	}
	
	// in case player triggers another dodge action
	public void StopPlayerDodge() {
		_animator.SetBool(HashIDs.IsDodging, false);
		_dodgeTimer = 0;
	}

	private int gotHitCounter;

	public void SetPlayerHit(Transform hitTransform = null) {
		// Hits are ignored while the Animator's IsDodging bool is set.
		if (_animator.GetBool(HashIDs.IsDodging)) {
			return;
		}

		if (hitTransform != null) {
		}

		// The first two hits play the high-hit reaction, the third knocks down and resets the
		// count; nothing else lowers it.
		gotHitCounter++;
		if (gotHitCounter >= 3) {
			_animator.SetTrigger(HashIDs.DownTrigger);
			if (onKnockedDown != null) {
				onKnockedDown();
			}
			gotHitCounter = 0;
		} else {
			_animator.SetTrigger(HashIDs.GotHitHighTrigger);
			if (onGotHitHigh != null) {
				onGotHitHigh();
			}
		}
	}

    private IEnumerator DebugTempSlowEffect() {
        List<Animator> enemies = new List<Animator>();   
        MotionBlur motionBlur = Camera.main.GetComponent<MotionBlur>();

        yield return new WaitForSeconds(0.15f);
        foreach (Animator anim in enemies) {
            anim.speed = 0.3f;
        }
        motionBlur.enabled = true;

        yield return new WaitForSeconds(0.5f);
        foreach (Animator anim in enemies) {
            anim.speed = 1f;
        }
        Time.timeScale = 1f;
        motionBlur.enabled = false;
    }

	public void PlaySpecialAttack() {

	}
}
