using UnityEngine;

/// <summary>
/// Game info.
/// </summary>
public class GameInfo : MonoBehaviour
{
	/// <summary>
	/// This is filled lazily on first use of Instance.
	/// </summary>
	private static GameInfo 		s_Instance;
	
	/// <summary>
	/// The m_current lang.
	/// </summary>
	public ELanguage					m_currentLang;
	
	/// <summary>
	/// The m_s player name1.
	/// </summary>
	private string					m_sPlayerName1;
	
	/// <summary>
	/// The m_s player name2.
	/// </summary>
	private string					m_sPlayerName2;

	/// <summary>
	/// The m_round count, number of round
	/// </summary>
	public int						m_roundCount = 3;
	private int						m_roundMax = 10;
	
	/// <summary>
	/// The m_b player2.
	/// </summary>
	public bool 					m_bPlayer2 = true;
	
	/// <summary>
	/// The m_i num bot.
	/// </summary>
	public int						m_iNumBot = 2;
	
	/// <summary>
	/// The m_s bot names.
	/// </summary>
	private string[]				m_sBotNames = {"ChaBot", "DumBot" , "FloBot", "RouBot", "AnaBot", "KilBot"};
	
	private void Start()
	{
		// The holder is kept across scene loads so the settings carry into the match.
		DontDestroyOnLoad(this);
	}
	/// <summary>
	/// Gets the instance.
	/// </summary>
	/// <value>The instance.</value>
	public static GameInfo Instance
	{
		get
		{
			if ( s_Instance == null )
			{
				s_Instance = FindObjectOfType( typeof( GameInfo ) ) as GameInfo;
				
				if ( s_Instance == null )
					Debug.Log( "Could not locate an GameInfo object. You have to have exactly one GameInfo in the scene." );
			}
			
			return s_Instance;
		}
	}

	/// <summary>
	/// Gets or sets the name of the player one.
	/// </summary>
	/// <value>The name of the player one.</value>
	public string PlayerName1
	{
		get{ return m_sPlayerName1; }
		set{ m_sPlayerName1 = value; }
	}

	/// <summary>
	/// Gets or sets the name of the player two.
	/// </summary>
	/// <value>The name of the player two.</value>
	public string PlayerName2
	{
		get{ return m_sPlayerName2; }
		set{ m_sPlayerName2 = value; }
	}

	/// <summary>
	/// Gets or sets a value indicating whether this <see cref="GameInfo"/> player 2 activated.
	/// </summary>
	/// <value><c>true</c> if player 2 activated; otherwise, <c>false</c>.</value>
	public bool Player2Activated
	{
		get{ return m_bPlayer2; }
		set{ m_bPlayer2 = value; }
	}
	
	/// <summary>
	/// Gets or sets the number bot.
	/// </summary>
	/// <value>The number bot.</value>
	public int NumBot
	{
		get{ return m_iNumBot; }
		set{ m_iNumBot = value; }
	}

	/// <summary>
	/// Gets the bot names.
	/// </summary>
	/// <value>The bot names.</value>
	public string[] BotNames
	{
		// The backing array is returned itself, so callers can change the names held here.
		get{ return m_sBotNames; }
	}
	
	/// <summary>
	/// Gets or sets the round count.
	/// </summary>
	/// <value>The round count.</value>
	public int RoundCount
	{
		get{ return m_roundCount; }
		set{ 
			// Values outside 1..m_roundMax are ignored silently, and the old count stays.
			if( value <= m_roundMax && value > 0)
				m_roundCount = value;
		}
	}
	
	/// <summary>
	/// Gets or sets the language.
	/// </summary>
	/// <value>The language.</value>
	public ELanguage Language
	{
		set{ m_currentLang = value; }
		get{ return m_currentLang; }
	}
}
