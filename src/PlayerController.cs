/*
 * Reads one player's input every frame, moves the avatar with its CharacterController and mirrors
 * the move into MapManager's virtual map, switching between Moving and Idle. Button presses are
 * forwarded by SendMessage to the bomb and special-hit handlers and kept in a six-key history
 * checked against a fixed sequence. Server methods change speed, slowness and key inversion and
 * pass each value to the matching client handler.
 */
using UnityEngine;
using System.Collections;

public class PlayerController : MonoBehaviour
{
	public float m_baseSpeed = 0;
	public int m_speedBonus = 0;
	public int m_speedBonusMax = 10;
	public bool m_bSlowness = false;
	private bool m_bInversKeys = false;
	
	private ArrayList m_currentPressedKeys = new ArrayList();
	private ArrayList m_cheat1CodeKeys = new ArrayList();
	
	private int m_iPlayerNumber;
	
	private void Start(){
		m_cheat1CodeKeys.Add(0);
		m_cheat1CodeKeys.Add(1);
		m_cheat1CodeKeys.Add(2);
		m_cheat1CodeKeys.Add(2);
		m_cheat1CodeKeys.Add(1);
		m_cheat1CodeKeys.Add(0);
		
		// One-based number used as the input-name suffix, e.g. index 0 reads "Horizontal1" and
		// "Bomb1".
		m_iPlayerNumber = PlayerManager.Instance.FindPlayerByGO(gameObject).PlayerIndex+1;
	}
	
	private void AddPressedKey(int iKey){
		m_currentPressedKeys.Add(iKey);
		
		// Keeps only the last six presses; once six are stored they are compared with 0,1,2,2,1,0,
		// that is bomb, attack, defense, defense, attack, bomb.
		if (m_currentPressedKeys.Count > 6){
			m_currentPressedKeys.RemoveAt(0);
		}
		else if (m_currentPressedKeys.Count < 6){
			return;
		}

		for (int i = 0; i < 6; i++){
			if ((int)m_currentPressedKeys[i] != (int)m_cheat1CodeKeys[i]){
				return;
			}
		}
		
		//if here cheatcode is ok
		//so now :
		SendMessage("ExecuteCheatCode1");
	}
	
	/**************************/
	/********* CLIENT *********/
	/**************************/
	private void Update(){
	
		// Both axes are negated; the inverted-keys disease negates them back.
		float h = -Input.GetAxisRaw("Horizontal"+m_iPlayerNumber);
		float v = -Input.GetAxisRaw("Vertical"+m_iPlayerNumber);
		if (m_bInversKeys){
			h = -h;
			v = -v;
		}
		
		Vector3 dirV = new Vector3(h, 0, v);
		// Normalised so diagonal moves are no faster than straight ones.
		dirV.Normalize();
		
		// update virtual map
		Vector3 previousPos = transform.localPosition;
		
		Vector3 move = dirV * GetCoeffMove() * Time.deltaTime;
		GetComponent<CharacterController>().Move(move);
		
		// update virtual map
		MapManager.Instance.MoveVirtualMapElement(VirtualMapElement.Player, gameObject, previousPos, transform.localPosition);
		
		if (dirV.magnitude > float.Epsilon){
			transform.forward = dirV;
			// The state message is sent only on a change, not every frame.
			if (GetComponent<PlayerState>().m_State != EPlayerState.Moving)
				SendMessage("ChangeState", EPlayerState.Moving);
		}
		else if(GetComponent<PlayerState>().m_State != EPlayerState.Idle){
			SendMessage("ChangeState", EPlayerState.Idle);
		}
		
		if (Input.GetButtonDown("Bomb"+m_iPlayerNumber)){
			SendMessage("TryPutBombClient");
			AddPressedKey(0);
		}
		else if (Input.GetButtonUp("Bomb"+m_iPlayerNumber)){
			SendMessage("TryThrowBomb");
		}
		
		if (Input.GetButtonDown("SpecialAttack"+m_iPlayerNumber)){
			SendMessage("ExecuteSpecialHit", (int)SpecialHit.Attack);
			AddPressedKey(1);
		}
		
		if (Input.GetButtonDown("SpecialDefense"+m_iPlayerNumber)){
			SendMessage("ExecuteSpecialHit", (int)SpecialHit.Defense);
			AddPressedKey(2);
		}
	}
	
	public float GetCoeffMove(){
		if (m_bSlowness){
			// Slowness ignores the speed bonus: base 3 gives 1.8, against 3 + 4 × 0.1 = 3.4 with
			// four speed bonuses.
			return m_baseSpeed * 0.6f;
		}
		return m_baseSpeed + m_speedBonus * 0.1f;
	}
	/**************************/
	/***** Events *****/
	/**************************/
	private void OnSpeedBonusChanged(int bonusSpeed){
		m_speedBonus = bonusSpeed;
	}
	
	private void OnActiveSlowness(bool bSlowness){
		m_bSlowness = bSlowness;
	}

	private void OnActiveInversKeys(bool bInversKeys){
		m_bInversKeys = bInversKeys;
	}
	
	private void OnAskForTeleport(Vector3 vNewPosition){
		// update virtual map
		MapManager.Instance.MoveVirtualMapElement(VirtualMapElement.Player, gameObject, transform.localPosition, vNewPosition);
		transform.localPosition = vNewPosition;
		SendMessage("OnAvatarTeleported");
	}
	
	/**************************/
	
	/*************************/
	/********* SERVER ********/
	/*************************/
	private void IncrementSpeed(){
		m_speedBonus++;
		OnSpeedBonusChanged(m_speedBonus);
	}
	
	private void DecrementSpeed(){
		m_speedBonus--;
		OnSpeedBonusChanged(m_speedBonus);
	}
	
	private void ApplySlowness(bool bSlowness){
		m_bSlowness = bSlowness;
		OnActiveSlowness(bSlowness);
	}

	private void ApplyInversKeys(bool bInversKeys){
		m_bInversKeys = bInversKeys;
		OnActiveInversKeys(bInversKeys);
	}
	
	private void AskForTeleport(Vector3 vNewPosition){
		// make sure avatar hasn't died because of a mine explosion
		if (!this.enabled){
			return;
		}
		
		OnAskForTeleport(vNewPosition);
	}
	/*************************/
}
