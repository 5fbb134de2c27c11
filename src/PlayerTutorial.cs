// The game's own tutorial steps (missing from the sources, written for this build from their callers).

public static class PlayerTutorial
{
    /// <summary>
    /// Values of the int Registry.tutorialState ("tutorial-state"). 1, the default, is the start
    /// (intro and level 1); 5 to 7 are the dress-up and map steps set by ShopScene.
    /// </summary>
    public static class TutorialState
    {
        public const int Over = 0;
        public const int Level1FinishPopupNext = 2;
        public const int Level2FinishPopupClose = 3;
        public const int Level2FinishPopupClosed = 4;
    }
}
