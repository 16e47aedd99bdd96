/*
 * Splash screen before a match. A standalone build initializes in Start from GameInfo's language;
 * a web player waits for the page to call InitFromWebPlayer with a language code, and that call
 * sends the current settings back through ShowPlayerParams. The On...Changed handlers let the page
 * write names, player 2, bot count and round count into GameInfo. Until either init runs, OnGUI
 * draws nothing. After that it draws the background, name plates and a Play control, which runs
 * LaunchGame to register players and bots, create the match record and load the "level" scene.
 */
using UnityEngine;

public class Client : MonoBehaviour
{
	public GameObject m_Camera;
	
	public GUISkin	m_menuSkin;
	
	public Texture m_SplashHUDBackground_FR;
	public Texture m_SplashHUDBackground_UK;


	public Texture m_PayerHUDName;
	public Texture m_PayerHead;
	
	private Vector3 m_resolutionFactor;
	
	private Texture	m_SplashHUDBackground;
	
	private bool bInit;
	
	void Start()
	{
		// Reference layout is 1024x780, so a 2048x1560 screen gives a factor of (2, 2, 1).
		m_resolutionFactor = new Vector3(Screen.width / 1024f, Screen.height / 780f, 1f);
		if(!IsWebPlayer())
			InitClassic();
	}
	
	private bool IsWebPlayer()
    {
        if( Application.platform == RuntimePlatform.WindowsWebPlayer || Application.platform == RuntimePlatform.OSXWebPlayer )
            return true;
        
        return false;
    }
	
	void InitClassic()
	{
		if(GameInfo.Instance.Language == ELanguage.French)
		{
			m_SplashHUDBackground = m_SplashHUDBackground_FR;
		}
		else
		{
			m_SplashHUDBackground = m_SplashHUDBackground_UK;
		}

		GameInfo.Instance.PlayerName1 = TextManager.Instance.GetText(Text.PlayerName1);
		GameInfo.Instance.PlayerName2 = TextManager.Instance.GetText(Text.PlayerName2);
		
		m_Camera.active = true;
		bInit = true;
	}

	void InitFromWebPlayer(string strLang)
	{
		// Any other code, including null, selects English.
		if(strLang == "fr")
		{
			GameInfo.Instance.Language = ELanguage.French;
			m_SplashHUDBackground = m_SplashHUDBackground_FR;
		}
		else
		{
			GameInfo.Instance.Language = ELanguage.English;
			m_SplashHUDBackground = m_SplashHUDBackground_UK;
		}

		GameInfo.Instance.PlayerName1 = TextManager.Instance.GetText(Text.PlayerName1);
		GameInfo.Instance.PlayerName2 = TextManager.Instance.GetText(Text.PlayerName2);
		
		Application.ExternalCall("ShowPlayerParams",new object[] {
			GameInfo.Instance.RoundCount,
			GameInfo.Instance.NumBot,
			GameInfo.Instance.Player2Activated,
			GameInfo.Instance.PlayerName1,
			GameInfo.Instance.PlayerName2,
		});
		
		m_Camera.active = true;
		bInit = true;
	}
	
	void OnGUI()
	{	
		if(!bInit)
                return;
		
		// The layout is authored for a 1024x780 screen and m_resolutionFactor, set in Start,
		// scales it.
		GUI.matrix = Matrix4x4.TRS(Vector3.zero,Quaternion.identity,m_resolutionFactor);

		// Background
		if (m_SplashHUDBackground)
		{
			Rect rct = new Rect(0f,0f,1024f,780f);
		    GUI.DrawTexture(rct,m_SplashHUDBackground);
		}
		
		// Player1
		Rect rctPlayer1 = new Rect(0f,600f,m_PayerHUDName.width,m_PayerHUDName.height);
		GUI.DrawTexture(rctPlayer1,m_PayerHUDName);		
		// GUI.color applies to every later draw, so it is saved and restored around the red tint
		// of the head.
		Color currentColor = GUI.color;
		GUI.color = new Color(1f,0f,0f);
		Rect rctHeadPlayer1 = new Rect(17f,600f,m_PayerHead.width,m_PayerHead.height);
		GUI.DrawTexture(rctHeadPlayer1,m_PayerHead);
		GUI.color = currentColor;
		
		// Player2
		if(GameInfo.Instance.Player2Activated)
		{
			// Player 2's plate mirrors player 1's against the right edge, with the head at the
			// same 17-pixel inset.
			Rect rctPlayer2 = new Rect(1024f - m_PayerHUDName.width,600f,m_PayerHUDName.width,m_PayerHUDName.height);
			GUI.DrawTexture(rctPlayer2,m_PayerHUDName);			
			currentColor = GUI.color;
			GUI.color = new Color(38f/255f,169f/255f,215f/255f);
			Rect rctHeadPlayer2 = new Rect(1024f - m_PayerHUDName.width+17f,600f,m_PayerHead.width,m_PayerHead.height);
			GUI.DrawTexture(rctHeadPlayer2,m_PayerHead);			GUI.color = currentColor;
		}
		
		Rect rctToggle = new Rect(426, 571, 172, 92);
    	// The toggle is drawn as always off, so it acts as a button and returns true only on the
    	// frame it is clicked.
    	if(GUI.Toggle(rctToggle, false,TextManager.Instance.GetText(Text.Play),m_menuSkin.toggle))
		{
			LaunchGame();
		}
	}
	
	void OnPlayerName1Changed(string sNewPlayerName)
	{
		GameInfo.Instance.PlayerName1 = sNewPlayerName;
	}
		
	void OnPlayerName2Changed(string sNewPlayerName)
	{
		GameInfo.Instance.PlayerName2 = sNewPlayerName;
	}
	void OnPlayer2Activated(int iPlayer2Activated)
	{	
		// The page passes an int: any positive value turns player 2 on, and zero or a negative
		// value turns it off.
		if(iPlayer2Activated > 0)
		{
			GameInfo.Instance.Player2Activated = true;
		}
		else
		{
			GameInfo.Instance.Player2Activated = false;
		}
	}
	
	void OnNumBotChanged(int iNumBot)
	{
		GameInfo.Instance.NumBot = iNumBot;
	}
	
	void OnNumRoundChanged(int iNewNumRound)
	{
		GameInfo.Instance.RoundCount = iNewNumRound;
	}
	
	void LaunchGame()
	{
		// Ids 0 and 1 are reserved for humans; id 1 stays unused when player 2 is off.
		PlayerInfo player1 = PlayerManager.Instance.AddPlayer(0,GameInfo.Instance.PlayerName1,true);
		player1.Color = PlayerColorsDef.m_ColorsDef[0];
		player1.IsLobbyReady = true;
		
		if(GameInfo.Instance.Player2Activated)
		{
			PlayerInfo player2 = PlayerManager.Instance.AddPlayer(1,GameInfo.Instance.PlayerName2,true);
			player2.Color = PlayerColorsDef.m_ColorsDef[1];
			player2.IsLobbyReady = true;
		}
		
		// Bot ids start at 2, so with NumBot 3 the ids are 2 to 4, the names are BotNames[0..2]
		// and the colors are m_ColorsDef[2..4]; both tables must be that long.
		for(int iBot = 2; iBot < 2+GameInfo.Instance.NumBot; iBot++)
		{
			PlayerInfo player = PlayerManager.Instance.AddPlayer(iBot,GameInfo.Instance.BotNames[iBot-2],false);
			player.Color = PlayerColorsDef.m_ColorsDef[iBot];
			player.IsLobbyReady = true;
		}
		
		// Start time and match record are set up before the level loads.
		PlayerManager.Instance.SetStartGameTime();
		DBManager.Instance.HandleMatchCreation(GameInfo.Instance.RoundCount, PlayerManager.Instance.GetPlayersID());
		
		if(IsWebPlayer())
		{
			Application.ExternalCall("HidePlayerParams");
		}
		Application.LoadLevel("level");
	}

}
