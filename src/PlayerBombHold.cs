using UnityEngine;
using System.Collections;

/// <summary>
/// Grabbing and carrying a bomb (the Scarf special hit) and throwing it.
/// </summary>
public class PlayerBombHold : MonoBehaviour
{
	/// <summary>
	/// True while the player carries a bomb; putting bombs is refused meanwhile.
	/// </summary>
	public bool m_bIsHoldingBomb = false;
	
	/// <summary>
	/// How high above the player's feet the carried bomb sits.
	/// </summary>
	public float m_fHoldHeight = 1.5f;
	
	private GameObject m_goBomb = null;
	
	/**************************/
	/***** SERVER METHODS *****/
	/**************************/
	/// <summary>
	/// The Scarf special hit (bomb key on a bomb): grabs the bomb lying in the player's cell.
	/// </summary>
	private void Scarf(){
		ArrayList alBombs = MapManager.Instance.FindVirtualMapElements(VirtualMapElement.Bomb, transform.position);
		// a bomb stays on the map while its flames burn
		if (alBombs.Count == 0 || (alBombs[0] as GameObject).GetComponent<BombBasicScript>().m_hasExploded){
			return;
		}
		
		m_goBomb = alBombs[0] as GameObject;
		// OnPicked stops the fuse and takes the bomb off the virtual map
		m_goBomb.SendMessage("OnPicked");
		m_goBomb.transform.parent = transform;
		m_goBomb.transform.localPosition = new Vector3(0, m_fHoldHeight, 0);
		m_bIsHoldingBomb = true;
		SendMessage("ChangeState", EPlayerState.PickBomb);
	}
	
	/// <summary>
	/// Sent when the bomb key is released (and by the runs disease): throws the carried bomb the
	/// way the player faces.
	/// </summary>
	private void TryThrowBomb(){
		if (!m_bIsHoldingBomb){
			return;
		}
		
		m_bIsHoldingBomb = false;
		// a bomb gone off in the hands is gone
		if (m_goBomb != null){
			m_goBomb.SendMessage("OnPlayerThrow", transform.forward);
		}
		m_goBomb = null;
		
		SendMessage("ChangeState", EPlayerState.ThrowBomb);
	}
}
