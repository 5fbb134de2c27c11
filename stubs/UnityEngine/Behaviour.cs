// Stand-in for Unity's engine (UnityEngine): Behaviour, a component that can be enabled and disabled. Not Unity's code.
namespace UnityEngine
{
    public partial class Behaviour : Component
    {
        internal bool m_Enabled = true;

        public bool enabled
        {
            get { return m_Enabled; }
            set
            {
                if (m_Enabled == value)
                    return;
                m_Enabled = value;
                MonoBehaviour script = this as MonoBehaviour;
                if (script != null)
                    Engine.Refresh(script);
            }
        }
    }
}
