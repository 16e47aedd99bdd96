using UnityEngine;

public class PlayerColorsDef : MonoBehaviour
{
	/// <summary>
	/// Eight colours. Channels run from 0 to 1, so 8-bit values are divided by 255f.
	/// </summary>
	public static Color[] m_ColorsDef = new Color[8]{
		new Color(1.0f, 0.0f, 0.0f), //red
		new Color(38f/255f, 169f/255f, 215f/255f), //blue clear
		new Color(120/255f, 192/255f, 80/255f), //green clear
		new Color(1f, 206f/255f, 16f/255f), //yellow
		new Color(230/255f, 61/255f, 144/255f), //pink
		new Color(128f/255f, 63f/255f, 193f/255f), //purple
		new Color(50f/255f, 242f/255f, 183f/255f), //blue
		new Color(158f/255f, 154f/255f, 142f/255f) //gray
	};
}
