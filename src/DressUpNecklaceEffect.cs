/*
 * Necklace variant. 1.75 s after SetDelegate it records the active pony, enlarges the scene object
 * BraceletTemp to 1.5 times its scale and shows it with the item's Necklace material. Once moving,
 * each frame it fades the pony's Bracelet01 alpha and shrinks BraceletTemp back. When the scale is
 * restored, the bracelet returns to full alpha, the delegate runs and BraceletTemp is hidden.
 */
using UnityEngine;
using System.Collections;

public class DressUpNecklaceEffect : DressUpEffect
{
    GameObject m_PonyObj;
    GameObject m_PonyNecklace;
    Vector3 m_TargetScale;

    public override void SetDelegate(ShopDelegate del, int categoryID, int itemID, bool playeffect)
    {
        base.SetDelegate(del, categoryID, itemID, playeffect);
        StartCoroutine(CreateWithDelay(itemID));
    }

    private IEnumerator CreateWithDelay(int itemID)
    {
        yield return new WaitForSeconds(1.75f);

        m_PonyObj = GameObject.Find("CharacterSelection").GetComponent<CharacterSelection>().GetActivePony();

        m_PonyNecklace = GameObject.Find("BraceletTemp");
        // The original scale is where the shrink in Update ends.
        m_TargetScale = m_PonyNecklace.transform.localScale;
        m_PonyNecklace.transform.localScale = m_TargetScale * 1.5f;
        m_PonyNecklace.transform.GetChild(0).gameObject.SetActive(true);
        var ponyNecklace = m_PonyNecklace.GetComponent<Renderer>();
        ponyNecklace.renderer.enabled = true;
        ponyNecklace.material = Resources.Load("Textures/PonyVisual/Pony/Necklace" + (itemID)) as Material;
    }

    protected override IEnumerator WaitForEnable()
    {
        yield return new WaitForSeconds(1.76f);
        m_EffectStart = true;
    }

    protected override void Update()
    {
        // m_PonyObj and m_PonyNecklace are set by CreateWithDelay, which must have run before this
        // flag turns true.
        if (m_EffectStart)
        {
            gameObject.transform.position = Vector3.MoveTowards(transform.position, m_EndPosition, GetSpeed());

            FadeAlpha();

            // Shrinks at 50 units per second. For a target scale of one the start is about 0.87
            // away, so a 0.02 s frame (step 1.0) finishes at once. Arrival is judged by this
            // scale, not by the icon's position.
            m_PonyNecklace.transform.localScale = Vector3.MoveTowards(m_PonyNecklace.transform.localScale, m_TargetScale, Time.deltaTime * 50);
            if (Vector3.Distance(m_PonyNecklace.transform.localScale, m_TargetScale) < 0.02f)
            {
                CallDelegate();
            }
        }
    }

    private void FadeAlpha()
    {
        Color newColor = m_PonyObj.transform.FindChild("Bracelet01").renderer.material.GetColor("_DiffuseColor");
        newColor.a -= Time.deltaTime;
        m_PonyObj.transform.FindChild("Bracelet01").renderer.material.SetColor("_DiffuseColor", newColor);
    }

    private void SetAlpha(float a)
    {
        Color newColor = m_PonyObj.transform.FindChild("Bracelet01").renderer.material.GetColor("_DiffuseColor");
        newColor.a = a;
        m_PonyObj.transform.FindChild("Bracelet01").renderer.material.SetColor("_DiffuseColor", newColor);
    }

    /// <summary>
    /// Same shape as the base speed, with a factor of 3 and a clamp between 2·deltaTime and 15; at
    /// 0.02 s and 0 distance the step is 0.06.
    /// </summary>
    protected override float GetSpeed()
    {
        float magnetude1 = Vector3.Distance(m_StartPosition, transform.position);
        float magnetude2 = Vector3.Distance(m_EndPosition, transform.position);
        float minVal = 0f;

        if (magnetude1 < magnetude2)
        {
            minVal = magnetude1;
        }
        else
        {
            minVal = magnetude2;
        }

        minVal = (minVal + 1) * Time.deltaTime * 3;

        minVal = Mathf.Clamp(minVal, Time.deltaTime * 2, 15);

        return minVal;
    }

    protected override void CallDelegate()
    {
        m_PonyObj.transform.FindChild("Bracelet01").gameObject.SetActive(true);
        SetAlpha(1f);
        base.CallDelegate();

        // The Destroy in base.CallDelegate is deferred to the end of the frame, so the fields are
        // still usable here.
        var ponyNecklace = m_PonyNecklace.GetComponent<Renderer>();
        ponyNecklace.renderer.enabled = false;
    }
}
