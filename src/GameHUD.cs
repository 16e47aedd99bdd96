/*
 * Draws one player's HUD with Unity's immediate-mode OnGUI, plus the end-of-round and end-of-match
 * screens, all laid out in a 1024x780 virtual space. SetPlayerName must run first. It stores the
 * name used for every PlayerManager lookup, picks the vertical offset and precomputes the fixed
 * rectangles. During play, OnGUI draws the speed gauge, the name panel, the bonus slots, the bomb
 * count, the flame strength, the round timer and a side list of the other players. After a round
 * or match ends, OnGUI draws whichever screen DisplayRoundOverHUD, DisplayGameOverHUD and
 * DisplayPlayerScore have flagged, and ResetGUI clears those flags.
 */
using UnityEngine;

/// <summary>
/// Game hud.
/// </summary>
public class GameHUD : MonoBehaviour {

	/// <summary>
	/// The m_ payer HUD background.
	/// </summary>
	[SerializeField]
	public Texture	m_PayerHUDBackground;
	/// <summary>
	/// The m_ payer HUD name.
	/// </summary>
	[SerializeField]
	public Texture	m_PayerHUDName;
	/// <summary>
	/// The m_ payer head.
	/// </summary>
	[SerializeField]
	public Texture	m_PayerHead;
	/// <summary>
	/// The m_ payer speed bg.
	/// </summary>
	[SerializeField]
	public Texture	m_PayerSpeedBg;
	
	/// <summary>
	/// Player colour cached by SetPlayerName and used to tint the head icon in RenderPlayerName.
	/// </summary>
	private Color	m_HeadColor;

	/// <summary>
	/// The m_menu skin.
	/// </summary>
	public GUISkin	m_menuSkin;
	/// <summary>
	/// The m_ player HUD skin.
	/// </summary>
	public GUISkin 	m_PlayerHUDSkin;

	
	/// <summary>
	/// The m_ bonus display.
	/// </summary>
	public Texture[]	m_Bonus;
	/// <summary>
	/// The m_ flames.
	/// </summary>
	public Texture[]	m_Flames;
	/// <summary>
	/// The m_ numbers.
	/// </summary>
	public Texture[]	m_Numbers;
	
	/// <summary>
	/// The speed of the m_speed gauge.
	/// </summary>
	public Texture2D	m_speedGauge;
	/// <summary>
	/// Cropped copy of m_speedGauge whose width is the gauge width times the speed-bonus ratio; it
	/// is created on the first non-zero bonus and only rebuilt when the bonus changes.
	/// </summary>
	private Texture2D   m_currentSpeedGauge;
	/// <summary>
	/// Speed bonus value that m_currentSpeedGauge was last built for; it starts at 0, so the first
	/// non-zero bonus triggers a build.
	/// </summary>
	private int		   m_currentSpeedBonus;

	/// <summary>
	/// The m_ score background.
	/// </summary>
	public Texture	m_ScoreBg;
	/// <summary>
	/// The m_score cup.
	/// </summary>
	public Texture	m_ScoreCup;

	/// <summary>
	/// The m_ score winner background.
	/// </summary>
	public Texture	m_ScoreWinnerBg;
	/// <summary>
	/// The m_ round score BG.
	/// </summary>
	public Texture	m_RoundScoreBG;
	/// <summary>
	/// The m_ score strip.
	/// </summary>
	public Texture	m_ScoreStrip;
	/// <summary>
	/// The m_ player head.
	/// </summary>
	public Texture 	m_PlayerHead;
	/// <summary>
	/// The m_ player head name.
	/// </summary>
	public Texture 	m_PlayerHeadName;
	/// <summary>
	/// The m_ player other head name.
	/// </summary>
	public Texture 	m_PlayerOtherHeadName;

	/// <summary>
	/// Set by DisplayRoundOverHUD, DisplayGameOverHUD and DisplayPlayerScore; OnGUI and the end
	/// screens only read these flags.
	/// </summary>
	private bool	m_bDisplayHudRoundOver;
	private bool	m_bDisplayHudMatchOver;
	private bool	m_bShowPlayerScores;

	/// <summary>
	/// Key for every PlayerManager.FindPlayer call in this class; it is set only by SetPlayerName.
	/// </summary>
	private string	m_sPlayerName;
	/// <summary>
	/// Winner label text; an empty string makes RenderRoundOverHUD show the draw message instead.
	/// </summary>
	private string	m_sRoundWinnerName;

	/// <summary>
	/// Uniform scale of Screen.height / 780 applied to GUI.matrix during play.
	/// </summary>
	private Vector3 	m_resolutionFactor;

	private Rect	m_bgRect;
	private Rect	m_bonusRect;
	private Rect[]	m_bonusSlotsRect;
	private Rect	m_bombCountRect;
	private Rect	m_bgSpeedGaugeRect;
	private Rect	m_playerHUDNameRect;
	private Rect	m_playerHUDNameLblRect;
	private Rect  	m_roundTimeRect;
	/// <summary>
	/// Extra horizontal factor so that x positions laid out for 1024 columns spread across the real
	/// width after uniform scaling; for example, at 1920x1080 the scale is about 1.385, so this is
	/// 1920 / (1024 * 1.385), about 1.354.
	/// </summary>
	private float	m_fRatioX = 1.0f;
	/// <summary>
	/// Either 0 (panel at the bottom) or 725 (panel moved to the top); it is subtracted from every
	/// HUD y position.
	/// </summary>
	private int		m_iOffsetY = 0;

	/// <summary>
	/// Resets the GUI state.
	/// </summary>
	private void ResetGUI( ) 
	{
		// Cleared whenever a player name is set, so a stale end screen from a previous game is not
		// shown.
		m_bDisplayHudRoundOver = false;
		m_bDisplayHudMatchOver = false;
		m_bShowPlayerScores = false;
	}
	
	/// <summary>
	/// Raises the GU event.
	/// </summary>
	private void OnGUI()
	{
		
		// While a round or match is over, only the end screens are drawn; otherwise the live HUD
		// is drawn.
		if( MapManager.Instance.IsRoundOver || MapManager.Instance.IsGameOver )
		{
			// The match-over screen wins over the round-over screen; if neither flag is set,
			// nothing is drawn during this phase.
			if( m_bDisplayHudMatchOver )
				RenderGameOverHUD();
			else if( m_bDisplayHudRoundOver )
				RenderRoundOverHUD();
		}
		else
		{
			// Every in-play rectangle is scaled by this matrix, so the layout numbers stay in
			// 780-high units.
			GUI.matrix = Matrix4x4.TRS( Vector3.zero, Quaternion.identity, m_resolutionFactor );


			RenderSpeedGauge();


			// Background
			GUI.DrawTexture( m_bgRect, m_PayerHUDBackground );
			
			RenderPlayerName();

			// Without a PlayerManager, the bonus, bomb, flame, timer and player-list parts are
			// skipped.
			if(PlayerManager.Instance == null)
				return;

			// The bonus, bomb and flame parts read components from the player's GameObject, so
			// they need both the player entry and its GameObject.
			if(PlayerManager.Instance.FindPlayer(m_sPlayerName) != null && PlayerManager.Instance.FindPlayer(m_sPlayerName).GOPlayer != null)
			{
				PlayerBonusManager playerBonusManager = PlayerManager.Instance.FindPlayer(m_sPlayerName).GOPlayer.GetComponent<PlayerBonusManager>();
				// bonus when lvl up
				GUI.DrawTexture( m_bonusRect, m_Bonus[0]);				
				// Slot 0 is not drawn here; slot iSlot uses rectangle iSlot-1, and
				// m_bonusSlotsRect has five rectangles. A negative slot value means the slot is
				// empty, and any other value indexes m_Bonus.
				for( int iSlot = 1; iSlot < playerBonusManager.m_bonusSlots.Length; iSlot++ )
				{
					if( playerBonusManager.m_bonusSlots[iSlot] >= 0 )
					{
						GUI.DrawTexture(m_bonusSlotsRect[iSlot - 1],m_Bonus[playerBonusManager.m_bonusSlots[iSlot]]);
					}
				}
				
				// count of bomb
				PlayerBombManagerScript playerBombManagerScript = PlayerManager.Instance.FindPlayer(m_sPlayerName).GOPlayer.GetComponent<PlayerBombManagerScript>();
				// Shows the maximum bomb count, not the number of bombs currently placed.
				GUI.Label( m_bombCountRect,playerBombManagerScript.m_MaxBombCount.ToString(),m_PlayerHUDSkin.textArea );
				
				RenderPlayerFlames();
			}
			// The timer and the list of other players are drawn even when the player's GameObject
			// is missing.
			RenderRoundTime();
			RenderPlayerList();
		}
	}


	/// <summary>
	/// Draws the gauge background, then the cropped gauge texture on top of it, with its width
	/// proportional to the player's current speed bonus.
	/// </summary>
	private void RenderSpeedGauge()
	{
		GUI.DrawTexture(m_bgSpeedGaugeRect, m_PayerSpeedBg);
		
		GameObject player = PlayerManager.Instance.FindPlayer(m_sPlayerName).GOPlayer;
		if(player != null)
		{
			PlayerController playerCtlr = player.GetComponent<PlayerController>();
			
			// The live ratio is used for the drawn width, so when the bonus falls to 0 the cached
			// texture stays but is drawn 0 wide.
			float gaugeRatio = (float)playerCtlr.m_speedBonus/playerCtlr.m_speedBonusMax;
			// Rebuilds only on a change to a non-zero bonus; for example, bonus 3 of max 6 gives
			// 0.5, so a 200-pixel gauge is cropped to 100 pixels.
			if(playerCtlr.m_speedBonus != m_currentSpeedBonus && playerCtlr.m_speedBonus != 0)
			{
				m_currentSpeedBonus = playerCtlr.m_speedBonus;
				
				gaugeRatio = (float)m_currentSpeedBonus/playerCtlr.m_speedBonusMax;
				
				if(m_currentSpeedGauge == null)
				{
					// On the first build the texture is created at the cropped size, in the source
					// format, without mipmaps.
					m_currentSpeedGauge = new Texture2D((int)(m_speedGauge.width * gaugeRatio),  m_speedGauge.height, m_speedGauge.format, false);
				}
				else
				{
					// Later builds reuse the same texture and resize it to the new cropped width.
					m_currentSpeedGauge.Resize((int)(m_speedGauge.width * gaugeRatio), m_speedGauge.height);
				}
				
				// Copies the left part of the source gauge, from x 0, to the computed width.
				Color[] result = m_speedGauge.GetPixels(0, 0, (int)(m_speedGauge.width * gaugeRatio), m_speedGauge.height);
				m_currentSpeedGauge.SetPixels(result);
				// Uploads the changed pixels so the new width becomes visible.
				m_currentSpeedGauge.Apply();
			}
			
			if(m_currentSpeedGauge != null)
			{
				// Same origin as m_bgSpeedGaugeRect; the width is the background width scaled by
				// the ratio, so the fill lines up with its frame.
				Rect rectGauge = new Rect(315f * m_fRatioX, 738 - m_iOffsetY, m_PayerSpeedBg.width * m_fRatioX * gaugeRatio , m_currentSpeedGauge.height );
				GUI.DrawTexture(rectGauge, m_currentSpeedGauge);
			}
		}
	}
	
	/// <summary>
	/// Renders the player flames.
	/// </summary>
	private void RenderPlayerFlames()
	{
		// Shows flame strength as icons 44 units apart, with each icon covering four strength
		// levels.
		PlayerBombManagerScript playerBombManagerScript = PlayerManager.Instance.FindPlayer(m_sPlayerName).GOPlayer.GetComponent<PlayerBombManagerScript>();
		// Super flame draws three copies of m_Flames[4], whatever the strength.
		if( playerBombManagerScript.m_bSuperFlame )
		{
			for( int iCurrentIndexFlames = 0; iCurrentIndexFlames <= 2 ; iCurrentIndexFlames++)
			{
				Rect rectFlames = new Rect( 119 * m_fRatioX + iCurrentIndexFlames * 44 * m_fRatioX,697 - m_iOffsetY , m_Flames[0].width * m_fRatioX, m_Flames[0].height );
				GUI.DrawTexture( rectFlames, m_Flames[4] );
			}
		}
		else
		{
			
			// Each icon before the last is full (m_Flames[3]), and the last uses index
			// ((strength-1) % 4) - 1; for example, strength 7 gives count 1, then icon 0 full and
			// icon 1 m_Flames[1].
			int iCountFlames = (int)((playerBombManagerScript.m_FlameStrength - 1.0f) / 4.0f);
			for( int iCurrentIndexFlames = 0; iCurrentIndexFlames <= iCountFlames ; iCurrentIndexFlames++)
			{
				int iIndexFlames = (iCountFlames > iCurrentIndexFlames ? 3 : (int)( ( playerBombManagerScript.m_FlameStrength - 1.0f ) % 4.0f ) - 1);
				
				// An index of -1 draws nothing; for example, strength 5 gives icon 0 full and no
				// second icon, and strength 1 gives no icon at all.
				if( iIndexFlames >= 0 )
				{
					Rect rectFlames = new Rect( 119 * m_fRatioX + iCurrentIndexFlames * 44 * m_fRatioX,697 - m_iOffsetY , m_Flames[0].width * m_fRatioX, m_Flames[0].height );
					GUI.DrawTexture( rectFlames, m_Flames[iIndexFlames] );
				}
			}
		}
	}

	/// <summary>
	/// Renders the player HUD.
	/// </summary>
	private void RenderPlayerName()
	{
		// A dead player's panel is drawn at 0.2 alpha.
		float fAlpha = PlayerManager.Instance.FindPlayer(m_sPlayerName).IsDead ? 0.2f : 1.0f;

		// GUI.color is global state, so it is saved here and restored at the end to keep later
		// drawing unaffected.
		Color old_color = GUI.color;
		Color current_color = new Color(GUI.color.r,GUI.color.g,GUI.color.b, fAlpha);
		GUI.color = current_color;

		// Player Name
		GUI.DrawTexture( m_playerHUDNameRect, m_PayerHUDName );
		
		// The head is tinted with the player's colour at the same alpha, then the colour is reset
		// for the digit.
		Color alphaColor = new Color(m_HeadColor.r,m_HeadColor.g,m_HeadColor.b, fAlpha);
		GUI.color = alphaColor;
		// The extra m_iOffsetY * 0.11 only matters in top mode; with offset 725 the y becomes 643
		// - 725 + 79.75 = -2.25.
		Rect rectHead = new Rect(17 * m_fRatioX, 643 - m_iOffsetY + m_iOffsetY * 0.11f, m_PayerHead.width * m_fRatioX, m_PayerHead.height );
		GUI.DrawTexture(rectHead,m_PayerHead);
		GUI.color = current_color;
		// VictoryCount indexes m_Numbers directly, so there must be a digit texture for every
		// possible count.
		int iWin = PlayerManager.Instance.FindPlayer(m_sPlayerName).VictoryCount;
		Rect rectNumber = new Rect(36 * m_fRatioX, 717 - m_iOffsetY + m_iOffsetY * 0.11f, m_Numbers[iWin].width * m_fRatioX, m_Numbers[iWin].height );
		GUI.DrawTexture(rectNumber,m_Numbers[iWin]);
		
		if( PlayerManager.Instance != null && PlayerManager.Instance.FindPlayer(m_sPlayerName) != null )
		{
			GUI.Label( m_playerHUDNameLblRect, m_sPlayerName, m_PlayerHUDSkin.label );
		}
		GUI.color = old_color;
	}
	
	/// <summary>
	/// Renders the round time.
	/// </summary>
	private void RenderRoundTime()
	{
		// For example, 125.7 seconds gives minute 2 and second 125 - 120 = 5, shown as "2:05".
		float minute = Mathf.Floor( MapManager.Instance.m_currentRoundTime / 60.0f );
		float seconde = Mathf.Floor(  MapManager.Instance.m_currentRoundTime ) - 60 * minute;
		
		GUI.Label( m_roundTimeRect,minute.ToString() + ":" + seconde.ToString("00"),m_PlayerHUDSkin.textArea );
	}
				
	/// <summary>
	/// Renders the player list.
	/// </summary>
	private void RenderPlayerList()
	{

		// Player Name
		Color old_color = GUI.color;
		// Each listed player takes a step of the panel height * 0.65 + 20, starting at y 70 along
		// the 1024 right edge; these x positions are not multiplied by m_fRatioX.
		int iPlayer = 0;
		float scale = 0.65f;
		int offsetY = 70;
		foreach (PlayerInfo currentPlayer in PlayerManager.Instance.Players)
		{
			// no player humain
			if(currentPlayer.IsHumanPlayer)
				continue;
			
			// Only players that are not human reach this point; dead ones are dimmed to 0.2 alpha
			// like the main panel.
			float fAlpha = currentPlayer.IsDead ? 0.2f : 1.0f;

			Color current_color = new Color(GUI.color.r,GUI.color.g,GUI.color.b, fAlpha);
			GUI.color = current_color;
			
			Rect rectNom = new Rect(1024 - m_PayerHUDName.width * scale, offsetY + ( iPlayer * ( m_PayerHUDName.height * scale + 20.0f ) ),m_PayerHUDName.width * scale,m_PayerHUDName.height * scale);
			GUI.DrawTexture(rectNom,m_PayerHUDName);
			
			Color alphaColor = new Color(currentPlayer.Color.r,currentPlayer.Color.g,currentPlayer.Color.b, fAlpha);
			GUI.color = alphaColor;
			
			Rect rectHead = new Rect(1024 - m_PayerHUDName.width * scale + 17.0f * scale,offsetY + ( iPlayer * ( m_PayerHUDName.height * scale + 20.0f ) ), m_PayerHead.width * scale, m_PayerHead.height * scale);
			GUI.DrawTexture(rectHead,m_PayerHead);
			GUI.color = current_color;
			int iWin = currentPlayer.VictoryCount;
			Rect rectNumber = new Rect(979, offsetY + (iPlayer * ( m_PayerHUDName.height * scale + 20.0f ) + 74.0f * scale), m_Numbers[iWin].width * scale, m_Numbers[iWin].height * scale);
			GUI.DrawTexture(rectNumber,m_Numbers[iWin]);
			
			// The name label sits 98 scaled units below the top of its entry.
			Rect rectLblNom = new Rect(1024 - m_PayerHUDName.width * scale, offsetY + ( iPlayer * ( m_PayerHUDName.height * scale ) + 98.0f * scale + iPlayer * 20),m_PayerHUDName.width * scale, 30.0f);
			GUI.Label( rectLblNom, currentPlayer.Name, m_menuSkin.label );
			GUI.color = old_color;
			
			iPlayer++;
		}
	}


	/// <summary>
	/// Displaies the end match HUD.
	/// </summary>
	/// <param name="bDisplayHudMatchOver">If set to <c>true</c> b display hud match over.</param>
	private void DisplayGameOverHUD( bool bDisplayHudMatchOver )
	{
		// Stores the flag and resolves the winner's name from MapManager, falling back to "NOBODY"
		// when no player matches.
		m_bDisplayHudMatchOver = bDisplayHudMatchOver;
		m_sRoundWinnerName = "NOBODY";
		PlayerInfo playerWinner = PlayerManager.Instance.FindPlayer(MapManager.Instance.NamePlayerGameWinner);
		if( playerWinner != null )
			m_sRoundWinnerName = playerWinner.Name;
	}

	/// <summary>
	/// Expects playerParam[0] to be the name string and playerParam[1] an int; the value 1 moves
	/// the panel to the top. This must run before OnGUI draws, because the rectangles and the name
	/// are only set here.
	/// </summary>
	public void SetPlayerName( object[] playerParam )
	{
		m_sPlayerName = (string)playerParam[0];
		if( (int)playerParam[1] == 1 )
		{
			m_iOffsetY = 725;
		}
		ResetGUI();
		m_HeadColor = PlayerManager.Instance.FindPlayer(m_sPlayerName).Color;
		// The HUD scales by the screen height and spreads its x positions over the screen width.
		m_resolutionFactor = new Vector3( Screen.height / 780.0f, Screen.height / 780.0f, 1.0f );
		// Applies the width/height factor described above.
		m_fRatioX = Screen.width / ( 1024.0f * m_resolutionFactor.x );
		// The background is anchored to the bottom of the 780-high layout, or shifted up by the
		// offset.
		m_bgRect = new Rect( 0, 780 - m_PayerHUDBackground.height - m_iOffsetY, m_PayerHUDBackground.width * m_fRatioX, m_PayerHUDBackground.height );
		m_playerHUDNameRect = new Rect( 0, 643 - m_iOffsetY, m_PayerHUDName.width * m_fRatioX, m_PayerHUDName.height );
		m_playerHUDNameLblRect = new Rect( 0, 741 - m_iOffsetY, m_PayerHUDName.width * m_fRatioX, 30 );
		m_bombCountRect = new Rect( 255 * m_fRatioX, 697 - m_iOffsetY, 50 * m_fRatioX, 40 );
		m_bgSpeedGaugeRect = new Rect( 315 * m_fRatioX, 738 - m_iOffsetY, m_PayerSpeedBg.width * m_fRatioX, m_PayerSpeedBg.height );
		m_bonusRect = new Rect( 530 * m_fRatioX, 697 - m_iOffsetY, m_Bonus[0].width * m_fRatioX, m_Bonus[0].height );
		// Five slot rectangles sit 44 units apart to the right of the x 530 bonus frame, from 574
		// to 750 before the ratio is applied.
		m_bonusSlotsRect = new Rect[5];
		for( int iSlot = 0; iSlot < m_bonusSlotsRect.Length; iSlot++ )
			m_bonusSlotsRect[iSlot] = new Rect( ( 530 + ( iSlot + 1 ) * 44 ) * m_fRatioX, 697 - m_iOffsetY, m_Bonus[0].width * m_fRatioX, m_Bonus[0].height );
		m_roundTimeRect = new Rect( 900 * m_fRatioX, 697 - m_iOffsetY, 100 * m_fRatioX, 40 );
	}

	/// <summary>
	/// Writes minutes followed by ' and seconds followed by ", leaving out zero parts; for example,
	/// 125.9 gives 2'5", 120 gives 2', and under 1 second gives an empty string.
	/// </summary>
	private string FormatTime(float time)
	{
		int i = Mathf.FloorToInt(time);
		int minutes = i / 60;
		int seconds = i % 60;
		string str = "";
		if (minutes != 0)
		{
			str = str + minutes + "'";
		}
		if (seconds != 0)
		{
			str = str + seconds + "\"";
		}
		return str;
	}
	
	/// <summary>
	/// Renders the game over HUD.
	/// </summary>
	private void RenderGameOverHUD()
	{
		
		// End screens stretch the 1024x780 layout to the whole screen without keeping the aspect
		// ratio.
		GUI.matrix = Matrix4x4.TRS( Vector3.zero, Quaternion.identity, new Vector3( Screen.width / 1024.0f, Screen.height / 780.0f, 1.0f ) );
		
		// Score Background
		if( m_bShowPlayerScores )
		{
			Rect returnMenuButtonRect = new Rect( 100f, 30f, 172.0f,92.0f);
			// A toggle drawn with state false works like a button and returns true on the click
			// frame. The HUD then disables itself so OnGUI stops, and sends StopGame to
			// MapManager.
			if( GUI.Toggle( returnMenuButtonRect, false, TextManager.Instance.GetText( Text.Back ), m_menuSkin.toggle) )
			{
				enabled = false;
				MapManager.Instance.SendMessage("StopGame" );
			}
			Rect rectBG = new Rect(1024 - m_ScoreBg.width, 0, m_ScoreBg.width, m_ScoreBg.height );
			GUI.DrawTexture( rectBG, m_ScoreBg);
			
			// line of scores 
			Color oldColor = GUI.color;
			int iPlayer = 0;
			foreach (PlayerInfo currentPlayer in PlayerManager.Instance.Players)
			{
				// Score rows start at y 180 and are 45 units apart.
				float offsetY = 180 + iPlayer * 45;
				// The strip behind each row is tinted with that player's colour, and the colour is
				// restored before the text.
				GUI.color = currentPlayer.Color;
				Rect rectBgStrip = new Rect(700, offsetY - 5, m_ScoreStrip.width, m_ScoreStrip.height);
				GUI.Label(rectBgStrip, m_ScoreStrip);
				GUI.color = oldColor;
				// Name
				Rect rectName = new Rect(505, offsetY, 120, 30);
				GUI.Label(rectName, currentPlayer.Name, m_PlayerHUDSkin.label);
				
				// Kills
				Rect rectKills = new Rect(638, offsetY, 50, 30);
				GUI.Label(rectKills, currentPlayer.KillCount.ToString(), m_PlayerHUDSkin.label);

				// Deaths
				Rect rectDeaths = new Rect(723, offsetY, 50, 30);
				GUI.Label(rectDeaths, currentPlayer.DeathCount.ToString(), m_PlayerHUDSkin.label);
				
				// Victories
				Rect rectVictories = new Rect(808, offsetY, 50, 30);
				GUI.Label(rectVictories, currentPlayer.VictoryCount.ToString(), m_PlayerHUDSkin.label);
				
				iPlayer++;
			}
			
			Rect rectReturnText = new Rect(550, 560, 400, 50);
			// The match time comes from PlayerManager and is written in the FormatTime style.
			GUI.Label( rectReturnText , TextManager.Instance.GetText( Text.MatchTime ) + FormatTime(PlayerManager.Instance.GetGameLapsTime()),m_PlayerHUDSkin.label);

		}
		
		// Score winner Bg
		Rect winnerRect = new Rect( ( 1024 - m_ScoreWinnerBg.width ) / 2, 780 - m_ScoreWinnerBg.height, m_ScoreWinnerBg.width, m_ScoreWinnerBg.height );
		// The winner panel is centred horizontally and sits on the bottom edge.
		GUI.DrawTexture( winnerRect, m_ScoreWinnerBg );


		// The cup sits 35 units left of and 70 units above the panel.
		Rect cupRect = new Rect( ( 1024 - m_ScoreWinnerBg.width ) / 2 - 35, 780 - m_ScoreWinnerBg.height - 70, m_ScoreCup.width, m_ScoreCup.height );
		GUI.DrawTexture( cupRect, m_ScoreCup );

		Rect textWinnerRect = new Rect( ( 1024 - m_ScoreWinnerBg.width ) / 2 + 150, 780 - m_ScoreWinnerBg.height + 30, m_ScoreWinnerBg.width - 230, 60 );
		// m_sRoundWinnerName here was filled by DisplayGameOverHUD.
		GUI.Label( textWinnerRect, m_sRoundWinnerName + TextManager.Instance.GetText( Text.WinMatch ),m_PlayerHUDSkin.textField );
																																									
	}
	
	/// <summary>
	/// Displaies the round over HUD.
	/// </summary>
	/// <param name="bDisplayHudRoundOver">If set to <c>true</c> b display hud round over.</param>
	private void DisplayRoundOverHUD( bool bDisplayHudRoundOver )
	{
		// Stores the flag; the winner name stays empty when no player matches, which the round
		// screen shows as a draw.
		m_bDisplayHudRoundOver = bDisplayHudRoundOver;
		m_sRoundWinnerName = "";
		PlayerInfo playerWinner = PlayerManager.Instance.FindPlayer(MapManager.Instance.NamePlayerGameWinner);
		if( playerWinner != null )
			m_sRoundWinnerName = playerWinner.Name;
	}

	/// <summary>
	/// Sets whether the player scores are shown.
	/// </summary>
	/// <param name="bShowPlayerScores">If set to <c>true</c> show the player scores.</param>
	private void DisplayPlayerScore( bool bShowPlayerScores )
	{
		// Only read by the end screens, where it adds the score table or the ranking strip.
		m_bShowPlayerScores = bShowPlayerScores;

	}

	/// <summary>
	/// Renders the round over HUD.
	/// </summary>
	private void RenderRoundOverHUD()
	{
		
		// When the ranking is shown, the winner block is lifted 150 units to make room below it.
		float offsetYRanking = 0.0f;
		if( m_bShowPlayerScores )
			offsetYRanking = 150.0f;
		
		GUI.matrix = Matrix4x4.TRS( Vector3.zero, Quaternion.identity, new Vector3( Screen.width / 1024.0f, Screen.height / 780.0f, 1.0f ) );
		
		// Score winner Bg
		GUI.DrawTexture( new Rect( ( 1024 - m_ScoreWinnerBg.width ) / 2, 780 - m_ScoreWinnerBg.height - offsetYRanking, m_ScoreWinnerBg.width, m_ScoreWinnerBg.height ), m_ScoreWinnerBg );
		GUI.DrawTexture( new Rect( ( 1024 - m_ScoreWinnerBg.width ) / 2 - 35, 780 - m_ScoreWinnerBg.height - 70 - offsetYRanking, m_ScoreCup.width, m_ScoreCup.height ), m_ScoreCup );
		
		// An empty winner name shows the draw text instead of a winner label.
		if( m_sRoundWinnerName != "" )
			GUI.Label( new Rect( ( 1024 - m_ScoreWinnerBg.width ) / 2 + 150, 780 - m_ScoreWinnerBg.height + 30 - offsetYRanking, m_ScoreWinnerBg.width - 230, 60 ), m_sRoundWinnerName + TextManager.Instance.GetText( Text.WinRound ),m_PlayerHUDSkin.textField );
		else
			GUI.Label( new Rect( ( 1024 - m_ScoreWinnerBg.width ) / 2 + 150, 780 - m_ScoreWinnerBg.height + 30 - offsetYRanking, m_ScoreWinnerBg.width - 230, 60 ), TextManager.Instance.GetText( Text.DrawRound ),m_PlayerHUDSkin.textField );
			
		// Ranking
		if( m_bShowPlayerScores )
		{
			GUI.DrawTexture( new Rect( 0, 780 - m_RoundScoreBG.height, m_RoundScoreBG.width, m_RoundScoreBG.height ), m_RoundScoreBG );
			
			// The player's wide panel plus one narrower panel for each other player are centred on
			// x 512; for example, 4 players with widths 200 and 150 give 650, starting at 187.
			int iPlayerLength = PlayerManager.Instance.Players.Length - 1;
			int iTotalWidth = iPlayerLength * m_PlayerOtherHeadName.width + m_PlayerHeadName.width;
			GUI.DrawTexture(new Rect(512 - iTotalWidth/2, 765 - m_PlayerHeadName.height, m_PlayerHeadName.width, m_PlayerHeadName.height),m_PlayerHeadName);
			int iWin = PlayerManager.Instance.FindPlayer(m_sPlayerName).VictoryCount;
			GUI.DrawTexture(new Rect(512 - iTotalWidth/2 + 37, 702, m_Numbers[iWin].width, m_Numbers[iWin].height),m_Numbers[iWin]);
			GUI.Label( new Rect(512 - iTotalWidth/2, 683, m_PlayerHeadName.width, m_PlayerHeadName.height), PlayerManager.Instance.FindPlayer(m_sPlayerName).Name, m_PlayerHUDSkin.label );
			Color head_color = GUI.color;
			GUI.color = PlayerManager.Instance.FindPlayer(m_sPlayerName).Color;
			GUI.DrawTexture(new Rect(512 - iTotalWidth/2 + 17, 765 - m_PlayerHeadName.height, m_PlayerHead.width, m_PlayerHead.height),m_PlayerHead);
			GUI.color = head_color;
			int iPlayerOther = 0;
			foreach (PlayerInfo currentPlayer in PlayerManager.Instance.Players)
			{
				// Other players are found by reference comparison with this player's entry; each
				// is placed at the wide width + 5 + index * the narrow width, with the head drawn
				// at 0.75 scale.
				if( currentPlayer != PlayerManager.Instance.FindPlayer(m_sPlayerName))
				{
					GUI.DrawTexture(new Rect(512 - iTotalWidth/2 + m_PlayerHeadName.width + 5 + iPlayerOther * m_PlayerOtherHeadName.width, 770 - m_PlayerOtherHeadName.height, m_PlayerOtherHeadName.width, m_PlayerOtherHeadName.height),m_PlayerOtherHeadName);
					
					iWin = currentPlayer.VictoryCount;
					GUI.DrawTexture(new Rect(512 - iTotalWidth/2 + m_PlayerHeadName.width + 42 + iPlayerOther * m_PlayerOtherHeadName.width, 702, m_Numbers[iWin].width, m_Numbers[iWin].height),m_Numbers[iWin]);
					
					GUI.Label( new Rect(512 - iTotalWidth/2 + m_PlayerHeadName.width + 5 + iPlayerOther * m_PlayerOtherHeadName.width, 683, m_PlayerOtherHeadName.width, m_PlayerHeadName.height), currentPlayer.Name, m_PlayerHUDSkin.label );
					
					Color winner_color = GUI.color;
					GUI.color = currentPlayer.Color;
					
					GUI.DrawTexture(new Rect(512 - iTotalWidth/2 + 32 + m_PlayerHeadName.width + 5 + iPlayerOther * m_PlayerOtherHeadName.width, 765 - m_PlayerHeadName.height + 38, m_PlayerHead.width * 0.75f, m_PlayerHead.height * 0.75f),m_PlayerHead);
					GUI.color = winner_color;

					iPlayerOther++;
				}
			}
		}
	}

}
