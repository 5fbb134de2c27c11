/*
 * Routes NGUI clicks to DoublePrizePopUp or PlayOnUI according to myType. The double-prize arrow
 * deactivates itself on wake until the player tutorial is over.
 */
using UnityEngine;

public class NguiButton : MonoBehaviour
{
	public enum ButtonType
	{
        DoublePrizeArrow,
        DoublePrizeAdvBtn,
        PlayOnBtn,
        CloseBtn
	}
    public DoublePrizePopUp doublePrizePopUp;
    public PlayOnUI playOnUI;
    public ButtonType myType;

    private void Awake()
    {
        if (myType == ButtonType.DoublePrizeArrow && Registry.tutorialState != PlayerTutorial.TutorialState.Over)
        {
            gameObject.SetActive(false);
        }
    }

	/// <summary>
	/// NGUI sends this message when the collider is clicked.
	/// </summary>
	void OnClick()
	{
        switch (myType)
        {
            case ButtonType.DoublePrizeArrow:
                doublePrizePopUp.ToggleVisibility(false);
                break;
            case ButtonType.DoublePrizeAdvBtn:
                doublePrizePopUp.ShowAdvForDoublePrize();
                break;
            case ButtonType.PlayOnBtn:
                playOnUI.BtnPlayOnClick();
                break;
            case ButtonType.CloseBtn:
                // Closing applies only while the game is paused and the mini store is not open. In
                // any other state the click is ignored.
                if (Settings.gameIsPaused == false || playOnUI.m_ShopIsOpened)
                {
                    return;
                }
                // Resumes time, flags the map to show on the next load and stops the fail
                // animation. It then hides the popup with tofinish true, so the background and
                // hidden controls stay, and runs the same lives and fail-dialog sequence as
                // PlayOnUI.ExitSaveMePopup.
                Time.timeScale = 1f;
                Settings.gameIsPaused = false;
                Registry.scene.GetComponent<BaseScene>().SetLoadingBarFill();
                ReturnToMap.GetInstance().ShowMapOnStart = true;
                //get from  static
                if (StaticComponents.m_FailAnim != null)
                {
                    StaticComponents.m_FailAnim.m_Animate = false;
                }
                else
                {
                    FindObjectOfType<FailAnimation>().m_Animate = false;
                }
                
                FindObjectOfType<PlayOnUI>().ToggleWindowVisibility(false, null, true);
                LivesController.InitFromGame();
                LivesController.RecoverProcess();
                LivesController.DecreaseHealth(0);
                FailDialog.ShowDialog(true);
                break;
        }
	}
}
