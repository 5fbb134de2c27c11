/*
 * When executed with a wall animator, it can fade the wall's numbered box children to 0.6 alpha
 * over fadeTime seconds with DOTween. It then sets the destruct animator flag and disables the
 * action.
 */
using UnityEngine;
using DG.Tweening;

public class Acton_Break_Wall : BaseAction
{
	public GameObject wall;
	protected Animator wallAnimator;
	public bool fadeOutParts;
	public float fadeTime = 8;

 	private void Start()
	{
		if (wall) {
			wallAnimator = wall.GetComponent<Animator>();
		}
	}	
 
	public override void Execute()
	{
		if (wallAnimator) {
			if (fadeOutParts) {
				for (int i = 1; i < 13; i++)	{
					// Pads i to two digits, so the searched names run from Box001 to Box012;
					// missing children are skipped.
					string kas = ""; if (i < 10) kas = "0" + i; else kas = "" + i;
					Transform part = wall.transform.Find("Box0" + kas);
					if (part) {
						part.gameObject.GetComponent<Renderer>().material.DOFade(0.6f , fadeTime).SetEase(Ease.Linear); 
					}
				}
			}
			wallAnimator.SetBool("destruct", true); 
		}
		
		Disable();
	}
}
