// Stand-in for UnityEngine.AsyncOperation: a scene load (or bundle read) finishing at a frame end.
namespace UnityEngine
{
    public class AsyncOperation : YieldInstruction
    {
        bool done;

        public bool isDone
        {
            get { return done; }
        }

        public float progress
        {
            get { return done ? 1f : 0.9f; }
        }

        internal void Finish()
        {
            done = true;
        }
    }
}
