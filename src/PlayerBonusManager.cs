/*
 * Tracks the bonuses a player holds and turns each pick-up or loss into messages to the components
 * that apply it. Three parallel tables indexed by bonus type give the enable and disable message
 * names, the special hit the bonus adds (or -1) and whether it stacks, so all three must keep the
 * order and length of the bonus type ids. CollectBonus and DeleteBonus update m_CollectedBonus,
 * send the table message and keep m_bonusSlots in step; lost bonuses can be put back on the map.
 */
using UnityEngine;
using System.Collections;

public class PlayerBonusManager : MonoBehaviour
{
	public AudioClip m_BonusPickedSound;
	/// <summary>
	/// One entry per pick-up, so a stackable bonus taken three times appears three times.
	/// </summary>
	private ArrayList m_CollectedBonus = new ArrayList();
	
	public bool m_bKickBomb = false;
	public bool m_bPunchBomb = false;
	public bool m_bBounceBomb = false;
	public bool m_bShield = false;
	public bool m_bInvisible = false;
	public bool m_bBombTrigger = false;
	public bool m_bScarf = false;
	public bool m_bBombLine = false;
	
	// 6 Slot bonus array:
	// Slot 0 : bomb, flame, speed (basic bonus)
	// Slot 1 : kick, bounce
	// Slot 2 : kick, bounce
	// Slot 3 : scarf, bombLine
	// Slot 4 : punch, bombTrigger
	// Slot 5 : shield, invisible
	// -1 : empty slot
	public int[] m_bonusSlots = {0,-1,-1,-1,-1,-1};
	
	private string[][] m_BonusServerAction = new string[][]{
		new string[]{"IncrementMaxBomb", "DecrementMaxBomb"},
		new string[]{"IncrementFlameStrength", "DecrementFlameStrength"},
		new string[]{"IncrementSpeed", "DecrementSpeed"},
		new string[]{"UnlockKick", "LockKick"},
		new string[]{"UnlockBounce", "LockBounce"},
		new string[]{"UnlockBombLine", "LockBombLine"},
		new string[]{"UnlockScarf", "LockScarf"},
		new string[]{"UnlockPunch", "LockPunch"},
		new string[]{"UnlockBombTrigger", "LockBombTrigger"},
		new string[]{"AddSuperFlame", "DelSuperFlame"},
		new string[]{"UnlockInvisible", "LockInvisible"},
		new string[]{"UnlockShield", "LockShield"}
	};
	
	/// <summary>
	/// Boxed values read back with an int cast; -1 means the bonus adds no special hit.
	/// </summary>
	private object[] m_BonusSpecialHits = {-1, -1, -1, -1, -1, SpecialHit.BombLine, SpecialHit.Scarf, SpecialHit.Punch, SpecialHit.BombTrigger, -1, SpecialHit.Invisible, SpecialHit.Shield};
	
	private bool[] m_BonusIsStackable = new bool[]{true,true,true,false,false,false,false,false,false,false,false,false};
	
	/////////// UNITY EVENTS ///////////
	void Start(){
	
	}

	/**************************/
	/********* EVENTS *********/
	/**************************/
	private void OnBonusPicked(int iBonusType){
		BonusType bonusType = (BonusType)iBonusType;
		
		if (bonusType == BonusType.Invisible || bonusType == BonusType.Shield){
			// Each paired slot keeps only the latest bonus of its pair; picking Shield after
			// Invisible overwrites it.
			m_bonusSlots[5] = iBonusType;
		}
		else if (bonusType == BonusType.Punch || bonusType == BonusType.BombTrigger){
			m_bonusSlots[4] = iBonusType;
		}
		else if (bonusType == BonusType.Scarf || bonusType == BonusType.BombLine){
			m_bonusSlots[3] = iBonusType;
		}
		else if (bonusType == BonusType.Kick || bonusType == BonusType.Bounce){
			// Kick and bounce share slots 1 and 2: the first goes to slot 1, a repeat of slot 1's
			// type stays there, another type goes to slot 2, e.g. Kick then Bounce fills slot 1
			// with Kick and slot 2 with Bounce.
			if (m_bonusSlots[1] == -1 || m_bonusSlots[1] == (int)bonusType){
				m_bonusSlots[1] = iBonusType;
			}
			else {
				m_bonusSlots[2] = iBonusType;
			}
		}
		
		AudioSource.PlayClipAtPoint(m_BonusPickedSound, transform.position, audio.volume);
	}
	
	private void OnTriggerEnter(Collider collider){
	}
	/**************************/
	
	/***************************/
	/***** SERVER METHODS ******/
	/***************************/
	private void CollectBonus(int iBonusType){
		// Non-stackable bonuses already held are ignored before any sound or effect.
		if (m_BonusIsStackable[iBonusType] == false && m_CollectedBonus.Contains(iBonusType)){
			return;
		}
		
		if ((int)m_BonusSpecialHits[iBonusType] > -1){
			// A special-hit bonus that leaves the special hit manager unchanged is dropped without
			// being recorded.
			bool bStatusChanged = GetComponent<PlayerSpecialHitManagerScript>().AddSpecialHit((int)m_BonusSpecialHits[iBonusType], iBonusType);
			if (!bStatusChanged){
				return;
			}
		}
		
		OnBonusPicked(iBonusType);
		
		m_CollectedBonus.Add(iBonusType);
		SendMessage(m_BonusServerAction[iBonusType][0]);
	}
	
	/// <summary>
	/// param holds the bonus type, whether to put the bonus back on the map, and whether to drop it
	/// near the player instead of at a random free cell.
	/// </summary>
	private void DeleteBonus(object[] param){
		int iBonusType = (int)param[0];
		bool bRandomDelete = (bool)param[1];
		bool bDropClose = (bool)param[2];
		
		if (!m_CollectedBonus.Contains(iBonusType)){
			return;
		}
		
		// Removes one occurrence only, so a stacked bonus loses one level per call.
		m_CollectedBonus.Remove(iBonusType);
		SendMessage(m_BonusServerAction[iBonusType][1]);
		ApplyDeleteBonus(iBonusType);
		
		if (!bRandomDelete){
			return;
		}
		
		Vector3 vFreePosition = Vector3.zero;
		
		if (bDropClose){
			vFreePosition = MapManager.Instance.GetNearestFreePosition(transform.position);
		}
		else {
			ArrayList alFreePositions = MapManager.Instance.GetAllFreePositions();
			if (alFreePositions.Count > 0){
				vFreePosition = (Vector3)alFreePositions[Random.Range(0, alFreePositions.Count)];
			}
		}
		
		// Vector3.zero means no position was found, so no bonus is ever created at the origin.
		if (vFreePosition != Vector3.zero){
			BonusManager.Instance.CreateBonus(vFreePosition, iBonusType);
		}
	}
	
	private void DeleteAllBonus(bool bDied){
		// On death bonuses drop near the body; otherwise the player enters LoseBonus and they
		// scatter to random free cells.
		if (!bDied){
			SendMessage("ChangeStateRPC", (int)EPlayerState.LoseBonus);
		}
		
		// Iterates a copy because DeleteBonus removes entries from m_CollectedBonus.
		foreach(int iBonusType in (ArrayList)m_CollectedBonus.Clone()){
			DeleteBonus(new object[]{iBonusType, true, bDied});
		}
	}
	
	private void UnlockKick(){
		m_bKickBomb = true;
	}
	
	private void LockKick(){
		m_bKickBomb = false;
	}
	
	private void UnlockBounce(){
		m_bBounceBomb = true;
	}
	
	private void LockBounce(){
		m_bBounceBomb = false;
	}
	
	private void UnlockBombLine(){
		m_bBombLine = true;
	}
	
	private void LockBombLine(){
		m_bBombLine = false;
		// A constant 0 would bind to SendMessage(string, SendMessageOptions): boxed, it is the argument.
		SendMessage("DelSpecialHit", (object)(int)SpecialHit.BombLine);
	}
	
	private void UnlockScarf(){
		m_bScarf = true;
	}
	
	private void LockScarf(){
		m_bScarf = false;
		SendMessage("DelSpecialHit", (int)SpecialHit.Scarf);
	}
	
	private void UnlockPunch(){
		m_bPunchBomb = true;
	}
	
	private void LockPunch(){
		m_bPunchBomb = false;
		SendMessage("DelSpecialHit", (int)SpecialHit.Punch);
	}
	
	private void UnlockInvisible(){
		m_bInvisible = true;
	}
	
	private void LockInvisible(){
		m_bInvisible = false;
		SendMessage("DelSpecialHit", (int)SpecialHit.Invisible);
	}
	
	private void UnlockShield(){
		m_bShield = true;
	}
	
	private void LockShield(){
		m_bShield = false;
		SendMessage("DelSpecialHit", (int)SpecialHit.Shield);
	}
	
	private void UnlockBombTrigger(){
		m_bBombTrigger = true;
		// Also starts the trigger-bomb stock in PlayerBombManagerScript on the same object.
		SendMessage("AddBombTrigger");
	}
	
	private void LockBombTrigger(){
		m_bBombTrigger = false;
		// DeleteBombTrigger explodes every placed trigger bomb when the bonus is lost.
		SendMessage("DeleteBombTrigger");
	}
	
	private void DoNothing(){}
	/**************************/
	
	//////////////////////////////////////////////////////
	////////////////// FUNCTION DELETE BONUS /////////////
	//////////////////////////////////////////////////////
	private void ApplyDeleteBonus(int iBonusType){
		BonusType bonusType = (BonusType)iBonusType;
		
		if (bonusType == BonusType.Invisible || bonusType == BonusType.Shield){
			m_bonusSlots[5] = -1;
		}
		else if (bonusType == BonusType.Punch || bonusType == BonusType.BombTrigger){
			m_bonusSlots[4] = -1;
		}
		else if (bonusType == BonusType.Scarf || bonusType == BonusType.BombLine){
			m_bonusSlots[3] = -1;
		}
		else if (bonusType == BonusType.Kick || bonusType == BonusType.Bounce){
			// Clears slot 1 when it holds this type, otherwise slot 2.
			if (m_bonusSlots[1] == (int)bonusType){
				m_bonusSlots[1] = -1;
			}
			else {
				m_bonusSlots[2] = -1;
			}
		}
	}
	//////////////////////////////////////////////////////
}
