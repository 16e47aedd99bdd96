using System.Collections;
using System.Linq;
using UnityEngine;
using Xunit;
using Xunit.Abstractions;

public class BombTests
{
	readonly ITestOutputHelper m_out;
	public BombTests(ITestOutputHelper o) { m_out = o; }

	static Vector3 Cell(int i, int j) { return new Vector3(-i - 0.5f, 0, j + 0.5f); }
	static GameObject BombAt(int i, int j) { ArrayList l = MapManager.Instance.FindVirtualMapElements(VirtualMapElement.Bomb, Cell(i, j)); return l.Count > 0 ? (GameObject)l[0] : null; }
	void Bombs(string s) { m_out.WriteLine(s + " t " + Time.time + ": " + string.Join(" ", MapManager.Instance.GetVirtualMapElements(VirtualMapElement.Bomb).Cast<GameObject>().Select(g => MapManager.Instance.GetCellMapPoint(g.transform.position) + (g.GetComponent<BombBasicScript>().m_hasExploded ? "X" : "")))); }

	[Fact]
	public void Explore()
	{
		Play play = new Play("--seed", "3").Run("wait 0.1", "send Client OnNumBotChanged 0", "send Client OnPlayer2Activated 0", "click Play", "wait 4.3");
		GameObject goPlayer = PlayerManager.Instance.Players[0].GOPlayer;
		foreach (GameObject go in MapManager.Instance.GetVirtualMapElements(VirtualMapElement.Block)) go.SendMessage("DestroyBlock");
		PlayerBonusManager bm = goPlayer.GetComponent<PlayerBonusManager>();
		PlayerBombManagerScript bomb = goPlayer.GetComponent<PlayerBombManagerScript>();
		foreach (int t in new[] { 5, 0, 0, 7 }) { BonusManager.Instance.CreateBonus(goPlayer.transform.position, t); Host.Wait(0.04f); }
		// bomb line toward -x
		play.Run("axis Horizontal1 1", "wait 0.02", "axis Horizontal1 0", "press Bomb1", "wait 0.1", "press Bomb1", "wait 0.6");
		Bombs("line");
		play.Run("axis Horizontal1 -1", "wait 0.1", "axis Horizontal1 0", "axis Vertical1 1", "wait 0.8", "axis Vertical1 0");
		m_out.WriteLine("player " + goPlayer.transform.position + " dead " + PlayerManager.Instance.Players[0].IsDead);
		play.Run("wait 3");
		Bombs("after");
		m_out.WriteLine("player " + goPlayer.transform.position + " dead " + PlayerManager.Instance.Players[0].IsDead);
		// punch: put a bomb, step back, face it, punch
		play.Run("axis Vertical1 -1", "wait 0.5", "axis Vertical1 0");
		m_out.WriteLine("player " + goPlayer.transform.position);
		play.Run("press Bomb1", "axis Vertical1 1", "wait 0.4", "axis Vertical1 -1", "wait 0.04", "axis Vertical1 0");
		m_out.WriteLine("player " + goPlayer.transform.position + " fwd " + goPlayer.transform.forward);
		Bombs("before punch");
		GameObject goPunched = BombAt(0, 9);
		play.Run("press SpecialAttack1", "wait 0.3");
		for (int k = 0; k < 12; k++) { play.Run("wait 0.1"); m_out.WriteLine(" punched " + goPunched.transform.position + " scale " + goPunched.transform.localScale); }
		play.Run("wait 3");
		Bombs("after");
		// trigger
		BonusManager.Instance.CreateBonus(goPlayer.transform.position, 8); Host.Wait(0.04f);
		m_out.WriteLine("slots " + string.Join(",", bm.m_bonusSlots) + " player " + goPlayer.transform.position);
		play.Run("press Bomb1", "axis Vertical1 1", "wait 1", "axis Vertical1 0", "wait 3");
		Bombs("remote");
		play.Run("press SpecialAttack1", "wait 0.3");
		Bombs("remote");
		// invisible
		BonusManager.Instance.CreateBonus(goPlayer.transform.position, 10); Host.Wait(0.04f);
		play.Run("press SpecialDefense1", "wait 0.6");
		m_out.WriteLine("invisible " + goPlayer.GetComponent<PlayerSpecialHitManagerScript>().IsInvisible() + " dead " + PlayerManager.Instance.Players[0].IsDead);
		play.Run("axis Vertical1 -1", "wait 0.5", "axis Vertical1 0", "wait 0.1", "axis Vertical1 1", "wait 0.3", "axis Vertical1 0", "wait 10");
		m_out.WriteLine("invisible " + goPlayer.GetComponent<PlayerSpecialHitManagerScript>().IsInvisible());
		m_out.WriteLine(play.Text);
	}
}
