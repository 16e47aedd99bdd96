using UnityEngine;

/// <summary>
/// Grabbing and carrying a bomb (the Scarf special hit) and throwing it.
/// Shell: only what the other scripts read so far.
/// </summary>
public class PlayerBombHold : MonoBehaviour
{
	/// <summary>
	/// True while the player carries a bomb; putting bombs is refused meanwhile.
	/// </summary>
	public bool m_bIsHoldingBomb = false;
}
