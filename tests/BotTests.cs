/*
 * Tests the bots' choices on seeded rounds. One test plays a whole match, and the others use Pen,
 * which empties the live board and walls the single bot into a pocket of a few cells. Walls and
 * blocks are made through Put, which instantiates a prefab and also registers it with MapManager.
 * This lets the later FindVirtualMapElements, IsACellWithout and BombsOf queries see it. The bot's
 * outcome is then checked after fixed waits.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using static Play;

public class BotTests
{
	/// <summary>
	/// Takes the first player that is not human, which is the only bot in Pen's rounds.
	/// </summary>
	static GameObject Bot { get { return PlayerManager.Instance.Players.First(p => !p.IsHumanPlayer).GOPlayer; } }

	static GameObject Put(GameObject prefab, VirtualMapElement type, int i, int j)
	{
		GameObject go = (GameObject)Object.Instantiate(prefab, Cell(i, j), prefab.transform.rotation);
		MapManager.Instance.AddVirtualMapElement(type, go);
		return go;
	}

	/// <summary>
	/// One bot and an idle human; once the round plays, the board is emptied, the bot put in the
	/// first cell given and walls in the others.
	/// </summary>
	static Play Pen(int iHurryUp, params int[] cells)
	{
		// Sets the number of bots to one and keeps the second human off, so the board holds only
		// the bot and an idle human.
		Play play = new Play("--seed", "3").Run("wait 1", "send Client OnPlayer2Activated 0", "send Client OnNumBotChanged 1", "click Play", "wait 1");
		// This is set before the round starts playing. The lava test passes 1 to start the lava at
		// once, and the other tests pass 90.
		MapLavaflowManager.Instance.RoundTimeHurryUp = iHurryUp;
		// Frames are stepped until the round plays, so that FlushVirtualMap clears the board that
		// the round has just laid out.
		while (!MapManager.Instance.IsPlaying)
			Host.Frame();
		MapManager.Instance.FlushVirtualMap();
		// The walls start at index 2 because the first pair of numbers is the bot's cell. An odd
		// count of numbers would index past the end.
		for (int c = 2; c < cells.Length; c += 2)
			Put(MapManager.Instance.m_WallPrefab, VirtualMapElement.Wall, cells[c], cells[c + 1]);
		Bot.SendMessage("AskForTeleport", Cell(cells[0], cells[1]));
		// One frame lets the teleport take effect before the test's own waits begin.
		Host.Frame();
		return play;
	}

	static int BombsOf(GameObject goPlayer)
	{
		// Counts only the bombs whose m_owner is the given player, so bombs laid by the human are
		// not counted.
		return MapManager.Instance.GetVirtualMapElements(VirtualMapElement.Bomb).Cast<GameObject>().Count(b => b.GetComponent<BombBasicScript>().m_owner == goPlayer);
	}

	[Fact]
	public void BotsBreakBlocksTakeBonusesAndPlayTheMatchOut()
	{
		// Sends OnPlayer2Activated 0 but never OnNumBotChanged, so the bot count is whatever the
		// menu starts with.
		Play play = new Play("--seed", "5").Run("wait 1", "send Client OnPlayer2Activated 0", "click Play", "wait 1");
		GameInfo.Instance.RoundCount = 1;
		int iBlocks = MapManager.Instance.GetNumVirtualMapElements(VirtualMapElement.Block);
		play.Run("wait 60");
		Assert.True(MapManager.Instance.GetNumVirtualMapElements(VirtualMapElement.Block) < iBlocks - 20);
		// A bot counts as upgraded if it has more than 1 bomb, a flame strength above 2, or any
		// speed bonus.
		Assert.Contains(PlayerManager.Instance.Players, p => !p.IsHumanPlayer && (p.GOPlayer.GetComponent<PlayerBombManagerScript>().m_MaxBombCount > 1 ||
			p.GOPlayer.GetComponent<PlayerBombManagerScript>().m_FlameStrength > 2 || p.GOPlayer.GetComponent<PlayerController>().m_speedBonus > 0));
		// The match is given at most 100 more seconds to reach game over before the winner text is
		// checked.
		for (int i = 0; i < 100 && !MapManager.Instance.IsGameOver; i++)
			play.Run("wait 1");
		Assert.Contains("Bot wins the match!", play.Text);
		play.NoErrors();
	}

	[Fact]
	public void BotLeavesTheFlamesOfABombLaidUnderIt()
	{
		// The pen holds (5, 5), (6, 5) and (6, 6): the flames reach the first two.
		Play play = Pen(90, 5, 5, 4, 5, 5, 4, 5, 6, 6, 4, 7, 5, 7, 6, 6, 7);
		GameObject goHuman = PlayerManager.Instance.Players.First(p => p.IsHumanPlayer).GOPlayer;
		goHuman.GetComponent<PlayerBombManagerScript>().PutBombDelayed(Cell(5, 5));
		play.Run("wait 3.5");
		Assert.False(PlayerManager.Instance.FindPlayerByGO(Bot).IsDead);
		Assert.True(MapManager.Instance.GetCellMapPoint(Bot.transform.position) == new MapPoint(6, 6));
		play.NoErrors();
	}

	[Fact]
	public void BotBombsABlockOnlyWithAWayOut()
	{
		// The pen holds (5, 5) and (6, 5): the bomb's flames would reach both.
		Play play = Pen(90, 5, 5, 5, 4, 5, 6, 6, 4, 6, 6, 7, 5);
		GameObject goBlock = Put(MapManager.Instance.m_BlockPrefab, VirtualMapElement.Block, 4, 5);
		play.Run("wait 1.5");
		// With only (5, 5) and (6, 5) open, both inside the blast, the bot lays no bomb against
		// the block at (4, 5).
		Assert.Equal(0, BombsOf(Bot));
		// Out of reach, (7, 5) opens: the bot bombs the block and shelters there.
		GameObject goWall = (GameObject)MapManager.Instance.FindVirtualMapElements(VirtualMapElement.Wall, Cell(7, 5))[0];
		// The wall is unregistered before it is destroyed, so the map does not keep an entry for a
		// destroyed object.
		MapManager.Instance.RemoveVirtualMapElement(VirtualMapElement.Wall, goWall);
		Object.Destroy(goWall);
		// The three new walls close (7, 5) on its far sides, so the pocket becomes a dead end
		// three cells long.
		Put(MapManager.Instance.m_WallPrefab, VirtualMapElement.Wall, 8, 5);
		Put(MapManager.Instance.m_WallPrefab, VirtualMapElement.Wall, 7, 4);
		Put(MapManager.Instance.m_WallPrefab, VirtualMapElement.Wall, 7, 6);
		play.Run("wait 0.5");
		Assert.Equal(1, BombsOf(Bot));
		play.Run("wait 3.5");
		Assert.True(goBlock == null);
		Assert.False(PlayerManager.Instance.FindPlayerByGO(Bot).IsDead);
		play.NoErrors();
	}

	[Fact]
	public void BotStepsOutOfTheWayOfTheLava()
	{
		// The pen holds (14, 5), (13, 5) and (12, 5); the lava's first run goes up column 14.
		Play play = Pen(1, 14, 5, 14, 4, 14, 6, 13, 4, 13, 6, 12, 4, 12, 6, 11, 5);
		play.Run("wait 8");
		Assert.False(PlayerManager.Instance.FindPlayerByGO(Bot).IsDead);
		// The comparison with false asserts that lava is on (14, 5) after 8 s, so the bot has left
		// a cell the lava did cover.
		Assert.True(MapManager.Instance.IsACellWithout(VirtualMapElement.LavaFlow, Cell(14, 5)) == false);
		play.NoErrors();
	}
}
