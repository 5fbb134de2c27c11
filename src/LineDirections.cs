// The game's own map-line directions (missing from the sources, written for this build from their callers).

/// <summary>The turn of a map platform. MapGenerator steps it with ++ and --, so the order is fixed.</summary>
public enum LineDirections
{
    LEFT,
    STRAIGHT,
    RIGHT
}
