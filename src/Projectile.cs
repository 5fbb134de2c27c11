/*
 * A component that only holds a reference to a projectile prefab and has no behaviour of its own.
 */
using UnityEngine;

public class Projectile : MonoBehaviour
{
	public GameObject projectile;
}
