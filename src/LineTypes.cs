// The game's own map-line part types (missing from the sources, written for this build from their callers).

/// <summary>
/// Kinds of LineHolder parts. (int) of a value indexes LineSysTypes.m_Types
/// {BaseDrawing, PathDrawing, ObjectDrawing, ObjectDrawingOffset, BaseDrawing}, so the order is fixed.
/// </summary>
public enum LineTypes
{
    START,
    PATH,
    OBJECT,
    OBJECT_OFFSET
}
