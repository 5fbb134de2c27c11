/*
 * Plays the wardrobe animation for a shop category. First the fairy's wand particles show and its
 * animator bool silent01 is set; after 1 s the wand hides and m_Animations[category] plays on the
 * legacy Animation component. ActivateObject and DeactivateObject toggle entries of m_Objects by
 * index.
 */
using UnityEngine;
using System.Collections;

public class ItemWardrobeAnimation : MonoBehaviour
{
    public AnimationClip[] m_Animations;
    public Transform m_Fairy;
    public GameObject[] m_Objects;
    private GameObject m_FairyWand;

    void Start()
    {
        m_FairyWand = m_Fairy.FindDeepChild("Particles wand").gameObject;
        m_FairyWand.SetActive(false);
    }

    public void PlayAnimation(int category)
    {
        StartCoroutine(PlayAnimationDelayed(1, category));
    }

    IEnumerator PlayAnimationDelayed(float delay, int category)
    {
        m_FairyWand.SetActive(true);
        m_Fairy.GetComponent<Animator>().SetBool("silent01", true);

        yield return new WaitForSeconds(delay);

        m_FairyWand.SetActive(false);;

        animation.clip = m_Animations[category];
        animation.Play();
    }

    void Update()
    {

    }

    public void ActivateObject(int i)
    {
        m_Objects[i].SetActive(true);
    }

    public void DeactivateObject(int i)
    {
        m_Objects[i].SetActive(false);
    }
}
