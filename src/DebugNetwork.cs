/*
 * Debug overlay. On a network client it shows the last latency received through the UpdateLatency
 * RPC. On the server it shows a "Player Latencies" heading once PlayerManager exists, and Update
 * counts the refresh interval down.
 */
using UnityEngine;

public class DebugNetwork : MonoBehaviour
{
	private double m_dTimeleft;
	public double m_UpdateInterval = 3.0;
	private int m_iLastPing;
	
	
	// Use this for initialization
	void Start ()
	{
		m_dTimeleft = m_UpdateInterval;
	}

	// Update is called once per frame
	void Update ()
	{
		if(Network.isClient)
		{
			return;	
		}
		
		m_dTimeleft -= Time.deltaTime;
      
		if( m_dTimeleft <= 0.0 )
        {
		}
	}
	
	 void OnGUI()
    {
    	if(Network.isClient)
		{
			Rect rect = new Rect(0.0F, 10.0F, 100.0F, 20F);
        	GUI.Label(rect, "Latency " + m_iLastPing + " ms");	
		} else
		{
			if(PlayerManager.Instance == null)
			{
				return;	
			}
			
			Rect rectPingText = new Rect(0.0F, 10.0F, 100.0F, 20F);
			GUI.Label(rectPingText, "Player Latencies");
			int pingIdx = 0;

			foreach(PlayerInfo player in PlayerManager.Instance.Players)
			{
				++pingIdx;
			}
		}
	}
	
	/// <summary>
	/// Marked [RPC] so another peer can call it through a NetworkView; m_iLastPing is only set
	/// here.
	/// </summary>
	[RPC] void UpdateLatency(int iLastPing)
	{
		m_iLastPing = iLastPing;
	}
}
