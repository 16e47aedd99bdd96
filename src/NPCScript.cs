using UnityEngine;

/// <summary>
/// The bot's mind. Enabled by MapManager at the start of a round for computer players.
/// Shell: behaviour comes later.
/// </summary>
public class NPCScript : MonoBehaviour
{
}
