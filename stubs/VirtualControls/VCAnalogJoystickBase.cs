// Stand-in for Virtual Controls Suite (Bit By Bit Studios): VCAnalogJoystickBase, an on-screen stick found by
// name, read as two axes. Not the suite's code.
//
// A host or test moves the stick with the stand-in-only SetAxes(x, y) (each clamped to -1..1; takes effect at
// once and stays until changed) and lets go with Center().
using System.Collections.Generic;
using UnityEngine;

public class VCAnalogJoystickBase : MonoBehaviour
{
    /// <summary>The name GetInstance finds this stick by; when empty the GameObject's name is used.</summary>
    public string vcName;

    static readonly List<VCAnalogJoystickBase> instances = new List<VCAnalogJoystickBase>();

    static VCAnalogJoystickBase()
    {
        EngineHost.OnReset += delegate { instances.Clear(); };
    }

    float mAxisX;
    float mAxisY;

    public VCAnalogJoystickBase()
    {
        instances.Add(this);
    }

    /// <summary>The live stick with that name (active and enabled preferred), or null.</summary>
    public static VCAnalogJoystickBase GetInstance(string name)
    {
        instances.RemoveAll(delegate (VCAnalogJoystickBase s) { return s == null; });
        VCAnalogJoystickBase fallback = null;
        for (int i = 0; i < instances.Count; i++)
        {
            VCAnalogJoystickBase s = instances[i];
            if (s.gameObject == null) continue;
            string n = string.IsNullOrEmpty(s.vcName) ? s.gameObject.name : s.vcName;
            if (n != name) continue;
            if (s.enabled && s.gameObject.activeInHierarchy) return s;
            if (fallback == null) fallback = s;
        }
        return fallback;
    }

    /// <summary>Horizontal deflection, -1..1 (0 when centred or disabled).</summary>
    public float AxisX { get { return Usable ? mAxisX : 0f; } }

    /// <summary>Vertical deflection, -1..1 (0 when centred or disabled).</summary>
    public float AxisY { get { return Usable ? mAxisY : 0f; } }

    bool Usable { get { return enabled && gameObject.activeInHierarchy; } }

    /// <summary>Stand-in only: holds the stick at (x, y).</summary>
    public void SetAxes(float x, float y)
    {
        mAxisX = Mathf.Clamp(x, -1f, 1f);
        mAxisY = Mathf.Clamp(y, -1f, 1f);
    }

    /// <summary>Stand-in only: lets go of the stick.</summary>
    public void Center()
    {
        SetAxes(0f, 0f);
    }
}
