/*
 * Breaks this wall when an object tagged "apelsinas" hits it. The wall's collider is switched off,
 * the first child's Animator gets "destruct", every cube under that child fades out, and a named
 * trigger child is deactivated.
 */
using UnityEngine;
using System.Collections;

public class WallHitRefactor : MonoBehaviour
{
    float fadeTime = 2f;

    void OnCollisionEnter(Collision c)
    {
        if (c.gameObject.CompareTag("apelsinas"))
        {
            collider.enabled = false;
            Transform child = transform.GetChild(0);
            child.GetComponent<Animator>().SetBool("destruct", true);

            foreach (Transform cube in child)
            {
                StartCoroutine(FadeOut(cube.gameObject.GetComponent<Renderer>()));
            }

            Transform colTransform = transform.FindChild("trigger-Desert_PlatformWall");
            if (colTransform)
            {
                colTransform.gameObject.SetActive(false);
            }
            
        }
    }

    IEnumerator FadeOut(Renderer mat)
    {
        Color col = mat.material.GetColor("_DiffuseColor");
        // Alpha drops by 0.01 each frame, so from 1 it takes about 100 frames to fall below zero.
        // The first coroutine to finish deactivates and destroys the whole wall, and deactivation
        // stops the coroutines of the other cubes.
        while(col.a >= 0.0f)
        {
            col.a -= 0.01f;
            mat.material.SetColor("_DiffuseColor", col);
            yield return null;
        }
        gameObject.SetActive(false);
        Destroy(gameObject);
        yield return null;
    }
}
