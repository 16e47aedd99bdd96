/*
 * Runs the game as a lobby server and as a client against the database that DB_CONNECTION names.
 * Sql is the single gateway to the database, used both to check rows and to set up and clean them.
 * The tests check that the server registers and listens on the lowest free port and unregisters on
 * quit or when destroyed. A further test looks up players by random id and records a match from
 * creation to finish. Rows a test inserts are deleted in finally blocks.
 */
using System;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using Npgsql;
using UnityEngine;
using Xunit;

// Against the database that DB_CONNECTION names (.ci/postgres brings it up).
public class ServerTests
{
	/// <summary>
	/// Each call opens its own connection and returns the first column of the first row; values
	/// bind in order to $1, $2 and so on.
	/// </summary>
	internal static object Sql(string sSql, params object[] values)
	{
		using (NpgsqlConnection connection = new NpgsqlConnection(Environment.GetEnvironmentVariable("DB_CONNECTION")))
		{
			connection.Open();
			NpgsqlCommand command = new NpgsqlCommand(sSql, connection);
			foreach (object value in values)
				command.Parameters.Add(new NpgsqlParameter { Value = value });
			return command.ExecuteScalar();
		}
	}

	static int FreePort()
	{
		// The lowest port from 1872 up with no server row; the tests expect the server to pick
		// this same port.
		return (int)Sql("SELECT min(p) FROM generate_series(1872, 65535) AS p WHERE NOT EXISTS (SELECT 1 FROM server WHERE port = p)");
	}

	/// <summary>
	/// count(*) comes back as a long.
	/// </summary>
	static long Servers(int iPort) { return (long)Sql("SELECT count(*) FROM server WHERE port = $1", iPort); }

	/// <summary>
	/// True only if a TCP connect to that port on the loopback address succeeds.
	/// </summary>
	static bool Listening(int iPort)
	{
		using (TcpClient client = new TcpClient())
		{
			try { client.Connect(IPAddress.Loopback, iPort); return true; }
			catch (SocketException) { return false; }
		}
	}

	[Fact]
	public void LobbyRegistersListensListsPlayersAndUnregistersOnQuit()
	{
		int iPort = FreePort();
		Play play = new Play("server").Run("wait 0.1");
		PlayerManager.Instance.AddPlayer(3, "Ana", true);
		play.Run("wait 0.1");
		// The first three GUI texts are the port line, the added player's name and the latency
		// heading.
		Assert.Equal(new[] { "Server Initiliazed on _port " + iPort, "Ana", "Player Latencies" }, Engine.GuiTexts.Take(3));
		Assert.Equal(1, Servers(iPort));
		Assert.True(Listening(iPort));
		play.Run("quit");
		Assert.Equal(0, Servers(iPort));
		Assert.False(Listening(iPort));
		play.NoErrors();
	}

	[Fact]
	public void ASecondServerGetsTheNextPortAndUnregisteringTwiceIsHarmless()
	{
		int iFirst = FreePort();
		// Takes the first free port with a stand-alone row, so the server has to choose the next
		// one.
		int iOther = (int)Sql("INSERT INTO server(port) VALUES ($1) RETURNING id", iFirst);
		try
		{
			int iPort = FreePort();
			Play play = new Play("server").Run("wait 0.1");
			Assert.Contains("Server Initiliazed on _port " + iPort, Engine.GuiTexts);
			Assert.True(Listening(iPort));
			// Destroying the server object already removes its row; the later quit must not fail,
			// and the other row must stay.
			UnityEngine.Object.Destroy(GameObject.Find("Server"));
			play.Run("wait 0.1");
			Assert.Equal(0, Servers(iPort));
			play.Run("quit");
			Assert.Equal(1, Servers(iFirst));
			play.NoErrors();
		}
		finally
		{
			Sql("DELETE FROM server WHERE id = $1", iOther);
		}
	}

	[Fact]
	public void PlayersAreFoundByRandomIdAndMatchesRecorded()
	{
		// A fresh GUID, so the lookup cannot hit a row left by another run.
		string sRandID = Guid.NewGuid().ToString();
		int iAna = (int)Sql("INSERT INTO player(rand_id, name) VALUES ($1, 'Ana') RETURNING id", sRandID);
		Play play = new Play().Run("wait 0.1");
		DBManager db = DBManager.Instance;
		db.GetDbPlayerID(sRandID, out int iID, out string sName);
		Assert.Equal((iAna, "Ana"), (iID, sName));
		db.GetDbPlayerID("no such player", out iID, out sName);
		// An unknown random id gives -1 and a null name.
		Assert.Equal((-1, (string)null), (iID, sName));

		PlayerManager players = PlayerManager.Instance;
		players.AddPlayer(iAna, "Ana", true).KillCount = 2;
		players.AddPlayer(1000007, "Bot", false).DeathCount = 2;
		db.HandleMatchCreation(3, players.GetPlayersID());
		int iMatch = (int)Sql("SELECT max(id) FROM match");
		try
		{
			Assert.Equal(3, Sql("SELECT round_count FROM match WHERE id = $1", iMatch));
			// This player is added after the match was created and still gets a line when it
			// finishes.
			PlayerInfo late = players.AddPlayer(1000009, "Late", false);
			late.KillCount = late.DeathCount = late.VictoryCount = 1;
			players.FindPlayer("Ana").VictoryCount = 3;
			db.HandleMatchFinish(iAna, players.Players);
			Assert.Equal(true, Sql("SELECT winner_id = $2 AND finished IS NOT NULL FROM match WHERE id = $1", iMatch, iAna));
			// Ordered by kills, highest first.
			Assert.Equal(iAna + ":2/0/3 1000009:1/1/1 1000007:0/2/0", Sql("SELECT string_agg(player_id || ':' || kills || '/' || deaths || '/' || wins, ' ' ORDER BY kills DESC) FROM match_player WHERE match_id = $1", iMatch));
			// A second finish has no match to close.
			db.HandleMatchFinish(iAna, players.Players);
			Assert.Contains("DBManager.HandleMatchFinish: no match recorded", play.Text);
			play.NoErrors();
		}
		finally
		{
			Sql("DELETE FROM match WHERE id = $1", iMatch);
			Sql("DELETE FROM player WHERE id = $1", iAna);
		}
	}
}
