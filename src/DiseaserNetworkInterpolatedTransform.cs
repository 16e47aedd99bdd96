using UnityEngine;

public class DiseaserNetworkInterpolatedTransform : MonoBehaviour
{
	struct State
	{
		internal double timestamp;
		internal Vector3 pos;
		internal Quaternion rot;
	}
		
	/// <summary>
	/// Slot 0 is the newest state, and the timestamps decrease with the index.
	/// </summary>
	private State[] m_BufferedState = new State[20];
	private int m_TimestampCount;
	
	public double interpolationBackTime = 0.1;

    // Use this for initialization
    void Start ()
    {
        m_BufferedState[0].pos = transform.position;
        m_BufferedState[0].rot = transform.rotation;
    }

	void OnSerializeNetworkView(BitStream stream, NetworkMessageInfo info)
	{		
		// The write and read sides must serialize position, rotation and state in the same order.
		if (stream.isWriting)
		{
			Vector3 pos = transform.localPosition;
			Quaternion rot = transform.localRotation;
			int diseaserState = (int)GetComponent<DiseaserState>().m_State;
			stream.Serialize(ref pos);
			stream.Serialize(ref rot);
			stream.Serialize(ref diseaserState);
		}
		else
		{
			Vector3 posReceive = Vector3.zero;
			Quaternion rotReceive = Quaternion.identity;
			DiseaserState diseaserStateReceive = GetComponent<DiseaserState>();
			int diseaserStateInt = (int)diseaserStateReceive.m_State;
			
			stream.Serialize(ref posReceive);
			stream.Serialize(ref rotReceive);			
			stream.Serialize(ref diseaserStateInt);
			
			// The state is applied at once, not delayed as position is.
			diseaserStateReceive.ChangeState((EDiseaserState)diseaserStateInt);
			
			// Shift buffer contents, oldest data erased, 18 becomes 19, ... , 0 becomes 1
      		for (int i = m_BufferedState.Length - 1; i >= 1; i--)
      		{
          		m_BufferedState[i] = m_BufferedState[i-1];
			}
			
			State state;
      		state.timestamp = info.timestamp;
      		state.pos = posReceive;
      		state.rot = rotReceive;
      		m_BufferedState[0] = state;
			
			// Counts valid slots, at most 20, so loops ignore unfilled entries.
			m_TimestampCount = Mathf.Min(m_TimestampCount+1,m_BufferedState.Length);
			
			// Check if states are in order
      		for (int i = 0; i < m_TimestampCount-1; i++)
      		{
          		if (m_BufferedState[i].timestamp < m_BufferedState[i+1].timestamp)
              		Debug.Log("State inconsistent");
      		}
    	}
	}

	// Update is called once per frame
	void Update ()
	{
		double currentTime = Network.time;
		// Plays back 0.1 s in the past so that two received states usually bracket the playback
		// time.
		double interpolationTime = currentTime - interpolationBackTime;
		
		// We have a window of interpolationBackTime where we basically play 
      	// By having interpolationBackTime the average ping, you will usually use interpolation.
      	// And only if no more data arrives we will use extrapolation

      	// Use interpolation
      	// Check if latest state exceeds interpolation time, if this is the case then
      	// it is too old and extrapolation should be used
      	if (m_BufferedState[0].timestamp > interpolationTime)
      	{
      		for (int i=0;i<m_TimestampCount;i++)
      		{
      			// Picks the newest state at or before the playback time, or the oldest held one;
      			// rhs is the next newer one, or lhs itself when i is 0.
      			if (m_BufferedState[i].timestamp <= interpolationTime || i == m_TimestampCount-1)
      			{
      				// The state one slot newer (<100ms) than the best playback state
      				State rhs = m_BufferedState[Mathf.Max(i-1, 0)];
      				// The best playback state (closest to 100 ms old (default time))
      				State lhs = m_BufferedState[i];
      				
      				// Use the time between the two slots to determine if interpolation is necessary
      				double length = rhs.timestamp - lhs.timestamp;
      				// A near-zero gap leaves t at 0, which avoids dividing by zero; for example,
      				// lhs at 1.00, rhs at 1.05 and time 1.02 gives t = 0.4.
      				float t = 0.0F;
      				// As the time difference gets closer to 100 ms t gets closer to 1 in 
      				// which case rhs is only used
      				if (length > 0.0001)
      					t = (float)((interpolationTime - lhs.timestamp) / length);
      				
      				// if t=0 => lhs is used directly
	      			transform.localPosition = Vector3.Lerp(lhs.pos, rhs.pos, t);
	      			transform.localRotation = Quaternion.Slerp(lhs.rot, rhs.rot, t);
      				return;
      			}
      		}
      	}
      	else
      	{
			// Use extrapolation. Here we do something really simple and just repeat the last
			// received state. You can do clever stuff with predicting what should happen.
			State latest = m_BufferedState[0];
			
			transform.localPosition = latest.pos;
			transform.localRotation = latest.rot;
		}
	}
}
