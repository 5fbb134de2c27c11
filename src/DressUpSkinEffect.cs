/*
 * Skin variant. SetDelegate loads the item's Skin material and puts its diffuse texture into the
 * second texture slot of the pony body's first material, with the blend at zero. On arrival the
 * icon hides its images and the blend rises to one, after which the delegate runs and the icon is
 * destroyed.
 */
using UnityEngine;
using System.Collections;

public class DressUpSkinEffect : DressUpEffect
{
    private float m_BlendFactor;
    private Material m_MatSkin;
    private Renderer m_PonySkin;

    public override void SetDelegate(ShopDelegate del, int categoryID, int itemID, bool playeffect)
    {
        base.SetDelegate(del, categoryID, itemID, playeffect);

        m_PonySkin = GameObject.Find("CharacterSelection").GetComponent<CharacterSelection>().GetActivePony().transform.Find("Pony-body").GetComponent<Renderer>();
        m_MatSkin = Resources.Load("Textures/PonyVisual/Pony/Skin" + m_Item) as Material;
        m_PonySkin.materials[0].SetTexture("_DiffuseTex1", m_MatSkin.GetTexture("_DiffuseTex"));
        m_PonySkin.materials[0].SetFloat("_Blend", 0);
        m_BlendFactor = 0;
    }

    protected override void Update()
    {
        if (m_EffectStart)
        {
            gameObject.transform.position = Vector3.MoveTowards(transform.position, m_EndPosition, GetSpeed());

            if (Vector3.Distance(m_EndPosition, transform.position) < 1f)
            {
                transform.Find("Icon_Outline").gameObject.SetActive(false);
                transform.Find("Icon").gameObject.SetActive(false);

                // Rises by 2 per second, so it takes 0.5 s, or 25 frames at 0.02 s; MoveTowards
                // lands exactly on 1, which the equality test below needs.
                m_BlendFactor = Mathf.MoveTowards(m_BlendFactor, 1, Time.deltaTime * 2);
                m_PonySkin.materials[0].SetFloat("_Blend", m_BlendFactor);

                if (m_BlendFactor == 1)
                {
                    // Calls m_Delegate directly rather than through CallDelegate, so SetDelegate
                    // must have been given a delegate.
                    m_Delegate(m_Category, m_Item, m_PlayEffect);
                    Destroy(gameObject);
                }
            }
        }
    }

    protected override IEnumerator WaitForEnable()
    {
        yield return new WaitForSeconds(0.9f);
        m_EffectStart = true;
    }
}
