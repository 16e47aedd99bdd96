using UnityEngine;
using System.Collections;

/// <summary>
/// Moves a bot on the board. Enabled by MapManager at the start of a round for computer players.
/// Walks the CharacterController through the cell centres NPCScript gives, as PlayerController
/// walks a human and at the speed it would give.
/// </summary>
public class NPCMoveController : MonoBehaviour
{
	// the cell centres still to reach, in order
	private ArrayList m_listPath = new ArrayList();

	/// <summary>
	/// Walks the cell centres in order. The first is the centre of the bot's own cell, skipped
	/// when the bot is already past it on its way to the second.
	/// </summary>
	public void SetPath(ArrayList listPath){
		m_listPath = listPath;
		if (m_listPath.Count > 1){
			Vector3 vCentre = (Vector3)m_listPath[0];
			Vector3 vOffset = transform.localPosition - vCentre;
			vOffset.y = 0;
			if (Vector3.Dot(vOffset, (Vector3)m_listPath[1] - vCentre) > 0){
				m_listPath.RemoveAt(0);
			}
		}
	}

	private void Update(){
		Vector3 previousPos = transform.localPosition;
		Vector3 dirV = Vector3.zero;
		if (m_listPath.Count > 0){
			Vector3 vTarget = (Vector3)m_listPath[0];
			vTarget.y = previousPos.y;
			Vector3 move = vTarget - previousPos;
			float fStep = GetComponent<PlayerController>().GetCoeffMove() * Time.deltaTime;
			if (move.magnitude <= fStep){
				m_listPath.RemoveAt(0);
			}
			else {
				move = move.normalized * fStep;
			}
			dirV = move.normalized;
			GetComponent<CharacterController>().Move(move);
		}

		// update virtual map
		MapManager.Instance.MoveVirtualMapElement(VirtualMapElement.Player, gameObject, previousPos, transform.localPosition);

		if (dirV.magnitude > float.Epsilon){
			transform.forward = dirV;
			if (GetComponent<PlayerState>().m_State != EPlayerState.Moving)
				SendMessage("ChangeState", EPlayerState.Moving);
		}
		else if(GetComponent<PlayerState>().m_State != EPlayerState.Idle){
			SendMessage("ChangeState", EPlayerState.Idle);
		}
	}

	// the runs disease lays a bomb where the bot stands: it stops until NPCScript's next plan
	private void StopMove(){
		m_listPath.Clear();
	}

	/// <summary>
	/// The bot's counterpart of PlayerController.AskForTeleport, received by the same message
	/// (VirtualMapManager.InversAvatarPositions sends it to every living player). Only the enabled
	/// controller acts, so a human's disabled NPCMoveController, like a bot's disabled
	/// PlayerController, ignores it; a dead bot's controller is disabled too.
	/// </summary>
	private void AskForTeleport(Vector3 vNewPosition)
	{
		if (!this.enabled){
			return;
		}

		// update virtual map
		MapManager.Instance.MoveVirtualMapElement(VirtualMapElement.Player, gameObject, transform.localPosition, vNewPosition);
		transform.localPosition = vNewPosition;
		m_listPath.Clear();
		SendMessage("OnAvatarTeleported");
	}
}
