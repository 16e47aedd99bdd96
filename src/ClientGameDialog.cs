using UnityEngine;

/// <summary>
/// Holds an unused player reference and does nothing else.
/// </summary>
public class ClientGameDialog : MonoBehaviour
{
	private PlayerInfo m_Player;
			
	// Use this for initialization
	void Start ()
	{
	}
}
