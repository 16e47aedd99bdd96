using System.Collections;
using System.Linq;
using UnityEngine;
using Xunit;
using static Play;

public class BombTests
{
	// Seed 3, no bots: player 1 spawns on cell (0, 10) of board pattern 1, the top row; (1, 10) is
	// free, blocks run from (2, 10); (0, 9) is free and (1, 9) a wall. Horizontal1 +1 walks -x.
	public static Play Start(bool bPlayer2 = false)
	{
		return new Play("--seed", "3").Run("wait 0.1", "send Client OnNumBotChanged 0",
			bPlayer2 ? "wait 0" : "send Client OnPlayer2Activated 0", "click Play", "wait 4.4");
	}

	public static MapPoint CellOf(GameObject go) { return MapManager.Instance.GetCellMapPoint(go.transform.position); }
	public static ArrayList At(VirtualMapElement type, int i, int j) { return MapManager.Instance.FindVirtualMapElements(type, Cell(i, j)); }
	public static GameObject BombAt(int i, int j) { ArrayList list = At(VirtualMapElement.Bomb, i, j); return list.Count > 0 ? (GameObject)list[0] : null; }

	public static void ClearBlocks(System.Func<MapPoint, bool> where = null)
	{
		foreach (GameObject go in MapManager.Instance.GetVirtualMapElements(VirtualMapElement.Block))
			if (where == null || where(CellOf(go)))
				go.SendMessage("DestroyBlock");
	}

	// Through the pickup path: a bonus made on the player's cell.
	public static void Give(GameObject goPlayer, params BonusType[] types)
	{
		foreach (BonusType type in types)
		{
			BonusManager.Instance.CreateBonus(goPlayer.transform.position, (int)type);
			Host.Wait(0.04f);
		}
	}

	[Fact]
	public void HumanWalksTurnsIsStoppedAndTheCheatCodeBreaksEveryBlock()
	{
		Play play = Start();
		GameObject goPlayer = Player(0);
		play.Run("axis Horizontal1 1", "wait 0.5", "axis Horizontal1 0");
		Assert.Equal(-1.65f, goPlayer.transform.position.x, 2);	// stopped by the block (2, 10)
		Assert.Equal(-1f, goPlayer.transform.forward.x, 2);
		goPlayer.SendMessage("ApplyInversKeys", true);
		goPlayer.SendMessage("ApplySlowness", true);
		play.Run("axis Horizontal1 1", "wait 0.2", "axis Horizontal1 0");
		Assert.Equal(-1.65f + 0.2f * 3 * 0.6f, goPlayer.transform.position.x, 2);
		goPlayer.SendMessage("ApplyInversKeys", false);
		goPlayer.SendMessage("ApplySlowness", false);
		play.Run("axis Horizontal1 1", "wait 0.2", "axis Horizontal1 0");
		// bomb, attack, defense, defense, attack, bomb: the first press puts a bomb on (1, 10)
		foreach (string sButton in new[] { "Bomb1", "SpecialAttack1", "SpecialDefense1", "SpecialDefense1", "SpecialAttack1", "Bomb1" })
			play.Run("press " + sButton, "wait 0.04");
		play.Run("axis Horizontal1 -1", "wait 0.5", "axis Horizontal1 0");
		Assert.Equal(-0.35f, goPlayer.transform.position.x, 2);	// off its own bomb, up to the border
		play.Run("axis Horizontal1 1", "wait 0.3", "axis Horizontal1 0");
		Assert.Equal(-0.65f, goPlayer.transform.position.x, 2);	// the bomb left behind stops it
		Assert.Equal(0, MapManager.Instance.GetNumVirtualMapElements(VirtualMapElement.Block));
		play.NoErrors();
	}

	[Fact]
	public void ABombBreaksTheBlockBesideItAndKillsThePlayerInItsFlame()
	{
		Play play = Start();
		GameObject goPlayer = Player(0);
		play.Run("axis Horizontal1 1", "wait 0.5", "axis Horizontal1 0", "press Bomb1",
			"axis Horizontal1 -1", "wait 0.5", "axis Horizontal1 0", "axis Vertical1 1", "wait 0.4", "axis Vertical1 0", "wait 3");
		Assert.Empty(At(VirtualMapElement.Block, 2, 10));
		Assert.NotEmpty(At(VirtualMapElement.Block, 0, 8));
		Assert.False(PlayerManager.Instance.Players[0].IsDead);
		Give(goPlayer, BonusType.Flame, BonusType.Kick);
		play.Run("press Bomb1", "wait 3");
		Assert.True(PlayerManager.Instance.Players[0].IsDead);
		Assert.Equal(1, PlayerManager.Instance.Players[0].DeathCount);
		Assert.NotNull(GameObject.Find("Skeleton(Clone)"));
		// its bonuses scatter on free cells
		Assert.Subset(MapManager.Instance.GetVirtualMapElements(VirtualMapElement.Bonus).Cast<GameObject>().Select(go => go.GetComponent<BonusScript>().GetType()).ToHashSet(),
			new[] { (int)BonusType.Flame, (int)BonusType.Kick }.ToHashSet());
		play.NoErrors();
	}

	[Fact]
	public void FlamesStopAtWallsAndSetOtherBombsOff()
	{
		Play play = Start();
		ClearBlocks();
		PlayerBombManagerScript bombs = Player(0).GetComponent<PlayerBombManagerScript>();
		bombs.m_FlameStrength = 4;
		bombs.m_MaxBombCount = 2;
		bombs.PutBombDelayed(Cell(5, 10));
		play.Run("wait 1");
		bombs.PutBombDelayed(Cell(8, 10));
		play.Run("wait 1.55");
		// (5, 9) is a wall: nothing below it burns; along the row, the flame stops at the second bomb
		Assert.True(MapManager.Instance.IsACellWithout(VirtualMapElement.Flame, Cell(5, 8)));
		Assert.False(MapManager.Instance.IsACellWithout(VirtualMapElement.Flame, Cell(7, 10)));
		Assert.True(BombAt(8, 10).GetComponent<BombBasicScript>().m_hasExploded);	// 1.5 s early
		Assert.False(MapManager.Instance.IsACellWithout(VirtualMapElement.Flame, Cell(11, 10)));
		play.NoErrors();
	}
}
