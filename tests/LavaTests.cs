/*
 * Runs whole rounds through the Play helper and checks the lava that spreads over the board after
 * the hurry-up time. The first test stands a player on the flow's first cell and checks his death,
 * the camera shake and the loss of blocks. The second shortens both times so the flow can be
 * followed cell by cell along the rings within a few waits. It then checks that the flow stops
 * growing once the round is over.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class LavaTests
{
	[Fact]
	public void PastTheHurryUpTimeLavaKillsAPlayerOnTheOuterRingAndShakesTheCamera()
	{
		Play play = DiseaseTests.StartRound();
		MapManager map = MapManager.Instance;
		PlayerInfo player1 = PlayerManager.Instance.Players[0], player2 = PlayerManager.Instance.Players[1];
		// Player 2 stands on the lava's start cell.
		Assert.Equal(new Vector3(-14.5f, 0, 0.5f), player2.GOPlayer.transform.position);
		// Counted before any lava exists, so the later drop in blocks can only come from the flow.
		int iBlocks = map.GetNumVirtualMapElements(VirtualMapElement.Block);
		// The camera's rest position: the shake is measured as the largest distance from it, and
		// the camera must also come back to it within 0.01.
		Vector3 vCamera = Camera.mainCamera.transform.position;
		play.Run("wait 89");
		// No lava after 89 s, so whatever lava the checks below find appeared during the next 150
		// frames.
		Assert.Equal(0, map.GetNumVirtualMapElements(VirtualMapElement.LavaFlow));
		float fShake = 0;
		// Sampled every frame because the shake does not last: one reading after the loop would
		// only see the settled camera.
		for (int iFrame = 0; iFrame < 150; iFrame++)
		{
			Host.Frame();
			fShake = Mathf.Max(fShake, Vector3.Distance(vCamera, Camera.mainCamera.transform.position));
		}
		Assert.True(fShake > 0.3f);
		Assert.True(Vector3.Distance(vCamera, Camera.mainCamera.transform.position) < 0.01f);
		Assert.True(player2.IsDead);
		Assert.Equal(1, player2.DeathCount);
		Assert.False(player1.IsDead);
		// Exactly one lava element sits on the start cell where player 2 stood.
		Assert.Single(map.FindVirtualMapElements(VirtualMapElement.LavaFlow, new Vector3(-14.5f, 0, 0.5f)));
		play.Run("wait 2");
		Assert.True(map.GetNumVirtualMapElements(VirtualMapElement.Block) < iBlocks);
		play.NoErrors();
	}

	[Fact]
	public void LavaTurnsAtEachSideRingByRingAndStopsWithTheRound()
	{
		// Seed 3 fixes the random choices, and zero bots leaves only the two human players on the
		// board.
		Play play = new Play("--seed", "3").Run("wait 1", "send Client OnNumBotChanged 0", "click Play");
		MapManager map = MapManager.Instance;
		// Short hurry-up and round times bring both the flow and the round's end within the test's
		// waits.
		MapLavaflowManager.Instance.RoundTimeHurryUp = 1;
		map.m_RoundTime = 22;
		play.Run("wait 4.3");
		// Both players wait in the middle, out of the first lap.
		foreach (PlayerInfo player in PlayerManager.Instance.Players)
			player.GOPlayer.SendMessage("AskForTeleport", new Vector3(-7.5f, 0, 5.5f));
		play.Run("wait 20");

		// Up the left side (column 14), right along the top, down the right side, left along the
		// bottom, then up again one ring in.
		List<MapPoint> listExpected = new List<MapPoint>();
		// The lap is 11 + 14 + 10 + 13 cells, plus (13, 1) to start the next ring: 49 cells,
		// compared index by index in the order the list holds them.
		for (int j = 0; j <= 10; j++) listExpected.Add(new MapPoint(14, j));
		for (int i = 13; i >= 0; i--) listExpected.Add(new MapPoint(i, 10));
		for (int j = 9; j >= 0; j--) listExpected.Add(new MapPoint(0, j));
		for (int i = 1; i <= 13; i++) listExpected.Add(new MapPoint(i, 0));
		listExpected.Add(new MapPoint(13, 1));
		ArrayList listLava = map.GetVirtualMapElements(VirtualMapElement.LavaFlow);
		// At least, not exactly: the flow may already have gone past the 49 listed cells.
		Assert.True(listLava.Count >= listExpected.Count);
		for (int iCell = 0; iCell < listExpected.Count; iCell++)
			Assert.True(listExpected[iCell] == map.GetCellMapPoint(((GameObject)listLava[iCell]).transform.position), "cell " + iCell);
		// Both players are still on the board, since their cell lies off the path checked above.
		Assert.Equal(2, map.GetNumVirtualMapElements(VirtualMapElement.Player));

		play.Run("wait 2.5");
		Assert.True(map.IsRoundOver);
		int iLava = map.GetNumVirtualMapElements(VirtualMapElement.LavaFlow);
		play.Run("wait 2");
		// The lava count is the same 2 s later, so the flow no longer grows after the round's end.
		Assert.Equal(iLava, map.GetNumVirtualMapElements(VirtualMapElement.LavaFlow));
		play.NoErrors();
	}
}
