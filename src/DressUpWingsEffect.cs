/*
 * Wings variant. SetDelegate records the active pony; 1.25 s later it places the scene object
 * PonyEffectWings above a fixed point and shows one of its two wing meshes with the item's Wings
 * material. It also hides the icon's images and turns on the pony's WingsParticle. Every frame the
 * pony's own Wings01 and Wings02 fade. Once moving, the effect wings descend to the fixed point;
 * on arrival the pony's wings return to full alpha, the delegate runs and the effect wings are
 * hidden.
 */
using UnityEngine;
using System.Collections;

public class DressUpWingsEffect : DressUpEffect
{
    GameObject m_PonyObj;
    GameObject m_PonyWings;
    Vector3 m_TargetPosition;

    public override void SetDelegate(ShopDelegate del, int categoryID, int itemID, bool playeffect)
    {
        base.SetDelegate(del, categoryID, itemID, playeffect);

        m_PonyObj = GameObject.Find("CharacterSelection").GetComponent<CharacterSelection>().GetActivePony();

        StartCoroutine(CreateWithDelay(itemID));
    }

    private IEnumerator CreateWithDelay(int itemID)
    {
        yield return new WaitForSeconds(1.25f);
        m_PonyWings = GameObject.Find("PonyEffectWings");

        // Target and start differ only in y, so the wings drop 4 units.
        m_TargetPosition = new Vector3(68.657f, 10.751f, 1.224f);
        m_PonyWings.transform.position = new Vector3(68.657f, 14.751f, 1.224f);

        // Items up to 3 use Wings01 and later items use Wings02: item 3 loads "Wings3" onto
        // Wings01, and item 4 loads "Wings4" onto Wings02.
        m_PonyWings.transform.Find("Wings01").gameObject.SetActive(itemID <= 3);
        m_PonyWings.transform.Find("Wings02").gameObject.SetActive(itemID > 3);
    
        Renderer ponyWings = m_PonyWings.transform.Find("Wings0" + ((itemID <= 3) ? 1 : 2)).GetComponent<Renderer>();
        ponyWings.material = Resources.Load("Textures/PonyVisual/Pony/Wings" + itemID) as Material;

        transform.Find("Icon_Outline").gameObject.SetActive(false);
        transform.Find("Icon").gameObject.SetActive(false);
        m_PonyObj.transform.Find("WingsParticle").gameObject.SetActive(true);
    }

    protected override IEnumerator WaitForEnable()
    {
        yield return new WaitForSeconds(1.25f);
        m_EffectStart = true;
    }

    private void FadeAlpha()
    {
        Color newColor = m_PonyObj.transform.FindChild("Wings01").renderer.material.GetColor("_DiffuseColor");
        newColor.a -= Time.deltaTime;
        m_PonyObj.transform.FindChild("Wings01").renderer.material.SetColor("_DiffuseColor", newColor);

        // Wings02 is faded only when its material has a _DiffuseColor property.
        if (m_PonyObj.transform.FindChild("Wings02").renderer.material.HasProperty("_DiffuseColor"))
        {
            Color newColor2 = m_PonyObj.transform.FindChild("Wings02").renderer.material.GetColor("_DiffuseColor");
            newColor2.a -= Time.deltaTime;
            m_PonyObj.transform.FindChild("Wings02").renderer.material.SetColor("_DiffuseColor", newColor2);
        }
    }

    private void SetAlpha(float a)
    {
        Color newColor = m_PonyObj.transform.FindChild("Wings01").renderer.material.GetColor("_DiffuseColor");
        newColor.a = a;
        m_PonyObj.transform.FindChild("Wings01").renderer.material.SetColor("_DiffuseColor", newColor);

        if (m_PonyObj.transform.FindChild("Wings02").renderer.material.HasProperty("_DiffuseColor"))
        {
            Color newColor2 = m_PonyObj.transform.FindChild("Wings02").renderer.material.GetColor("_DiffuseColor");
            newColor2.a = a;
            m_PonyObj.transform.FindChild("Wings02").renderer.material.SetColor("_DiffuseColor", newColor2);
        }
    }

    protected override void Update()
    {
        //fadealpha
        FadeAlpha();

        // Fading above runs from the first frame, before the delay ends; the movement below needs
        // m_PonyWings, which CreateWithDelay sets.
        if (m_EffectStart)
        {
            gameObject.transform.position = Vector3.MoveTowards(transform.position, m_EndPosition, GetSpeed());

            // The per-frame step here is GetSpeed, which itself already
            // includes deltaTime, so the wings move at the same rate as the icon.
            m_PonyWings.transform.position = Vector3.MoveTowards(m_PonyWings.transform.position, m_TargetPosition, GetSpeed());
            // Completion follows the effect wings, not the icon. The second GetSpeed call comes
            // after the icon has moved, so it uses the icon's updated distances.
            if (Vector3.Distance(m_PonyWings.transform.position, m_TargetPosition) < 0.2f)
            {
                CallDelegate();
            }
        }
    }

    /// <summary>
    /// Same shape as the base speed, with factor 3 and a clamp between 2·deltaTime and 15; at 0.02
    /// s and 5 units the step is (5+1)·0.02·3 = 0.36.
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
        SetAlpha(1f);
        base.CallDelegate();

        // The Destroy in base.CallDelegate is deferred, so these lines still run this frame.
        m_PonyWings.transform.Find("Wings01").gameObject.SetActive(false);
        m_PonyWings.transform.Find("Wings02").gameObject.SetActive(false);
    }
}
