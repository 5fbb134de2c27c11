/*
 * Fills the inherited playerData list with fixed records for map slots 1 to 9, each a Hashtable
 * with the same nine keys. A leading empty table makes list index match mapIndex. Slots 5, 7, 8
 * and 9 have fw false and face yaw 270; the rest face 90. All slots share deltaX 44.11659, deltaZ
 * -51.07262, deltaAngle 90 and moveAxis "X".
 */
using UnityEngine;
using System.Collections;

public class PlayerPosInSapnas : PlayerPositions
{
    private void Awake()
    {
        // Slot 0 is left empty; GetData still returns it, and lookups there give null.
        playerData.Add(new Hashtable());
        playerData.Add(new Hashtable());

        // playerData[mapIndex] addresses the freshly appended table only while the list grows from
        // empty in step with mapIndex. Inserting anything earlier would misalign every slot.
        int mapIndex = 1;

        // Clear has no effect on a new table, but it guards the Add calls against duplicate-key
        // exceptions if the slot was already filled.
        playerData[mapIndex].Clear();
        // Position z (-51.07262) is identical in all nine records and equals the stored deltaZ.
        playerData[mapIndex].Add ("position", new Vector3 (66.48242f, 12.41836f, -51.07262f) );
        // Rotation y 90.00001 is not equal to yRot 90f, so the two cannot be swapped in exact
        // comparisons.
        playerData[mapIndex].Add ("rotation", new Vector3 (0f, 90.00001f, 0f) );
        playerData[mapIndex].Add ("fw", true);
        playerData[mapIndex].Add ("positiveDirection", true);
        // Boxed values must be unboxed with their stored type: (float) for deltaX, (bool) for fw
        // and (string) for moveAxis. Unboxing a float as double throws.
        playerData[mapIndex].Add ("deltaX", 44.11659f);
        playerData[mapIndex].Add ("deltaZ", -51.07262f);
        playerData[mapIndex].Add ("yRot", 90f );
        playerData[mapIndex].Add ("deltaAngle", 90f );
        playerData[mapIndex].Add ("moveAxis", "X" );

        playerData.Add(new Hashtable());

        mapIndex = 2;

        playerData[mapIndex].Clear();
        playerData[mapIndex].Add ("position", new Vector3 (90.00497f, 15.44718f, -51.07262f) );
        playerData[mapIndex].Add ("rotation", new Vector3 (0f, 90.00001f, 0f) );
        playerData[mapIndex].Add ("fw", true);
        playerData[mapIndex].Add ("positiveDirection", true);
        playerData[mapIndex].Add ("deltaX", 44.11659f);
        playerData[mapIndex].Add ("deltaZ", -51.07262f);
        playerData[mapIndex].Add ("yRot", 90f );
        playerData[mapIndex].Add ("deltaAngle", 90f );
        playerData[mapIndex].Add ("moveAxis", "X" );

        playerData.Add(new Hashtable());

        mapIndex = 3;

        playerData[mapIndex].Clear();
        playerData[mapIndex].Add ("position", new Vector3 (133.6149f, 13.57321f, -51.07262f) );
        playerData[mapIndex].Add ("rotation", new Vector3 (0f, 90.00001f, 0f) );
        playerData[mapIndex].Add ("fw", true);
        playerData[mapIndex].Add ("positiveDirection", true);
        playerData[mapIndex].Add ("deltaX", 44.11659f);
        playerData[mapIndex].Add ("deltaZ", -51.07262f);
        playerData[mapIndex].Add ("yRot", 90f );
        playerData[mapIndex].Add ("deltaAngle", 90f );
        playerData[mapIndex].Add ("moveAxis", "X" );

        playerData.Add(new Hashtable());

        mapIndex = 4;

        playerData[mapIndex].Clear();
        playerData[mapIndex].Add ("position", new Vector3 (147.8877f, 17.99934f, -51.07262f) );
        playerData[mapIndex].Add ("rotation", new Vector3 (0f, 90.00001f, 0f) );
        playerData[mapIndex].Add ("fw", true);
        playerData[mapIndex].Add ("positiveDirection", true);
        playerData[mapIndex].Add ("deltaX", 44.11659f);
        playerData[mapIndex].Add ("deltaZ", -51.07262f);
        playerData[mapIndex].Add ("yRot", 90f );
        playerData[mapIndex].Add ("deltaAngle", 90f );
        playerData[mapIndex].Add ("moveAxis", "X" );

        playerData.Add(new Hashtable());

        mapIndex = 5;

        playerData[mapIndex].Clear();
        // The first fw false record: rotation and yRot both become 270. Its x (107.68) lies below
        // slot 4's 147.89.
        playerData[mapIndex].Add ("position", new Vector3 (107.6834f, 22.5175f, -51.07262f) );
        playerData[mapIndex].Add ("rotation", new Vector3 (0f, 270f, 0f) );
        playerData[mapIndex].Add ("fw", false);
        playerData[mapIndex].Add ("positiveDirection", true);
        playerData[mapIndex].Add ("deltaX", 44.11659f);
        playerData[mapIndex].Add ("deltaZ", -51.07262f);
        playerData[mapIndex].Add ("yRot", 270f);
        playerData[mapIndex].Add ("deltaAngle", 90f );
        playerData[mapIndex].Add ("moveAxis", "X" );

        playerData.Add(new Hashtable());

        mapIndex = 6;

        playerData[mapIndex].Clear();
        // Slot 6 goes back to fw true and yaw 90, even though its x (80.22) is lower than slot
        // 5's.
        playerData[mapIndex].Add ("position", new Vector3 (80.2161f, 33.48692f, -51.07262f) );
        playerData[mapIndex].Add ("rotation", new Vector3 (0f, 90.00001f, 0f) );
        playerData[mapIndex].Add ("fw", true);
        playerData[mapIndex].Add ("positiveDirection", true);
        playerData[mapIndex].Add ("deltaX", 44.11659f);
        playerData[mapIndex].Add ("deltaZ", -51.07262f);
        playerData[mapIndex].Add ("yRot", 90f );
        playerData[mapIndex].Add ("deltaAngle", 90f );
        playerData[mapIndex].Add ("moveAxis", "X" );

        playerData.Add(new Hashtable());

        mapIndex = 7;

        playerData[mapIndex].Clear();
        playerData[mapIndex].Add ("position", new Vector3 (64.82254f, 42.74286f, -51.07262f) );
        playerData[mapIndex].Add ("rotation", new Vector3 (0f, 270f, 0f) );
        playerData[mapIndex].Add ("fw", false);
        playerData[mapIndex].Add ("positiveDirection", true);
        playerData[mapIndex].Add ("deltaX", 44.11659f);
        playerData[mapIndex].Add ("deltaZ", -51.07262f);
        playerData[mapIndex].Add ("yRot", 270f);
        playerData[mapIndex].Add ("deltaAngle", 90f );
        playerData[mapIndex].Add ("moveAxis", "X" );

        playerData.Add(new Hashtable());

        mapIndex = 8;

        playerData[mapIndex].Clear();
        // Slots 8 and 9 are the highest records, at y about 51.
        playerData[mapIndex].Add ("position", new Vector3 (53.5022f, 51.3606f, -51.07262f) );
        playerData[mapIndex].Add ("rotation", new Vector3 (0f, 270f, 0f) );
        playerData[mapIndex].Add ("fw", false);
        playerData[mapIndex].Add ("positiveDirection", true);
        playerData[mapIndex].Add ("deltaX", 44.11659f);
        playerData[mapIndex].Add ("deltaZ", -51.07262f);
        playerData[mapIndex].Add ("yRot", 270f);
        playerData[mapIndex].Add ("deltaAngle", 90f );
        playerData[mapIndex].Add ("moveAxis", "X" );

        playerData.Add(new Hashtable());

        mapIndex = 9;

        playerData[mapIndex].Clear();
        // Last record. The list ends with 10 tables, indices 0 to 9.
        playerData[mapIndex].Add ("position", new Vector3 (27.64467f, 50.78719f, -51.07262f) );
        playerData[mapIndex].Add ("rotation", new Vector3 (0f, 270f, 0f) );
        playerData[mapIndex].Add ("fw", false);
        playerData[mapIndex].Add ("positiveDirection", true);
        playerData[mapIndex].Add ("deltaX", 44.11659f);
        playerData[mapIndex].Add ("deltaZ", -51.07262f);
        playerData[mapIndex].Add ("yRot", 270f);
        playerData[mapIndex].Add ("deltaAngle", 90f );
        playerData[mapIndex].Add ("moveAxis", "X" );
    }
}
