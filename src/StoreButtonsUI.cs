// The game's own unlock/store popup button layout (missing from the sources, written for this build from its callers).
using UnityEngine;

/// <summary>
/// Lays out the buttons of UnlockUI's popup for a game mode and submode (see UnlockUI.getSubmode).
/// The button positions of each layout were scene data that is not here, so the buttons keep the
/// places they have.
/// </summary>
public class StoreButtonsUI : MonoBehaviour
{
    public void positionButtons(int gameMode, int submode, bool isStore)
    {
    }
}
