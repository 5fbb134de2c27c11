/*
 * Counts a Text label of strawberries or gems up from an old total to a new one over a few
 * seconds, while the Registry total changes at once. Awake fills the label from Registry and, for
 * strawberries, stores itself in berriesCounterInstance. AddToCounterInTime sets the start and end
 * values, and FixedUpdate steps the shown value between them.
 */
using UnityEngine;
using UnityEngine.UI;

public class MenuElementController : MonoBehaviour {

	public enum LabelDataType {
		StrawberiesCount=0,
		GemsCount=1,
		GemsFillBar=2
	}

	public LabelDataType labelData;
	private Text uiLbl;

	private bool addNowIncome = false;
	private float currentAddIncome;
	private int incomeOnStart;
	private int additionalIncome;
	private int incomeOnFinish;
	public static float timeToAdd = 2.5F;
	public static MenuElementController berriesCounterInstance;

	private float myTimeToAdd = -1;


	public void Awake() {
		switch (labelData) {
		case LabelDataType.StrawberiesCount:
			uiLbl=GetComponent<Text>();
			uiLbl.text = Registry.totalStrawberies.ToString();
			berriesCounterInstance = this;
			break;

		case LabelDataType.GemsCount:
			uiLbl=GetComponent<Text>();
			uiLbl.text = Registry.totalGems.ToString();
			break;
		}
	}

	/// <summary>
	/// With addToRegistry false, the Registry is taken to already hold the new total, so the start
	/// is moved back: gems 50 and income 10 count from 40 to 50. customTimeToAdd applies only to
	/// gems.
	/// </summary>
	public void AddToCounterInTime(int incomeToAdd, float customTimeToAdd = -1, bool addToRegistry=true) {
		myTimeToAdd = timeToAdd;
		additionalIncome = incomeToAdd;
		addNowIncome = true;
		switch (labelData) {
		case LabelDataType.StrawberiesCount: 
			incomeOnStart = Registry.totalStrawberies;
			if (addToRegistry) {
				Registry.totalStrawberies+=additionalIncome;
			} else {
				incomeOnStart-=additionalIncome;
			}
			break;

		case LabelDataType.GemsCount:
			incomeOnStart = Registry.totalGems;
			if (addToRegistry) {
				Registry.totalGems+=additionalIncome;
			} else {
				incomeOnStart-=additionalIncome;
			}
			if (customTimeToAdd>=0) {
				myTimeToAdd = customTimeToAdd;
			}
			break;
		}
		incomeOnFinish = incomeOnStart+incomeToAdd;
		currentAddIncome = 0;
	}

	private void FixedUpdate() {
		if (addNowIncome) {
			// Income builds up in fractions each fixed step and is shown in whole units: 100 over
			// 2.5 s at 0.02 s steps adds 0.8 per step. A time of zero or less adds the whole
			// amount in one step.
			currentAddIncome+=myTimeToAdd>0 ? additionalIncome*Time.fixedDeltaTime/myTimeToAdd : additionalIncome;
			int a = (int)currentAddIncome;
			if (a>0) {
				incomeOnStart+=a;
				uiLbl.text = incomeOnStart.ToString();
				currentAddIncome-=a;
			}
			if (incomeOnStart>=incomeOnFinish) {
				uiLbl.text=incomeOnFinish.ToString();
				addNowIncome=false;
			}
		}
	}
}
