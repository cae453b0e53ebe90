/*
 * Lazily created singleton that tracks timed-input attack scoring and two queues: player inputs,
 * appended and removed from the front with an event raised per removal, and a list of attack types
 * read forward by an index cursor. CreateAttackType or CreateRandomAttackType resets the cursor
 * and clears pending inputs before PopQueueAttackType is read. SetTIADegreePoint adds to the score
 * and also increments counters on PrototypePhase4Manager.Instance, so that instance must exist
 * when it is called.
 */
using System;
using System.Collections.Generic;

public class TimedInputAttackManager
{
    private static TimedInputAttackManager ms_Instance;
    
    public Action PopPlayerActionEvent;

    public float TIADegreePoint;
    public int TIADegreeCount;
    
    private IList<int> _playerInputQueue;
    private IList<int> _attackTypeQueue;
    private int _currentIndex;
    private TimedInputAttackManager()
    {
        _currentIndex = 0;
        _attackTypeQueue = new List<int>();
        _playerInputQueue = new List<int>();
    }

    public void ResetTIADegreePoint()
    {
        TIADegreePoint = 0;
        TIADegreeCount = 0;
    }

    public void SetTIADegreePoint(float point)
    {
        TIADegreePoint += point;
        TIADegreeCount++;
        
        PrototypePhase4Manager.Instance.NumberOfTIACounter++;

        // Only a point above 0.5 counts as perfect, so exactly 0.5 raises the total count alone.
        if (point > 0.5f)
        {
            PrototypePhase4Manager.Instance.NumberOfPerfectTIACounter++;
        }
    }
    
    public void PushPlayerAction(int value)
    {
        _playerInputQueue.Add(value);
    }

    public void TryPopPlayerAction()
    {
        if (_playerInputQueue.Count == 0)
        {
            return;
        }
        
        _playerInputQueue.RemoveAt(0);
        if (Get().PopPlayerActionEvent != null)
        {
            Get().PopPlayerActionEvent();
        }
    }

    public void CreateAttackType(IList<int> attackTypes)
    {
        _currentIndex = 0;
        // The caller's list is kept by reference, so CleanQueueAttackType later clears that same
        // list.
        _attackTypeQueue = attackTypes;
        _playerInputQueue.Clear();
    }

    public void CreateRandomAttackType()
    {
        _currentIndex = 0;
        _playerInputQueue.Clear();
    }

    public int PopQueueAttackType()
    {
        // Returns -1 once the cursor reaches the end, so for a queue of [2, 5] successive calls
        // give 2, 5, then -1 each time after.
        if (_currentIndex >= _attackTypeQueue.Count)
        {
            return -1;
        }

        int attackType = _attackTypeQueue[_currentIndex];
        _currentIndex++;
        return attackType;
    }
    
    public void CleanQueueAttackType()
    {
        _attackTypeQueue.Clear();
        _currentIndex = 0;
    }
    
    public static TimedInputAttackManager Get()
    {
        if (ms_Instance == null)
        {
            ms_Instance = new TimedInputAttackManager();
        }

        return ms_Instance;
    }
}
