// Stand-in for the Unity engine's MonoBehaviour and coroutines (UnityEngine): scripts driven by FrameDriver.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, isOn, started;

        public Coroutine StartCoroutine(IEnumerator routine) { return FrameDriver.StartCoroutine(this, routine, null); }
        public Coroutine StartCoroutine(string methodName)
        {
            var m = FrameDriver.FindMethod(GetType(), methodName, null);
            if (m == null) { Debug.LogError("Coroutine '" + methodName + "' couldn't be started!"); return null; }
            var routine = m.Invoke(this, new object[m.GetParameters().Length]) as IEnumerator;
            return routine == null ? null : FrameDriver.StartCoroutine(this, routine, methodName);
        }
        public void StopCoroutine(string methodName) { FrameDriver.StopCoroutines(this, c => c.methodName == methodName); }

        public void Invoke(string methodName, float time) { FrameDriver.AddInvoke(this, methodName, time); }
    }

    public class YieldInstruction { }

    /// <summary>A running coroutine: a stack of nested IEnumerators and what the top one waits for.</summary>
    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal string methodName;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal bool done;
        internal object waitFor;
        internal int resumeFrame;
        internal double resumeTime;
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }
}
