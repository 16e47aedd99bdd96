/*
 * Sizes one flame arm of a bomb blast and spawns its visual. ExecuteCollision casts a ray along
 * the arm to cut its length at the first obstacle, tells the hit object, and stretches the trigger
 * collider to that length. OnFlameStrengthComputed then picks a prefab by strength, recolors it
 * for super flames and arms the trigger, after which OnTriggerEnter forwards hits along with the
 * owning player.
 */
using UnityEngine;

public class FlameScript : MonoBehaviour {
    public  Vector3     m_direction;
    private GameObject  m_goPlayer;
    /// <summary>
    /// Five-entry color ramp given to the spawned particle animator when the parent bomb has
    /// m_bSuperFlame set.
    /// </summary>
    public  Color[]     m_superFlameColors = new Color[] {
        new Color(0.945098f, 0.1725490f, 0.1333333f, 0.2274703f),
        new Color(0.4705882f, 0.003921569f, 0.03137255f, 0.7058824f),
        new Color(0.4f, 0.04313726f, 0.3490196f, 0.4862745f),
        new Color(1.0f, 0.02352941f, 0.2509804f, 0.3215423f),
        new Color(0.0f, 0.0f, 0.0f, 0.03921569f)
    };
    /// <summary>
    /// Stays off until OnFlameStrengthComputed, so the collider resized in ExecuteCollision reports
    /// nothing before then.
    /// </summary>
    private bool        m_bActive = false;

    // Use this for initialization
    void Start () {
    }

    public float ExecuteCollision(float baseStrength, GameObject owner) {
        m_goPlayer = owner;
        // Half a unit is taken off, and the ray stops 0.1 short of that: a base of 3 gives 2.5 and
        // a ray of 2.4, and a hit at 1.2 returns 1.2.
        float correctedStrength = baseStrength - 0.5f;
        RaycastHit hit;
        Physics.Raycast(transform.position, transform.right, out hit, correctedStrength - 0.1f);
        // hit stays default when the ray misses, so a null transform means the full corrected
        // length stands.
        if(hit.transform != null) {
            if(hit.distance < correctedStrength)
                correctedStrength = hit.distance;

            hit.transform.gameObject.SendMessage("OnFlameRayHit", null, SendMessageOptions.DontRequireReceiver);
        }

        BoxCollider cBoxCollider = this.GetComponent<BoxCollider>();
        // The center moves half the length to the positive side of the right vector when the
        // direction has an x part, otherwise to the negative side.
        if(Mathf.Abs(m_direction.x) > float.Epsilon)
            cBoxCollider.center = transform.TransformDirection(transform.right) * correctedStrength / 2;
        else
            cBoxCollider.center = -transform.TransformDirection(transform.right) * correctedStrength / 2;

        cBoxCollider.size += transform.TransformDirection(transform.forward);
        cBoxCollider.size += transform.TransformDirection(transform.right) * correctedStrength;

        return correctedStrength;
    }
	
	void OnTriggerEnter (Collider collider) {
        if(m_bActive)
            collider.gameObject.SendMessage("OnFlameColliderHit", m_goPlayer, SendMessageOptions.DontRequireReceiver);
    }

    // Update is called once per frame
    void Update () {
        // Scene-view marker one unit along the ray direction.
        Debug.DrawLine(transform.position, transform.position + transform.right, Color.red);
    }

    /// <summary>
    /// The prefab index is the whole part of the strength minus one, placed half the rounded-up
    /// strength along the right vector, less half the direction: 2.5 picks index 1 at 1.5 units out
    /// minus half of m_direction. Below 1, the first prefab sits at the flame's own position.
    /// </summary>
    public GameObject OnFlameStrengthComputed(float flameStrength) {
        GameObject[] goFlamesPrefab = transform.parent.GetComponent<BombExplosionScript>().m_goFlamesPrefab;
        bool isSuperFlame = transform.parent.GetComponent<BombBasicScript>().m_bSuperFlame;
        m_bActive = true;
        GameObject instanciatedPrefab;

        if(flameStrength >= 1) {
            instanciatedPrefab = Instantiate(goFlamesPrefab[((int) flameStrength) - 1], 
                transform.position + transform.right * (float) System.Math.Ceiling(flameStrength) / 2 - m_direction / 2, 
                transform.rotation) as GameObject;
        } else {
            instanciatedPrefab = Instantiate(goFlamesPrefab[0], transform.position, transform.rotation) as GameObject;
        }
        
        if(isSuperFlame) {
            instanciatedPrefab.GetComponent<ParticleAnimator>().colorAnimation = m_superFlameColors;
        }

        return instanciatedPrefab;
    }
}
