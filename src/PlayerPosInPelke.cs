/*
 * Fills the inherited playerData list with fixed records for map slots 1 to 10, one Hashtable per
 * slot. Each record uses the same nine keys. Slot 0 is an empty table, so each record's list index
 * equals its mapIndex. Each slot is appended, cleared and then filled in turn. Records with fw
 * true face yaw 90 and those with fw false face 270. All ten share deltaX, deltaZ, deltaAngle,
 * positiveDirection and moveAxis.
 */
using UnityEngine;
using System.Collections;

public class PlayerPosInPelke : PlayerPositions
{
    private void Awake()
    {
        // The first table stays empty as slot 0 and is still returned by GetData; looking up any
        // key in it yields null.
        playerData.Add(new Hashtable());
        playerData.Add(new Hashtable());

        // playerData[mapIndex] reaches the table just appended only because the list started
        // empty; any table already in the list would shift every record up by one.
        int mapIndex = 1;

        // Clear does nothing to a fresh table, but it keeps the Add calls below from throwing on a
        // duplicate key if the slot already held entries.
        playerData[mapIndex].Clear();
        // Values are stored boxed, so readers must unbox with the exact type: (Vector3) for
        // position and rotation, (bool) for fw, (float) for deltaX and yRot, and (string) for
        // moveAxis. Unboxing a float as double throws InvalidCastException.
        playerData[mapIndex].Add ("position", new Vector3 (152.4496f, 23.86707f, -51.01978f) );
        // The rotation y is 90.00001 while yRot is exactly 90f, so comparing one against the other
        // for equality fails.
        playerData[mapIndex].Add ("rotation", new Vector3 (0f, 90.00001f, 0f) );
        playerData[mapIndex].Add ("fw", true);
        playerData[mapIndex].Add ("positiveDirection", true);
        // deltaZ (-51.01978) equals position z exactly in slots 1 to 4, 6 and 7. The other slots
        // differ by 0.00001 to 0.00017.
        playerData[mapIndex].Add ("deltaX", 86.66487f);
        playerData[mapIndex].Add ("deltaZ", -51.01978f);
        playerData[mapIndex].Add ("yRot", 90f );
        playerData[mapIndex].Add ("deltaAngle", 90f );
        playerData[mapIndex].Add ("moveAxis", "X" );

        // From here on, every slot follows the same pattern: append a table, then address it by
        // the next mapIndex.
        playerData.Add(new Hashtable());

        mapIndex = 2;

        playerData[mapIndex].Clear();
        playerData[mapIndex].Add ("position", new Vector3 (174.1719f, 23.87197f, -51.01978f) );
        playerData[mapIndex].Add ("rotation", new Vector3 (0f, 270f, 0f) );
        // fw false goes with yaw 270 here and in slots 3, 5 and 8. The fw true slots 1, 4, 6, 7, 9
        // and 10 use 90.
        playerData[mapIndex].Add ("fw", false);
        playerData[mapIndex].Add ("positiveDirection", true);
        playerData[mapIndex].Add ("deltaX", 86.66487f);
        playerData[mapIndex].Add ("deltaZ", -51.01978f);
        playerData[mapIndex].Add ("yRot", 270f);
        playerData[mapIndex].Add ("deltaAngle", 90f );
        playerData[mapIndex].Add ("moveAxis", "X" );

        playerData.Add(new Hashtable());

        mapIndex = 3;

        playerData[mapIndex].Clear();
        playerData[mapIndex].Add ("position", new Vector3 (158.7727f, 23.86841f, -51.01978f) );
        playerData[mapIndex].Add ("rotation", new Vector3 (0f, 270f, 0f) );
        playerData[mapIndex].Add ("fw", false);
        playerData[mapIndex].Add ("positiveDirection", true);
        playerData[mapIndex].Add ("deltaX", 86.66487f);
        playerData[mapIndex].Add ("deltaZ", -51.01978f);
        playerData[mapIndex].Add ("yRot", 270f);
        playerData[mapIndex].Add ("deltaAngle", 90f );
        playerData[mapIndex].Add ("moveAxis", "X" );

        playerData.Add(new Hashtable());

        mapIndex = 4;

        playerData[mapIndex].Clear();
        // Slots 4 and 5 sit higher (y 28.46 and 32.94) than slots 1 to 3 (about 23.87). Slots 6
        // and 7 are lower at about 19.4.
        playerData[mapIndex].Add ("position", new Vector3 (171.0201f, 28.45544f, -51.01978f) );
        playerData[mapIndex].Add ("rotation", new Vector3 (0f, 90.00001f, 0f) );
        playerData[mapIndex].Add ("fw", true);
        playerData[mapIndex].Add ("positiveDirection", true);
        playerData[mapIndex].Add ("deltaX", 86.66487f);
        playerData[mapIndex].Add ("deltaZ", -51.01978f);
        playerData[mapIndex].Add ("yRot", 90f );
        playerData[mapIndex].Add ("deltaAngle", 90f );
        playerData[mapIndex].Add ("moveAxis", "X" );

        playerData.Add(new Hashtable());

        mapIndex = 5;

        playerData[mapIndex].Clear();
        playerData[mapIndex].Add ("position", new Vector3 (160.7716f, 32.94013f, -51.01979f) );
        playerData[mapIndex].Add ("rotation", new Vector3 (0f, 270f, 0f) );
        playerData[mapIndex].Add ("fw", false);
        playerData[mapIndex].Add ("positiveDirection", true);
        playerData[mapIndex].Add ("deltaX", 86.66487f);
        playerData[mapIndex].Add ("deltaZ", -51.01978f);
        playerData[mapIndex].Add ("yRot", 270f);
        playerData[mapIndex].Add ("deltaAngle", 90f );
        playerData[mapIndex].Add ("moveAxis", "X" );

        playerData.Add(new Hashtable());

        mapIndex = 6;

        playerData[mapIndex].Clear();
        playerData[mapIndex].Add ("position", new Vector3 (167.2536f, 19.39363f, -51.01978f) );
        playerData[mapIndex].Add ("rotation", new Vector3 (0f, 90.00001f, 0f) );
        playerData[mapIndex].Add ("fw", true);
        playerData[mapIndex].Add ("positiveDirection", true);
        playerData[mapIndex].Add ("deltaX", 86.66487f);
        playerData[mapIndex].Add ("deltaZ", -51.01978f);
        playerData[mapIndex].Add ("yRot", 90f );
        playerData[mapIndex].Add ("deltaAngle", 90f );
        playerData[mapIndex].Add ("moveAxis", "X" );

        playerData.Add(new Hashtable());

        mapIndex = 7;

        playerData[mapIndex].Clear();
        playerData[mapIndex].Add ("position", new Vector3 (169.5769f, 19.40258f, -51.01978f) );
        playerData[mapIndex].Add ("rotation", new Vector3 (0f, 90.00001f, 0f) );
        playerData[mapIndex].Add ("fw", true);
        playerData[mapIndex].Add ("positiveDirection", true);
        playerData[mapIndex].Add ("deltaX", 86.66487f);
        playerData[mapIndex].Add ("deltaZ", -51.01978f);
        playerData[mapIndex].Add ("yRot", 90f );
        playerData[mapIndex].Add ("deltaAngle", 90f );
        playerData[mapIndex].Add ("moveAxis", "X" );

        playerData.Add(new Hashtable());

        mapIndex = 8;

        playerData[mapIndex].Clear();
        // Slots 8 to 10 lie far along x (220.85, 317.89, 422.59) and lower (y about 17.1) than
        // slots 1 to 7. Slots 1 to 7 span x 152 to 175.
        playerData[mapIndex].Add ("position", new Vector3 (220.8546f, 17.04017f, -51.01974f) );
        playerData[mapIndex].Add ("rotation", new Vector3 (0f, 270f, 0f) );
        playerData[mapIndex].Add ("fw", false);
        playerData[mapIndex].Add ("positiveDirection", true);
        playerData[mapIndex].Add ("deltaX", 86.66487f);
        playerData[mapIndex].Add ("deltaZ", -51.01978f);
        playerData[mapIndex].Add ("yRot", 270f);
        playerData[mapIndex].Add ("deltaAngle", 90f );
        playerData[mapIndex].Add ("moveAxis", "X" );

        playerData.Add(new Hashtable());

        mapIndex = 9;

        playerData[mapIndex].Clear();
        playerData[mapIndex].Add ("position", new Vector3 (317.8876f, 17.07566f, -51.01993f) );
        playerData[mapIndex].Add ("rotation", new Vector3 (0f, 90.00001f, 0f) );
        playerData[mapIndex].Add ("fw", true);
        playerData[mapIndex].Add ("positiveDirection", true);
        playerData[mapIndex].Add ("deltaX", 86.66487f);
        playerData[mapIndex].Add ("deltaZ", -51.01978f);
        playerData[mapIndex].Add ("yRot", 90f );
        playerData[mapIndex].Add ("deltaAngle", 90f );
        playerData[mapIndex].Add ("moveAxis", "X" );

        playerData.Add(new Hashtable());

        mapIndex = 10;

        playerData[mapIndex].Clear();
        // Last record. The list now holds 11 tables, indices 0 to 10, and index 11 or above is out
        // of range.
        playerData[mapIndex].Add ("position", new Vector3 (422.5892f, 17.17317f, -51.01995f) );
        playerData[mapIndex].Add ("rotation", new Vector3 (0f, 90.00001f, 0f) );
        playerData[mapIndex].Add ("fw", true);
        playerData[mapIndex].Add ("positiveDirection", true);
        playerData[mapIndex].Add ("deltaX", 86.66487f);
        playerData[mapIndex].Add ("deltaZ", -51.01978f);
        playerData[mapIndex].Add ("yRot", 90f );
        playerData[mapIndex].Add ("deltaAngle", 90f );
        playerData[mapIndex].Add ("moveAxis", "X" );
    }
}
