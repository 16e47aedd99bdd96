/*
 * Runs a spawned diseaser object through timed Invoke callbacks that send it messages.
 * CreateDiseaser must run before StartDiseaserMgr or StopDiseaserMgr, because both depend on
 * m_goDiseaser. Disease waves repeat ever faster, while the taunt fires once.
 */
using UnityEngine;
using System.Collections;

public class MapDiseaserMgr : MonoBehaviour
{
	public GameObject m_DiseaserPrefab;
	private  GameObject m_goDiseaser;
	private float m_fNextActionLapsTime;
	public float m_LaunchActionInitTick = 24f;
	public float m_LaunchActionMinTick = 16f;
	public float m_LaunchActionDecTick = 2;
	public int m_NumCellEmptyMin = 10;

	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	}
	
	void CreateDiseaser(){
		m_goDiseaser = Instantiate(m_DiseaserPrefab, new Vector3(-3.2f, 0.9f, -1.2f), m_DiseaserPrefab.transform.rotation) as GameObject;
	}
	
	void DestroyDiseaser(){
		Destroy(m_goDiseaser);
	}
	
	void StartDiseaserMgr(){
		m_fNextActionLapsTime = m_LaunchActionInitTick;
		Invoke("OnAskDisease", m_fNextActionLapsTime);
		Invoke("OnAskTauntPlayer", 10f);
	}

	void StopDiseaserMgr(){
		CancelInvoke("OnAskDisease");
		CancelInvoke("OnAskTauntPlayer");
		m_goDiseaser.SendMessage("FlushAllActions");
	}

	void OnAskDisease(){
		// The interval shrinks until it reaches the minimum. With the defaults it goes 24, 22, 20,
		// 18, 16 and then stays at 16.
		if (m_fNextActionLapsTime > m_LaunchActionMinTick){
			m_fNextActionLapsTime -= m_LaunchActionDecTick;
		}
		// The next wave is scheduled before the free-cell check, so waves keep coming even when
		// the board is too full to attack.
		Invoke("OnAskDisease", m_fNextActionLapsTime);
		ArrayList allFreeCells = MapManager.Instance.GetAllFreePositions();
		if (allFreeCells.Count < m_NumCellEmptyMin){return;}
		// Each wave targets 5% of the free cells, rounded down. For example, 45 free cells give 2
		// targets, and removing each pick keeps the cells distinct.
		int numCellToAttack = Mathf.FloorToInt(allFreeCells.Count * 0.05f);
		int index = 0;
		while(numCellToAttack > 0){
			index = Random.Range(0, allFreeCells.Count);
			m_goDiseaser.SendMessage("AddActionLaunchDisease", allFreeCells[index]);
			allFreeCells.RemoveAt(index);
			numCellToAttack -= 1;
		}
	}

	void OnAskTauntPlayer(){
		// Nothing reschedules this, so the taunt fires only once, 10 seconds after the start.
		m_goDiseaser.SendMessage("AddActionTauntPlayer");
	}
}
