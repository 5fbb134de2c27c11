/*
 * Adds nothing to BaseDrawing; it is a separate component type.
 */
using UnityEngine;

public class LineDrawing : BaseDrawing {

}
