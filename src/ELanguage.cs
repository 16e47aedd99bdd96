/// <summary>
/// The languages of the game's texts (GameInfo.Language, TextManager).
/// </summary>
public enum ELanguage
{
	French,
	English
}
