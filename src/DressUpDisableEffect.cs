/*
 * Whenever the object is enabled, it deactivates itself again after duration seconds, one by
 * default.
 */
using UnityEngine;
using System.Collections;

public class DressUpDisableEffect : MonoBehaviour
{
    public float duration = 1f;

    void OnEnable()
    {
        StartCoroutine(hide());
    }

    IEnumerator hide()
    {
        yield return new WaitForSeconds(duration);
        gameObject.SetActive(false);
    }
}
