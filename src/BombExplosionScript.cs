using UnityEngine;

public class BombExplosionScript : MonoBehaviour {
    public AudioClip m_flameSfx;            // sound when bomb explode    
    public GameObject m_bombCollider;       // bomb collider 
    public GameObject m_bombFbx;
    public GameObject[] m_goFlamesPrefab;   // flames 3D models
   
    public FlameScript m_flameT;            // flame top
    public FlameScript m_flameB;            // flame bottom
    public FlameScript m_flameR;            // flame right
    public FlameScript m_flameL;            // flame left
        
    public float    m_timeDuration = 1;      // how long before the bomb scrampled, enable for testing
    
    private float m_flameStrengthT;         // flame diffusion in top
    private float m_flameStrengthB;         // flame diffusion in bottom
    private float m_flameStrengthR;         // flame diffusion in right
    private float m_flameStrengthL;         // flame diffusion in left

    
    // Use this for initialization
    void Start () 
    {
        m_flameT.gameObject.active = false;
        m_flameB.gameObject.active = false;
        m_flameR.gameObject.active = false;
        m_flameL.gameObject.active = false;
    }   

    /// <summary>
    /// Called when magic flames are computed
    /// </summary>
    /// <param name="flameT"></param>
    /// <param name="flameB"></param>
    /// <param name="flameR"></param>
    /// <param name="flameL"></param>
    void OnFlameComputed(Vector3 vExplosePosition, float flameT, float flameB, float flameR, float flameL, bool bSuperFlame)
    {  
        // The explosion is centred on its cell, using the same snapping rule as the bomb movement.
        float x = -Mathf.Floor(Mathf.Abs(vExplosePosition.x)) - 0.5f;
        float z = Mathf.Floor(Mathf.Abs(vExplosePosition.z)) + 0.5f;        
        transform.position = new Vector3(x, 0, z);
        GetComponent<BombBasicScript>().m_bSuperFlame = bSuperFlame;
        
        // bomb will be destroyed        
        Destroy(m_bombCollider); // destroy bomb
        Destroy(m_bombFbx);

        // play the explosion sound
        AudioSource.PlayClipAtPoint(m_flameSfx, transform.position, audio.volume);

        // create flames
        m_flameT.OnFlameStrengthComputed(flameT);
        m_flameB.OnFlameStrengthComputed(flameB);
        m_flameR.OnFlameStrengthComputed(flameR);
        m_flameL.OnFlameStrengthComputed(flameL);
         
        // The bomb object is normally destroyed by OnFlameConsumed at the same delay; whichever
        // runs first wins.
        Invoke("Delete", m_timeDuration);
    }
    
    void Delete()
    {
        Destroy(gameObject);
    }

    /// <summary>
    /// Called when bomb explode!
    /// </summary>
    void OnBombExploding()
    {
        m_bombCollider.active = false;
        m_bombFbx.active = false;
        GetComponent<BombController>().enabled = false;
        m_flameT.gameObject.active = true;
        m_flameB.gameObject.active = true;
        m_flameR.gameObject.active = true;
        m_flameL.gameObject.active = true;

        // get flame strength
        float fBombStrength = GetComponent<BombBasicScript>().m_flameStrength;
                
        // test if their is something on each part, and minimise flame strength
        m_flameStrengthT = m_flameT.ExecuteCollision(fBombStrength, GetComponent<BombBasicScript>().m_owner);
        // Flame map offsets start at 1, so the bomb's own cell never gets a flame entry.
        AddFlamesInVirtualMap(-Vector3.forward, m_flameStrengthT);

        m_flameStrengthB = m_flameB.ExecuteCollision(fBombStrength, GetComponent<BombBasicScript>().m_owner);
        AddFlamesInVirtualMap(Vector3.forward, m_flameStrengthB);

        m_flameStrengthR = m_flameR.ExecuteCollision(fBombStrength, GetComponent<BombBasicScript>().m_owner);
        AddFlamesInVirtualMap(-Vector3.right, m_flameStrengthR);

        m_flameStrengthL = m_flameL.ExecuteCollision(fBombStrength, GetComponent<BombBasicScript>().m_owner);
        AddFlamesInVirtualMap(Vector3.right, m_flameStrengthL);


        // Flame lengths must be computed before this call, which destroys the collider and
        // positions the flames.
        OnFlameComputed(transform.position, m_flameStrengthT, m_flameStrengthB, m_flameStrengthR, m_flameStrengthL, GetComponent<BombBasicScript>().m_bSuperFlame);
        
        Invoke("OnFlameConsumed", m_timeDuration);
    }

    void OnFlameConsumed()
    {
        RemoveFlamesInVirtualMap(-Vector3.forward, m_flameStrengthT);
        RemoveFlamesInVirtualMap(Vector3.forward, m_flameStrengthB);
        RemoveFlamesInVirtualMap(-Vector3.right, m_flameStrengthR);
        RemoveFlamesInVirtualMap(Vector3.right, m_flameStrengthL);

        // The map entry is removed only once the flames end, so the cell stays blocked while they
        // burn.
        MapManager.Instance.RemoveVirtualMapElement(VirtualMapElement.Bomb, gameObject);
        Destroy(gameObject);
    }
    void AddFlamesInVirtualMap(Vector3 vFlameDirection, float flameStrength)
    {
        // Strength 3 marks the cells at 1 and 2 in that direction; removal must use the same
        // stored strengths to match.
        for (float i = 1; i < flameStrength; i++)
            MapManager.Instance.AddVirtualMapTempElement(VirtualMapElement.Flame, transform.position + vFlameDirection * i);
    }

    void RemoveFlamesInVirtualMap(Vector3 vFlameDirection, float flameStrength)
    {
        for (float i = 1; i < flameStrength; i++)
            MapManager.Instance.RemoveVirtualMapTempElement(VirtualMapElement.Flame, transform.position + vFlameDirection * i);
    }
}
