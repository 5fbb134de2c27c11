// Stand-in for onevcat's UniRate plug-in (global namespace): UniRate.Instance.ShowPrompt and the stand-in's own
// record (UniRateStandIn, not plug-in API). No store page or dialog is opened; the prompt is logged and counted.
// Not the plug-in's code.
using UnityEngine;

public class UniRate
{
    private static UniRate instance;

    private UniRate()
    {
    }

    public static UniRate Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new UniRate();
            }
            return instance;
        }
    }

    public void ShowPrompt()
    {
        UniRateStandIn.PromptsShown++;
        Debug.Log("[UniRate stand-in] rate prompt shown");
    }
}

/// <summary>Record of the UniRate stand-in (stand-in only, cleared by EngineHost.Reset).</summary>
public static class UniRateStandIn
{
    private static int promptsShown;

    static UniRateStandIn()
    {
        EngineHost.OnReset += delegate { promptsShown = 0; };
    }

    /// <summary>Calls of UniRate.Instance.ShowPrompt.</summary>
    public static int PromptsShown
    {
        get { return promptsShown; }
        internal set { promptsShown = value; }
    }
}
