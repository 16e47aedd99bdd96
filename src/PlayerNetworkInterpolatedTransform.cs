using UnityEngine;

/// <summary>
/// Remote players are drawn interpolationBackTime seconds in the past, between buffered network
/// states, so updates that arrive unevenly still give smooth movement.
/// </summary>
public class PlayerNetworkInterpolatedTransform : MonoBehaviour
{
	bool m_bForcedPosition = false;
	private int m_TimestampCount;
	private bool m_bUseInterpolation=true;
	internal struct State
	{
	    internal double timestamp;
	    internal Vector3 pos;
	    internal Quaternion rot;
	}
	
	// We store twenty states with "playback" information
	State[] m_BufferedState = new State[20];
	
	// We lag behind in the recieved state, so smoothing of positions
	// will be _much_ better. How much we lag behind depends on how
	// erratic the connection is
	public double interpolationBackTime = 0.1;
	
	void Start()
	{
		m_BufferedState[0].pos = transform.position;
		m_BufferedState[0].rot = transform.rotation;
	}
	
	void OnSerializeNetworkView(BitStream stream, NetworkMessageInfo info)
	{
		// We are sending
		if (stream.isWriting)	
		{
			// Get my state
			Vector3 pos = transform.localPosition;
			Quaternion rot = transform.localRotation;
			// The PlayerState enum is sent as an int along with position and rotation, so both
			// ends must use the same enum order.
			int state = (int) GetComponent<PlayerState>().m_State;
			// Send the state
			stream.Serialize( ref pos );
			stream.Serialize( ref rot );
			stream.Serialize( ref state );
		}
		// We are receiving
		else
		{
			Vector3 posReceive = Vector3.zero; Quaternion rotReceive = Quaternion.identity; 
			PlayerState playerState = GetComponent<PlayerState>();
			// Serialize on read overwrites this value; the current state is only an initial value.
			int stateReceive = (int) playerState.m_State;
			stream.Serialize(ref posReceive);
			stream.Serialize(ref rotReceive);
			stream.Serialize(ref stateReceive);
			//[ Bypass the effect of the old force position]
			if ( m_bForcedPosition )
			{
				// While a forced push is active, updates are dropped until the sender reports that
				// same position, which ends the push early.
				if ( m_BufferedState[0].pos != posReceive )
					return;
				StopForcePosition();
			}
			// Change player state
			playerState.ChangeState((EPlayerState)stateReceive );
			// Shift the buffer sideways, deleting state 20
			for (int i=m_BufferedState.Length-1;i>=1;i--)
			{
				m_BufferedState[i] = m_BufferedState[i-1];
			}
			
			// Record current state in slot 0
			State state;
			state.timestamp = info.timestamp;
			state.pos = posReceive;
			state.rot = rotReceive;
			m_BufferedState[0] = state;
			
			// Update used slot count, however never exceed the buffer size
			// Slots aren't actually freed so this just makes sure the buffer is
			// filled up and that uninitalized slots aren't used.
			m_TimestampCount = Mathf.Min(m_TimestampCount + 1, m_BufferedState.Length);
			
			// Check if states are in order, if it is inconsistent you could reshuffel or 
			// drop the out-of-order state. Nothing is done here
			for (int i=0;i<m_TimestampCount-1;i++)
			{
				if (m_BufferedState[i].timestamp < m_BufferedState[i+1].timestamp)
					Debug.Log ("State inconsistent");
			}
		}
	}
	
	void Update ()
	{
		double currentTime = Network.time;
		double interpolationTime = currentTime - interpolationBackTime;
		
		// We have a window of interpolationBackTime where we basically play
		// By having interpolationBackTime the average ping, you will usually use interpolation.
		// And only if no more data arrives we will use extrapolation
		if ( m_bUseInterpolation && m_BufferedState[0].timestamp > interpolationTime )
		{
			for (int i=0;i < m_TimestampCount ; i++)
			{
				// Find the state which matches the interpolation time (time+0.1) or use last state
				if (m_BufferedState[i].timestamp <= interpolationTime || i == m_TimestampCount-1)
				{
					// The state one slot newer (<100ms) than the best playback state
					State rhs = m_BufferedState[Mathf.Max(0, i - 1)];
					// The best playback state (closest to 100 ms old (default time))
					State lhs = m_BufferedState[i];
					
					// Use the time between the two slots to determine if interpolation is necessary
					double length = rhs.timestamp - lhs.timestamp;
					float t = 0.0F;
					// As the time difference gets closer to 100 ms t gets closer to 1 in 
					// which case rhs is only used
					// Example:
					// Time is 10.000, so sampleTime is 9.900 
					// lhs.time is 9.910 rhs.time is 9.980 length is 0.070
					// t is 9.900 - 9.910 / 0.070 = 0.14. So it uses 14% of rhs, 86% of lhs.
					if (length > 0.0001)
						t = (float)((interpolationTime - lhs.timestamp) / length);

					Vector3 posInterpolate = Vector3.Lerp(lhs.pos, rhs.pos, t);
					
					//HACK [adjust the virtual map with the player final position]
					//[the last position has to be guest to bonus do not move]
					if ( Network.isServer == true )
						MapManager.Instance.MoveVirtualMapElement(VirtualMapElement.Player,
							gameObject, transform.localPosition, posInterpolate);

					transform.localPosition = posInterpolate;
					transform.localRotation = Quaternion.Slerp(lhs.rot, rhs.rot, t);
					return;
				}
			}
		}
		// Use stale data
		// Use extrapolation. Here we do something really simple and just repeat the last
		// received state. You can do clever stuff with predicting what should happen.
		else
		{
			State state = m_BufferedState[0];
			//HACK [adjust the virtual map with the player final position]
			if ( Network.isServer == true )
				MapManager.Instance.MoveVirtualMapElement(VirtualMapElement.Player,
					gameObject, transform.localPosition, state.pos);

			transform.localPosition = state.pos;
			transform.localRotation = state.rot;
		}
	}

	// Only for player pushing
	void ForcePosition(Vector3 vForcePosition)
	{
		//[apply]
		transform.localPosition = vForcePosition;
		//[prevent inconsistent randomness effect]
		m_bForcedPosition = true;
		m_bUseInterpolation = false;
		// Slot 0 is set to the pushed position, so the receive check can tell when the sender has
		// caught up.
		m_BufferedState[0].pos = vForcePosition;
		// If the sender never reports the pushed spot, the push ends after 1 second anyway.
		Invoke( "StopForcePosition", 1);
	}

	// Only for player pushing
	void StopForcePosition()
	{
		this.CancelInvoke("StopForcePosition");
		m_bForcedPosition = false;
		m_bUseInterpolation = true;
	}

	void SetUseInterpolation ( bool bUseInterpolation)
	{
		m_bUseInterpolation = bUseInterpolation;
	}
}
