/*
 * Moves and turns its object toward targets given by messages. LaunchMove sets the targets, speed,
 * radius and callback name, and SetMoveControllerParams tunes turning. Each Update slerps the
 * rotation toward m_vTrackPos and translates toward m_vTargetPos. Once every requested action is
 * done, it clears both flags and sends the callback name as a message to its own GameObject.
 */
using UnityEngine;

public class MoveController : MonoBehaviour
{
	private Vector3 m_vTargetPos;
	private Vector3 m_vTrackPos;
	
	private float m_fRadius = 1f;		// m_fRadius = -1 allows to follow without end condition
	private float m_fSpeed = 4f;
	private float m_fRotateSpeed = 5f;
	private float m_fAngleTolerance = 5f;
	
	private bool m_bMoveToAction = false;
	private bool m_bOrientToAction = false;

	private string m_sMoveCallback;

	// Use this for initialization
	void Start ()
	{
	}
	
	// Update is called once per frame
	void Update ()
	{
		if(!m_bOrientToAction && !m_bMoveToAction)
			return;
				
		bool bEndOrient = false;
		
		if(m_bOrientToAction)
		{
			// Once inside the tolerance it snaps exactly onto the track point and counts
			// orientation as done.
			if(Vector3.Angle(m_vTrackPos - this.transform.position,this.transform.forward) < m_fAngleTolerance)		// Auto-stop tracking when orient
			{
				this.transform.LookAt(m_vTrackPos);
				bEndOrient = true;
			}
			else
			{
				this.transform.rotation = Quaternion.Slerp(this.transform.rotation,Quaternion.LookRotation(m_vTrackPos-this.transform.position,Vector3.up),m_fRotateSpeed * Time.deltaTime);
			}
		}
		
		bool bEndTranslate = false;
		
		if(m_bMoveToAction)
		{	
			// Arrival band is radius plus 0.3: at speed 8 and 60 fps a step is about 0.13, so the
			// object lands inside the band instead of overshooting. With radius 0 it then snaps
			// onto the target.
			if(Vector3.Distance(this.transform.localPosition,m_vTargetPos) <= 0.3f + m_fRadius)
			{
				if(m_fRadius == 0f)	// If no radius, stop right on spot
					this.transform.localPosition = m_vTargetPos;
				
				bEndTranslate = true;
			}
			else
			{
				Vector3 direction = m_vTargetPos - this.transform.localPosition;
				this.transform.Translate(direction.normalized * m_fSpeed *  Time.deltaTime, Space.World);
			}
		}
		
		// An action that was not requested has false on both sides and counts as finished, so a
		// move-only or turn-only launch can complete.
		if(bEndOrient == m_bOrientToAction && bEndTranslate == m_bMoveToAction)
		{
			m_bMoveToAction = false;
			m_bOrientToAction = false;
			SendMessage(m_sMoveCallback);
		}
	}
	
	/// <summary>
	/// Expects [rotate speed, angle tolerance] as boxed floats; a boxed int or double fails to
	/// unbox.
	/// </summary>
	void SetMoveControllerParams(object[] moveParam)
	{
		m_fRotateSpeed = (float)moveParam[0];
		m_fAngleTolerance = (float)moveParam[1];
	}
	
	/// <summary>
	/// Order: move?, orient?, radius, speed, target position, track point, callback name. The call
	/// takes effect on the next Update.
	/// </summary>
	void LaunchMove(object[] moveParam)
	{
		m_bMoveToAction = (bool)moveParam[0];
		m_bOrientToAction = (bool)moveParam[1];
		m_fRadius = (float)moveParam[2];
		m_fSpeed = (float)moveParam[3];
		m_vTargetPos = (Vector3)moveParam[4];
		m_vTrackPos = (Vector3)moveParam[5];
		m_sMoveCallback = (string)moveParam[6];
	}
}
