// The game's own gesture flags (missing from the sources, written for this build from their callers).

/// <summary>
/// One-step gesture flags: set by a gesture (MapDrag's swipe sets fire) and cleared by the code
/// that acts on them (BotCtrl clears jump, Projectile2 clears fire).
/// </summary>
public static class InputData
{
    public static bool jumpGesture;
    public static bool fireGesture;
}
