using UnityEngine;
using System.Collections;

/// <summary>
/// Owns the roster: every PlayerInfo is a child of this object, and the list is read again from the
/// children on each access.
/// </summary>
public class PlayerManager : MonoBehaviour
{
	private static PlayerManager s_instance;
	public GameObject m_PlayerInfoPrefab;
	
	float fStartGameTime;
	float fGameLapsTime;

	// Use this for initialization
	void Start()
	{
		DontDestroyOnLoad (this);
	}
	
	// Static singleton property
	public static PlayerManager Instance
	{
		get
		{
			// Found lazily in the scene the first time it is needed; it stays null and logs if
			// none exists.
			if (s_instance == null)
			{
				s_instance = FindObjectOfType( typeof(PlayerManager)) as PlayerManager;
				if (s_instance == null)
					Debug.Log ("Could not locate an PlayerManager object. You have to have exactly one PlayerManager in the scene.");
			}
			return s_instance;
		}
	}

	public void SetStartGameTime()
	{
		//[if the player use the pause menu, the game has not yet begin]
		fStartGameTime = Time.time;
		fGameLapsTime = 0.0f;
	}

	public float GetGameLapsTime()
	{
		// Worked out once a game and then frozen: the first call fixes the elapsed time, for
		// example start 12.0 and call at 95.5 give 83.5 on every later call until the next start.
		if ( fGameLapsTime == 0.0f )
			fGameLapsTime = Time.time - fStartGameTime;
		return fGameLapsTime;
	}
	
	/// <summary>
	/// Rebuilt on each access, so entries destroyed this frame may still appear until Unity removes
	/// them.
	/// </summary>
	public PlayerInfo[] Players
	{
		get { return GetComponentsInChildren<PlayerInfo>(); }
	}

	public PlayerInfo FindPlayer ( string playerName )
	{
		foreach ( PlayerInfo player in Players )
		{
			if ( player.Name == playerName )
				return player;
		}
		return null;
	}

	public PlayerInfo FindPlayerByGO ( GameObject goPlayer )
	{
		foreach ( PlayerInfo player in Players )
		{
			if ( player.GOPlayer == goPlayer )
				return player;
		}
		return null;
	}

	public PlayerInfo AddPlayer ( int playerID, string name, bool isHumanPlayer )
	{
		// Names must be unique; a duplicate name returns null and no player is created.
		foreach ( PlayerInfo pi in Players )
		{
			if ( name == pi.Name )
				return null;
		}

		GameObject goPlayerInfo = Instantiate( m_PlayerInfoPrefab ) as GameObject;
		PlayerInfo playerInfo = goPlayerInfo.GetComponent<PlayerInfo>();
		// set the index of the new player
		playerInfo.SetValues( playerID, name, isHumanPlayer );
		// Parenting under the manager is what makes the new player appear in Players.
		goPlayerInfo.transform.parent = gameObject.transform;
		return playerInfo;
	}

	public void FlushPlayerList()
	{
		foreach ( PlayerInfo pi in Players)
		{
			Destroy( pi.gameObject );
		}
	}
	
	public void RemovePlayer ( NetworkPlayer netPlayerId )
	{
	}

	/// <summary>
	/// Returns true on an empty roster; the same holds for AreLevelPlayersReady and
	/// HavePlayersLoadedLevel.
	/// </summary>
	public bool AreLobbyPlayersReady()
	{
		foreach ( PlayerInfo pi in Players )
		{
			if ( !pi.IsLobbyReady )
				return false;
		}
		return true;
	}
	
	public ArrayList GetPlayersID()
	{
		ArrayList idList = new ArrayList();
		foreach ( PlayerInfo pi in Players )
		{
			idList.Add ( pi.m_playerID );
		}
		
		return idList;
	}

	public bool AreLevelPlayersReady()
	{
		foreach ( PlayerInfo pi in Players )
		{
			if ( !pi.IsLevelReady )
				return false;
		}
		return true;
	}

	/// <summary>
	/// Returns the first child in the roster, or null if the roster is empty.
	/// </summary>
	public PlayerInfo Mine()
	{
		foreach ( PlayerInfo pi in Players )
		{
			return pi;
		}
		return null;
	}

	public bool HavePlayersLoadedLevel()
	{
		foreach ( PlayerInfo pi in Players )
		{
			if ( !pi.IsLevelLoaded )
				return false;
		}
		return true;
	}

	public void RemoveAllPlayers()
	{
		foreach ( PlayerInfo pi in Players )
		{
			Destroy( pi.gameObject );
		}
	}
}
