/*
 * Empty MonoBehaviour base that placeable level objects such as FerrisWheel and TeleportRefactor
 * derive from.
 */
using UnityEngine;

public class GenerationObject : MonoBehaviour
{
}
