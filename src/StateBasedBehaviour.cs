using UnityEngine;

/// <summary>
/// A behaviour run by one state at a time (IBehaviourState): the state gets Update, LateUpdate and
/// FixedUpdate with this behaviour as context, and Enter/Exit when SetState switches states.
/// It starts in InitialState on Start. TimeInState counts the seconds since the last switch;
/// InState tells whether the current state stands for any of the given state bits.
/// position, rotation and Forward are the behaviour's transform.
/// </summary>
public abstract class StateBasedBehaviour : MonoBehaviour
{
    private IBehaviourState _state;
    private float _timeInState;

    protected virtual IBehaviourState InitialState
    {
        get { return null; }
    }

    public IBehaviourState State
    {
        get { return _state; }
    }

    public float TimeInState
    {
        get { return _timeInState; }
    }

    public Vector3 position
    {
        get { return transform.position; }
        set { transform.position = value; }
    }

    public Quaternion rotation
    {
        get { return transform.rotation; }
        set { transform.rotation = value; }
    }

    public Vector3 Forward
    {
        get { return transform.forward; }
    }

    public bool InState(uint stateFlags)
    {
        return _state != null && _state.RepresentesState(stateFlags);
    }

    public void SetState(IBehaviourState nextState)
    {
        if (_state != null)
        {
            _state.Exit(this);
        }

        _state = nextState;
        _timeInState = 0f;

        if (_state != null)
        {
            _state.Enter(this);
        }
    }

    protected virtual void Awake()
    {
    }

    protected virtual void Start()
    {
        if (_state == null)
        {
            SetState(InitialState);
        }
    }

    protected virtual void Update()
    {
        _timeInState += Time.deltaTime;
        if (_state != null)
        {
            _state.Update(this);
        }
    }

    protected virtual void LateUpdate()
    {
        if (_state != null)
        {
            _state.LateUpdate(this);
        }
    }

    protected virtual void FixedUpdate()
    {
        if (_state != null)
        {
            _state.FixedUpdate(this);
        }
    }
}
