/// <summary>
/// The bonuses, in the order of PlayerBonusManager.m_BonusServerAction (and of the bonus model
/// prefabs and HUD icons); 12 members, so BonusManager.m_LastBonusType is 11.
/// </summary>
public enum BonusType
{
	Bomb,
	Flame,
	Speed,
	Kick,
	Bounce,
	BombLine,
	Scarf,
	Punch,
	BombTrigger,
	SuperFlame,
	Invisible,
	Shield
}
