/// <summary>
/// The kinds of things the virtual map keeps per cell (see VirtualMapManager).
/// </summary>
public enum VirtualMapElement
{
	Player,
	Wall,
	Block,
	Bomb,
	Bonus,
	Disease,
	Flame,
	LavaFlow
}
