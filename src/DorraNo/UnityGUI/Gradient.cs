/*
 * Recolours a UI graphic's mesh so its colours blend vertically, from bottomColor at the lowest
 * vertex to topColor at the highest. ModifyVertices makes two passes over the vertex list: the
 * first finds the lowest and highest y, and the second writes back a colour set by each vertex's
 * height within that span.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace DorraNo.UnityGUI
{
    [AddComponentMenu("UI/Effects/Gradient",14)]
    public class Gradient : BaseVertexEffect
    {
        public Color32 topColor = Color.white;
        public Color32 bottomColor =  Color.black;

        public override void ModifyVertices(List<UIVertex> vertexList) {

            if (!IsActive() || vertexList.Count == 0)
            return;

            int     count   = vertexList.Count;
            float   bottom  = vertexList[0].position.y;
            float   top     = vertexList[0].position.y;
            for (int i = 1; i < count; i++) {
                float y = vertexList[i].position.y;
                if (y > top)
                    top = y;
                else if (y < bottom) 
                    bottom = y; 
            }

            float  uiElementHeight  =  top - bottom;
            for (int i = 0; i < count; i++) {
                UIVertex uiVertex   = vertexList[i];
                // A vertex at y 25, with bottom 0 and top 100, gets t = 0.25, which is a quarter
                // of the way from bottomColor to topColor.
                uiVertex.color      = Color32.Lerp( bottomColor, topColor, (uiVertex.position.y - bottom) / uiElementHeight); 
                // UIVertex is a struct, so the changed copy has to be stored back into the list
                // for the new colour to stick.
                vertexList[i]       = uiVertex;
            }
        }

    }
}
