/*
 * Keeps one player's bomb stock and flame settings, places bombs snapped to cell centres,
 * registers them with MapManager, and handles kicks and trigger bombs. Bonus and disease code
 * reach the server methods by SendMessage. Each new bomb gets an "OnPut" message with this player,
 * the flame strength and the flame and timer flags. The on-board counter drops again in
 * OnOwnBombDestroyed. While the trigger bonus is held, PutBomb spends m_BombTrigCount and queues
 * trigger bombs oldest first, so ExplodeBombTrigger fires them in placement order, and the runs
 * disease drives an Invoke chain that acts every 0.2 seconds.
 */
using UnityEngine;
using System.Collections;

public class PlayerBombManagerScript : MonoBehaviour
{
	public float m_FlameStrength = 2f;
	public float m_FlameMaxStrength = 15f;
	/// <summary>
	/// Bombs of this player still on the map: raised by PutBomb, lowered by OnOwnBombDestroyed, and
	/// compared with m_MaxBombCount before every placement.
	/// </summary>
	private int m_BombOnBoardCount = 0;
	/// <summary>
	/// Last bomb this player placed, kept until the player's collider leaves that bomb's trigger.
	/// </summary>
	public GameObject m_BombOn = null;
	public GameObject m_BombPrefab;
	public int m_MaxBombCount = 1;
	public bool m_bSuperFlame = false;
	public AudioClip[] m_DiseaseFartSfx;
	
	private bool m_bNoBomb = false;
	private bool m_bLittleFlame = false;
	private bool m_bQuickExplose = false;
	private bool m_bTheRuns = false;
	
	public GameObject m_BombTriggerPrefab;
	private bool m_bBombTrigger = false;
	/// <summary>
	/// Trigger bombs still available: PutBomb spends one per trigger bomb and a destroyed bomb does
	/// not give it back; only AddBombTrigger and the max-bomb changes raise it.
	/// </summary>
	private int m_BombTrigCount = 0;
	private ArrayList m_BombTriggerList = new ArrayList();
	
	/**************************/
	/********* PUBLIC *********/
	/**************************/
	public int GetBombToPut()
	{
		// E.g. a maximum of 3 with 1 bomb on the map leaves 2.
		return (m_MaxBombCount - m_BombOnBoardCount);
	}
	
	public bool HasBombTriggersOnMap()
	{
		if (m_BombTriggerList.Count == 0){
			return false;
		}
		return true;
	}
	
	public int GetFlameSize()
	{
		// Little flame wins over super flame; otherwise the float strength is floored, so 2.9
		// gives 2.
		if (m_bLittleFlame){
			return 2;
		}
		if (m_bSuperFlame){
			return Mathf.FloorToInt(m_FlameMaxStrength);
		}
		return Mathf.FloorToInt(m_FlameStrength);
	}
	/**************************/
	
	/**************************/
	/********* EVENTS *********/
	/**************************/
	private void OnOwnBombDestroyed(GameObject myBombGO){
		m_BombOnBoardCount--;
		//if collection bombTrigger is deleted, we delete it in the list.
		if (m_BombTriggerList.Contains(myBombGO)){
			m_BombTriggerList.Remove(myBombGO);
		}
	}
	
	private void OnTriggerExit(Collider collider){
		//if player move away from the putted bomb
		if (collider.gameObject.tag == "Bomb" && m_BombOn != null && collider.transform.parent.gameObject.GetInstanceID() == m_BombOn.GetInstanceID()){
			m_BombOn = null;
		}
	}
	/**************************/
	
	/**************************/
	/***** SERVER METHODS *****/
	/**************************/
	private void IncrementMaxBomb(){
		m_MaxBombCount++;
		// Keeps the trigger stock in step with the bomb limit while the trigger bonus is active.
		if (m_bBombTrigger){
			m_BombTrigCount++;
		}
	}
	
	private void DecrementMaxBomb(){
		m_MaxBombCount--;
		if (m_bBombTrigger){
			m_BombTrigCount--;
		}
	}
	
	private void IncrementFlameStrength(){
		// Stops at the cap: at 14 with a cap of 15 one call reaches 15, and later calls do
		// nothing.
		if (m_FlameStrength == m_FlameMaxStrength){
			return;
		}
		m_FlameStrength++;
		if (!m_bSuperFlame){
			OnFlameStrengthIncremented((int)m_FlameStrength);
		}
	}
	
	private void DecrementFlameStrength(){
		m_FlameStrength--;
		OnFlameStrengthIncremented((int)m_FlameStrength);
	}
	
	private void AddSuperFlame(){
		m_bSuperFlame = true;
		OnSuperFlameActivated(true);
	}
	
	private void DelSuperFlame(){
		m_bSuperFlame = false;
		OnSuperFlameActivated(false);
	}
	
	private void AddBombTrigger(){
		m_bBombTrigger = true;
		// Right after the bonus is gained, every bomb slot can hold a trigger bomb.
		m_BombTrigCount = m_MaxBombCount;
	}
	
	private void DeleteBombTrigger(){
		m_bBombTrigger = false;
		m_BombTrigCount = 0;
		
		SendMessage("DelSpecialHit", (int)SpecialHit.BombTrigger);
		
		//bonus is delete, we explode all the bombTrigger
		if (m_BombTriggerList.Count == 0){
			return;
		}
		
		// Loops over a copy so that removals from m_BombTriggerList during the loop cannot break
		// the enumeration; the list is then emptied in one step.
		foreach (GameObject bombTriggerGO in (ArrayList)m_BombTriggerList.Clone()){
			bombTriggerGO.SendMessage("Explode");
		}
		m_BombTriggerList.Clear();
	}
	
	private void ApplyNoBomb(bool bNoBomb){
		m_bNoBomb = bNoBomb;
		
		ApplyNoBombClient(bNoBomb);
	}
	
	private void ApplyLittleFlame(bool bLittleFlame){
		m_bLittleFlame = bLittleFlame;
	}
	
	private void ApplyQuickExplose(bool bQuickExplose){
		m_bQuickExplose = bQuickExplose;
	}
	
	private void CancelDiseaseTimer(){
		CancelInvoke("OnTheRunsTimer");
	}
	
	private void ApplyTheRuns(bool bTheRuns){
		m_bTheRuns = bTheRuns;
		if (m_bTheRuns){
			// Starts the chain; OnTheRunsTimer re-arms itself every 0.2 seconds while the flag
			// stays set.
			Invoke("OnTheRunsTimer", 0.2f);
		}
		else if(GetComponent<PlayerBombHold>().m_bIsHoldingBomb){
			SendMessage("TryThrowBomb");
		}
	}
	/**************************/
	
	/**************************/
	/***** CLIENT METHODS *****/
	/**************************/
	private void OnTheRunsTimer(){
		if (GetComponent<PlayerEvents>().IsDestroyed()){
			return;
		}
		
		// Re-arms before the checks below, so the chain survives ticks that return early; only
		// clearing the flag or a destroyed player ends it.
		if (m_bTheRuns){
			Invoke("OnTheRunsTimer", 0.2f);
		}
		
		if (GetComponent<PlayerBombHold>().m_bIsHoldingBomb){
			SendMessage("TryThrowBomb");
			return;
		}
		
		if (!MapManager.Instance.IsACellWithout(VirtualMapElement.Bomb, transform.position)){
			GetComponent<PlayerSpecialHitManagerScript>().ExecuteSpecialHit((int)SpecialHit.BombSpot);
			return;
		}
		
		// At the bomb limit the tick is skipped silently and the next tick tries again.
		if (m_BombOnBoardCount >= m_MaxBombCount){
			return;
		}
		
		SendMessage("StopMove");
		ApplyTheRunsClient();
		
		PutBomb(transform.position);
	}
	
	private void ExplodeBombTrigger(){
		if (m_BombTriggerList.Count == 0){
			return;
		}
		// Oldest trigger bomb first; it leaves the list before Explode is sent.
		GameObject bombTrigGO = m_BombTriggerList[0] as GameObject;
		m_BombTriggerList.RemoveAt(0);
		bombTrigGO.SendMessage("Explode");
	}
	
	public void PutBombDelayed(Vector3 vClientPosition){
		if (!MapManager.Instance.IsAFreeCell(vClientPosition)) {
			return;
		}
		
		PutBomb(vClientPosition);
	}
	
	///////////// CHEATCODE BEGIN /////////////
	private void ExecuteCheatCode1(){
		foreach (GameObject goBlock in MapManager.Instance.GetVirtualMapElements(VirtualMapElement.Block)){
			goBlock.SendMessage("OnFlameRayHit");
		}
	}
	///////////// CHEATCODE END /////////////
	/**************************/
	
	public bool CanIPutBomb()
	{
		if (GetComponent<PlayerBombHold>().m_bIsHoldingBomb){
			return false;
		}
		
		if (m_BombOnBoardCount >= m_MaxBombCount || m_bNoBomb){
			return false;//max put or no more bomb available
		}
		
		return true;
	}
	
	public bool TryPutBomb(Vector3 vClientPosition){
		if (GetComponent<PlayerBombHold>().m_bIsHoldingBomb){
			return false;
		}
		
		//if player want to put a bomb on a bomb
		if (!MapManager.Instance.IsACellWithout(VirtualMapElement.Bomb, vClientPosition)){
			GetComponent<PlayerSpecialHitManagerScript>().ExecuteSpecialHit((int)SpecialHit.BombSpot);
			return false;
		}
		
		if (m_BombOnBoardCount >= m_MaxBombCount || m_bNoBomb){
			return false;//max put or no more bomb available
		}
		
		// E.g. a request 2 units from the avatar is refused.
		if (Vector3.Distance(vClientPosition, transform.position) > 1.5f){
			return false;
		}
		
		SendMessage("StopInvisible");
		
		PutBomb(vClientPosition);
		return true;
	}
	
	private void PutBomb(Vector3 vClientPosition){
		// Snaps to a cell centre; the result always has negative x and positive z whatever the
		// input signs, e.g. (-3.7, y, 2.2) becomes (-3.5, 0, 2.5).
		float xNewPos = -(Mathf.Floor(Mathf.Abs(vClientPosition.x)))-0.5f;
		float zNewPos = (Mathf.Floor(Mathf.Abs(vClientPosition.z)))+0.5f;
		Vector3 newPos = new Vector3(xNewPos, 0, zNewPos);
		GameObject goNewBomb;
		
		if (m_bBombTrigger && m_BombTrigCount > 0){
			goNewBomb = Instantiate(m_BombTriggerPrefab, newPos, m_BombPrefab.transform.rotation) as GameObject;
			m_BombTrigCount--;
			m_BombTriggerList.Add(goNewBomb);
		}
		else {
			goNewBomb = Instantiate(m_BombPrefab, newPos, m_BombPrefab.transform.rotation) as GameObject;
		}
		
		m_BombOn = goNewBomb;
		MapManager.Instance.AddVirtualMapElement(VirtualMapElement.Bomb, goNewBomb);
		
		// The bomb gets the raw float strength, not the GetFlameSize value.
		goNewBomb.SendMessage("OnPut", new object[] {gameObject, m_FlameStrength, m_bSuperFlame, m_bLittleFlame, m_bQuickExplose});
		m_BombOnBoardCount++;
	}
	
	public bool LaunchKickBomb(Vector3 vBombClientPosition)
	{
		if (GetComponent<PlayerBonusManager>().m_bKickBomb == false){
			return false;
		}
		
		RaycastHit hitInfoBomb;
		
		Vector3 avatarPos = new Vector3(transform.position.x, 0.5f, transform.position.z);
		Vector3 bombDir = vBombClientPosition - avatarPos;
		// Probes one unit toward the bomb; only a hit tagged "Bomb" counts as a kick.
		Physics.Raycast(transform.position, bombDir.normalized, out hitInfoBomb, 1f);
		if (hitInfoBomb.transform != null && hitInfoBomb.transform.gameObject.tag == "Bomb"){
			
			Vector3 kickDirection;
			// Picks the dominant axis: a direction of (0.8, 0, -0.3) kicks along +x, (0.3, 0,
			// -0.8) along -z.
			if (Mathf.Abs(bombDir.normalized.x) > Mathf.Abs(bombDir.normalized.z)){
				if (bombDir.normalized.x > 0){
					kickDirection = Vector3.right;
				}
				else {
					kickDirection = -Vector3.right;
				}
			}
			else {
				if(bombDir.normalized.z > 0){
					kickDirection = Vector3.forward;
				}
				else {
					kickDirection = -Vector3.forward;
				}
			}
			
			// The cell two units from the avatar, just past the bomb, must be on the map and free
			// of walls, blocks and players.
			if (!MapManager.Instance.IsInVirtualMap(avatarPos + kickDirection*2) ||
				!MapManager.Instance.IsACellWithout(VirtualMapElement.Wall, avatarPos + kickDirection*2) ||
				!MapManager.Instance.IsACellWithout(VirtualMapElement.Block, avatarPos + kickDirection*2) ||
				!MapManager.Instance.IsACellWithout(VirtualMapElement.Player, avatarPos + kickDirection*2)){
				return false;
			}
			
			SendMessage("StopInvisible");
			SendMessage("ChangeState", EPlayerState.Kicking);
			hitInfoBomb.transform.gameObject.SendMessageUpwards("OnPlayerKick", new object[]{GetComponent<PlayerBonusManager>().m_bBounceBomb, kickDirection}, SendMessageOptions.DontRequireReceiver);
			
			return true;
		}
		
		return false;
	}
	
	////////////////////////////////////////////////////////////////////////////
	/////////////////////////////// CLIENT ONLY ////////////////////////////////
	////////////////////////////////////////////////////////////////////////////
	private void TryPutBombClient(){
		// The no-bomb disease stops the local request before any check or special hit.
		if (m_bNoBomb){
			return;
		}
		TryPutBomb(transform.position);
	}
	
	private void OnMaxBombIncremented(int maxBombCount){
		m_MaxBombCount = maxBombCount;
	}
	
	private void OnFlameStrengthIncremented(int flameStrength){
		m_FlameStrength = flameStrength;
	}
	
	private void OnSuperFlameActivated(bool bActivated){
		m_bSuperFlame = bActivated;
	}
	
	private void ApplyNoBombClient(bool bNoBomb){
		m_bNoBomb = bNoBomb;
	}
	
	private void ApplyTheRunsClient(){
		// The integer Random.Range excludes its upper bound, so any clip can be picked; the array
		// must hold at least one clip.
		int iSfxIndex = Random.Range(0, m_DiseaseFartSfx.Length);
		AudioSource.PlayClipAtPoint(m_DiseaseFartSfx[iSfxIndex], transform.position, audio.volume);
	}
}
