/*
 * Plays a sound on pointer down: the close sound if the object's name contains "close" or "exit"
 * in any case, a woosh for a non-interactable Button, and the normal press sound otherwise.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class ButtonSound : MonoBehaviour, IPointerDownHandler, IEventSystemHandler
{
	private void Start()
	{
	}

	public void OnPointerDown(PointerEventData data)
	{
		if (base.gameObject.name.ToLower().Contains("close") || base.gameObject.name.ToLower().Contains("exit"))
		{
			Sounds._Instance.PlayCloseButtonAudio();
			return;
		}
		Button button = GetComponent<Button>();
		if (button && !button.interactable)
		{
			Sounds._Instance.PlayWoosh();
		}
		else
		{
			Sounds._Instance.PlayButtonPressedAudio();
		}
	}
}
