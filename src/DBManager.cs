using UnityEngine;
using System.Collections;
using Npgsql;
using NpgsqlTypes;

public class DBManager
{
	#region Singleton pattern
	/// <summary>
	/// The private constructor forces creation through Instance, which builds it lazily without
	/// locking.
	/// </summary>
	DBManager() {}
	static DBManager s_Instance = null;
	public static DBManager Instance
	{
		get
		{
			if(s_Instance == null)
				s_Instance = new DBManager();

			return s_Instance;
		}
	}
	#endregion
	
	// Variables
	NpgsqlConnection m_DBConnexion;
	string m_ConnectionString = "Server=db.example;Port=5432;User Id=game;Password=<DB_PASSWORD>;Database=hbp;";
	
	int serverId;

	public int HandleServerCreation(out int port)
	{
		// Init default value
		port = 1872;
		
		return 0;
	}
	
	public void GetDbPlayerID(string clientRandID, out int playerID, out string playerName)
	{
		// fake ID
		playerID = 974;
		playerName = "TESTPLAYER";
	}

	public void HandleMatchCreation(int roundCount, ArrayList playersIDList)
	{
	}
	
	public void HandleMatchFinish(int winnerID, PlayerInfo[] playersList)
	{
	}

	public void ResetServerCreation()
	{
	}
}
