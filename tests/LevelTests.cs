/*
 * Plays full matches from the start menu and checks what the level shows and records. The tests
 * cover the countdown and HUD, the end of a round by last survivor, draw or time-out, and the
 * game-over screen with its database record. They also cover the chat log and the free camera.
 * Each test begins with Level, and Kill ends players through the game's own death path. Shows and
 * NoErrors fail with the whole printed log.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

public class LevelTests
{
	// Players die through the game's own path (a flame with no owner: a suicide).
	static void Kill(params string[] names)
	{
		foreach (string sName in names)
			PlayerManager.Instance.FindPlayer(sName).GOPlayer.SendMessage("OnFlameColliderHit", null);
	}

	/// <summary>
	/// On failure the message carries every printed line, so the missing text can be looked for in
	/// the log.
	/// </summary>
	static void Shows(Play play, string sText)
	{
		Assert.True(Engine.GuiTexts.Contains(sText), sText + " not shown in\n" + play.Text);
	}

	/// <summary>
	/// The round count is set between startup and the Play click, so the match that Play starts
	/// uses it; three rounds unless given.
	/// </summary>
	static Play Level(int iRoundCount = 3)
	{
		Play play = new Play("--seed", "3").Run("wait 0.1");
		GameInfo.Instance.RoundCount = iRoundCount;
		return play.Run("click Play", "wait 0.3");
	}

	[Fact]
	public void CountdownThenRoundTimerAndHud()
	{
		Play play = Level().Run("wait 4.2");
		// Takes the first word after "gui: " on each printed line and keeps single digits, once
		// each: the countdown is drawn every frame, so Distinct leaves 4, 3, 2, 1.
		string[] countdown = play.m_listLines.Where(l => l.Contains("gui: ")).Select(l => l.Split("gui: ")[1].Split(' ')[0]).Distinct().Where(s => s.Length == 1 && char.IsDigit(s[0])).ToArray();
		Assert.Equal(new[] { "4", "3", "2", "1" }, countdown);
		Assert.True(MapManager.Instance.IsPlaying);
		// 2:30 is the timer at the start of the round; one second later the HUD below reads 2:29.
		Assert.Contains("2:30", play.Text);
		// Past the first two texts, each human's block shows name, a count, the timer and the bot
		// names.
		Assert.Equal(new[] { "Player 1", "1", "2:29", "ChaBot", "DumBot", "Player 2", "1", "2:29", "ChaBot", "DumBot" }, Engine.GuiTexts.Skip(2));
		// Bonuses in every slot are drawn (the slot rectangles exist), and the sun reddens slowly.
		PlayerManager.Instance.Players[0].GOPlayer.GetComponent<PlayerBonusManager>().m_bonusSlots = new[] { 0, 1, 4, 5, 6, 11 };
		float fGreen = GameObject.Find("Sun").GetComponent<Light>().color.g;
		play.Run("wait 1");
		float fNewGreen = GameObject.Find("Sun").GetComponent<Light>().color.g;
		// The sun's green falls by less than 0.01 in one second.
		Assert.True(fNewGreen < fGreen && fNewGreen > fGreen - 0.01f, fGreen + " -> " + fNewGreen);
		play.NoErrors();
	}

	[Fact]
	public void RoundEndsAndTheNextOneKeepsTheScores()
	{
		Play play = Level().Run("wait 4");
		// Only Player 1 is left alive, so the round ends with him as its winner.
		Kill("Player 2", "ChaBot", "DumBot");
		play.Run("wait 4");
		Assert.True(MapManager.Instance.IsRoundOver);
		Shows(play, "Player 1 wins the round!");
		Assert.Equal(1f, Time.timeScale);
		// The restart waits 10 s after the round's end; the new round's countdown shows again.
		play.Run("wait 7.5");
		Assert.True(MapManager.Instance.IsRoundOver);
		play.Run("wait 1");
		// Either the level is reloading or the new countdown is running.
		Assert.True(MapManager.Instance.IsLoading || MapManager.Instance.m_countDownTime > 0);
		Shows(play, "4");
		// Player order is Player 1, Player 2, ChaBot, DumBot: only the survivor won, and each of
		// the other three has one death.
		Assert.Equal(new[] { 1, 0, 0, 0 }, PlayerManager.Instance.Players.Select(p => p.VictoryCount));
		Assert.Equal(new[] { 0, 1, 1, 1 }, PlayerManager.Instance.Players.Select(p => p.DeathCount));
		Assert.All(PlayerManager.Instance.Players, p => Assert.False(p.IsDead));
		// A draw: everybody dies, no winner, and the next round comes after 5 s.
		play.Run("wait 4");
		Kill("Player 1", "Player 2", "ChaBot", "DumBot");
		play.Run("wait 4");
		Shows(play, "Draw!");
		play.Run("wait 4");
		Shows(play, "4");
		// The draw gave no victory, so the counts are as before.
		Assert.Equal(new[] { 1, 0, 0, 0 }, PlayerManager.Instance.Players.Select(p => p.VictoryCount));
		// Time out: the first player still standing wins.
		play.Run("wait 4");
		// Half a second of round left. With Player 1 dead, Player 2 is first in player order among
		// those still standing, so the time-out gives him the round.
		MapManager.Instance.m_currentRoundTime = 0.5f;
		Kill("Player 1");
		play.Run("wait 2");
		Shows(play, "Player 2 wins the round!");
		Assert.Equal(new[] { 1, 1, 0, 0 }, PlayerManager.Instance.Players.Select(p => p.VictoryCount));
		play.NoErrors();
	}

	[Fact]
	public void GameOverListsTheScoresAndBackStartsANewMatch()
	{
		// Highest match id before the test, 0 on an empty table thanks to coalesce; every query
		// below looks only at ids above it.
		int iLast = (int)ServerTests.Sql("SELECT coalesce(max(id), 0) FROM match");
		// A single round, so the end of that round is the end of the match.
		Play play = Level(1).Run("wait 4");
		GameObject goWinner = PlayerManager.Instance.FindPlayer("ChaBot").GOPlayer;
		Kill("Player 1", "Player 2", "DumBot");
		play.Run("wait 3");
		Assert.True(MapManager.Instance.IsGameOver);
		Shows(play, "ChaBot wins the match!");
		// The match is recorded in the database with its winner and each player's scores.
		int iChaBot = PlayerManager.Instance.FindPlayer("ChaBot").m_playerID;
		// Round count 1, ChaBot's player id as winner, and a finish time set.
		Assert.Equal("1 " + iChaBot + " true", ServerTests.Sql("SELECT round_count || ' ' || winner_id || ' ' || (finished IS NOT NULL) FROM match WHERE id > $1", iLast));
		// Per player id: kills/deaths/wins; id 2 has no death and one win, matching ChaBot's line
		// on the score screen below.
		Assert.Equal("0:0/1/0 1:0/1/0 2:0/0/1 3:0/1/0", ServerTests.Sql("SELECT string_agg(player_id || ':' || kills || '/' || deaths || '/' || wins, ' ' ORDER BY player_id) FROM match_player WHERE match_id > $1", iLast));
		play.Run("wait 9");
		// The winner got its cup, which follows it once arrived.
		VictoryCupScript cup = Object.FindObjectOfType(typeof(VictoryCupScript)) as VictoryCupScript;
		Assert.Equal(goWinner.transform, cup.transform.parent);
		List<string> texts = Engine.GuiTexts.ToList();
		// After Back come the four players, each with three numbers, in player order: 1 + 4 × 4 =
		// 17 texts.
		Assert.Equal(new[] { "Back", "Player 1", "0", "1", "0", "Player 2", "0", "1", "0", "ChaBot", "0", "0", "1", "DumBot", "0", "1", "0" }, texts.Skip(texts.IndexOf("Back")).Take(17));
		Assert.Contains(texts, s => s.StartsWith("Match time: 14\""));
		play.Run("click Back", "wait 0.5");
		Assert.Equal("start", Engine.LoadedLevel);
		Shows(play, "Play");
		play.Run("click Play", "wait 4.5");
		// Two matches above the old id: the finished one and the one this Play just created.
		Assert.Equal(2L, ServerTests.Sql("SELECT count(*) FROM match WHERE id > $1", iLast));
		Assert.True(MapManager.Instance.IsPlaying);
		// The new match starts every player from zero victories and deaths.
		Assert.All(PlayerManager.Instance.Players, p => Assert.Equal(0, p.VictoryCount + p.DeathCount));
		play.NoErrors();
	}

	[Fact]
	public void SentChatTextShowsWhiteAndNotificationsYellow()
	{
		Play play = Level().Run("type hello", "click Send", "wait 0.1");
		Shows(play, "hello");
		GameObject.Find("MapChatHUD").SendMessage("OnNotificationMessageReceived", "ChaBot joined");
		play.Run("click Send", "wait 0.1");
		// Reads the private list by reflection; the bool is true for the player's own text and
		// false for the notification.
		var list = (List<KeyValuePair<bool, string>>)typeof(MapChatHUD).GetField("m_textNotification", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Object.FindObjectOfType(typeof(MapChatHUD)));
		Assert.Equal(new[] { new KeyValuePair<bool, string>(true, "hello"), new KeyValuePair<bool, string>(false, "ChaBot joined") }, list);
		play.NoErrors();
	}

	[Fact]
	public void FreeCameraMovesOnlyWhileCamIsHeld()
	{
		Play play = Level();
		Transform camera = Camera.mainCamera.transform;
		Vector3 vStart = camera.position;
		// A scroll before Cam is held leaves the camera where it was.
		play.Run("axis Mouse ScrollWheel 0.1", "wait 0.1");
		Assert.Equal(vStart, camera.position);
		// Zoom along the view; then the right button turns it from its own start angles.
		play.Run("hold Cam", "wait 0.1");
		// Held Cam plus the 0.1 scroll moved the camera 3 units along its forward axis.
		Assert.True(Vector3.Distance(vStart + camera.forward * 3f, camera.position) < 0.01f);
		play.Run("axis Mouse ScrollWheel 0", "axis Mouse X 0.5", "mouse 1 down", "wait 0.1");
		// Mouse X 0.5 with the right button held turns the camera to yaw 195 and pitch 37.
		Assert.True(Mathf.Abs(camera.eulerAngles.y - 195f) < 0.01f && Mathf.Abs(camera.eulerAngles.x - 37f) < 0.01f, camera.eulerAngles.ToString());
		// Left drag pans sideways.
		Vector3 vPos = camera.position;
		play.Run("mouse 1 up", "mouse 0 down", "wait 0.1");
		// The left drag moved it 3 units to its left, along minus its right axis.
		Assert.True(Vector3.Distance(vPos - camera.right * 3f, camera.position) < 0.01f);
		play.NoErrors();
	}
}
