/*
 * Shoe variant: SetDelegate switches on four ShoeParticle objects under pony_prefab_SelectMenu2.
 * On arrival the icon splits into four copies under Canvas. Each copy is a plain DressUpEffect
 * flying to its PositionShoe0N object while a DressUpScaleEffect shrinks it, and the original then
 * runs the delegate and is destroyed.
 */
using UnityEngine;
using System.Collections;

public class DressUpShoeEffect : DressUpEffect
{
    GameObject[] particles = new GameObject[4];

    public override void SetDelegate(ShopDelegate del, int categoryID, int itemID, bool playeffect)
    {
        base.SetDelegate(del, categoryID, itemID, playeffect);

        for (int i = 1; i <= 4; i++)
        {
            particles[i - 1] = GameObject.Find("pony_prefab_SelectMenu2").transform.FindDeepChild("ShoeParticle0" + i).gameObject;
            particles[i - 1].SetActive(true);
        }
    }

    protected override void Update()
    {
        if (m_EffectStart)
        {
            gameObject.transform.position = Vector3.MoveTowards(transform.position, m_EndPosition, GetSpeed());

            if (Vector3.Distance(m_EndPosition, transform.position) < 1f)
            {
                GameObject canvas = GameObject.Find("Canvas");

                for (int i = 1; i <= 4; i++)
                {
                    Vector3 destination = GameObject.Find("PositionShoe0" + i).transform.position;

                    // Each copy clones the whole object with its children. Removing
                    // DressUpShoeEffect stops the copies from splitting again, and the added
                    // DressUpEffect has no delegate, so on arrival a copy only destroys itself.
                    var go = Instantiate(gameObject, transform.position, transform.rotation) as GameObject;
                    Destroy(go.GetComponent<DressUpShoeEffect>());
                    go.transform.SetParent(canvas.transform, true);
                    go.GetComponent<RectTransform>().position = gameObject.GetComponent<RectTransform>().position;
                    go.GetComponent<RectTransform>().localScale = Vector3.one;
                    DressUpEffect effect = go.AddComponent<DressUpEffect>();
                    effect.m_StartPosition = m_StartPosition;
                    effect.m_EndPosition = destination;
                    DressUpScaleEffect scaleEffect = go.AddComponent<DressUpScaleEffect>();
                    // Scale is measured from the split point, so copies start at full size and
                    // reach half size near their target.
                    scaleEffect.m_StartPosition = transform.position;
                    scaleEffect.m_EndPosition = destination;
                }

                CallDelegate();
            }
        }
    }

    protected override IEnumerator WaitForEnable()
    {
        yield return new WaitForSeconds(1.2f);
        m_EffectStart = true;
    }
}
