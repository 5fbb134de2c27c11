// Stand-in for Unity's engine (UnityEngine): the engine's inner work (not Unity API), part 2: Instantiate, which
// copies a hierarchy with its components (field copy rules in Copier.cs). Not Unity's code.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static partial class Engine
    {
        internal static Object Instantiate(Object original, bool placed, Vector3 position, Quaternion rotation)
        {
            if (original == null)
                throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject source = original as GameObject;
            if (source == null && original is Component)
                source = ((Component)original).m_GameObject;
            Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            if (source == null)
            {
                Type type = original.GetType();
                Object asset = (Object)(type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
                    ? Activator.CreateInstance(type, true) : System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(type));
                Copier.CopyFields(original, asset, map, original is ScriptableObject);
                asset.name = original.name + "(Clone)";
                return asset;
            }
            List<Component[]> pairs = new List<Component[]>();
            GameObject clone = CloneTree(source.m_Transform, null, map, pairs);
            foreach (Component[] pair in pairs)
                Copier.CopyFields(pair[0], pair[1], map, pair[0] is MonoBehaviour);
            clone.name = source.name + "(Clone)";
            if (placed)
            {
                clone.m_Transform.m_LocalPosition = position;
                clone.m_Transform.m_LocalRotation = rotation;
            }
            ChangeHierarchy(clone, delegate { });
            return (Object)map[original];
        }

        static GameObject CloneTree(Transform source, Transform parent, Dictionary<object, object> map, List<Component[]> pairs)
        {
            GameObject from = source.m_GameObject;
            GameObject to = new GameObject(from.name, source.GetType(), true);
            to.m_ActiveSelf = from.m_ActiveSelf;
            to.tag = from.tag;
            to.layer = from.layer;
            map[from] = to;
            Transform t = to.m_Transform;
            t.m_LocalPosition = source.m_LocalPosition;
            t.m_LocalRotation = source.m_LocalRotation;
            t.m_LocalScale = source.m_LocalScale;
            t.m_Parent = parent;
            if (parent != null)
                parent.m_Children.Add(t);
            foreach (Component c in from.m_Components)
            {
                Component copy = c is Transform ? t : CreateComponent(to, c.GetType());
                if (copy != t)
                {
                    to.m_Components.Add(copy);
                    if (copy is MonoBehaviour)
                        s_Scripts.Add((MonoBehaviour)copy);
                }
                if (c is Behaviour)
                    ((Behaviour)copy).m_Enabled = ((Behaviour)c).m_Enabled;
                map[c] = copy;
                pairs.Add(new Component[] { c, copy });
            }
            foreach (Transform child in source.m_Children)
                CloneTree(child, t, map, pairs);
            return to;
        }
    }
}
