/*
 * Drives animator layer weights from public fields. Each frame, layer 1 gets 1 or 0 from talk and
 * layer 2 gets emotion, each only if the controller has that many layers. Talk applies and stores
 * a change at once, and Start calls it so the initial value takes effect before the first Update.
 */
using UnityEngine;

public class AnimLayerSwich : MonoBehaviour
{
	public float	   emotion	= 0;
	public bool		   talk 	= true;
	public bool		   rankos	= false;
	public bool		   galva	= false;
	public bool		   kojos	= false;
	public bool		   special	= false;
	private Animator   character_anim;

	void Start () {
		character_anim = GetComponent<Animator>();
		Talk(talk);
	}
	
	void Update () {
		if (character_anim.layerCount >= 2) {
			character_anim.SetLayerWeight(1, BoolToInt(talk));
		}
		if (character_anim.layerCount >= 3) {
			// Emotion is passed through unchanged; Unity layer weights are meant to run from 0 to
			// 1.
			character_anim.SetLayerWeight(2, emotion);
		}
	}

	public void Talk(bool param) {
		if (character_anim.layerCount >= 2) {
			if (param) {
				character_anim.SetLayerWeight(1, 1);
			} else {
				character_anim.SetLayerWeight(1, 0);
			}
		}
		talk = param;
	}

	int BoolToInt(bool param)
	{
			return param == true ? 1 : 0;
	}
}
