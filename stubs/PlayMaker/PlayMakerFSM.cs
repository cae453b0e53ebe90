// Stand-in for PlayMaker's PlayMakerFSM component: holds one Fsm and passes events to it.
using HutongGames.PlayMaker;
using UnityEngine;

public class PlayMakerFSM : MonoBehaviour
{
    [SerializeField]
    private Fsm fsm = new Fsm();

    public Fsm Fsm
    {
        get { return fsm; }
    }

    public string FsmName
    {
        get { return fsm.Name; }
        set { fsm.Name = value; }
    }

    public FsmVariables FsmVariables
    {
        get { return fsm.Variables; }
    }

    public string ActiveStateName
    {
        get { return fsm.ActiveStateName; }
    }

    private void Start()
    {
        fsm.GameObject = gameObject;
        fsm.Start();
    }

    // The active state's actions run each frame while the FSM is enabled.
    private void Update()
    {
        fsm.Update();
    }

    public void SendEvent(string eventName)
    {
        fsm.Event(eventName);
    }
}
