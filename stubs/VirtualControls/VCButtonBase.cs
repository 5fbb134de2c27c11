// Stand-in for Virtual Controls Suite (Bit By Bit Studios): VCButtonBase, an on-screen button found by name,
// whose press state the game polls every frame. Not the suite's code.
//
// How a host or test presses a button (stand-in only, not the suite's API):
//   VCButtonBase b = VCButtonBase.GetInstance("PlayB");
//   b.Press();      // next frame: Pressed, PressBeganThisFrame; HoldTime grows while held
//   b.Release();    // next frame: PressEndedThisFrame, TouchWasCollidingWhenPressEnded (pass false = lifted off the button)
//   b.Tap();        // Press() then Release(): began on the next frame, ended on the one after
// Requests queue up: each frame takes one.
// Or through the engine's touches: give the button its place on screen with the stand-in-only ScreenRect
// (pixels, origin bottom left as Input uses); then EngineHost.TouchBegin/TouchMove/TouchEnd (or MouseDown/MouseUp
// of button 0) over it press and release it. A touch must begin inside the rect when touchMustBeginOnCollider
// is true; otherwise a finger sliding onto the button also presses it. Lifting the finger outside the rect ends
// the press with TouchWasCollidingWhenPressEnded false.
// A button that is disabled or inactive drops presses and releases, also those still queued when it became so,
// and lets go of a held press. The state is worked out once per frame (Time.frameCount), on the button's Update or on the
// first read in that frame, whichever comes first, so every script sees the same state whatever its update
// order. PressBeganThisFrame can be set false by the game to consume the press for the rest of the frame.
using System.Collections.Generic;
using UnityEngine;

public class VCButtonBase : MonoBehaviour
{
    /// <summary>The name GetInstance finds this button by; when empty the GameObject's name is used.</summary>
    public string vcName;
    /// <summary>A touch must begin on the button to press it (see ScreenRect); Press() always begins on it.</summary>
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

    [System.NonSerialized] bool mHasRect;
    [System.NonSerialized] Rect mRect;
    [System.NonSerialized] int mPointer = NoPointer;
    [System.NonSerialized] bool mPointerOver;
    const int NoPointer = int.MinValue, MousePointer = -1000;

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
        if (!Usable) return;
        mRequests.Enqueue(true);
        mRequestOver.Enqueue(true);
    }

    /// <summary>Stand-in only: lifts the finger from the next frame; overButton false = lifted elsewhere.</summary>
    public void Release(bool overButton = true)
    {
        if (!Usable) return;
        mRequests.Enqueue(false);
        mRequestOver.Enqueue(overButton);
    }

    /// <summary>Stand-in only: Press() then Release() (press begins next frame, ends the frame after).</summary>
    public void Tap()
    {
        Press();
        Release();
    }

    /// <summary>
    /// Stand-in only: where the button is on screen, in pixels (origin bottom left). Null (the default) = not on
    /// screen: only Press()/Release() press it.
    /// </summary>
    public Rect? ScreenRect
    {
        get { return mHasRect ? mRect : null; }
        set { mHasRect = value.HasValue; if (value.HasValue) mRect = value.Value; }
    }

    bool Inside(Vector2 p)
    {
        return p.x >= mRect.x && p.x <= mRect.x + mRect.width && p.y >= mRect.y && p.y <= mRect.y + mRect.height;
    }

    // Follows one finger (or the mouse) from the engine's input; returns whether it holds the button down.
    bool PointerDown(bool usable)
    {
        if (!mHasRect || !usable)
        {
            mPointer = NoPointer;
            return false;
        }
        if (mPointer != NoPointer)
        {
            bool found = false, down = false;
            Vector2 pos = Vector2.zero;
            if (mPointer == MousePointer)
            {
                found = true;
                down = Input.GetMouseButton(0);
                pos = new Vector2(Input.mousePosition.x, Input.mousePosition.y);
            }
            else
            {
                for (int i = 0; i < Input.touchCount; i++)
                {
                    Touch t = Input.GetTouch(i);
                    if (t.fingerId != mPointer) continue;
                    found = true;
                    down = t.phase != TouchPhase.Ended && t.phase != TouchPhase.Canceled;
                    pos = t.position;
                }
            }
            if (found) mPointerOver = Inside(pos);
            if (found && down) return true;
            mPointer = NoPointer;
            return false;
        }
        for (int i = 0; i < Input.touchCount; i++)
        {
            Touch t = Input.GetTouch(i);
            bool live = t.phase == TouchPhase.Began || (!touchMustBeginOnCollider && (t.phase == TouchPhase.Moved || t.phase == TouchPhase.Stationary));
            if (live && Inside(t.position))
            {
                mPointer = t.fingerId;
                mPointerOver = true;
                return true;
            }
        }
        if (Input.touchCount == 0)
        {
            Vector2 m = new Vector2(Input.mousePosition.x, Input.mousePosition.y);
            bool live = Input.GetMouseButtonDown(0) || (!touchMustBeginOnCollider && Input.GetMouseButton(0));
            if (live && Inside(m))
            {
                mPointer = MousePointer;
                mPointerOver = true;
                return true;
            }
        }
        return false;
    }

    protected void Update()
    {
        Refresh();
    }

    void OnDisable()
    {
        mRequests.Clear();
        mRequestOver.Clear();
        mWantDown = false;
        mPointer = NoPointer;
        mPressed = false;
        mHoldTime = 0f;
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
        bool pointerWasDown = mPointer != NoPointer;
        bool pointerDown = PointerDown(usable);
        bool wantDown = mWantDown || pointerDown;

        mBegan = false;
        mEnded = false;
        mColliding = false;

        if (wantDown && !mPressed)
        {
            mPressed = true;
            mBegan = true;
            mHoldTime = Time.deltaTime;
        }
        else if (wantDown && mPressed)
        {
            mHoldTime += Time.deltaTime;
        }
        else if (!wantDown && mPressed)
        {
            mPressed = false;
            mEnded = true;
            mColliding = usable && (pointerWasDown ? mPointerOver : mWantOver);
            mHoldTime = 0f;
            mWantOver = true;
        }
    }
}
