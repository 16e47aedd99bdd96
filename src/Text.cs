/// <summary>
/// The localised texts TextManager.GetText returns.
/// </summary>
public enum Text
{
	PlayerName1,
	PlayerName2,
	Play,
	Back,
	MatchTime,
	WinMatch,
	WinRound,
	DrawRound
}
