// Stand-in for Virtual Controls Suite (Bit By Bit Studios): VCButtonBase, an on-screen button found by name,
// whose press state the game polls every frame. Not the suite's code.
//
// How a host or test presses a button (stand-in only, not the suite's API):
//   VCButtonBase b = VCButtonBase.GetInstance("PlayB");
//   b.Press();      // next frame: Pressed, PressBeganThisFrame; HoldTime grows while held
//   b.Release();    // next frame: PressEndedThisFrame, TouchWasCollidingWhenPressEnded (pass false = lifted off the button)
//   b.Tap();        // Press() then Release(): began on the next frame, ended on the one after
// Requests queue up: each frame takes one. A button that is disabled or inactive ignores presses (and lets go
// of a held press). The state is worked out once per frame (Time.frameCount), on the button's Update or on the
// first read in that frame, whichever comes first, so every script sees the same state whatever its update
// order. PressBeganThisFrame can be set false by the game to consume the press for the rest of the frame.
using System.Collections.Generic;
using UnityEngine;

public class VCButtonBase : MonoBehaviour
{
    /// <summary>The name GetInstance finds this button by; when empty the GameObject's name is used.</summary>
    public string vcName;
    /// <summary>Kept for the game; a press made with Press() always begins on the button.</summary>
    public bool touchMustBeginOnCollider;

    static readonly List<VCButtonBase> instances = new List<VCButtonBase>();

    static VCButtonBase()
    {
        EngineHost.OnReset += delegate { instances.Clear(); };
    }

    // Runtime state: not copied by Instantiate.
    [System.NonSerialized] readonly Queue<bool> mRequests = new Queue<bool>();
    [System.NonSerialized] readonly Queue<bool> mRequestOver = new Queue<bool>();
    [System.NonSerialized] bool mWantDown;
    [System.NonSerialized] bool mWantOver = true;

    [System.NonSerialized] int mFrame = -1;
    [System.NonSerialized] bool mPressed;
    [System.NonSerialized] bool mBegan;
    [System.NonSerialized] bool mEnded;
    [System.NonSerialized] bool mColliding;
    [System.NonSerialized] float mHoldTime;

    public VCButtonBase()
    {
        instances.Add(this);
    }

    /// <summary>
    /// The live button with that name, or null. An active and enabled button is preferred over an
    /// inactive or disabled one; destroyed buttons are never returned.
    /// </summary>
    public static VCButtonBase GetInstance(string name)
    {
        instances.RemoveAll(delegate (VCButtonBase b) { return b == null; });
        VCButtonBase fallback = null;
        for (int i = 0; i < instances.Count; i++)
        {
            VCButtonBase b = instances[i];
            if (b.gameObject == null || b.ButtonName != name) continue;
            if (b.Usable) return b;
            if (fallback == null) fallback = b;
        }
        return fallback;
    }

    string ButtonName
    {
        get { return string.IsNullOrEmpty(vcName) ? gameObject.name : vcName; }
    }

    bool Usable
    {
        get { return enabled && gameObject.activeInHierarchy; }
    }

    /// <summary>True while the button is held down.</summary>
    public bool Pressed { get { Refresh(); return mPressed; } }

    /// <summary>True in the frame the press began; the game may set it false to consume the press.</summary>
    public bool PressBeganThisFrame
    {
        get { Refresh(); return mBegan; }
        set { Refresh(); mBegan = value; }
    }

    /// <summary>True in the frame the press ended.</summary>
    public bool PressEndedThisFrame { get { Refresh(); return mEnded; } }

    /// <summary>In the frame the press ended: whether the touch was still over the button.</summary>
    public bool TouchWasCollidingWhenPressEnded { get { Refresh(); return mColliding; } }

    /// <summary>Seconds the button has been held, counting the frame the press began; 0 when not held.</summary>
    public float HoldTime { get { Refresh(); return mHoldTime; } }

    /// <summary>Stand-in only: puts a finger down on the button from the next frame.</summary>
    public void Press()
    {
        mRequests.Enqueue(true);
        mRequestOver.Enqueue(true);
    }

    /// <summary>Stand-in only: lifts the finger from the next frame; overButton false = lifted elsewhere.</summary>
    public void Release(bool overButton = true)
    {
        mRequests.Enqueue(false);
        mRequestOver.Enqueue(overButton);
    }

    /// <summary>Stand-in only: Press() then Release() (press begins next frame, ends the frame after).</summary>
    public void Tap()
    {
        Press();
        Release();
    }

    protected void Update()
    {
        Refresh();
    }

    void Refresh()
    {
        int frame = Time.frameCount;
        if (frame == mFrame) return;
        mFrame = frame;

        if (mRequests.Count > 0)
        {
            mWantDown = mRequests.Dequeue();
            mWantOver = mRequestOver.Dequeue();
        }

        bool usable = Usable;
        if (!usable) mWantDown = false;

        mBegan = false;
        mEnded = false;
        mColliding = false;

        if (mWantDown && !mPressed)
        {
            mPressed = true;
            mBegan = true;
            mHoldTime = Time.deltaTime;
        }
        else if (mWantDown && mPressed)
        {
            mHoldTime += Time.deltaTime;
        }
        else if (!mWantDown && mPressed)
        {
            mPressed = false;
            mEnded = true;
            mColliding = usable && mWantOver;
            mHoldTime = 0f;
            mWantOver = true;
        }
    }
}
