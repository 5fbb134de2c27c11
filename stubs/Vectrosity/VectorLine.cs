// Stand-in for Starscene's Vectrosity plug-in (Vectrosity): VectorLine.SetLine, which the game uses for debug lines.
// Nothing is drawn. Not Starscene's code.
using UnityEngine;

namespace Vectrosity
{
    public class VectorLine
    {
        private VectorLine()
        {
        }

        /// <summary>Would draw a line through the points for the given time; the stand-in draws nothing.</summary>
        public static void SetLine(Color color, float time, params Vector2[] points)
        {
        }
    }
}
