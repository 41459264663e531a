// Stand-in for Unity's coroutine yield types: YieldInstruction, Coroutine, WaitForSeconds,
// WaitForEndOfFrame.
using System.Collections;

namespace UnityEngine
{
    public class YieldInstruction
    {
    }

    /// <summary>
    /// Unlike Unity's Coroutine, a handle whose state the engine keeps natively, this one holds its
    /// own stepping state.
    /// </summary>
    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour owner;
        internal readonly IEnumerator routine;
        internal readonly string methodName;
        internal object waitingOn;
        internal float resumeAt;
        internal int steppedFrame;
        internal bool done;
        internal Coroutine waiter;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            this.owner = owner;
            this.routine = routine;
            this.methodName = methodName;
        }
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }
}
