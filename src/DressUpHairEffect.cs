/*
 * Hair variant of the flying icon that also switches on hair and tail particle objects under the
 * object named pony_prefab_SelectMenu2. One second after SetDelegate it does this for every
 * visible hair or tail slot, and on arrival again for the item's own slot.
 */
using UnityEngine;
using System.Collections;

public class DressUpHairEffect : DressUpEffect
{
    public override void SetDelegate(ShopDelegate del, int categoryID, int itemID, bool playeffect)
    {
        base.SetDelegate(del, categoryID, itemID, playeffect);

        StartCoroutine(ParticlesAfterDelay());
    }

    private IEnumerator ParticlesAfterDelay()
    {
        yield return new WaitForSeconds(1);
        Transform ponyModelTransform = GameObject.Find("pony_prefab_SelectMenu2").transform;
        // Checks slots 1 to 4; a particle object is turned on only when its matching hair0N or
        // Tale0N child is active.
        for (int i = 1; i <= 4; i++)
        {
            if (ponyModelTransform.FindDeepChild("hair0" + i).gameObject.activeSelf)
            {
                ponyModelTransform.FindDeepChild("HairParticle0" + i).gameObject.SetActive(true);
            }
            if (ponyModelTransform.FindDeepChild("Tale0" + i).gameObject.activeSelf)
            {
                ponyModelTransform.FindDeepChild("TailParticle0" + i).gameObject.SetActive(true);
            }
        }
    }

    protected override void CallDelegate()
    {
        Transform ponyModelTransform = GameObject.Find("pony_prefab_SelectMenu2").transform;
        // The slot is m_Item % 4 plus one, so items 0 and 4 map to "…01" and item 5 maps to "…02".
        ponyModelTransform.FindDeepChild("TailParticle0" + ((m_Item % 4) + 1)).gameObject.SetActive(true);
        ponyModelTransform.FindDeepChild("HairParticle0" + ((m_Item % 4) + 1)).gameObject.SetActive(true);

        base.CallDelegate();
    }

    protected override IEnumerator WaitForEnable()
    {
        yield return new WaitForSeconds(1.1f);
        m_EffectStart = true;
    }
}
