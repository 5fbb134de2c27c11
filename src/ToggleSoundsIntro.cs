/*
 * Drives a sound on/off button. Start applies Settings.musicEnabled to both audio sources and the
 * icons without changing it, each click flips the setting and reapplies it, and Update keeps the
 * scene's AudioListener enabled state matching the flag.
 */
using UnityEngine;
using UnityEngine.UI;

public class ToggleSoundsIntro: MonoBehaviour
{
    public GameObject m_On, m_Off;

    public AudioSource m_Backgroundmusic;

    public AudioSource m_AllSounds;

    private Button m_ToggleSound;

    private float m_volumeBefore;

    AudioListener listener;
    // Use this for initialization
    void Start ()
    {
        // Passing true only applies the stored flag, so opening the scene never toggles it.
        ToggleSound(true);
        m_ToggleSound = GetComponent<Button>();
        m_On.SetActive(Settings.musicEnabled);
        m_Off.SetActive(!Settings.musicEnabled);

        m_ToggleSound.onClick.AddListener(
            () => {
                ToggleSound();
            });

        m_Backgroundmusic.enabled = Settings.musicEnabled ;
        m_AllSounds.enabled = Settings.musicEnabled;
    }

    void ToggleSound(bool justUpdate = false)
    {
        Debug.Log(justUpdate);
        if (!justUpdate)
        {
            Settings.musicEnabled = !Settings.musicEnabled;
        }

        m_Backgroundmusic.gameObject.SetActive(Settings.musicEnabled);
        m_AllSounds.gameObject.SetActive(Settings.musicEnabled);
        // Both the GameObjects and the AudioSource components are switched, so each source stays
        // consistent with the flag.
        m_Backgroundmusic.enabled = m_AllSounds.enabled = Settings.musicEnabled;

        m_On.SetActive(Settings.musicEnabled);
        m_Off.SetActive(!Settings.musicEnabled);
    }

    void Update()
    {
        // The listener is searched for until one exists and then cached, and while none exists
        // nothing happens.
        if(listener == null)
            listener = FindObjectOfType<AudioListener>();
        if(listener == null )
            return;
        listener.enabled = Settings.musicEnabled;
    }

}
