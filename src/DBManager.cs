using UnityEngine;
using System;
using System.Collections;
using Npgsql;
using NpgsqlTypes;

/// <summary>
/// The game's records in the PostgreSQL database hbp (schema.sql): the running servers and their
/// ports, the players, and the matches with each player's kills, deaths and wins. When the
/// database fails the error is logged and the game goes on without it.
/// </summary>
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
	
	// Row of this server in table server, 0 when not registered
	int serverId;
	// Row of the match being played in table match, 0 when none
	int m_MatchID;

	/// <summary>
	/// Registers the server and returns its id; port is the lowest one from 1872 up that no other
	/// running server holds. Without the database the id is 0 and the port 1872.
	/// </summary>
	public int HandleServerCreation(out int port)
	{
		// Init default value
		port = 1872;
		
		ResetServerCreation();
		int freePort = port;
		Try("HandleServerCreation", delegate
		{
			// A server registering at the same instant may take the same port first: the unique
			// port makes the insert fail, and the next try finds the next free one.
			for(int attempt = 1; serverId == 0; attempt++)
			{
				try
				{
					using(NpgsqlDataReader reader = Command(
						"INSERT INTO server(port) SELECT p FROM generate_series($1, 65535) AS p " +
						"WHERE NOT EXISTS (SELECT 1 FROM server WHERE port = p) ORDER BY p LIMIT 1 " +
						"RETURNING id, port", freePort).ExecuteReader())
					{
						if(!reader.Read())
							throw new Exception("no free port from " + freePort);
						serverId = reader.GetInt32(0);
						freePort = reader.GetInt32(1);
					}
				}
				catch(PostgresException e) when (e.SqlState == PostgresErrorCodes.UniqueViolation && attempt < 10)
				{
				}
			}
		});
		if(serverId != 0)
			port = freePort;
		
		return serverId;
	}
	
	/// <summary>
	/// Finds the player whose client was handed clientRandID; an unknown one gets playerID -1 and
	/// playerName null.
	/// </summary>
	public void GetDbPlayerID(string clientRandID, out int playerID, out string playerName)
	{
		int id = -1;
		string name = null;
		Try("GetDbPlayerID", delegate
		{
			using(NpgsqlDataReader reader = Command("SELECT id, name FROM player WHERE rand_id = $1", clientRandID).ExecuteReader())
			{
				if(reader.Read())
				{
					id = reader.GetInt32(0);
					name = reader.GetString(1);
				}
			}
		});
		playerID = id;
		playerName = name;
	}

	/// <summary>
	/// Records a match starting now with roundCount rounds to win and the players of
	/// playersIDList (their m_playerID values); it becomes the match HandleMatchFinish closes.
	/// </summary>
	public void HandleMatchCreation(int roundCount, ArrayList playersIDList)
	{
		m_MatchID = 0;
		Try("HandleMatchCreation", delegate
		{
			using(NpgsqlTransaction transaction = Connexion.BeginTransaction())
			{
				int matchID = (int)Command("INSERT INTO match(round_count) VALUES ($1) RETURNING id", roundCount).ExecuteScalar();
				foreach(object playerID in playersIDList)
					Command("INSERT INTO match_player(match_id, player_id) VALUES ($1, $2) ON CONFLICT DO NOTHING",
						matchID, Convert.ToInt32(playerID)).ExecuteNonQuery();
				transaction.Commit();
				m_MatchID = matchID;
			}
		});
	}
	
	/// <summary>
	/// Closes the match HandleMatchCreation recorded: its winner and finish time, and each
	/// player's kills, deaths and wins (a player it did not list is added). Without a match
	/// recorded it only logs.
	/// </summary>
	public void HandleMatchFinish(int winnerID, PlayerInfo[] playersList)
	{
		if(m_MatchID == 0)
		{
			Debug.Log("DBManager.HandleMatchFinish: no match recorded");
			return;
		}
		
		Try("HandleMatchFinish", delegate
		{
			using(NpgsqlTransaction transaction = Connexion.BeginTransaction())
			{
				Command("UPDATE match SET winner_id = $2, finished = now() WHERE id = $1", m_MatchID, winnerID).ExecuteNonQuery();
				foreach(PlayerInfo pi in playersList)
					Command("INSERT INTO match_player(match_id, player_id, kills, deaths, wins) VALUES ($1, $2, $3, $4, $5) " +
						"ON CONFLICT (match_id, player_id) DO UPDATE SET kills = $3, deaths = $4, wins = $5",
						m_MatchID, pi.m_playerID, pi.KillCount, pi.DeathCount, pi.VictoryCount).ExecuteNonQuery();
				transaction.Commit();
			}
		});
		m_MatchID = 0;
	}

	/// <summary>
	/// Unregisters the server and closes the connection; a second call finds nothing to do.
	/// </summary>
	public void ResetServerCreation()
	{
		if(serverId != 0)
		{
			int id = serverId;
			serverId = 0;
			Try("ResetServerCreation", delegate
			{
				Command("DELETE FROM server WHERE id = $1", id).ExecuteNonQuery();
			});
		}
		if(m_DBConnexion != null)
			m_DBConnexion.Close();
	}
	
	/// <summary>
	/// The connection, opened on demand; the DB_CONNECTION environment variable, when set,
	/// replaces m_ConnectionString.
	/// </summary>
	NpgsqlConnection Connexion
	{
		get
		{
			if(m_DBConnexion == null)
			{
				string setting = Environment.GetEnvironmentVariable("DB_CONNECTION");
				if(!string.IsNullOrEmpty(setting))
					m_ConnectionString = setting;
				m_DBConnexion = new NpgsqlConnection(m_ConnectionString);
			}
			if(m_DBConnexion.State != System.Data.ConnectionState.Open)
			{
				// A broken connection must be closed before it opens again.
				m_DBConnexion.Close();
				m_DBConnexion.Open();
			}
			return m_DBConnexion;
		}
	}
	
	/// <summary>
	/// A command on the connection whose values fill $1, $2... in order.
	/// </summary>
	NpgsqlCommand Command(string sql, params object[] values)
	{
		NpgsqlCommand command = new NpgsqlCommand(sql, Connexion);
		foreach(object value in values)
			command.Parameters.Add(new NpgsqlParameter { Value = value ?? DBNull.Value });
		return command;
	}
	
	/// <summary>
	/// Runs work; a failure is logged as an error and the connection closed, so the next call
	/// opens a new one.
	/// </summary>
	void Try(string method, Action work)
	{
		try
		{
			work();
		}
		catch(Exception e)
		{
			Debug.LogError("DBManager." + method + ": " + e.Message);
			if(m_DBConnexion != null)
				m_DBConnexion.Close();
		}
	}
}
