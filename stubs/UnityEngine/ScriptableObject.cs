// Stand-in for UnityEngine.ScriptableObject: a data asset (the Launcher makes them as inspector values).
namespace UnityEngine
{
    public class ScriptableObject : Object
    {
    }
}
