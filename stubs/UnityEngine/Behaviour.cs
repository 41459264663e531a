// Stand-in for UnityEngine.Behaviour: a component that can be enabled (OnEnable/OnDisable).
namespace UnityEngine
{
    public class Behaviour : Component
    {
        internal bool isEnabled = true;

        public bool enabled
        {
            get { return isEnabled; }
            set
            {
                if (isEnabled == value) return;
                isEnabled = value;
                MonoBehaviour mb = this as MonoBehaviour;
                if (mb == null || !mb.awoken || go == null || !go.inScene || !go.activeInHierarchy) return;
                EngineHost.Call(mb, value ? "OnEnable" : "OnDisable");
            }
        }
    }
}
