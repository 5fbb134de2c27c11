// The game's own shop tutorial states (missing from the sources, written for this build from their callers).

/// <summary>Shop tutorial values of Registry.tutorialState, compared as (int).</summary>
public enum TutorialState
{
    Nothing_Opened = 0,
    Shop_Hair_Dialog_1 = 4
}
