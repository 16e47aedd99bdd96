using UnityEngine;

public class BlockScript : MonoBehaviour {

    public AudioClip m_ExplosionSound; // explosion sound when block is destroyed
       
    private bool m_isDestroyed = false; // flag to know if block is been destroyed
    
	// Use this for initialization
	void Start () {

	}
    
    /// <summary>
    /// Destroy the block in 2 part
    /// </summary>
    void OnFlameRayHit()
    {         
        // The flag stops a second flame or lava hit from replaying the break and spawning another
        // bonus while the animation runs.
        if (m_isDestroyed)
            return;
        m_isDestroyed = true;        
        // Only flame hits may drop a bonus, with a one-in-three chance; lava hits never do.
        if (Random.Range(0, 3) == 0)
            BonusManager.Instance.CreateBonusRandom(transform);        

        OnHit();
        // The block is removed from the virtual map only after its break animation has finished.
        Invoke("DestroyBlock", GetComponentInChildren<Animation>().clip.length);
    }

    void OnLavaflowHit()
    {
        if (m_isDestroyed)
            return;
        m_isDestroyed = true;

        OnHit();
        Invoke("DestroyBlock", GetComponentInChildren<Animation>().clip.length);
    }

    /// <summary>
    /// Destroy block and all infos about it
    /// </summary>
    void DestroyBlock()
    {
        MapManager.Instance.RemoveVirtualMapElement(VirtualMapElement.Block, gameObject);
        Destroy(gameObject); // destroy it
    }
    
    void OnHit()
    {
        GetComponentInChildren<Animation>().Play(); // play block explosion
        AudioSource.PlayClipAtPoint(m_ExplosionSound, transform.position, audio.volume); // play explosion sound
    }
}
