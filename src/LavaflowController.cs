using UnityEngine;
using System.Collections;

/// <summary>
/// Lavaflow controller.
/// </summary>
public class LavaflowController : MonoBehaviour
{
	/// <summary>
	/// M_b stop.
	/// </summary>
	private bool	m_bStop = false;

	/// <summary>
	/// M_b trick.
	/// </summary>
	private bool	m_bTrick = false;

	/// <summary>
	/// M_ coeff.
	/// </summary>
	private int[]	m_Coeff;

	/// <summary>
	/// M_i lavaflow I.
	/// </summary>
	private int		m_iLavaflowID;

	/// <summary>
	/// M_ collider.
	/// </summary>
	private	BoxCollider	m_Collider;

	/// <summary>
	/// M_b lavaflow vertical.
	/// </summary>
	private	bool		m_bLavaflowVertical;

	/// <summary>
	/// M_f lavaflow current size.
	/// </summary>
	private float	m_fLavaflowCurrentSize;

	/// <summary>
	/// M_f lavaflow target size.
	/// </summary>
	private float	m_fLavaflowTargetSize;

	/// <summary>
	/// M_f speed.
	/// </summary>
	private float	m_fSpeed = 2.87f;
				
	/// <summary>
	/// Start this instance.
	/// </summary>
	void Start()
	{
		m_Collider = GetComponent<BoxCollider>();
	}

	/// <summary>
	/// Update this instance.
	/// </summary>
	private void Update()
	{
		if( m_bStop)
			return;

		// The collider moves 0.2 up and down on alternate frames while the flow grows.
		if( m_bTrick )
		{
			Transform colliderTransform = m_Collider.transform;
			colliderTransform.position = colliderTransform.position + new Vector3(0f, 0.2f, 0f);
			m_bTrick=false;
		}
		else
		{
			Transform colliderTransform = m_Collider.transform;
			colliderTransform.position = colliderTransform.position - new Vector3(0f, 0.2f, 0f);
			m_bTrick=true;
		}
		// Growth is m_fSpeed units per second. After 0.5 s it is 1.435 units.
		m_fLavaflowCurrentSize += m_fSpeed * Time.deltaTime;

		Vector3 v3GridXYPos;
		if( m_bLavaflowVertical )
		{
			// The box is stretched along the flow axis and centred halfway, so it runs from the
			// origin to the tip. The coefficient sign sets the direction.
			m_Collider.size = new Vector3(1.0f, 1.0f, m_fLavaflowCurrentSize * m_Coeff[ 1 ]);
			m_Collider.center = new Vector3(0.0f, 0.5f, m_fLavaflowCurrentSize / 2 * m_Coeff[ 1 ] );
			v3GridXYPos = transform.position + Vector3.forward * m_fLavaflowCurrentSize * m_Coeff[ 1 ];
		}
		else
		{
			m_Collider.size = new Vector3(m_fLavaflowCurrentSize * m_Coeff[ 0 ], 1.0f, 1.0f );
			m_Collider.center = new Vector3(m_fLavaflowCurrentSize / 2 * m_Coeff[ 0 ], 0.5f, 0.0f );
			v3GridXYPos = transform.position + Vector3.right * m_fLavaflowCurrentSize * m_Coeff[ 0 ];
		}
		// Once the length passes the target, the flow stops and reports its id once, since m_bStop
		// returns early on later frames.
		if( m_fLavaflowCurrentSize > m_fLavaflowTargetSize)
		{
			m_bStop = true;
			MapLavaflowManager.Instance.OnLavaflowBlocked(m_iLavaflowID);
		}
		else if( MapManager.Instance.IsACellWithout( VirtualMapElement.LavaFlow, v3GridXYPos ) == true )
		{
			GameObject goLavaFlow = new GameObject("LavaFlow");
			goLavaFlow.transform.position = v3GridXYPos;
			MapManager.Instance.AddVirtualMapElement( VirtualMapElement.LavaFlow, goLavaFlow );
		}			
	}
	
	/// <summary>
	/// Raises the trigger enter event.
	/// </summary>
	/// <param name="collider">Collider.</param>
	private void OnTriggerEnter( Collider collider )
	{
		if( collider.gameObject.tag =="Player")
		{
			collider.gameObject.SendMessage("OnLavaColliderHit",SendMessageOptions.DontRequireReceiver);
		}
		else if( collider.gameObject.tag =="Wall" || collider.gameObject.tag =="Block" )
		{
			collider.gameObject.SendMessage("OnLavaflowHit", collider.gameObject, SendMessageOptions.DontRequireReceiver );
		}
		else if( collider.gameObject.tag == "Bonus" ||  collider.gameObject.tag == "Disease" )
		{
			collider.gameObject.SendMessage("OnFlameRayHit", null, SendMessageOptions.DontRequireReceiver);
		}
	}

	/// <summary>
	/// Raises the start event.
	/// </summary>
	/// <param name="args">Arguments.</param>
	public void OnStart(System.Collections.ArrayList args)
	{		
		// The order is fixed: int[] coefficients, int id, float target length, bool vertical. Any
		// other types make the casts throw.
		m_Coeff = (int[])args[0];
		m_iLavaflowID = (int)args[1];
		m_fLavaflowTargetSize = (float)args[2];
		m_bLavaflowVertical = (bool)args[3];

		m_Collider = GetComponent<BoxCollider>();
		// The cross axis is narrowed to 0.6.
		if( m_bLavaflowVertical )
			m_Collider.transform.localScale = new Vector3(0.6f, 1.0f, 1.0f);				
		else
			m_Collider.transform.localScale = new Vector3(1.0f, 1.0f, 0.6f);				
	}

	/// <summary>
	/// Stop this instance.
	/// </summary>
	public void Stop()
	{
		// The size is zeroed only after m_bStop is set; a restarted flow needs OnStart again.
		m_bStop = true;			// must be set at this place to avoid synchro problem
		m_bLavaflowVertical = false;
		m_fLavaflowCurrentSize = 0.0f;
		m_fLavaflowTargetSize = 0.0f;
	}
}
