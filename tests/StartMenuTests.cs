/*
 * Starts the game on its start menu, once as driven by a web page and once on its own, and checks
 * the match that Play sets up. Page calls appear in the log as "page <-" lines. Setup is done by
 * sending messages to the Client object before the Play button, named in the chosen language, is
 * clicked.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class StartMenuTests
{
	[Fact]
	public void WebPageSetsUpTheMatchAndPlayLoadsTheLevel()
	{
		Play play = new Play("--web", "fr").Run("wait 0.1");
		// Three and two shown first, then the human flag and the players' default names in French.
		Assert.Contains("page <- ShowPlayerParams(3, 2, True, Joueur 1, Joueur 2)", play.Text);
		play.Run("send Client OnNumBotChanged 4", "send Client OnPlayerName1Changed Ana", "click Jouer");
		Assert.Contains("page <- HidePlayerParams()", play.Text);
		PlayerInfo[] players = PlayerManager.Instance.Players;
		// The two humans come first, then one bot for each of the four asked for.
		Assert.Equal(new[] { "Ana", "Joueur 2", "ChaBot", "DumBot", "FloBot", "RouBot" }, players.Select(p => p.Name));
		Assert.Equal(2, players.Count(p => p.IsHumanPlayer));
		// The sixth player takes the sixth color from the table.
		Assert.Equal(PlayerColorsDef.m_ColorsDef[5], players[5].Color);
		Assert.Equal("level", Engine.LoadedLevel);
		play.NoErrors();
	}

	[Fact]
	public void OutsideThePageTheMenuStartsItselfInItsLanguage()
	{
		Play play = new Play("--lang", "en").Run("wait 0.1");
		Assert.Contains("menu players: Player 1, Player 2", play.Text);
		Assert.Contains("Play", Engine.GuiTexts);
		// Player 2 turned off and a single bot leave two players.
		play.Run("send Client OnPlayer2Activated 0", "send Client OnNumBotChanged 1", "click Play");
		Assert.Equal(new[] { "Player 1", "ChaBot" }, PlayerManager.Instance.Players.Select(p => p.Name));
		play.NoErrors();
	}
}
