/*
 * Opens the wardrobe when a controller is assigned: it sets the dress-up and wardrobe flags,
 * enables the controller, then raises OnWardrobeShow.
 */
using System;
using UnityEngine;

public class Acton_Enable_Dress_Up : BaseAction
{
	public static event Action OnWardrobeShow;

	public DressUpCategoriesRemake m_WardrobeController;

	// Use this for initialization
	void Start ()
	{
	}

	public override void Execute ()
	{
		if(m_WardrobeController)
		{
			// Only the first show since the last hide starts the timed event, so repeated shows
			// keep one event running.
			if(!Registry.ignoreDressupDurationStart)
			{
				FlurryStats.Instance.LogEvent("Dress_Up_Duration",true);
				Registry.ignoreDressupDurationStart = true;
			}

			Registry.dressupDurationActive = true;
			m_WardrobeController.Enable(true);
			Settings.wardrobeIsActive = true;

			if (OnWardrobeShow != null) {
				OnWardrobeShow();
			}
		}
	}
}
