/*
 * Tests a seeded round with no bots by feeding Play scripts of input commands, granting bonuses
 * through BombTests.Give and then asserting on component fields, map element counts and player
 * states. Setup comes from BombTests.Start, and many tests first clear the board with ClearBlocks.
 * Start(true) skips the "send Client OnPlayer2Activated 0" step, and the tests that use Player(1)
 * call it that way. The bonus slot array uses -1 for an empty slot, so its expected contents show
 * which bonus types share a slot.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;
using static BombTests;
using static Play;

public class BonusTests
{
	[Fact]
	public void ABonusWalkedOverIsCollectedOnceAndShowsInTheHud()
	{
		Play play = Start();
		GameObject goPlayer = Player(0);
		PlayerBonusManager bonuses = goPlayer.GetComponent<PlayerBonusManager>();
		// (1, 10) is the free cell beside the spawn at (0, 10), so the half-second walk passes
		// over the bonus before the block at (2, 10) stops the player.
		BonusManager.Instance.CreateBonus(Cell(1, 10), (int)BonusType.Kick);
		play.Run("axis Horizontal1 1", "wait 0.5", "axis Horizontal1 0");
		Assert.True(bonuses.m_bKickBomb);
		// Slot 1 is where EachBonusTakesEffect also finds the value 3, the Kick type.
		Assert.Equal((int)BonusType.Kick, bonuses.m_bonusSlots[1]);
		Assert.Equal(0, MapManager.Instance.GetNumVirtualMapElements(VirtualMapElement.Bonus));
		Assert.Contains("Kick", Engine.GuiTexts);
		play.NoErrors();
	}

	[Fact]
	public void EachBonusTakesEffect()
	{
		Play play = Start();
		GameObject goPlayer = Player(0);
		PlayerBonusManager bonuses = goPlayer.GetComponent<PlayerBonusManager>();
		PlayerBombManagerScript bombs = goPlayer.GetComponent<PlayerBombManagerScript>();
		// The array is indexed by BonusType value, so its order must follow the enum. Index 0
		// expects one extra bomb (1 to 2), index 1 a flame size of 3 and index 9 a flame size of
		// 15.
		Func<bool>[] effects = {
			() => bombs.m_MaxBombCount == 2,
			() => bombs.GetFlameSize() == 3,
			() => goPlayer.GetComponent<PlayerController>().GetCoeffMove() > 3,
			() => bonuses.m_bKickBomb,
			() => bonuses.m_bBounceBomb,
			() => bonuses.m_bBombLine,
			() => bonuses.m_bScarf,
			() => bonuses.m_bPunchBomb,
			() => bonuses.m_bBombTrigger,
			() => bombs.GetFlameSize() == 15,
			() => bonuses.m_bInvisible,
			() => bonuses.m_bShield,
		};
		// Each effect is first asserted false and then true after its bonus, so a bonus that sets
		// another type's effect early fails on that later type. The type name is the assertion
		// message.
		for (int iType = 0; iType < effects.Length; iType++)
		{
			Assert.False(effects[iType](), ((BonusType)iType).ToString());
			Give(goPlayer, (BonusType)iType);
			Assert.True(effects[iType](), ((BonusType)iType).ToString());
		}
		// Twelve types went into six slots. Slot 3 ends with 6 after 5 and 6 were both given, and
		// slot 4 ends with 8 after 7 and 8.
		Assert.Equal(new[] { 0, 3, 4, 6, 8, 11 }, bonuses.m_bonusSlots);
		play.NoErrors();
	}

	[Fact]
	public void StackableBonusesAddUpOthersCountOnceAndASlotHoldsOne()
	{
		Play play = Start();
		ClearBlocks();
		GameObject goPlayer = Player(0);
		PlayerBonusManager bonuses = goPlayer.GetComponent<PlayerBonusManager>();
		// Two Bomb bonuses take the count from 1 to 3. The second Kick adds nothing, and the Scarf
		// that comes after BombLine takes slot 3 from it.
		Give(goPlayer, BonusType.Bomb, BonusType.Bomb, BonusType.Kick, BonusType.Kick, BonusType.BombLine, BonusType.Scarf);
		Assert.Equal(3, goPlayer.GetComponent<PlayerBombManagerScript>().m_MaxBombCount);
		// Slot 3 holds 6, the Scarf, and the displaced BombLine is the single bonus found on the
		// board just below.
		Assert.Equal(new[] { 0, 3, -1, 6, -1, -1 }, bonuses.m_bonusSlots);
		// the bonus put out of its slot lies somewhere on the board
		Assert.Equal((int)BonusType.BombLine, ((GameObject)MapManager.Instance.GetVirtualMapElements(VirtualMapElement.Bonus)[0]).GetComponent<BonusScript>().GetType());
		// a bomb landing on the player: it drops all it holds
		goPlayer.SendMessage("DeleteAllBonus", (object)false);
		Assert.Equal(EPlayerState.LoseBonus, goPlayer.GetComponent<PlayerState>().m_State);
		// Dropping everything puts the count back to its base of 1, while slot 0 keeps its 0.
		Assert.Equal(1, goPlayer.GetComponent<PlayerBombManagerScript>().m_MaxBombCount);
		Assert.Equal(new[] { 0, -1, -1, -1, -1, -1 }, bonuses.m_bonusSlots);
		// The 5 is the board's whole bonus count, not only the bonuses dropped just now.
		Assert.Equal(5, MapManager.Instance.GetNumVirtualMapElements(VirtualMapElement.Bonus));
		play.NoErrors();
	}

	[Fact]
	public void ScarfGrabsTheBombAndReleasingTheKeyThrowsItOntoAPlayer()
	{
		// The second player is teleported three cells ahead to (0, 7) and given a Bomb bonus. The
		// drop of its count back to 1 after the throw shows that the landing bomb hit it.
		Play play = Start(true);
		ClearBlocks();
		GameObject goPlayer = Player(0), goOther = Player(1);
		goOther.SendMessage("AskForTeleport", Cell(0, 7));
		Give(goOther, BonusType.Bomb);
		Give(goPlayer, BonusType.Scarf);
		play.Run("axis Vertical1 1", "wait 0.02", "axis Vertical1 0", "press Bomb1", "wait 0.1", "hold Bomb1", "wait 3");
		GameObject goBomb = goPlayer.GetComponentInChildren<BombBasicScript>().gameObject;
		Assert.True(goPlayer.GetComponent<PlayerBombHold>().m_bIsHoldingBomb);
		Assert.True(goBomb.transform.position.y > 1);
		Assert.False(goBomb.GetComponent<BombBasicScript>().m_hasExploded);	// no fuse in the hands
		play.Run("release Bomb1", "wait 1.5");
		Assert.Equal(1, goOther.GetComponent<PlayerBombManagerScript>().m_MaxBombCount);
		// The trace for (0, 6): from (0, 10), three cells ahead reaches (0, 7), where the other
		// player stands, and one cell on from there is 7 − 1 = 6.
		Assert.Same(goBomb, BombAt(0, 6));	// three cells ahead, then one on from the player
		play.NoErrors();
	}

	[Theory, InlineData(false), InlineData(true)]
	public void AKickedBombSlidesToTheFirstObstacleOrBouncesOffIt(bool bBounce)
	{
		Play play = Start(true);
		// Only the cells with j == 10 and i < 5 are cleared, so the block at (5, 10) stays as the
		// obstacle the bomb slides into.
		ClearBlocks(cell => cell.j == 10 && cell.i < 5);
		Give(Player(0), bBounce ? new[] { BonusType.Kick, BonusType.Bounce } : new[] { BonusType.Kick });
		Player(1).GetComponent<PlayerBombManagerScript>().PutBombDelayed(Cell(2, 10));
		GameObject goBomb = BombAt(2, 10);
		play.Run("axis Horizontal1 1", "wait 0.4", "axis Horizontal1 0");
		int iMax = 0, iLast = 0;
		// The for-increment folds iLast into iMax after each frame's body, so the position from
		// the 60th frame is counted too.
		for (int i = 0; i < 60; i++, iMax = Math.Max(iMax, iLast)) { Host.Frame(); iLast = CellOf(goBomb).i; }
		Assert.Equal(4, iMax);	// (5, 10) is a block
		// Without Bounce the bomb rests against the block at i = 4. With Bounce it comes back, so
		// its last cell is below 4.
		Assert.Equal(bBounce, iLast < 4);
		play.NoErrors();
	}

	[Fact]
	public void APunchedBombLeavingTheBoardComesBackOnTheOtherSide()
	{
		Play play = Start();
		ClearBlocks();
		Give(Player(0), BonusType.Punch);
		// The bomb is laid on (0, 10), the top row, before the player walks away from it.
		play.Run("press Bomb1", "axis Vertical1 1", "wait 0.4", "axis Vertical1 -1", "wait 0.02", "axis Vertical1 0");
		GameObject goBomb = BombAt(0, 10);
		play.Run("press SpecialAttack1", "wait 1.9");
		// Row 10 is the top of the board and row 0 the bottom, as the corners (0, 10) and (14, 0)
		// in DiseaseTests show. Finding the bomb at (0, 0) therefore means it crossed the edge and
		// came back on the far side.
		Assert.Same(goBomb, BombAt(0, 0));
		play.NoErrors();
	}

	[Fact]
	public void InvisibilityEndsWithABombAndRemoteBombsOfALineWaitForTheTrigger()
	{
		Play play = Start();
		ClearBlocks();
		GameObject goPlayer = Player(0);
		// Two Bomb bonuses raise the count to 3, which is just enough for the three-bomb line
		// checked below.
		Give(goPlayer, BonusType.BombTrigger, BonusType.Bomb, BonusType.Bomb, BonusType.BombLine, BonusType.Invisible);
		play.Run("press SpecialDefense1", "wait 0.6", "axis Horizontal1 1", "wait 0.02", "axis Horizontal1 0");
		Assert.True(goPlayer.GetComponent<PlayerSpecialHitManagerScript>().IsInvisible());
		Assert.False(goPlayer.GetComponent<PlayerSpecialHitManagerScript>().m_AvatarPrefab.activeSelf);
		// The second Bomb press lays the line along row 10 from (0, 10) to (2, 10).
		play.Run("press Bomb1", "wait 0.1", "press Bomb1", "wait 0.4");
		Assert.False(goPlayer.GetComponent<PlayerSpecialHitManagerScript>().IsInvisible());
		GameObject[] line = { BombAt(0, 10), BombAt(1, 10), BombAt(2, 10) };
		play.Run("axis Horizontal1 -1", "wait 0.1", "axis Horizontal1 0", "axis Vertical1 1", "wait 0.8", "axis Vertical1 0", "wait 3");
		// Three seconds after the player walks out, none of the remote bombs has gone off on its
		// own fuse.
		Assert.All(line, go => Assert.False(go.GetComponent<BombBasicScript>().m_hasExploded));
		play.Run("press SpecialAttack1", "wait 0.3");
		Assert.All(line, go => Assert.True(go.GetComponent<BombBasicScript>().m_hasExploded));
		play.NoErrors();
	}

	[Fact]
	public void InvisibilityEndingInABombLineDoesNotReplayTheLineOverTheNextAction()
	{
		Play play = Start();
		GameObject goPlayer = Player(0);
		Give(goPlayer, BonusType.Bomb, BonusType.BombLine, BonusType.Punch, BonusType.Invisible);
		play.Run("press SpecialDefense1", "wait 1.1");
		goPlayer.GetComponent<PlayerBombManagerScript>().PutBombDelayed(Cell(0, 10));
		// a bomb line from the bomb, broken into by a punch that ends the invisibility
		play.Run("press Bomb1", "wait 0.1", "press SpecialAttack1", "wait 0.96");
		// From the Bomb press, 0.1 + 0.96 = 1.06 s have passed, which is more than the one second
		// that the line's action lasts.
		Assert.False(goPlayer.GetComponent<PlayerSpecialHitManagerScript>().IsInvisible());
		// the line's second is over: a punch now plays its whole second
		play.Run("press SpecialAttack1", "wait 0.2");
		// 0.2 s into the new punch, the state still reads Punching and not a replay of the line.
		Assert.Equal(EPlayerState.Punching, goPlayer.GetComponent<PlayerState>().m_State);
		play.NoErrors();
	}

	[Fact]
	public void ASpecialActionAskedForAsAPunchEndsPlaysItsOwnState()
	{
		Play play = Start();
		GameObject goPlayer = Player(0);
		Give(goPlayer, BonusType.Punch, BonusType.Invisible);
		// the punch's second ends in the 52nd frame from the key, which asks for invisibility
		play.Run("press SpecialAttack1", "wait 1.02", "press SpecialDefense1", "wait 0.02");
		// The invisibility key is pressed 1.02 s after the punch key, just as the punch's second
		// ends. The state that follows is the requested invisibility, not Idle.
		Assert.Equal(EPlayerState.UseInvisibility, goPlayer.GetComponent<PlayerState>().m_State);
		play.Run("wait 1.1");
		// After another 1.1 s the invisibility action has finished and the player is back to Idle.
		Assert.Equal(EPlayerState.Idle, goPlayer.GetComponent<PlayerState>().m_State);
		play.NoErrors();
	}

	[Fact]
	public void ARemoteBombGoesOffWhenItsBonusGivesWayToAPunch()
	{
		Play play = Start();
		Give(Player(0), BonusType.BombTrigger);
		play.Run("press Bomb1", "wait 0.1");
		GameObject goBomb = BombAt(0, 10);
		// Punch and BombTrigger share slot 4, as EachBonusTakesEffect shows, so the Punch
		// displaces the trigger bonus.
		Give(Player(0), BonusType.Punch);
		play.Run("wait 0.3");
		// The assertion also accepts a bomb that has already been destroyed, which Unity's ==
		// reports as null.
		Assert.True(goBomb == null || goBomb.GetComponent<BombBasicScript>().m_hasExploded);
		play.NoErrors();
	}

	[Fact]
	public void AShieldTakesOneHit()
	{
		Play play = Start();
		Give(Player(0), BonusType.Shield);
		// The shield is activated before the player stands on its own bomb, so the player survives
		// the first blast.
		play.Run("press SpecialDefense1", "wait 0.6", "press Bomb1", "wait 3");
		Assert.False(PlayerManager.Instance.Players[0].IsDead);
		// The second bomb goes off after the shield is spent, and that blast kills the player.
		play.Run("wait 1", "press Bomb1", "wait 3");
		Assert.True(PlayerManager.Instance.Players[0].IsDead);
		play.NoErrors();
	}
}
