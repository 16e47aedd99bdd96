/// <summary>
/// The avatar's states. PlayerState's three tables (start handlers, stop handlers, stoppable
/// flags) are indexed by (int)EPlayerState, so the order and the count (12) must match them.
/// LoseBonus is the tables' "Stunned" slot: a bomb landed on the player.
/// </summary>
public enum EPlayerState
{
	Idle,
	Moving,
	Kicking,
	PutShield,
	UseInvisibility,
	UseTrigger,
	PutBombLine,
	Punching,
	PickBomb,
	ThrowBomb,
	LoseBonus,
	Panic
}
