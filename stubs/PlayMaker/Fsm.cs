// Stand-in for PlayMaker's Fsm, FsmVariables and variable types (HutongGames.PlayMaker), written from this project's callers.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using UnityEngine;

namespace HutongGames.PlayMaker
{
    public abstract class NamedVariable
    {
        public string Name;

        public abstract object RawValue { get; }
    }

    public class FsmInt : NamedVariable
    {
        public int Value;
        public override object RawValue { get { return Value; } }
    }

    public class FsmFloat : NamedVariable
    {
        public float Value;
        public override object RawValue { get { return Value; } }
    }

    public class FsmBool : NamedVariable
    {
        public bool Value;
        public override object RawValue { get { return Value; } }
    }

    public class FsmString : NamedVariable
    {
        public string Value = string.Empty;
        public override object RawValue { get { return Value; } }
    }

    /// <summary>The named variables of a state machine; a variable is created on first use.</summary>
    public class FsmVariables
    {
        readonly List<NamedVariable> all = new List<NamedVariable>();

        public IList<NamedVariable> All { get { return all; } }

        T Get<T>(string name) where T : NamedVariable, new()
        {
            foreach (var v in all)
                if (v.Name == name && v is T t) return t;
            var created = new T { Name = name };
            all.Add(created);
            return created;
        }

        public FsmInt GetFsmInt(string name) { return Get<FsmInt>(name); }
        public FsmFloat GetFsmFloat(string name) { return Get<FsmFloat>(name); }
        public FsmBool GetFsmBool(string name) { return Get<FsmBool>(name); }
        public FsmString GetFsmString(string name) { return Get<FsmString>(name); }
    }

    /// <summary>The state machine of a PlayMakerFSM: its variables and the events joined by the scene builder.</summary>
    public class Fsm
    {
        readonly Dictionary<string, Action> joins = new Dictionary<string, Action>();

        public Fsm(PlayMakerFSM owner)
        {
            Owner = owner;
            Variables = new FsmVariables();
        }

        public PlayMakerFSM Owner { get; private set; }

        public FsmVariables Variables { get; private set; }

        public FsmInt GetFsmInt(string name) { return Variables.GetFsmInt(name); }

        public void Join(string eventName, Action action)
        {
            Action prev;
            joins.TryGetValue(eventName, out prev);
            joins[eventName] = prev + action;
        }

        /// <summary>Prints "[fsm object] event (variables)" and runs the actions joined to the event.</summary>
        public void Event(string eventName)
        {
            var sb = new StringBuilder("[fsm ").Append(Owner != null ? Owner.name : "?").Append("] ").Append(eventName);
            if (Variables.All.Count > 0)
            {
                sb.Append(" (");
                for (int i = 0; i < Variables.All.Count; i++)
                {
                    var v = Variables.All[i];
                    if (i > 0) sb.Append(", ");
                    sb.Append(v.Name).Append('=').Append(Convert.ToString(v.RawValue, CultureInfo.InvariantCulture));
                }
                sb.Append(')');
            }
            Debug.Log(sb.ToString());
            // PlayMaker's own Fsm.Event hands the event to the machine's active state so that it
            // can take a transition; this stub keeps no states, so beyond the log line the only
            // effect of an event is the actions joined to its name.
            Action action;
            if (joins.TryGetValue(eventName, out action) && action != null) action();
        }
    }
}
