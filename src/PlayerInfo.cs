/*
 * Holds one player's data: server id, name, human flag, lobby and level readiness flags, dead
 * flag, colour, the in-level player object, and kill, death and victory counters. Its properties
 * are plain get/set pairs with no checks, so callers keep the values consistent. Start marks the
 * object to survive scene loads, so the data carries over between levels.
 */
using UnityEngine;

public class PlayerInfo : MonoBehaviour
{
	// server player id
	public int m_playerID;
	private string m_name = "";

	// Lobby status
	private bool m_isHumanPlayer = false;
	private bool m_isLobbyReady = false;
	
	// relations with the level	
	private bool m_isLevelLoaded = false;
	private bool m_isLevelReady = false;
	
	private bool m_isDead;	
	private bool m_isMine;
	
	private Color m_Color;
	private GameObject m_goPlayer;
	
	// PARTY
	public int m_deathCount = 0;
	public int m_killCount = 0;
	public int m_victoryCount = 0;
	
	
	// Use this for initialization
	void Start()
	{
		// Without this the record would be destroyed on the next level load and lobby and party
		// data would be lost; it only takes effect once Start has run.
		DontDestroyOnLoad (this);
	}

	// Update is called once per frame
	void Update()
	{
	
	}
	
	//[synchrotion setter/getter]
	public void SetValues ( int playerID, string name, bool isHumanPlayer )
	{
		// SetValues is the one call that sets id, name and human flag together.
		m_playerID = playerID;
		m_name = name;
		m_isHumanPlayer = isHumanPlayer;
	}

	public bool IsMine()
	{
		return m_isMine;
	}

	public Color Color
	{
		get
		{
			return m_Color;
		}
		set
		{
			m_Color = value;
		}
	}

	public string Name
	{
		get
		{
			return m_name;
		}
		
		set
		{
			m_name = value;
		}
	}

	/// <summary>
	/// PlayerIndex is a second way to reach m_playerID, so setting it also changes the public field
	/// and the id stored by SetValues.
	/// </summary>
	public int PlayerIndex
	{
		get
		{
			return m_playerID;
		}

		set
		{
			m_playerID = value;
		}
	}
	
		public bool IsHumanPlayer
	{
		get
		{
			return m_isHumanPlayer;
		}

		set
		{
			m_isHumanPlayer = value;
		}
	}
	
		public bool IsLobbyReady
	{
		get
		{
			return m_isLobbyReady;
		}

		set
		{
			m_isLobbyReady = value;
		}
	}
	
		public bool IsLevelLoaded
	{
		get
		{
			return m_isLevelLoaded;
		}

		set
		{
			m_isLevelLoaded = value;
		}
	}
	
		public bool IsLevelReady
	{
		get
		{
			return m_isLevelReady;
		}

		set
		{
			m_isLevelReady = value;
		}
	}
		
		public bool IsDead
	{
		get
		{
			return m_isDead;
		}

		set
		{
			m_isDead = value;
		}
	}

	/// <summary>
	/// PlayerManager.FindPlayerByGO finds a record by comparing this reference, so it must be set
	/// to the spawned player object before such lookups can succeed.
	/// </summary>
	public GameObject GOPlayer
	{
		get
		{
			return m_goPlayer;
		}

		set
		{
			m_goPlayer = value;
		}
	}
	
	// PARTY
	public int KillCount
	{
		get
		{
			return m_killCount;
		}
		set
		{
			m_killCount = value;
		}
	}
	
	public int DeathCount
	{
		get
		{
			return m_deathCount;
		}
		set
		{
			m_deathCount = value;
		}
	}
	
	public int VictoryCount
	{
		get
		{
			return m_victoryCount;
		}
		set
		{
			m_victoryCount = value;
		}
	}
	
}
