/*
 * Keeps a queue of action inputs in which each entry records the seconds since the input before
 * it, read from a counter that Update advances each frame and caps at maxTimeSinceLastInput.
 * AddToTail appends while canAddInput is true and raises onQueueSizeIncreased with the old and new
 * counts. RemoveFromHead drops entries from the front and hands over to ClearQueue, which raises
 * onQueueCleared, when asked for at least as many as exist. When useExtendTimeout is true, Update
 * counts timeoutExtension down and can clear the queue when it reaches zero; Awake sets that flag
 * false, so another caller must turn it on.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class ActionInputEntry {
    public ActionInput type;
    /// <summary>
    /// Gap in seconds before this input, capped at maxTimeSinceLastInput; the first entry of an
    /// empty queue records 0.
    /// </summary>
    public float timeSinceLastInput;
}

public class ActionInputBuffer : MonoBehaviour {
    /// <summary>
    /// Raised after each append with the buffer, the count before and the count after.
    /// </summary>
    public System.Action<ActionInputBuffer, int, int> onQueueSizeIncreased;
    public System.Action<ActionInputBuffer> onQueueCleared;

    [SerializeField]
	protected float maxTimeSinceLastInput = 10f;
	
	protected List<ActionInputEntry> _queuedInputs = new List<ActionInputEntry>();
    /// <summary>
    /// Returns the live list itself, so changes made through it raise neither event.
    /// </summary>
    public IList<ActionInputEntry> Queue {
        get {
            return _queuedInputs;
        }
    }

	protected float timeSinceLastInput;

	[SerializeField]
	protected float timeoutExtension;
	public float TimeoutExtension {
		get {
			return timeoutExtension;
		}
		set {
			timeoutExtension = value;
		}
	}
	public bool useExtendTimeout { get; set; }
	[SerializeField]
	protected bool clearOnMaxTime;

	protected bool canAddInput = true;

	void Awake() {
		useExtendTimeout = false;
	}

	public virtual bool AddToTail(ActionInput type) {
		if (canAddInput) {
			if (_queuedInputs.Count == 0) {
				// An empty queue restarts the gap, so after 5 s idle the first entry records 0
				// rather than 5.
				timeSinceLastInput = 0f;
			}

            int prevSize = _queuedInputs.Count;

            ActionInputEntry entry = new ActionInputEntry();
            entry.type = type;
            entry.timeSinceLastInput = timeSinceLastInput;
            _queuedInputs.Add(entry);

            int currSize = _queuedInputs.Count;

            if (onQueueSizeIncreased != null) {
                onQueueSizeIncreased(this, prevSize, currSize);
            }
			// Restarting here makes the next entry measure its gap from this one.
			timeSinceLastInput = 0f;
			return true;
		}
		return false;
	}

	/// <summary>
	/// Discard inputs according to numberOfInputs
	/// </summary>
	/// <returns>true if whole queue is trashed</returns>
	/// <param name="numberOfEntries">Number of entries.</param>
	public bool RemoveFromHead(int numberOfEntries) {
		// With 3 entries, removing 3 or more goes through ClearQueue and raises onQueueCleared;
		// removing 2 leaves 1 entry and raises nothing.
		bool clearEntirely = _queuedInputs.Count <= numberOfEntries;
		if (clearEntirely) {
			ClearQueue();
		}
		else {
			_queuedInputs.RemoveRange(0, numberOfEntries);
        }
		return clearEntirely;
	}

    public virtual void ClearQueue() {
        _queuedInputs.Clear();
        if (onQueueCleared != null) {
            onQueueCleared(this);
        }
    }

	protected virtual void Update() {
		// The gap since the last input counts up to maxTimeSinceLastInput.
		timeSinceLastInput = Mathf.Min(timeSinceLastInput + Time.deltaTime, maxTimeSinceLastInput);

		if (!useExtendTimeout) {
			return;
		}

		// The countdown runs only while positive; it is clamped at zero, and assigning
		// TimeoutExtension again restarts it.
		if (timeoutExtension > 0) {
			timeoutExtension -= Time.deltaTime;
			if (timeoutExtension <= 0) {
				timeoutExtension = 0;
				if (clearOnMaxTime) {
					ClearQueue();
				}
			}
        }
	}	
}
