// The game's own trigger sound switch (missing from the sources, written for this build from its callers).
using UnityEngine;

/// <summary>
/// A trigger that, with playAudio on, plays its AudioSource when the player enters it
/// (AxisTrigger turns playAudio on for the corner triggers).
/// </summary>
public class TriggerCommands : MonoBehaviour
{
    public bool playAudio;

    void OnTriggerEnter(Collider other)
    {
        AudioSource source = GetComponent<AudioSource>();
        if (playAudio && source && other.gameObject.tag == "Player")
            source.Play();
    }
}
