/*
 * Adjusts the quality level from the measured frame rate. Update keeps a smoothed FPS value, and a
 * coroutine samples it every half second and moves quality up or down from the average of six
 * samples.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class AutoQualitySettings : MonoBehaviour
{

    public float m_DeltaTime = 0.0f;

    private float m_MiliSec;
    private float m_FPS;

    private List<float> m_FPSList = new List<float>();

    // Use this for initialization
    void Start()
    {
        DontDestroyOnLoad(gameObject);
        StartCoroutine(CalcAvarageFps());
    }

    // Update is called once per frame
    void Update()
    {
        // Moves the average 10% toward each new frame time. Because it starts at 0, a steady 0.02
        // s frame first gives 0.002, i.e. 500 FPS, before the value converges.
        m_DeltaTime += (Time.deltaTime - m_DeltaTime) * 0.1f;

        m_FPS = 1.0f / m_DeltaTime;
    }

    IEnumerator CalcAvarageFps()
    {
        while (true)
        {
            m_FPSList.Add(m_FPS);

            // Six samples at 0.5 s apart cover about three seconds. Quality steps down below 20
            // FPS unless it is already at level 0, and steps up above 55 FPS unless it is already
            // at level 2.
            if (m_FPSList.Count > 5)
            {
                float avarage = 0;

                for (int i = 0; i < m_FPSList.Count; i++)
                {
                    avarage += m_FPSList[i];
                }

                avarage /= m_FPSList.Count;

                if (avarage < 20 && QualitySettings.GetQualityLevel() > 0)
                {
                    QualitySettings.DecreaseLevel();
                    Debug.Log("QUALITY decrease");
                }

                if (avarage > 55 && QualitySettings.GetQualityLevel() < 2)
                {
                    QualitySettings.IncreaseLevel();
                    Debug.Log("QUALITY increase");
                }

                m_FPSList.Clear();
            }

            yield return new WaitForSeconds(0.5f);
        }
    }
}
