/*
 * Tests the disease-dropping creature and the diseases' effects on seeded rounds with no bots.
 * Catch gives a disease straight to a player by sending CollectDisease. Drop instantiates the
 * creature's disease prefab and sets its private type by reflection after the first frame. The
 * tests then wait fixed times and check bomb permission, move speed, flame size and positions to
 * time each disease and its immunity.
 */
using System.Collections;
using System.Reflection;
using UnityEngine;
using Xunit;
using static Play;

public class DiseaseTests
{
	// Seed 3, no bots: player 1 in the top left corner (0, 10), player 2 in the bottom right one (14, 0).
	public static Play StartRound()
	{
		// Waits 5 s after the click so the round is playing when the test starts.
		return new Play("--seed", "3").Run("wait 1", "send Client OnNumBotChanged 0", "click Play", "wait 5");
	}

	static GameObject Diseaser()
	{
		return ((DiseaserScript)Object.FindObjectOfType(typeof(DiseaserScript))).gameObject;
	}

	// What DiseaseScript sends to the player who walks over it.
	static void Catch(GameObject goPlayer, DiseaseType type)
	{
		// SendMessage passes a single argument, so the type and the flag are packed into one
		// object array.
		goPlayer.SendMessage("CollectDisease", new object[] { (int)type, false });
	}

	// The diseaser's own disease, put on a cell; its type, drawn in Start, is then set.
	static DiseaseScript Drop(Vector3 vCell, DiseaseType type)
	{
		GameObject goPrefab = Diseaser().GetComponent<DiseaserScript>().m_DiseasePrefab;
		DiseaseScript disease = ((GameObject)Object.Instantiate(goPrefab, vCell, goPrefab.transform.rotation)).GetComponent<DiseaseScript>();
		// The frame lets Start run first, so the type it draws does not overwrite the one set
		// next.
		Host.Frame();
		// GetField gives null if the private field is renamed, and then SetValue throws.
		typeof(DiseaseScript).GetField("m_DiseaseType", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(disease, type);
		return disease;
	}

	[Fact]
	public void DiseaserDropsADiseaseOnAFreeCellAndFliesHomeWhenTheRoundEnds()
	{
		Play play = StartRound();
		MapManager map = MapManager.Instance;
		GameObject goDiseaser = Diseaser();
		ArrayList listCells = new ArrayList();
		foreach (Vector3 vFree in map.GetAllFreePositions())
			if (map.FindVirtualMapElements(VirtualMapElement.Player, vFree).Count == 0)
				listCells.Add(vFree);
		Vector3 vFirst = (Vector3)listCells[0], vSecond = (Vector3)listCells[listCells.Count - 1];
		goDiseaser.SendMessage("AddActionLaunchDisease", vFirst);
		goDiseaser.SendMessage("AddActionLaunchDisease", vSecond);
		// The Time.time < 30 bound ends the loop even if no disease ever lands, and the assertions
		// then fail.
		while (map.GetNumVirtualMapElements(VirtualMapElement.Disease) == 0 && Time.time < 30)
			Host.Frame();
		Assert.Single(map.FindVirtualMapElements(VirtualMapElement.Disease, vFirst));
		Assert.False(map.IsAFreeCell(vFirst));

		// The round ends before the second drop: the creature drops it, flies back and lands.
		map.SendMessage("StopRound");
		play.Run("wait 8");
		Assert.Equal(EDiseaserState.Sit, goDiseaser.GetComponent<DiseaserState>().GetCurrentState());
		// Uses a distance within 0.01 because == on Vector3 allows only 1e-5 per axis.
		Assert.True(Vector3.Distance(new Vector3(-3.2f, 0.9f, -1.2f), goDiseaser.transform.position) < 0.01f);
		Assert.True(map.IsAFreeCell(vSecond));
		Assert.Equal(1, map.GetNumVirtualMapElements(VirtualMapElement.Disease));
		play.NoErrors();
	}

	[Fact]
	public void WalkingOverADiseaseCatchesItAndTouchingPassesItOn()
	{
		Play play = StartRound();
		GameObject goPlayer1 = Player(0), goPlayer2 = Player(1);
		// Assert.Equal goes through IEquatable.Equals, so this comparison is exact per component,
		// not the tolerant ==.
		Assert.Equal(new Vector3(-0.5f, 0, 10.5f), goPlayer1.transform.position);
		// The disease is one cell from the player along −z, the direction Vertical1 +1 walks, as
		// the slowness test's positions show.
		DiseaseScript disease = Drop(new Vector3(-0.5f, 0, 9.5f), DiseaseType.NoBomb);
		Assert.Equal(DiseaseType.NoBomb, disease.GetType());
		play.Run("axis Vertical1 1", "wait 0.5", "axis Vertical1 0", "press Bomb1", "wait 0.1");
		// A destroyed Unity object converts to false, so this asserts the disease was consumed.
		Assert.False(disease);
		Assert.Equal(0, MapManager.Instance.GetNumVirtualMapElements(VirtualMapElement.Disease));
		Assert.Equal(0, MapManager.Instance.GetNumVirtualMapElements(VirtualMapElement.Bomb));
		Assert.False(goPlayer1.GetComponent<PlayerBombManagerScript>().CanIPutBomb());

		goPlayer2.SendMessage("AskForTeleport", goPlayer1.transform.position);
		Host.Frame();
		// Teleporting player 2 onto player 1 and stepping one frame is enough for the NoBomb
		// disease to pass on by touch.
		Assert.False(goPlayer2.GetComponent<PlayerBombManagerScript>().CanIPutBomb());
		// After 10.2 s both players may lay bombs again, so the disease has worn off for the one
		// who caught it by touch as well.
		play.Run("wait 10.2");
		Assert.True(goPlayer1.GetComponent<PlayerBombManagerScript>().CanIPutBomb());
		Assert.True(goPlayer2.GetComponent<PlayerBombManagerScript>().CanIPutBomb());
		play.NoErrors();
	}

	[Fact]
	public void ADiseaseDoesNotStackAndLeavesAnImmunityBehind()
	{
		Play play = StartRound();
		PlayerBombManagerScript bombs = Player(0).GetComponent<PlayerBombManagerScript>();
		Catch(Player(0), DiseaseType.NoBomb);
		play.Run("wait 5");
		// At t = 5 s the second catch does not extend anything: at t = 10.1 s bombs are allowed,
		// so the disease ended at about 10 s, not 15.
		Catch(Player(0), DiseaseType.NoBomb);	// already ill: its time is not renewed
		play.Run("wait 5.1");
		Assert.True(bombs.CanIPutBomb());
		// This catch comes within ten seconds of the cure and has no effect. The catch at t ≈ 20.1
		// s, after waiting 10 s more, takes hold again.
		Catch(Player(0), DiseaseType.NoBomb);	// immune for ten seconds after it wore off
		Assert.True(bombs.CanIPutBomb());
		play.Run("wait 10");
		Catch(Player(0), DiseaseType.NoBomb);
		Assert.False(bombs.CanIPutBomb());
		play.NoErrors();
	}

	[Fact]
	public void AnInvisiblePlayerCatchesADiseaseAndShowsItWhenSeenAgain()
	{
		Play play = StartRound();
		GameObject goPlayer = Player(0);
		BombTests.Give(goPlayer, BonusType.Invisible);
		play.Run("press SpecialDefense1", "wait 0.6");
		Catch(goPlayer, DiseaseType.Slowness);
		// The disease was caught while the player was invisible. Its colour is expected on the
		// mesh once the bomb ends the invisibility.
		play.Run("press Bomb1", "wait 0.1");	// a bomb ends the invisibility
		Assert.Equal(Color.magenta, goPlayer.GetComponent<PlayerState>().m_goMesh.GetComponentInChildren<Renderer>().materials[0].color);
		play.NoErrors();
	}

	[Fact]
	public void SlownessLittleFlameAndInvertedKeysWearOffTheRunsDropsQuickBombs()
	{
		Play play = StartRound();
		GameObject goPlayer = Player(0);
		PlayerController controller = goPlayer.GetComponent<PlayerController>();
		PlayerBombManagerScript bombs = goPlayer.GetComponent<PlayerBombManagerScript>();
		bombs.m_FlameStrength = 4;
		Catch(goPlayer, DiseaseType.Slowness);
		Catch(goPlayer, DiseaseType.LittleFlame);
		Catch(goPlayer, DiseaseType.InversKeys);
		// 1.8 = 3 × 0.6, the base coefficient seen after the cure times the slowness factor.
		// LittleFlame halves the flame strength of 4 to 2.
		Assert.Equal(1.8f, controller.GetCoeffMove(), 3);
		Assert.Equal(2, bombs.GetFlameSize());
		float fZ = goPlayer.transform.position.z;
		play.Run("axis Vertical1 -1", "wait 0.2", "axis Vertical1 0");
		// With inverted keys, Vertical1 −1 walks −z: 0.2 s × 1.8 = 0.36.
		Assert.Equal(fZ - 0.36f, goPlayer.transform.position.z, 2);

		play.Run("wait 10");
		Assert.Equal(3f, controller.GetCoeffMove(), 3);
		Assert.Equal(4, bombs.GetFlameSize());
		fZ = goPlayer.transform.position.z;
		play.Run("axis Vertical1 1", "wait 0.2", "axis Vertical1 0");
		// Once the inversion is gone, Vertical1 +1 walks −z at full speed: 0.2 s × 3 = 0.6.
		Assert.Equal(fZ - 0.6f, goPlayer.transform.position.z, 2);

		Catch(goPlayer, DiseaseType.QuickExplosion);
		Catch(goPlayer, DiseaseType.TheRuns);
		play.Run("wait 0.3");
		ArrayList listBombs = MapManager.Instance.GetVirtualMapElements(VirtualMapElement.Bomb);
		Assert.Single(listBombs);
		// TheRuns drops a bomb by itself within 0.3 s, and QuickExplosion gives that bomb a delay
		// under one second.
		Assert.True(((GameObject)listBombs[0]).GetComponent<BombBasicScript>().GetExplodeDelay() < 1f);
		play.NoErrors();
	}

	[Fact]
	public void SwapAvatarsSwapsTheHumanAndTheBotAndLeavesNoImmunity()
	{
		Play play = new Play("--seed", "3").Run("wait 1", "send Client OnPlayer2Activated 0",
			"send Client OnNumBotChanged 1", "click Play", "wait 5");
		// With the second human off and one bot, Player(1) is the bot.
		GameObject goPlayer = Player(0), goBot = Player(1);
		// The second pass catches the same disease straight after the first swap. Its success
		// shows that the first swap left no immunity behind.
		for (int iSwap = 0; iSwap < 2; iSwap++)
		{
			Catch(goPlayer, DiseaseType.InversAvatars);
			// Positions are recorded 0.08 s after the catch and compared 0.04 s later, so each
			// avatar must end within 0.2 of where the other one was.
			play.Run("wait 0.08");
			Vector3 vPlayer = goPlayer.transform.position, vBot = goBot.transform.position;
			play.Run("wait 0.04");
			Assert.True(Vector3.Distance(vBot, goPlayer.transform.position) < 0.2f);
			Assert.True(Vector3.Distance(vPlayer, goBot.transform.position) < 0.2f);
		}
		play.NoErrors();
	}
}
