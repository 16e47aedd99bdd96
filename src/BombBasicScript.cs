/*
 * Runs a bomb's fuse and explosion trigger. OnPut stores the owner, flame strength and flags, then
 * LaunchFuse schedules Explode and the fuse effects. Explode defers to BombController: while the
 * bomb is moving it sends DelayExplosion and returns, so BombController calls Explode again once
 * the bomb settles. A real explosion notifies the owner with OnOwnBombDestroyed and sends
 * OnBombExploding to this object. OnPicked cancels the countdown while the bomb is carried, and
 * OnFlameHit explodes it at once.
 */
using UnityEngine;

public class BombBasicScript : MonoBehaviour 
{
    public GameObject    m_owner;
    public float        m_flameStrength;

    public AudioClip    m_BombGroundSfx;
    public AudioClip    m_FuseSfx;

    public bool         m_bSuperFlame;
    public bool         m_hasExploded;

    /// <summary>
    /// Time.time when the current countdown started, read by GetExplodeDelay.
    /// </summary>
    private float       m_fPutTime = 0f;
    public float        m_timeBeforeExplode= 2.5f;
    public float        m_timeSoundFuse = 1f;

    public int          m_FlameMaxStrength = 15;

    // Use this for initialization
    void Start () 
    {
        AudioSource.PlayClipAtPoint(m_BombGroundSfx, transform.position, audio.volume);        
    }

    void OnPicked()
    {
        // If the fuse callback has already run, the effects may be playing and are stopped; if it
        // is still pending, cancelling it is enough. With a non-positive delay no fuse was
        // started, so nothing is stopped.
        if (!IsInvoking("LaunchFuseCB"))
        {
            if (m_timeBeforeExplode > 0)
                StopFuseFx();
        }
        else CancelInvoke("LaunchFuseCB");

        CancelInvoke("Explode");
        GetComponent<BombController>().enabled = false;
        // While the bomb is carried, the virtual map no longer lists it, so cell queries treat its
        // old cell as empty.
        MapManager.Instance.RemoveVirtualMapElement(VirtualMapElement.Bomb, gameObject);
    }

    /// <summary>
    /// Create flame when bomb explode
    /// </summary>
    void Explode()
    {
        if (m_hasExploded)
            return;

        if (GetComponent<BombController>().IsMoving())
        {
            SendMessage("DelayExplosion", null);
            return;
        }

        // Set before sending messages, so a later timer call or flame hit returns at the top
        // instead of exploding twice.
        m_hasExploded = true;
        m_owner.SendMessage("OnOwnBombDestroyed", gameObject);
        SendMessage("OnBombExploding", null);
    }

    /// <summary>
    /// Initialize bomb parameters
    /// </summary>
    /// <param name="param"></param>
    void OnPut(object[] param)
    {        
        // Parameter order is owner, flame strength, super flame, short flame, short timer. A short
        // flame wins over a super flame, so both set gives strength 2.
        m_owner = (param[0] as GameObject);
        m_flameStrength = (float)param[1];
        m_bSuperFlame   = (bool)param[2];
        bool bShortFlame = (bool)param[3];
        bool bShortTimer = (bool)param[4];

        if (bShortFlame)
            m_flameStrength = 2;
        else if (m_bSuperFlame)
            m_flameStrength = m_FlameMaxStrength;

        // A short timer makes the countdown 1 second instead of the default 2.5.
        if (bShortTimer)
            m_timeBeforeExplode= 1;

        SendMessage("LaunchFuse");
    }
    
    void OnFlameHit()
    {        
        CancelInvoke("Explode");
        Explode();
    }

    /// <summary>
    /// Gives the seconds left before the scheduled explosion, for example 2.5 - (11.0 - 10.0) = 1.5
    /// for a bomb put at 10.0 and read at 11.0. A non-positive delay means no timer and reads as 0.
    /// </summary>
    public float GetExplodeDelay()
    {
        if (m_timeBeforeExplode <= 0)
            return 0f;
        else return m_timeBeforeExplode - (Time.time - m_fPutTime);
    }

    // Set a Invoke alarm before explsion
    void LaunchFuse()
    {        
        // A zero or negative delay leaves the bomb without a countdown, so only a flame hit or
        // another Explode call sets it off.
        if (m_timeBeforeExplode > 0)
        {
            m_fPutTime = Time.time;
            Invoke("Explode", m_timeBeforeExplode);
            
            // The fuse effects start m_timeSoundFuse seconds before the blast, at 1.5 s with the
            // defaults and at once with a 1 s short timer.
            Invoke("LaunchFuseCB", m_timeBeforeExplode - m_timeSoundFuse);
        }
    }
    
    void LaunchFuseCB()
    {
        // A flame hit can explode the bomb before this callback fires.
        if(!m_hasExploded)
            LaunchFuseFx();
    }

    public void LaunchFuseFx()
    {
        AudioSource.PlayClipAtPoint(m_FuseSfx, transform.position, audio.volume);       
        GetComponentInChildren<Animation>().Play("fuse");
        GetComponentInChildren<ParticleEmitter>().enabled = true;
        GetComponentInChildren<ParticleEmitter>().emit = true;        
    }

    public void StopFuseFx()
    {
        audio.Stop();
        GetComponentInChildren<Animation>().Stop("fuse");
        // Samples the fuse clip at time 0 so the model returns to its unlit pose instead of
        // freezing mid-animation.
        GetComponentInChildren<Animation>().gameObject.SampleAnimation(GetComponentInChildren<Animation>()["fuse"].clip, 0);   
        GetComponentInChildren<ParticleEmitter>().ClearParticles();
        GetComponentInChildren<ParticleEmitter>().emit = false;
        GetComponentInChildren<ParticleEmitter>().enabled = false;
    }
}
