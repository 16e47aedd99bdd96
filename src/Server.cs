/*
 * Starts the Unity network server on the port DBManager registers (1872 when the database fails),
 * shows a lobby of players and their ready flags once initialization completes, and unregisters
 * the server when disabled or quitting.
 */
using UnityEngine;

public class Server : MonoBehaviour
{
	int m_Port;
	public int m_MaxConnections = 4;
	
	bool m_bIsInitialized = false;

	// Use this for initialization
	void Start ()
	{
		// Keeps the server running while its window lacks focus.
		Application.runInBackground = true;
		DBManager.Instance.HandleServerCreation(out m_Port);
		
		print(m_Port);
		
		Network.InitializeServer(m_MaxConnections, m_Port);
	}

	void Update(){}

	void OnGUI()
	{
		if(Network.isServer)
		{
			Rect rLobby = new Rect(Screen.width/2 - 150, 20, 300, 300);
			GUILayout.BeginArea(rLobby);
			{
				if(m_bIsInitialized)
				{
					GUILayout.Label("Server Initiliazed on _port " + m_Port);
	
					foreach(PlayerInfo pi in PlayerManager.Instance.Players)
					{
						GUILayout.BeginHorizontal();
						{
							GUILayout.Label(pi.Name);
							GUILayout.FlexibleSpace();
							// The toggle's result is discarded, so the ready flag is display only.
							GUILayout.Toggle(pi.IsLobbyReady, "");
						}
						GUILayout.EndHorizontal();
					}
					GUILayout.EndArea();
				}
				else
				{
					GUILayout.Label("Starting server");
					GUILayout.EndArea();
				}	
			}
		}
	}

	void OnServerInitialized()
	{
		Debug.Log("Server - OnServerInitialized ");
		m_bIsInitialized = true;
	}

	void OnApplicationQuit()
	{
		DBManager.Instance.ResetServerCreation();
	}

	void OnDisable()
	{
		DBManager.Instance.ResetServerCreation();
	}
}
