using UnityEngine;
using System.Collections;

public class EnableParticles : MonoBehaviour
{
	void Start ()
	{
		StartCoroutine (EnableParticlesDelay ());
	}

	/// <summary>
	/// Play particles after tiny delay
	/// </summary>
	IEnumerator EnableParticlesDelay ()
	{
        yield return new WaitForSeconds(0.1f);
        // Starts the attached particle system 0.1 s after Start.
        particleSystem.Play();
    }
}
