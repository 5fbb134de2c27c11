// Stand-in for onevcat's UniRate plug-in (global namespace): UniRate.Instance.ShowPrompt. No store page or dialog
// is opened; the prompt is logged. Not the plug-in's code.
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
        Debug.Log("[UniRate stand-in] rate prompt shown");
    }
}
