// Stand-in for NGUI's EventDelegate, written from this project's callers.
using System.Collections.Generic;

/// <summary>A callback that NGUI components run (button clicks, window show).</summary>
public class EventDelegate
{
    public delegate void Callback();

    Callback mCallback;

    public EventDelegate(Callback call)
    {
        mCallback = call;
    }

    public void Execute()
    {
        if (mCallback != null) mCallback();
    }

    /// <summary>Runs every delegate of the list (a copy, so delegates may change the list).</summary>
    public static void Execute(List<EventDelegate> list)
    {
        if (list == null) return;
        foreach (var del in list.ToArray()) if (del != null) del.Execute();
    }
}
