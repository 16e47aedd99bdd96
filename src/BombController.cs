/*
 * Moves a bomb on the board grid in two modes that Update advances each frame: sliding along one
 * axis after a kick, and a chain of aerial legs after a punch or throw. When an aerial leg reaches
 * m_vTargetPos, it calls the method named in m_sMoveCallback, and that method sets the next target
 * and callback. Punches pass through OnAerial1, OnAerial2 and OnAerial3, and throws start at
 * OnAerial2. OnAerial3 then lands, bounces or wraps the bomb off the board. BombBasicScript sends
 * DelayExplosion while IsMoving is true, and this class sends Explode once the bomb settles.
 */
using UnityEngine;
using System.Collections;

public class BombController : MonoBehaviour {

    public float m_SlideSpeed = 4;    
    public AudioClip m_BounceSfx;
    public AudioClip m_BombOutSfx;
    public AudioClip m_BombInSfx;
    public AudioClip m_BombAirBoundSfx;

    /// <summary>
    /// Set while an explosion waits for the bomb to stop, or when it lands on a flame or lava-flow
    /// cell.
    /// </summary>
    private bool m_bDelayedExplosion = false;
    private bool m_bSlide = false;
    private bool m_isBounce = false;
    private bool m_bJustKicked = false;

    /// <summary>
    /// True during an aerial leg, which Update moves straight toward m_vTargetPos at
    /// m_fAerialSpeed.
    /// </summary>
    private bool m_bAerial = false;
    
    private Vector3 m_CurrentDirection = Vector3.zero;
    private Vector3 m_vTargetPos = Vector3.zero;
    private Vector3 m_vPunchDirection = Vector3.zero;
    private float m_fAerialSpeed = 4f;
    /// <summary>
    /// Stays true from leaving the board until LaunchBounce, keeping IsMoving true and blocking
    /// kicks while the bomb is still.
    /// </summary>
    private bool m_bBombOut = false;
    /// <summary>
    /// Name of the method sent on this object when the current aerial leg arrives.
    /// </summary>
    private string m_sMoveCallback;

    /// <summary>
    /// Scale saved as the bomb leaves the board, restored after it grows back in.
    /// </summary>
    private float fCurrentScale = 0;

	// Use this for initialization
	void Start () 
    {
        
	}
	
	// Update is called once per frame
    void Update() 
    {
        // Slide is checked first, and every setter clears the other flag, so only one mode runs
        // per frame.
        if (m_bSlide)
        {
            ComputeSlideMove();
            return; 
        }
        if (m_bAerial)
        {
            ComputeAerialMove();
            return;
        }        
    }
    void ComputeSlideMove()
    {
        // The old position lets MoveVirtualMapElement move the bomb's map entry from the cell it
        // left.
        Vector3 prevPos = transform.localPosition;
        Vector3 currentCenter = new Vector3(0, 0, 0);
        float x;
        float z;

        // Cell centres lie at negative x and positive z. For example, x = -2.3 maps to -2.5 and z
        // = 3.7 maps to 3.5.
        x = -Mathf.FloorToInt(Mathf.Abs(transform.localPosition.x)) - 0.5f;
        z = Mathf.FloorToInt(Mathf.Abs(transform.localPosition.z)) + 0.5f;

        // Only the axis the bomb is not moving along gets a pull back to the centre line. Moving
        // along +z at x = -2.4 gives a correction of -0.1 on x.
        if (m_CurrentDirection.x == 0)
            currentCenter.x = x - transform.localPosition.x;
        if (m_CurrentDirection.z == 0)
            currentCenter.z = z - transform.localPosition.z;

        // test if bomb reach playingStep position and was not kicked
        if (m_bDelayedExplosion)
        {
            // The 0.3 tolerance scales with Time.timeScale, so a faster game can still catch the
            // centre within one frame's step.
            if (Mathf.Abs(x - transform.localPosition.x) < 0.3f * Time.timeScale)
            {
                if (Mathf.Abs(z - transform.localPosition.z) < 0.3f * Time.timeScale)
                {
                    m_CurrentDirection = Vector3.zero;
                    transform.localPosition = new Vector3(x, 0, z);
                    MapManager.Instance.MoveVirtualMapElement(VirtualMapElement.Bomb, gameObject, prevPos, transform.localPosition);
                    // Explode reaches BombBasicScript. Disabling this component stops further
                    // slide updates.
                    SendMessage("Explode", null);
                    enabled = false;
                    return;
                }
            }
        }

        // On a cell centre, a blocked next cell (as the kick checks it: off the board, wall,
        // block or player, or another bomb) stops or bounces the slide.
        Vector3 vCellCenter = new Vector3(x, 0, z);
        Vector3 vNextCell = vCellCenter + m_CurrentDirection;
        // A non-negative dot product means the bomb is at or past its cell centre in the travel
        // direction. At z = 3.6 moving +z, it tests the cell at z = 4.5 and snaps back to 3.5 if
        // that cell is blocked.
        if (m_CurrentDirection != Vector3.zero && Vector3.Dot(transform.localPosition - vCellCenter, m_CurrentDirection) >= 0 &&
            (!MapManager.Instance.IsInVirtualMap(vNextCell) ||
            !MapManager.Instance.IsACellWithout(VirtualMapElement.Wall, vNextCell) ||
            !MapManager.Instance.IsACellWithout(VirtualMapElement.Block, vNextCell) ||
            !MapManager.Instance.IsACellWithout(VirtualMapElement.Player, vNextCell) ||
            !MapManager.Instance.IsACellWithout(VirtualMapElement.Bomb, vNextCell)))
        {
            transform.localPosition = vCellCenter;
            MapManager.Instance.MoveVirtualMapElement(VirtualMapElement.Bomb, gameObject, prevPos, transform.localPosition);
            OnHitCollidable();
            return;
        }

        // The direction plus the centring correction is scaled by m_SlideSpeed in world space, and
        // the map entry follows each step.
        transform.Translate((m_CurrentDirection + currentCenter) * m_SlideSpeed * Time.deltaTime, Space.World);
        MapManager.Instance.MoveVirtualMapElement(VirtualMapElement.Bomb, gameObject, prevPos, transform.localPosition);
    }

    void ComputeAerialMove()
    {        
        // On arrival the bomb snaps exactly to the target, and the callback then chooses the next
        // leg.
        if (Vector3.Distance(transform.localPosition, m_vTargetPos) <= 0.3f * Time.timeScale)
        {
            transform.localPosition = m_vTargetPos;
            m_bAerial = false;

            SendMessage(m_sMoveCallback);
        }
        else
        {
            Vector3 velocity = m_vTargetPos - transform.localPosition;
            transform.Translate(velocity.normalized * m_fAerialSpeed * Time.deltaTime, Space.World);
        }
    }

    void OnControllerColliderHit(ControllerColliderHit hit)
    {        
    }

    void OnHitCollidable()
    {
        // A bounce kick reverses and keeps sliding. Otherwise the slide stops with a zero
        // direction, which IsMoving reads as stationary.
        if (m_isBounce)
        {
            m_CurrentDirection = -m_CurrentDirection;
            OnBounce();
        }
        else
        {
            m_CurrentDirection = Vector3.zero;
            OnMove(false);
        }
    }

    /// <summary>
    /// Récupère le message sendMessage du PlayerScript
    /// et définit la puissance de projection que subira la bombe le long d'un axe x ou y
    /// </summary>
    /// <param name="param"></param>
    void OnPlayerKick(object[] param)
    {
        if (GetComponent<BombBasicScript>().m_hasExploded)
            return;

        // Kicks are ignored in the air and during an off-board wrap. The parameters are the bounce
        // flag and the slide direction.
        if (m_bAerial || m_bBombOut)
            return;
        m_isBounce = (bool)param[0];
        m_CurrentDirection = (Vector3)param[1];
        m_bSlide = true;
        m_bAerial = false;
        OnMove(true);
    }

    void OnPlayerPunch(Vector3 vPunchDirection)
    {
        if (GetComponent<BombBasicScript>().m_hasExploded)
            return;

        // A punch only lifts a bomb at rest. The first leg rises straight up to y = 1 at speed 8,
        // and the bomb leaves the virtual map while airborne.
        if (IsMoving())
            return;

        enabled = true;
        m_vTargetPos = transform.position;
        m_vPunchDirection = vPunchDirection;
      
        m_vTargetPos.y = 1f;
        m_bSlide = false;
        m_bAerial = true;

        m_fAerialSpeed = 8f;
        m_sMoveCallback = "OnAerial1";
        
        MapManager.Instance.RemoveVirtualMapElement(VirtualMapElement.Bomb, gameObject); 
    }

    void OnPlayerThrow(Vector3 vPunchDirection)
    {
        if (GetComponent<BombBasicScript>().m_hasExploded)
            return;

        transform.parent = null;
        enabled = true;

        float x;
        float z;

        // Snaps the thrown bomb to its cell centre at hand height, using the same grid mapping as
        // the slide.
        x = -Mathf.FloorToInt(Mathf.Abs(transform.position.x)) - 0.5f;
        z = Mathf.FloorToInt(Mathf.Abs(transform.position.z)) + 0.5f;
            
        transform.position = new Vector3(x, 1f, z);

        CancelInvoke("Explode");


        m_vPunchDirection = vPunchDirection;
        // The first throw leg matches OnAerial1's step (1.5 forward, 0.5 up), so a throw skips the
        // vertical lift and continues with OnAerial2.
        m_vTargetPos = transform.position + GetAddMove(1.5f);
        m_vTargetPos.y += 0.5f;
        m_bSlide = false;
        m_bAerial = true;

        m_fAerialSpeed = 6f;
        m_sMoveCallback = "OnAerial2";

        OnThrowing(transform.position);        
        transform.localRotation = Quaternion.Euler(Vector3.zero);
    }

    /// <summary>
    /// Reduces the punch direction to its dominant axis. Ties go to z, so (0.7, 0, -0.7) gives
    /// -forward, and a zero direction also gives -forward.
    /// </summary>
    Vector3 GetAddMove(float fScale)
    {
        if (Mathf.Abs(m_vPunchDirection.x) > Mathf.Abs(m_vPunchDirection.z))
        {
            if (m_vPunchDirection.x > 0)
                return Vector3.right * fScale;
            else return -Vector3.right * fScale;
        }
        else
        {
            if (m_vPunchDirection.z > 0)
                return Vector3.forward * fScale;
            else return -Vector3.forward * fScale;
        }
    }

    void OnAerial1()
    {
        // The arc is +1.5 rising 0.5, then +1.25 falling 0.5, then +0.25 level. For a punch that
        // is y 1 → 1.5 → 1 → 1, landing 3 units from the start.
        m_vTargetPos += GetAddMove(1.5f);
        m_vTargetPos.y += 0.5f;
        m_bSlide = false;
        m_bAerial = true;

        m_fAerialSpeed = 6f;
        m_sMoveCallback = "OnAerial2";
    }

    void OnAerial2()
    {
        m_vTargetPos += GetAddMove(1.25f);
        m_vTargetPos.y -= 0.5f;
        m_bSlide = false;
        m_bAerial = true;

        m_fAerialSpeed = 6f;
        m_sMoveCallback = "OnAerial3";
    }
    
    void OnOverflow()
    {
		// Compares the target with x limits 0 and -m_BoardWidth and z limits 0 and m_BoardDepth,
		// then places the bomb 0.75 outside the opposite edge at height 1.
		if(m_vTargetPos.x > 0)
			transform.localPosition = new Vector3(-MapManager.Instance.m_BoardWidth - 0.75f, 1f, transform.localPosition.z);
		else if(m_vTargetPos.x < -MapManager.Instance.m_BoardWidth)
			transform.localPosition = new Vector3(0.75f, 1f, transform.localPosition.z);
		else if(m_vTargetPos.z < 0)
			transform.localPosition = new Vector3(transform.localPosition.x, 1f, MapManager.Instance.m_BoardDepth + 0.75f);
		else if(m_vTargetPos.z > MapManager.Instance.m_BoardDepth)
			transform.localPosition = new Vector3(transform.localPosition.x, 1f, - 0.75f);
		
        OnBombIn();
        // After 0.2 s, the bounce carries the wrapped bomb back onto the board in the same
        // direction.
        Invoke("LaunchBounce", 0.2f);
    }

    void OnAerial3()
    {
        m_vTargetPos += GetAddMove(0.25f);

        // Checks run in order: off the board wraps, then flame or lava lands and explodes, then a
        // player strips their bonuses and bounces, then a bonus or disease is destroyed and landed
        // on, then any other occupied cell bounces, and a free cell lands.
        if (!MapManager.Instance.IsInVirtualMap(m_vTargetPos))
        {
            m_bBombOut = true;
            // m_bAerial is already false on arrival, so the bomb waits in place for 0.2 s while it
            // shrinks, then OnOverflow moves it.
            Invoke("OnOverflow", 0.2f);
            OnBombOut();
        }
        else if (!MapManager.Instance.IsACellWithout(VirtualMapElement.Flame, m_vTargetPos) ||
                !MapManager.Instance.IsACellWithout(VirtualMapElement.LavaFlow, m_vTargetPos))
        {
            m_bDelayedExplosion = true;
            LaunchLand();
        }
        else if (!MapManager.Instance.IsACellWithout(VirtualMapElement.Player, m_vTargetPos))
        {
            foreach (GameObject go in MapManager.Instance.FindVirtualMapElements(VirtualMapElement.Player, m_vTargetPos))
                go.SendMessage("DeleteAllBonus", false);
            LaunchBounce(); 
        }
        else if (!MapManager.Instance.IsACellWithout(VirtualMapElement.Bonus, m_vTargetPos) ||
                !MapManager.Instance.IsACellWithout(VirtualMapElement.Disease, m_vTargetPos) )
        {
            ArrayList goList = MapManager.Instance.FindVirtualMapElements(VirtualMapElement.Bonus, m_vTargetPos);
            foreach (GameObject go in goList)
                go.SendMessage("LaunchDestroy");
            goList = MapManager.Instance.FindVirtualMapElements(VirtualMapElement.Disease, m_vTargetPos);
            foreach (GameObject go in goList) 
                go.SendMessage("LaunchDestroy");

            LaunchLand();            
        }
        else if (!MapManager.Instance.IsAFreeCell(m_vTargetPos))
        {
            LaunchBounce();
        }
        else LaunchLand();
    }
    
    /// <summary>
    /// Lands vertically at the current x and z at speed 8, and OnEndAerial finishes the move.
    /// </summary>
    void LaunchLand()
    {
        m_vTargetPos.y = 0;
        m_bSlide = false;
        m_bAerial = true;
        m_fAerialSpeed = 8f;
        m_sMoveCallback = "OnEndAerial";
    }

    void LaunchBounce()
    {
        // Starts from the bomb's actual position, not the +0.25 target just tested. Each bounce
        // moves 0.5 + 0.5 and OnAerial3 adds 0.25, so the next tested cell is exactly 1 unit
        // beyond the last.
        m_vTargetPos = transform.localPosition + GetAddMove(0.5f);
        m_vTargetPos.y = 1.5f;        
        m_bSlide = false;        
        m_bAerial = true;
        m_bBombOut = false;
        m_fAerialSpeed = 6f;
        m_sMoveCallback = "OnAerialBounce";
        OnBombAirBound();        
    }

    void OnAerialBounce()
    {
        m_vTargetPos += GetAddMove(0.5f);
        m_vTargetPos.y = 1;
        m_bSlide = false;
        m_bAerial = true;

        m_fAerialSpeed = 6f;
        m_sMoveCallback = "OnAerial3";
    }

    void OnEndAerial()
    {        
        m_bSlide = false;
        m_bAerial = false;
        m_vPunchDirection = Vector3.zero;
        // The bomb goes back into the virtual map. An explosion flagged in flight fires now;
        // otherwise LaunchFuse starts a new countdown of m_timeBeforeExplode.
        MapManager.Instance.AddVirtualMapElement(VirtualMapElement.Bomb, gameObject);

        if (m_bDelayedExplosion)
        {
            SendMessage("Explode", null);
            enabled = false;
        }
        else SendMessage("LaunchFuse");
    }    

    void OnJustKicked()
    {
        m_bJustKicked = false;
    }

    /// <summary>
    /// Airborne or wrapping always counts as moving. A slide only counts while its direction is
    /// non-zero.
    /// </summary>
    public bool IsMoving()
    {
        if (m_bAerial || m_bBombOut)
            return true;

        if (m_bSlide && m_CurrentDirection != Vector3.zero)
            return true;

        return false;
    }

    void DelayExplosion()
    {
        m_bDelayedExplosion = true;
    }

    /// <summary>
    /// when player lance bomb, this function is called
    /// </summary>
    /// <param name="position"></param>
    void OnThrowing(Vector3 position)
    {
        transform.parent = null;
        transform.position = position;
        transform.localRotation = Quaternion.Euler(Vector3.zero);
    }

    void OnMove(bool bMove)
    {
        if (bMove)
            audio.Play();
        else audio.Stop();
    }

    void OnBounce()
    {
        // audio            
        AudioSource.PlayClipAtPoint(m_BounceSfx, transform.position, audio.volume);

        // animation
        GetComponentInChildren<Animation>().Play("bound");        
    }

    void OnBombAirBound()
    {        
        AudioSource.PlayClipAtPoint(m_BombAirBoundSfx, transform.position, audio.volume);        
    }

    void OnBombOut()
    {
        // disable bomb interpolation
        SendMessage("SetUseInterpolation", false); 

        // launch decrease bomb animation
        fCurrentScale = transform.localScale.x;
        GetComponent<ScaleController>().SetScaledGO(gameObject, false, fCurrentScale, fCurrentScale * 2f);
        
        AudioSource.PlayClipAtPoint(m_BombOutSfx, transform.position, audio.volume);        
    }

    void OnBombIn()
    {  
        // Restarts from zero scale. OnBombGrowUp, 0.2 s later, turns off ScaleController, restores
        // interpolation and sets the saved scale.
        transform.localScale = Vector3.zero;        
        GetComponent<ScaleController>().SetScaledGO(gameObject, true, fCurrentScale, fCurrentScale * 4f);
        AudioSource.PlayClipAtPoint(m_BombInSfx, transform.position, audio.volume);
        Invoke("OnBombGrowUp", 0.2f);    
    }

    void OnBombGrowUp()
    {       
        GetComponent<ScaleController>().enabled = false;
        SendMessage("SetUseInterpolation", true);
        transform.localScale = new Vector3(fCurrentScale, fCurrentScale, fCurrentScale);
    }
}
