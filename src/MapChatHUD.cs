/*
 * Shows a scrolling chat and notification panel with a text box and Send button. Chat lines reach
 * every peer through a networked RPC, while notifications are added locally. OnGUI redraws the
 * panel each frame from the one shared list of lines.
 */
using UnityEngine;
using System.Collections.Generic;


public class MapChatHUD : MonoBehaviour
{
	//Text notification zone
	public GUISkin m_chatSkin;
	/// <summary>
	/// Each entry pairs a flag with its text: true for chat lines from the RPC, false for local
	/// notifications. Entries stay in arrival order and nothing in this class removes them.
	/// </summary>
	private List<KeyValuePair<bool, string>> m_textNotification = new List<KeyValuePair<bool, string>>();
	private Vector2 m_scrollPosition = Vector2.zero;
	private string m_message = "";
	
	[RPC]
	private void OnChatMessageReceived(NetworkPlayer netPlayer, string message)
	{
		m_textNotification.Add(new KeyValuePair<bool, string>(true, message));
		// Setting y to the full content height (15 pixels per line plus a 5-pixel margin, the same
		// value OnGUI uses) scrolls the view to the newest line.
		m_scrollPosition.y = m_textNotification.Count * 15 + 5;
	}
	
	private void OnNotificationMessageReceived(string message)
	{
		m_textNotification.Add(new KeyValuePair<bool, string>(false, message));
		m_scrollPosition.y = m_textNotification.Count * 15 + 5;
	}
	
	private void Start()
	{
	}
	
	private void OnGUI()
	{
		//Pour que le GUI s'adapte à la résolution graphique de l'affichage cible
		GUI.matrix = Matrix4x4.TRS(Vector3.zero, Quaternion.identity, new Vector3(Screen.width / 1024.0f, Screen.height / 780.0f, 1));
		
		Color svgColor = GUI.color;
		// Only the background box and the scroll frame get 30% alpha. The colour is restored
		// before the labels, so the text stays opaque.
		GUI.color = new Color(svgColor.r, svgColor.g, svgColor.b, 0.3f);
		GUI.Box(new Rect(10, 11, 352, 104), "", m_chatSkin.textField);
		// The content grows 15 pixels per entry. Scrolling starts once the lines are taller than
		// the 78-pixel view, which happens at about five entries.
		m_scrollPosition = GUI.BeginScrollView(new Rect(11, 26, 348, 78), m_scrollPosition, new Rect(0, 0, 330, m_textNotification.Count * 15 + 5));
		GUI.color = svgColor;
		for(int i = 0; i < m_textNotification.Count; i++)
		{
			KeyValuePair<bool, string> kvp = m_textNotification[i];
			// Entries keyed false (notifications) are drawn yellow and the rest (chat messages)
			// white.
			Color textColor = (kvp.Key == false)? Color.yellow : Color.white;
			svgColor = GUI.color;
			GUI.color = textColor;
			GUI.Label(new Rect(10, i * 15 + 0, 350, 15), m_textNotification[i].Value, m_chatSkin.FindStyle("NotifMessage"));
			GUI.color = svgColor;
		}
		GUI.EndScrollView();
		// The input row sits at y=0, above the box, and is drawn after EndScrollView, so it never
		// scrolls.
		m_message = GUI.TextField(new Rect(11, 0, 300, 23), m_message);
		if (GUI.Button(new Rect(311, 0, 50, 23), "Send") && m_message != string.Empty)
		{
			// RPCMode.All also runs the RPC locally. The sender therefore sees their own line
			// through OnChatMessageReceived, and empty input is never sent.
			networkView.RPC("OnChatMessageReceived", RPCMode.All, Network.player, m_message);
			m_message = string.Empty;
		}
	}
}
