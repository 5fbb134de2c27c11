/*
 * Closes the wardrobe when a controller is assigned: it ends the timed dress-up event, clears the
 * dress-up and wardrobe flags, disables the controller, then raises OnWardrobeHide.
 */
using System;
using UnityEngine;

public class Acton_Disable_Dress_Up : BaseAction
{
	public static event Action OnWardrobeHide;

	public DressUpCategoriesRemake m_WardrobeController;

	// Use this for initialization
	void Start ()
	{
	}

	public override void Execute ()
	{
		if(m_WardrobeController)
		{
			FlurryStats.Instance.EndTimedEvent("Dress_Up_Duration");
			// Cleared so the next wardrobe show starts a fresh timed event.
			Registry.ignoreDressupDurationStart = false;
			Registry.dressupDurationActive = false;
			m_WardrobeController.Enable(false);
			Settings.wardrobeIsActive = false;

			if (OnWardrobeHide != null) {
				OnWardrobeHide();
			}
		}
	}
}
