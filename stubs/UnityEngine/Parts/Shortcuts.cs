// Stand-in for Unity's engine (UnityEngine): the Unity 4 shortcut properties of Component and GameObject
// (`rigidbody`, `audio`, ...), each the GetComponent of its type, and GameObject.SampleAnimation.
// Not Unity's code.
namespace UnityEngine
{
    public partial class Component
    {
        public Animation animation { get { return GetComponent<Animation>(); } }
        public AudioSource audio { get { return GetComponent<AudioSource>(); } }
        public Camera camera { get { return GetComponent<Camera>(); } }
        public Collider collider { get { return GetComponent<Collider>(); } }
        public ParticleSystem particleSystem { get { return GetComponent<ParticleSystem>(); } }
        public Renderer renderer { get { return GetComponent<Renderer>(); } }
        public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
    }

    public partial class GameObject
    {
        public Animation animation { get { return GetComponent<Animation>(); } }
        public AudioSource audio { get { return GetComponent<AudioSource>(); } }
        public Camera camera { get { return GetComponent<Camera>(); } }
        public Collider collider { get { return GetComponent<Collider>(); } }
        public Renderer renderer { get { return GetComponent<Renderer>(); } }
        public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
        public Rigidbody2D rigidbody2D { get { return GetComponent<Rigidbody2D>(); } }

        // Poses the object at a time of the clip; with no curves here it changes nothing.
        public void SampleAnimation(AnimationClip clip, float time) { }
    }
}
