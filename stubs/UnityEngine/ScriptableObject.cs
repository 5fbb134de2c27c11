// Stand-in for Unity's engine (UnityEngine): ScriptableObject. Not Unity's code.
namespace UnityEngine
{
    public class ScriptableObject : Object
    {
    }
}
