/*
 * Teleports the player on entering this trigger. The pony shrinks and slides to this object's
 * position, is hidden and made intangible, travels to a target offset, then reappears and regrows.
 * DOTween tweens and coroutines share one schedule: shrink and move in from 0 to 0.5 s, hide at
 * 0.5 s, travel from 0.5 to 1.5 s, reactivate and play the exit sound at 1.5 s, regrow from 1.5 to
 * 2 s. A particle copy follows the same path, and the main camera's zoom and rotation are reset.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;

public class TeleportRefactor : GenerationObject
{
    /// <summary>
    /// x is the distance along this object's forward direction, and y is the vertical rise.
    /// </summary>
    public Vector2 m_TargetPosition;

    Vector3 m_ShrinkSize = new Vector3(0.3f, 0.3f, 0.3f);
    Vector3 m_FinalTarget;
    GameObject m_TeleportParticles;
    GameObject m_Pony;

    void OnTriggerEnter(Collider col)
    {
        if (!col.CompareTag("Player"))
            return;

        Sounds._Instance.PlayTeleportInAudio();
        StartCoroutine(FinishSound(1.5f));

        m_Pony = col.gameObject;

        EnableLegParticles(false);

        // Only the forward vector's x and z are used, so the x part of the offset stays
        // horizontal. For example, forward (0,0,1) with target (4,2) gives position + (0,2,4).
        m_FinalTarget = transform.position + new Vector3(transform.forward.x * m_TargetPosition.x, m_TargetPosition.y, transform.forward.z * m_TargetPosition.x);

        m_Pony.transform.DOScale(m_ShrinkSize, 0.5f);
        m_Pony.transform.DOMove(transform.position, 0.5f);

        // The tag becomes "Invisible" and the collider a trigger at once, so Player-tag checks
        // such as the one above ignore the pony during the transfer.
        DisablePlayer(m_Pony);
        StartCoroutine(EnablePlayerWithDelay(false, m_Pony, 0.5f));

        // SetDelay starts the travel tween only after the move-in tween ends, instead of both
        // driving the same transform at once.
        m_Pony.transform.DOMove(m_FinalTarget, 1).SetDelay(0.5f);

        StartCoroutine(EnablePlayerWithDelay(true, m_Pony, 1.5f));

        m_Pony.transform.DOScale(Vector3.one, 0.5f).SetDelay(1.5f);

        MoveParticlesToTarget();

        // Detaching the pony means a parent's movement no longer shifts it during or after the
        // tweens.
        col.transform.parent = null;

        Camera.main.GetComponent<CameraController>().ZoomTo();
        Camera.main.GetComponent<CameraController>().targetRotationAngle = Camera.main.GetComponent<CameraController>().m_InitRotationAngle;
        Camera.main.GetComponent<CameraController>().targetRotationAngleX = Camera.main.GetComponent<CameraController>().m_InitRotationAngleX;
     
    }

    void EnableLegParticles(bool value)
    {
        // Expects four descendants of the pony named Particles_legs01 to Particles_legs04.
        // FindDeepChild searches below direct children.
        for (int i = 1; i <= 4; i++)
        {
            GameObject leg = m_Pony.transform.FindDeepChild("Particles_legs0" + i).gameObject;
            leg.SetActive(value);
        }
    }

    IEnumerator FinishSound(float time)
    {
        yield return new WaitForSeconds(time);

        Sounds._Instance.PlayTeleportOutAudio();
    }

    /// <summary>
    /// With value false, the coroutine hides the BotCtrl after the move-in. With true, it restores
    /// the tag, visibility, gravity and solid collider.
    /// </summary>
    IEnumerator EnablePlayerWithDelay(bool value, GameObject go, float delayedTime)
    {
        yield return new WaitForSeconds(delayedTime);

        if (value == true)
        {
            ActivatePlayer(go);
        }
        else
        {
            if(go.GetComponent<BotCtrl>())
                go.GetComponent<BotCtrl>().show(false);
        }
    }

    void ActivatePlayer(GameObject go)
    {
        go.tag = "Player";

        if(go.GetComponent<BotCtrl>())
            go.GetComponent<BotCtrl>().show(true);
        
        if (go.rigidbody)
            go.rigidbody.useGravity = true;
        
        if (go.collider)
            go.collider.isTrigger = false;
    }

    void DisablePlayer(GameObject go)
    {
        go.tag = "Invisible";
        
        if(go.GetComponent<BotCtrl>())
            go.GetComponent<BotCtrl>().DisableControls(0.5f);

        if (go.rigidbody)
        {
            // Velocity is zeroed and gravity turned off so physics does not fight the position
            // tweens.
            go.rigidbody.velocity = Vector3.zero;
            go.rigidbody.useGravity = false;
        }

        if (go.collider)
            go.collider.isTrigger = true;
    }

    void MoveParticlesToTarget()
    {
        Transform particlesTransform = gameObject.transform.Find("teleport_end");
        m_TeleportParticles = particlesTransform ? particlesTransform.gameObject : null;
        if (m_TeleportParticles)
        {
            // The "teleport_end" child serves as a template. It is cloned at this position and
            // moved along the pony's travel path on the same 0.5 s delay, its first child is
            // switched on only in the clone, and the clone is destroyed after 2.5 s.
            GameObject teleportParticle = (GameObject)Instantiate(m_TeleportParticles, gameObject.transform.position, Quaternion.identity);
            teleportParticle.transform.DOMove(m_FinalTarget, 1).SetDelay(0.5f);
            teleportParticle.transform.GetChild(0).gameObject.SetActive(true);
            Destroy(teleportParticle, 2.5f);
        }
    }
}
