/*
 * Slides the select screen's HUD elements off-screen and back when popups open and close. Awake
 * records each element's starting anchored position. ToogleFunctionPushUI counts push-out and
 * push-in requests and moves the elements only when the count changes to its pushed-out or resting
 * value.
 */
using UnityEngine;
using Holoville.HOTween;
using UnityEngine.Events;
public class SelectSceneUI : MonoBehaviour {


	public RectTransform[] verticalElementsToSlide;
	public RectTransform[] horizontalElementsToSlide;


	[HideInInspector]
	public Vector2[] verticalStartPsts;
	[HideInInspector]
	public Vector2[] horizontalStartPsts;

    public static SelectSceneUI instance;
	private bool elementsPushedOut;

    public float slideTime = 0.2f;

    /// <summary>
    /// For example, two push-out calls take the count from 1 to 0, which slides the elements out,
    /// and then to -1, which has no effect. The first push-in brings it back to 0 and leaves the
    /// elements out; the second reaches 1 and slides them in.
    /// </summary>
    int myLittleMemory = 1; //1 when it is supposed to go in and 0 it is supposed to go out

    private void Awake()
    {

        verticalStartPsts = new Vector2[verticalElementsToSlide.Length];
        for (int i = 0; i < verticalElementsToSlide.Length; i++)
        {
            verticalStartPsts[i] = verticalElementsToSlide[i].anchoredPosition;
        }

        horizontalStartPsts = new Vector2[horizontalElementsToSlide.Length];
        for (int i = 0; i < horizontalElementsToSlide.Length; i++)
        {
            horizontalStartPsts[i] = horizontalElementsToSlide[i].anchoredPosition;
        }

        instance = this;
    }

    public void ToogleFunctionPushUI(bool pushOut)
    {
        // The count changes before either early return, so requests that are ignored are still
        // counted.
        myLittleMemory += (pushOut) ? -1 : 1;
       
		if(pushOut && elementsPushedOut)	
		{
			Debug.Log("return " + pushOut+ " " + elementsPushedOut);
			return;
		}
		if(!pushOut && !elementsPushedOut)
		{
			Debug.Log("return " + !pushOut + " " + !elementsPushedOut);
			return;
		}

        if (myLittleMemory == 0 && pushOut== true || myLittleMemory == 1 && pushOut == false)
        {

            elementsPushedOut = pushOut;

            for (int i = 0; i < verticalElementsToSlide.Length; i++)
            {
                // Inactive elements are skipped and keep their current position.
                if (verticalElementsToSlide[i].gameObject.activeSelf)
                    SlideElement(i, pushOut, true);
            }

            for (int i = 0; i < horizontalElementsToSlide.Length; i++)
            {
                if (horizontalElementsToSlide[i].gameObject.activeSelf)
                    SlideElement(i, pushOut, false);
            }

        }
    }


	private void SlideElement(int elId, bool pushOut, bool vertical)
    {

        TweenParms hp = new TweenParms();

        Vector2 targetPst = (vertical) ? verticalStartPsts[elId] : horizontalStartPsts[elId];

		if (vertical)
			targetPst.y =  (pushOut) ? -1 * targetPst.y : targetPst.y;
		else
			targetPst.x = (pushOut) ? -1.07f  * targetPst.x : 1.07f  * targetPst.x;

        hp.Ease(EaseType.EaseOutSine);
        hp.Prop("anchoredPosition", targetPst);

		// Any tween still running on the element is killed first, so two tweens never move it at
		// the same time.
		HOTween.Kill((vertical) ? verticalElementsToSlide[elId] : horizontalElementsToSlide[elId]);
        HOTween.To((vertical) ? verticalElementsToSlide[elId] : horizontalElementsToSlide[elId], slideTime, hp);
    }
}
