/*
 * Scrolls two textures on the shared material by adding each speed, multiplied by the frame time,
 * to a running offset every frame.
 */
using UnityEngine;

public class AnimateTextureUVs : MonoBehaviour
{
    public Vector3 m_Text1;
    public Vector3 m_Text2;
    private Vector3 m_CurrentText1;
    private Vector3 m_CurrentText2;

    void Update()
    {
        m_CurrentText1 += Time.deltaTime * m_Text1;
        m_CurrentText2 += Time.deltaTime * m_Text2;
        // Changing sharedMaterial affects every renderer that uses it. The Vector3 offset converts
        // to a Vector2, so its z is dropped.
        renderer.sharedMaterial.SetTextureOffset("_Texture2", m_CurrentText2);
        renderer.sharedMaterial.SetTextureOffset("_MainTex", m_CurrentText1);
    }
}
