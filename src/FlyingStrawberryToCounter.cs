/*
 * Flies a strawberry or gem from where it was enabled to destinationToFly in linear HOTween
 * tweens, flyCount times in all. The matching "-static" sibling stays shown until the last flight
 * starts, and after that flight the parent is deactivated.
 */
using UnityEngine;
using Holoville.HOTween;
public class FlyingStrawberryToCounter : MonoBehaviour
{
	public enum FlyingObjType
	{
		Strawberrie,
		Gem
	}


	public FlyingObjType myType;
	public static int flyCount = 10;
	public Transform destinationToFly;

	private Vector3 startPst;
	private int myCurrentFlyCount;
	private float flyDuration;
	private float c = 0.1f;

	void Awake()
	{
		// Set once, in Awake: a timeToAdd of 6 with flyCount 10 gives 6 / 12 = 0.5 s per flight.
		flyDuration = MenuElementController.timeToAdd / (flyCount + 2);
	}

	void OnEnable()
	{
		startPst = transform.position;
		myCurrentFlyCount = 0;
		transform.parent.FindChild((myType == FlyingObjType.Strawberrie ? "strawberry" : "gem") + "-static").gameObject.SetActive(true);
		Fly();
	}

	void Fly()
	{
		TweenParms tp = new TweenParms();
		tp.Prop("position", destinationToFly.position);
		tp.Ease(EaseType.Linear);
		tp.OnComplete(TryToFlyAgain);
		HOTween.To(transform, flyDuration, tp);
	}

	void TryToFlyAgain()
	{
		myCurrentFlyCount++;
		transform.position = startPst;
		// With flyCount 10, the ninth completion hides the static sibling and starts the tenth
		// flight; the tenth completion deactivates the parent.
		if(flyCount - myCurrentFlyCount == 1)
		{
			transform.parent.FindChild((myType == FlyingObjType.Strawberrie ? "strawberry" : "gem") + "-static").gameObject.SetActive(false);
		}
		if(flyCount - myCurrentFlyCount > 0)
		{
			Fly();
		}
		else
		{
			transform.parent.gameObject.SetActive(false);
		}
	}
}
