// Stand-in for PlayMaker's PlayMakerFSM component, written from this project's callers.
using System;
using HutongGames.PlayMaker;
using UnityEngine;

/// <summary>
/// A state machine whose states are scene content that is not written: it keeps named variables,
/// prints the events sent to it and runs what the scene builder joined to an event (Join).
/// </summary>
public class PlayMakerFSM : MonoBehaviour
{
    Fsm fsm;

    public Fsm Fsm
    {
        get
        {
            if (fsm == null || fsm.Owner != this) fsm = new Fsm(this);
            return fsm;
        }
    }

    public FsmVariables FsmVariables
    {
        get { return Fsm.Variables; }
    }

    public void SendEvent(string eventName)
    {
        Fsm.Event(eventName);
    }

    /// <summary>Stand-in member for the host: runs action each time the event is sent.</summary>
    public void Join(string eventName, Action action)
    {
        Fsm.Join(eventName, action);
    }
}
