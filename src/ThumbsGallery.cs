/*
 * Cycles a two-sprite slideshow. thumb_0 shows the current image, while thumb_1 is kept
 * transparent, given the next image, and faded in with HOTween. When the fade completes, thumb_0
 * takes the same sprite, thumb_1 goes transparent again, and the next step is scheduled after
 * delayTime seconds, so the loop keeps itself going through Invoke. Sprite names are thumbPrefix
 * plus a number from 1 to thumbCount; with 4 thumbs, 4 wraps back to 1.
 */
using UnityEngine;
using Holoville.HOTween;
using Holoville.HOTween.Core;

public class ThumbsGallery : MonoBehaviour
{
	public GameObject	thumb0;
	public GameObject	thumb1;

	public int			thumbCount = 4;
	public int			currentThumb = 1;
	public string		thumbPrefix = "apps-thumb";	
	
	public int			delayTime = 3;
	public int			transitionTime = 1;
	
	/*------------------------------------------------------------*/
	void Start ()
	{
		FindUIElements();
		Invoke("GetNextThumb", delayTime);
	}
	
	/*------------------------------------------------------------*/
	void Update ()
	{
	}
	
	/*------------------------------------------------------------*/
	void GetNextThumb ()
	{
		// Generate next thumb ID
		currentThumb = (currentThumb < thumbCount)?currentThumb + 1:1;
		
		if (thumb1) {
			thumb1.GetComponent<UISprite>().spriteName = thumbPrefix + currentThumb;
			
			TweenParms parms = new TweenParms();
			// Tweens the sprite's alpha from 0 up to 1 over transitionTime seconds, then calls
			// TransitionComplete.
			parms.Prop("alpha", 1);
			parms.OnComplete(TransitionComplete);
			HOTween.To(thumb1.GetComponent<UISprite>(), transitionTime, parms);
		}
	}
	
	/*------------------------------------------------------------*/
	void TransitionComplete()
	{
		if (thumb0) {
			thumb0.GetComponent<UISprite>().spriteName = thumbPrefix + currentThumb;
		}
		if (thumb1) {
			// Alpha is reset only after thumb_0 shows the same image, so the swap is not visible.
			thumb1.GetComponent<UISprite>().alpha = 0;
		}
		
		Invoke("GetNextThumb", delayTime);
	}
	
	/*------------------------------------------------------------*/
	void	FindUIElements()
	{
		// Thumbs
		thumb0 = GameObject.Find("thumb_0");
		
		// Start calls this before the first step, so both sprites show the starting image and
		// thumb_1 begins hidden. Any inspector-assigned thumbs are overwritten.
		if (thumb0) {
			thumb0.GetComponent<UISprite>().spriteName = thumbPrefix + currentThumb;
		}
		thumb1 = GameObject.Find("thumb_1");
		if (thumb1) {
			thumb1.GetComponent<UISprite>().spriteName = thumbPrefix + currentThumb;
			thumb1.GetComponent<UISprite>().alpha = 0;
		}
	}
}
