/*
 * Runs the camera side of the end of a round. Start saves the starting transform for
 * SetInitialPosition and tunes MoveController through SendMessage. StartEndRoundAnimation shows
 * the round-over or game-over HUD and, if there is a winner, flies to it with LaunchMove. When the
 * move ends, OnZoomOnPlayer starts the winner's animation and, after 2 s for a round or 5 s for a
 * match, zooms to a fixed scene point. With no winner the camera goes there directly.
 * OnZoomOnDiseaser then shows scores and hands control back to MapManager.
 */
using UnityEngine;

public class CameraScript : MonoBehaviour
{
	private GameObject m_goWinner;
	
	private Vector3[] m_CamTransformInit = new Vector3[4];
	
	// Use this for initialization
	void Start ()
	{
		m_CamTransformInit[0] = this.transform.position;
		m_CamTransformInit[1] = this.transform.forward;
		m_CamTransformInit[2] = this.transform.up;
		m_CamTransformInit[3] = this.transform.right;
		
		// Boxed as object[] because SendMessage carries one argument; MoveController reads them as
		// rotate speed 10 and angle tolerance 0.2.
		SendMessage("SetMoveControllerParams",new object[] {10f,0.2f});
	}
	
	// Update is called once per frame
	void Update ()
	{
	}
	
	void SetInitialPosition()
	{
		this.transform.position = m_CamTransformInit[0];
		this.transform.forward = m_CamTransformInit[1];
		this.transform.up = m_CamTransformInit[2];
		this.transform.right = m_CamTransformInit[3];
		
		// Each assignment above replaces the whole rotation, so this LookAt along the saved
		// forward sets the final facing.
		this.transform.LookAt(m_CamTransformInit[0] + m_CamTransformInit[1]*100f);
	}
	
	void StartEndRoundAnimation()
	{
		PlayerInfo playerWinner = PlayerManager.Instance.FindPlayer(MapManager.Instance.NamePlayerGameWinner);
		
		if(MapManager.Instance.IsRoundOver)
			GameObject.FindWithTag("GameHUD").SendMessage("DisplayRoundOverHUD",true);
		else	
			GameObject.FindWithTag("GameHUD").SendMessage("DisplayGameOverHUD",true);
		
		if(playerWinner != null)
		{
			m_goWinner = playerWinner.GOPlayer;
			
			// Zeroing the winner's rotation fixes which side of it the world-space offset below
			// puts the camera on.
			m_goWinner.transform.rotation = Quaternion.Euler(0f,0f,0f);
			
			// Field order must match MoveController.LaunchMove; the numbers must stay float
			// literals, because the receiver unboxes them as float.
			SendMessage("LaunchMove", new object[] {
				true, 				// Move to action		
				true,				// Orient to action		
				0f,					// Radius to destination		
				7f,				// Speed		
				m_goWinner.transform.position + new Vector3(0f,2.2f,2.5f), 		// Position to		
				m_goWinner.transform.position + new Vector3(0f,1f,0f), 		// track pos		
				"OnZoomOnPlayer" 	// Callback message		
			});
		}
		else
		{
			ZoomOnDiseaser();
		}
	}
	
	void ZoomOnDiseaser()
	{
		int xOffset = 0;
		// On game over the destination moves 5 units along -X, from x -4.01 to -9.01.
		if(MapManager.Instance.IsGameOver)
			xOffset = -5;
		
		SendMessage("LaunchMove", new object[] {
			true, 																		// Move to action		
			true,																		// Orient to action		
			0f,																			// Radius to destination		
			8f,																	// Speed		
			new Vector3(-4.01f + xOffset,5.25f,6.88f),											// Position to		
			new Vector3(-1.38f,-0.12f,-7.47f),													// track pos		
			"OnZoomOnDiseaser"															// Callback message		
		});
		
	}
	
	void OnEndVictoryAnim()
	{
		ZoomOnDiseaser();
	}
	
	void OnZoomOnPlayer()
	{	
		float fWaitTime;
		if(MapManager.Instance.IsRoundOver)
		{	
			fWaitTime = 2f;
			m_goWinner.SendMessage("OnRoundWin");
		}
		else
		{
			fWaitTime = 5f;
			m_goWinner.SendMessage("OnMatchWin");
		}
		
		// The delay lets the win animation play before the next zoom.
		Invoke ("OnEndVictoryAnim",fWaitTime);
	}
	
	void OnZoomOnDiseaser()
	{
		GameObject.FindWithTag("GameHUD").SendMessage("DisplayPlayerScore",true);
		MapManager.Instance.OnZoomOnDiseaser();
	}
}
