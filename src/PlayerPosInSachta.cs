/*
 * Fills the inherited playerData list with fixed records for map slots 1 to 8, each a Hashtable
 * under the same nine keys. An empty table at index 0 keeps list index and mapIndex aligned. All
 * eight records face forward: fw is true and yaw is 90. They share deltaX -34.88908, deltaZ -2.9,
 * deltaAngle 90 and moveAxis "X". Only position differs from slot to slot.
 */
using UnityEngine;
using System.Collections;

public class PlayerPosInSachta : PlayerPositions
{
    private void Awake()
    {
        // Index 0 is this empty table; GetData returns it too, and any key lookup on it gives
        // null.
        playerData.Add(new Hashtable());
        playerData.Add(new Hashtable());

        // The indexing works only because each table is appended just before it is filled and the
        // list began empty. A pre-filled list would make playerData[mapIndex] land on an older
        // table.
        int mapIndex = 1;

        // Clearing keeps the following Add calls from throwing on a duplicate key should the slot
        // already contain entries.
        playerData[mapIndex].Clear();
        // Every position here has z -2.9, the same value stored as deltaZ.
        playerData[mapIndex].Add ("position", new Vector3 (-0.04111571f, -12.10792f, -2.9f) );
        // Rotation y is stored as 90.00001, while yRot below is exactly 90f.
        playerData[mapIndex].Add ("rotation", new Vector3 (0f, 90.00001f, 0f) );
        playerData[mapIndex].Add ("fw", true);
        playerData[mapIndex].Add ("positiveDirection", true);
        // Values are boxed: unbox deltaX as (float), fw as (bool) and position as (Vector3).
        // Unboxing with any other type throws InvalidCastException.
        playerData[mapIndex].Add ("deltaX", -34.88908f);
        playerData[mapIndex].Add ("deltaZ", -2.9f);
        playerData[mapIndex].Add ("yRot", 90f );
        playerData[mapIndex].Add ("deltaAngle", 90f );
        playerData[mapIndex].Add ("moveAxis", "X" );

        playerData.Add(new Hashtable());

        mapIndex = 2;

        playerData[mapIndex].Clear();
        // Slot x values rise with the index, from -0.04 in slot 1 to 249.83 in slot 8. Heights
        // swing between -13.42 and 11.75.
        playerData[mapIndex].Add ("position", new Vector3 (34.47074f, 7.749242f, -2.9f) );
        playerData[mapIndex].Add ("rotation", new Vector3 (0f, 90.00001f, 0f) );
        playerData[mapIndex].Add ("fw", true);
        playerData[mapIndex].Add ("positiveDirection", true);
        playerData[mapIndex].Add ("deltaX", -34.88908f);
        playerData[mapIndex].Add ("deltaZ", -2.9f);
        playerData[mapIndex].Add ("yRot", 90f );
        playerData[mapIndex].Add ("deltaAngle", 90f );
        playerData[mapIndex].Add ("moveAxis", "X" );

        playerData.Add(new Hashtable());

        mapIndex = 3;

        playerData[mapIndex].Clear();
        playerData[mapIndex].Add ("position", new Vector3 (65.07597f, -13.42391f, -2.9f) );
        playerData[mapIndex].Add ("rotation", new Vector3 (0f, 90.00001f, 0f) );
        playerData[mapIndex].Add ("fw", true);
        playerData[mapIndex].Add ("positiveDirection", true);
        playerData[mapIndex].Add ("deltaX", -34.88908f);
        playerData[mapIndex].Add ("deltaZ", -2.9f);
        playerData[mapIndex].Add ("yRot", 90f );
        playerData[mapIndex].Add ("deltaAngle", 90f );
        playerData[mapIndex].Add ("moveAxis", "X" );

        playerData.Add(new Hashtable());

        mapIndex = 4;

        playerData[mapIndex].Clear();
        playerData[mapIndex].Add ("position", new Vector3 (72.27671f, 8.029551f, -2.9f) );
        playerData[mapIndex].Add ("rotation", new Vector3 (0f, 90.00001f, 0f) );
        playerData[mapIndex].Add ("fw", true);
        playerData[mapIndex].Add ("positiveDirection", true);
        playerData[mapIndex].Add ("deltaX", -34.88908f);
        playerData[mapIndex].Add ("deltaZ", -2.9f);
        playerData[mapIndex].Add ("yRot", 90f );
        playerData[mapIndex].Add ("deltaAngle", 90f );
        playerData[mapIndex].Add ("moveAxis", "X" );

        playerData.Add(new Hashtable());

        mapIndex = 5;

        playerData[mapIndex].Clear();
        // Slot 5 is the highest record here at y 11.75.
        playerData[mapIndex].Add ("position", new Vector3 (124.7942f, 11.75369f, -2.9f) );
        playerData[mapIndex].Add ("rotation", new Vector3 (0f, 90.00001f, 0f) );
        playerData[mapIndex].Add ("fw", true);
        playerData[mapIndex].Add ("positiveDirection", true);
        playerData[mapIndex].Add ("deltaX", -34.88908f);
        playerData[mapIndex].Add ("deltaZ", -2.9f);
        playerData[mapIndex].Add ("yRot", 90f );
        playerData[mapIndex].Add ("deltaAngle", 90f );
        playerData[mapIndex].Add ("moveAxis", "X" );

        playerData.Add(new Hashtable());

        mapIndex = 6;

        playerData[mapIndex].Clear();
        playerData[mapIndex].Add ("position", new Vector3 (188.4381f, 4.800388f, -2.9f) );
        playerData[mapIndex].Add ("rotation", new Vector3 (0f, 90.00001f, 0f) );
        playerData[mapIndex].Add ("fw", true);
        playerData[mapIndex].Add ("positiveDirection", true);
        playerData[mapIndex].Add ("deltaX", -34.88908f);
        playerData[mapIndex].Add ("deltaZ", -2.9f);
        playerData[mapIndex].Add ("yRot", 90f );
        playerData[mapIndex].Add ("deltaAngle", 90f );
        playerData[mapIndex].Add ("moveAxis", "X" );

        playerData.Add(new Hashtable());

        mapIndex = 7;

        playerData[mapIndex].Clear();
        playerData[mapIndex].Add ("position", new Vector3 (227.5487f, -7.785917f, -2.9f) );
        playerData[mapIndex].Add ("rotation", new Vector3 (0f, 90.00001f, 0f) );
        playerData[mapIndex].Add ("fw", true);
        playerData[mapIndex].Add ("positiveDirection", true);
        playerData[mapIndex].Add ("deltaX", -34.88908f);
        playerData[mapIndex].Add ("deltaZ", -2.9f);
        playerData[mapIndex].Add ("yRot", 90f );
        playerData[mapIndex].Add ("deltaAngle", 90f );
        playerData[mapIndex].Add ("moveAxis", "X" );

        playerData.Add(new Hashtable());

        mapIndex = 8;

        playerData[mapIndex].Clear();
        // Last record. The list ends with 9 tables, indices 0 to 8.
        playerData[mapIndex].Add ("position", new Vector3 (249.8321f, -11.45802f, -2.9f) );
        playerData[mapIndex].Add ("rotation", new Vector3 (0f, 90.00001f, 0f) );
        playerData[mapIndex].Add ("fw", true);
        playerData[mapIndex].Add ("positiveDirection", true);
        playerData[mapIndex].Add ("deltaX", -34.88908f);
        playerData[mapIndex].Add ("deltaZ", -2.9f);
        playerData[mapIndex].Add ("yRot", 90f );
        playerData[mapIndex].Add ("deltaAngle", 90f );
        playerData[mapIndex].Add ("moveAxis", "X" );
    }
}
