/// <summary>
/// Two sets of values share this enum.
/// BombLine to Shield (0-5) index PlayerSpecialHitManagerScript.m_SpecialHitActions.
/// BombSpot, Attack and Defense (0, 1, 2) are the key slots of m_SpecialHitKeys passed to
/// ExecuteSpecialHit: the bomb key on a bomb, the special attack key, the special defense key.
/// </summary>
public enum SpecialHit
{
	BombLine = 0,
	Scarf = 1,
	Punch = 2,
	BombTrigger = 3,
	Invisible = 4,
	Shield = 5,

	BombSpot = 0,
	Attack = 1,
	Defense = 2
}
