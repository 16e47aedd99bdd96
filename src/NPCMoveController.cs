using UnityEngine;

/// <summary>
/// Moves a bot on the board. Enabled by MapManager at the start of a round for computer players.
/// Shell: the walking comes later; only the teleport of the swap-avatars disease is here.
/// </summary>
public class NPCMoveController : MonoBehaviour
{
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
		SendMessage("OnAvatarTeleported");
	}
}
