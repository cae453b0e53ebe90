/*
 * Turns arrow-key presses into a combo buffer and, every frame, scans the head of that queue for a
 * run of inputs close enough in time to count as a combo, or else starts a single attack. Either
 * action runs for singleAttackLength per input it consumes. When its timer expires, the consumed
 * inputs are copied into the chain buffer if simulateHits is set, then removed from the combo
 * buffer, which may also be cleared. The chain buffer's size event logs the running hit count.
 * Buffers not assigned in the inspector are looked up by child name in Awake.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ActionInputParser : MonoBehaviour {
    [SerializeField]
    private ActionInputBuffer _comboBuffer;
    [SerializeField]
    private ActionInputBuffer _chainBuffer;

    // currently executing combo
    private int _comboSize;

    [SerializeField]
    private float singleAttackLength = 0.3f;

    /// <summary>
    /// A non-zero duration marks the action as running; Update advances its timer only then.
    /// </summary>
    private float comboDuration;
    private float comboTimer;

    private float singleDuration;
    private float singleTimer;
    
    [SerializeField]
    private int maxComboSize = 3;

    [SerializeField]
    private float _comboDelta = 0.25f;
    [SerializeField]
    private float _comboTotal = 1f;

    [SerializeField]
    private bool _clearInputOnComplete = true;

    [SerializeField]
    private bool simulateHits = true;

    private void Awake() {
        if (_comboBuffer == null) {
            _comboBuffer = transform.Find("Combo Buffer").GetComponent<ActionInputBuffer>();
        }

        if (_chainBuffer == null) {
            _chainBuffer = transform.Find("Chain Buffer").GetComponent<ActionInputBuffer>();
        }
    }

    private void Start() {
        if (_chainBuffer != null) {
            _chainBuffer.onQueueSizeIncreased += DebugChainedHits;
        }
    }

    private void Update() {
        float dt = Time.deltaTime;
        
        if (comboDuration != 0) {
            comboTimer += dt;
            if (comboTimer >= comboDuration) {
                OnComboComplete();
            }
        }

        if (singleDuration != 0) {
            singleTimer += dt;
            if (singleTimer >= singleDuration) {
                OnSingleComplete();
            }
        }

        if (Input.GetKeyDown(KeyCode.LeftArrow)) {
            _comboBuffer.AddToTail(ActionInput.LightAttack);
        }
        else if (Input.GetKeyDown(KeyCode.RightArrow)) {
            _comboBuffer.AddToTail(ActionInput.HeavyAttack);
        }

        // read and parse button down events
        IList<ActionInputEntry> comboQueue = _comboBuffer.Queue;
        if (comboQueue.Count != 0) {
            int comboSize = 0;
            // A combo needs at least two queued entries.
            if (comboQueue.Count > 1) {
                
                float currentComboTime = 0;
                string comboString = string.Empty;
                foreach (ActionInputEntry entry in comboQueue) {
                    // An entry joins while fewer than maxComboSize are counted and its gap is
                    // within _comboDelta; with delta 0.25 and gaps 0, 0.2, 0.1, 0.3 the first
                    // three join and the scan stops at the limit of 3.
                    bool acceptableInputFrequency = comboSize < maxComboSize && entry.timeSinceLastInput <= _comboDelta;
                    if (acceptableInputFrequency) {
                        currentComboTime += entry.timeSinceLastInput;
                        // Once the running sum passes _comboTotal it only grows, so this entry and
                        // every later one go uncounted.
                        if (currentComboTime <= _comboTotal) {
                            comboSize++;
                            // Appends the first character of the enum name for the debug log.
                            comboString += entry.type.ToString()[0];
                        }
                    }
                    else {
                        // encountered a break in a possible combo
                        break;
                    }
                }

                // Only a longer run retriggers, so a combo of 2 grows to 3 by restarting its timer
                // at the new length and is not retriggered every frame.
                if (comboSize > _comboSize) {
                    OnComboTrigger(comboSize);
                    Debug.Log(comboString);
                }
            }

            // singleTimer is zero only when no single attack is running, because Update advances
            // it before this check on later frames.
            if (comboQueue.Count >= 1 && comboSize == 0 && singleTimer == 0) {
                OnSingleTrigger();
                Debug.Log(comboQueue[0].type);
            }
        }
    }

    private void OnSingleTrigger() {
        singleDuration = singleAttackLength;
        singleTimer = 0;
    }

    private void OnSingleComplete() {
        // Zeroing both stops the timer and lets the next single attack trigger.
        singleDuration = singleTimer = 0;

        if (simulateHits) {
            _chainBuffer.AddToTail(_comboBuffer.Queue[0].type);
        }
        // Removes the entry that started the single attack; clearing afterwards also drops inputs
        // queued while it ran.
        _comboBuffer.RemoveFromHead(1);
        if (_clearInputOnComplete) {
            _comboBuffer.ClearQueue();
        }
    }

    private void OnComboTrigger(int comboSize) {
        _comboSize = comboSize;
        // A combo cancels any single attack in progress.
        singleDuration = singleTimer = 0;
        // For example 3 inputs at 0.3 s each run for 0.9 s.
        comboDuration = singleAttackLength * comboSize;
        comboTimer = 0;
    }

    private void OnComboComplete() {
        comboDuration = comboTimer = 0;

        if (simulateHits) {
            IList<ActionInputEntry> queue = _comboBuffer.Queue;
            // Copies the combo's inputs to the chain buffer in order, raising its size event once
            // per hit.
            for (int i = 0; i < _comboSize; i++) {
                _chainBuffer.AddToTail(queue[i].type);
            }
        }
        _comboBuffer.RemoveFromHead(_comboSize);

        // combo complete, exit special charging state
        _comboSize = 0;

        if (_clearInputOnComplete) {
            _comboBuffer.ClearQueue();
        }
    }

    private void DebugChainedHits(ActionInputBuffer chainBuffer, int fromSize, int toSize) {
        // Logs the new chain size, such as "3 hits".
        Debug.Log(string.Format("{0} hits", toSize));
    }
}
