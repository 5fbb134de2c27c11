// The game's own level tutorial stages (missing from the sources, written for this build from their callers).

/// <summary>
/// Values of Registry.tutorialState while MiestasHelp shows a finish-popup finger: the Next finger
/// at the end of level 1, the close finger at the end of level 2.
/// </summary>
public enum TUTORIAL_STATUSES
{
    BLOCKS = 2,
    INTRODUCTION = 3
}
