using UnityEngine;

public class BombNetworkInterpolatedTransform : MonoBehaviour {
    
    //This only works on entities without rigidbodies at the moment.
    //It could be easily extended to also apply velocity etc. but I don't need that myself.

    internal struct State
    {
        internal double timestamp;
        internal Vector3 pos;
    }
    int m_TimestampCount;

    // We store twenty states with "playback" information
    State[] m_BufferedState = new State[20];

    // Keep track of what we are looking for
    public double interpolationBackTime = 0.1;
  
    bool m_bUseInterpolation = true;
    void Start()
    {
        // Seeding slot 0 keeps the bomb in place before the first packet arrives. OnEnable repeats
        // this because a disabled bomb may have moved.
        m_BufferedState[0].pos = transform.position;
    }
    void OnEnable()
    {
        m_BufferedState[0].pos = transform.position;
    }
    void OnSerializeNetworkView(BitStream stream, NetworkMessageInfo info)
    {
        // Sending
        if (stream.isWriting)
        {
            // The sender writes its local position, and the receiver applies it locally, so both
            // must share the same parent frame.
            Vector3 pos = transform.localPosition;
            stream.Serialize(ref pos);
        }
        // Receiving
        else
        {
            Vector3 posReceive = Vector3.zero;

            stream.Serialize(ref posReceive);
          
            //Shift the buffer sideways, deleting state buffer.Length
            for (int i = m_BufferedState.Length - 1; i >= 1; i--)
            {
                // Slot 0 is always the newest state; the oldest of the 20 is dropped.
                m_BufferedState[i] = m_BufferedState[i - 1];                
            }

            State state;
            state.timestamp = info.timestamp;            
            state.pos = posReceive;
            
            m_BufferedState[0] = state;

            // This count limits the search to filled slots, so zeroed entries are never used.
            m_TimestampCount = Mathf.Min(m_TimestampCount + 1, m_BufferedState.Length);

            // Check if states are in order
            for (int i = 0; i < m_TimestampCount - 1; i++)
            {
                if (m_BufferedState[i].timestamp < m_BufferedState[i + 1].timestamp)
                    Debug.Log("State inconsistent");
            }
        }
    }

    //0.05f and 0.1f are good RPC values    
    void Update()
    {
        // This is the target playback time of the rigid body
        double interpolationTime = Network.time - interpolationBackTime;
              
        // We have a window of interpolationBackTime where we basically play
        // By having interpolationBackTime the average ping, you will usually use interpolation.
        if (m_bUseInterpolation && m_BufferedState[0].timestamp > interpolationTime)
        {
            for (int i = 0; i < m_TimestampCount; i++)
            {
                // Find the state which matches the interpolation time (time+0.1) or use last state
                if (m_BufferedState[i].timestamp <= interpolationTime || i == m_TimestampCount - 1)
                {
                    // The state one slot newer (<100ms) than the best playback state
                    State rhs = m_BufferedState[Mathf.Max(i - 1, 0)];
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
                    // t is 9.900 - 9.910 / 0.070 = -0.142857143
                    // So it uses Extrapolation
                    // We also do not want to divide by zero                    
                    if (length > 0.0001)                    
                        t = (float)((interpolationTime - lhs.timestamp) / length);
                    
                    // if t=0 => lhs is used directly
                    transform.localPosition = Vector3.Lerp(lhs.pos, rhs.pos, t);
                    return;
                }
            }
        }
        // Otherwise use the last known position
        else
        {
            State latest = m_BufferedState[0];

            transform.localPosition = latest.pos;
        }
    }

    /// <summary>
    /// enable or disable gameobject interpolation
    /// </summary>
    /// <param name="bUseInterpolation"></param>
    void SetUseInterpolation(bool bUseInterpolation)
    {
        // This is switched by the wrap sequence in BombController.
        m_bUseInterpolation = bUseInterpolation;
    }
}
