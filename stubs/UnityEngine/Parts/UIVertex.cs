// Stand-in for Unity's engine (UnityEngine): UIVertex, one vertex of a uGUI mesh. Not Unity's code.
namespace UnityEngine
{
    public struct UIVertex
    {
        public Vector3 position;
        public Color32 color;
    }
}
