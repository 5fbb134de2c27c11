// Stand-in for HOTween v1 (Demigiant, Holoville.HOTween): the TweenParms builder, TweenEvent, the EaseType, LoopType
// and UpdateType enums, and the TweenDelegate callback types (Holoville.HOTween.Core). Not HOTween's code.
using System.Collections.Generic;

namespace Holoville.HOTween
{
    /// <summary>Ease curves. Linear is 0 (a serialized field's default); a TweenParms without Ease uses EaseOutQuad.</summary>
    public enum EaseType
    {
        Linear,
        EaseInSine,
        EaseOutSine,
        EaseInOutSine,
        EaseInQuad,
        EaseOutQuad,
        EaseInOutQuad,
        EaseInCubic,
        EaseOutCubic,
        EaseInOutCubic,
        EaseInQuart,
        EaseOutQuart,
        EaseInOutQuart,
        EaseInQuint,
        EaseOutQuint,
        EaseInOutQuint,
        EaseInExpo,
        EaseOutExpo,
        EaseInOutExpo,
        EaseInCirc,
        EaseOutCirc,
        EaseInOutCirc,
        EaseInElastic,
        EaseOutElastic,
        EaseInOutElastic,
        EaseInBack,
        EaseOutBack,
        EaseInOutBack,
        EaseInBounce,
        EaseOutBounce,
        EaseInOutBounce,
    }

    /// <summary>Restart: every loop runs start to end. Yoyo: every second loop runs back.</summary>
    public enum LoopType
    {
        Restart,
        Yoyo,
    }

    /// <summary>When a tween moves: in Update, LateUpdate, FixedUpdate, or in Update on unscaled time.</summary>
    public enum UpdateType
    {
        Update,
        LateUpdate,
        FixedUpdate,
        TimeScaleIndependentUpdate,
    }

    /// <summary>What a TweenCallbackWParms receives: the parameters given to OnComplete(callback, parms).</summary>
    public class TweenEvent
    {
        public readonly object[] parms;

        internal TweenEvent(object[] parms)
        {
            this.parms = parms;
        }
    }

    /// <summary>
    /// Builder for HOTween.To/From; every method returns this same TweenParms. Prop adds a member to tween by
    /// name, NewProp clears the list first. HOTween.To copies the settings when it is called, so one TweenParms
    /// may be changed and used again for another tween.
    /// </summary>
    public class TweenParms
    {
        internal class PropSpec
        {
            public string name;
            public object value;
            public bool relative;
        }

        internal List<PropSpec> props = new List<PropSpec>();
        internal EaseType easeType = EaseType.EaseOutQuad;
        internal float delay;
        internal int loops = 1;
        internal LoopType loopType = LoopType.Restart;
        internal Holoville.HOTween.UpdateType updateType = Holoville.HOTween.UpdateType.Update;
        internal float timeScale = 1f;
        internal bool pixelPerfect;
        internal string id = "";
        internal Core.TweenDelegate.TweenCallback onComplete;
        internal Core.TweenDelegate.TweenCallbackWParms onCompleteWParms;
        internal object[] onCompleteParms;
        internal Core.TweenDelegate.TweenCallback onStepComplete;

        public TweenParms Prop(string p_propName, object p_endVal)
        {
            return Prop(p_propName, p_endVal, false);
        }

        public TweenParms Prop(string p_propName, object p_endVal, bool p_isRelative)
        {
            props.Add(new PropSpec { name = p_propName, value = p_endVal, relative = p_isRelative });
            return this;
        }

        public TweenParms NewProp(string p_propName, object p_endVal)
        {
            props.Clear();
            return Prop(p_propName, p_endVal, false);
        }

        public TweenParms Ease(EaseType p_easeType)
        {
            easeType = p_easeType;
            return this;
        }

        public TweenParms Delay(float p_delay)
        {
            delay = p_delay;
            return this;
        }

        /// <summary>-1 loops forever.</summary>
        public TweenParms Loops(int p_loops, LoopType p_loopType)
        {
            loops = p_loops;
            loopType = p_loopType;
            return this;
        }

        public TweenParms OnComplete(Core.TweenDelegate.TweenCallback p_function)
        {
            onComplete = p_function;
            return this;
        }

        /// <summary>Called at the end of every loop, the last one included.</summary>
        public TweenParms OnStepComplete(Core.TweenDelegate.TweenCallback p_function)
        {
            onStepComplete = p_function;
            return this;
        }

        public TweenParms UpdateType(UpdateType p_updateType)
        {
            updateType = p_updateType;
            return this;
        }

        /// <summary>Speed factor of this tween (1 normal).</summary>
        public TweenParms TimeScale(float p_timeScale)
        {
            timeScale = p_timeScale;
            return this;
        }

        /// <summary>Vector values are rounded to whole numbers.</summary>
        public TweenParms PixelPerfect()
        {
            pixelPerfect = true;
            return this;
        }

        public TweenParms Id(string p_id)
        {
            id = p_id;
            return this;
        }
    }
}

namespace Holoville.HOTween
{
    /// <summary>
    /// OnComplete with a TweenCallbackWParms, as an extension method: the game passes `delegate { ... }` to
    /// OnComplete, which Unity's compiler bound to the TweenCallback form but today's C# compiler finds ambiguous
    /// between two instance overloads. An extension is only looked at when no instance OnComplete fits, so
    /// `delegate { }` takes the TweenCallback form and a void(TweenEvent) method takes this one.
    /// </summary>
    public static class TweenParmsCallbackExtensions
    {
        public static TweenParms OnComplete(this TweenParms parms, Core.TweenDelegate.TweenCallbackWParms p_function, params object[] p_funcParms)
        {
            parms.onCompleteWParms = p_function;
            parms.onCompleteParms = p_funcParms;
            return parms;
        }
    }
}

namespace Holoville.HOTween.Core
{
    public static class TweenDelegate
    {
        public delegate void TweenCallback();
        public delegate void TweenCallbackWParms(TweenEvent p_callbackData);
    }
}

namespace Holoville.HOTween.Plugins
{
    // Imported by the game (SpinUIController.cs) without using any plug-in: the namespace only has to exist.
    public abstract class ABSTweenPlugin
    {
    }
}
