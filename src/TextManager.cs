using UnityEngine;

/// <summary>
/// Holds the game's texts in every language and gives them in the current GameInfo.Language.
/// It is kept across scene loads, since the level scenes use it; MapManager.StopGame destroys it
/// before the start scene is loaded again.
/// </summary>
public class TextManager : MonoBehaviour
{
	/// <summary>
	/// This is filled lazily on first use of Instance.
	/// </summary>
	private static TextManager		s_Instance;

	/// <summary>
	/// The texts, [(int)ELanguage][(int)Text].
	/// </summary>
	private string[][]				m_sTexts = new string[][]
	{
		// French
		new string[]
		{
			"Joueur 1",
			"Joueur 2",
			"Jouer",
			"Retour",
			"Durée du match : ",
			" remporte la partie !",
			" remporte la manche !",
			"Match nul !"
		},
		// English
		new string[]
		{
			"Player 1",
			"Player 2",
			"Play",
			"Back",
			"Match time: ",
			" wins the match!",
			" wins the round!",
			"Draw!"
		}
	};

	private void Start()
	{
		// Kept across scene loads: the level scenes have no TextManager of their own.
		DontDestroyOnLoad(this);
	}

	/// <summary>
	/// Gets the instance.
	/// </summary>
	/// <value>The instance.</value>
	public static TextManager Instance
	{
		get
		{
			if ( s_Instance == null )
			{
				s_Instance = FindObjectOfType( typeof( TextManager ) ) as TextManager;

				if ( s_Instance == null )
					Debug.Log( "Could not locate a TextManager object. You have to have exactly one TextManager in the scene." );
			}

			return s_Instance;
		}
	}

	/// <summary>
	/// Gets the text in the current language (English when GameInfo is missing).
	/// </summary>
	/// <returns>The text.</returns>
	/// <param name="text">Which text.</param>
	public string GetText(Text text)
	{
		ELanguage language = ELanguage.English;
		if ( GameInfo.Instance != null )
			language = GameInfo.Instance.Language;

		int iLanguage = (int)language;
		if ( iLanguage < 0 || iLanguage >= m_sTexts.Length )
			iLanguage = (int)ELanguage.English;

		int iText = (int)text;
		if ( iText < 0 || iText >= m_sTexts[iLanguage].Length )
			return "";

		return m_sTexts[iLanguage][iText];
	}
}
