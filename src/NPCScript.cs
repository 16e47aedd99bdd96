using UnityEngine;
using System.Collections;

/// <summary>
/// The bot's mind. Enabled by MapManager at the start of a round for computer players; thinks
/// every m_fThinkDelay seconds on Invoke (MapManager and PlayerEvents cancel it) and hands its path
/// to NPCMoveController. Each cell gets the time before flames or lava reach it: the bot flees a
/// cell that will burn, bombs blocks and visible players when a safe cell can still be reached,
/// and otherwise walks to the nearest bonus or bomb spot.
/// </summary>
public class NPCScript : MonoBehaviour
{
	public float m_fThinkDelay = 0.2f;
	// the fuse allowed for the bot's next bomb (the quick explosion disease's, the shortest)
	public float m_fBombDelay = 1f;
	// seconds kept between leaving a cell and the flames reaching it
	public float m_fSafetyMargin = 0.3f;
	// seconds the lava takes to run one cell (LavaflowController runs 2.87 cells a second)
	public float m_fLavaCellTime = 0.3f;

	private const float SAFE = float.MaxValue;
	// the time given to cells the bot may cross but should not stay in
	private const float LATER = 5;
	private static int[][] s_iDirections = new int[][]{new int[] {1,0}, new int[] {-1,0}, new int[] {0,1}, new int[] {0,-1}};
	private MapPoint[,] m_Parents;
	// the last next lava cell seen, and the way the lava runs
	private MapPoint m_LavaCell = null;
	private int[] m_iLavaDirection = null;

	private void OnEnable(){
		Invoke("Think", m_fThinkDelay);
	}

	// sent by PlayerEvents when the bot runs into a bomb: it stops and thinks again at once
	private void OnCollide(){
		if (!enabled){
			return;
		}
		SendMessage("StopMove");
		CancelInvoke("Think");
		Think();
	}

	private void Think(){
		Invoke("Think", m_fThinkDelay);
		MapManager map = MapManager.Instance;
		PlayerBombManagerScript bombManager = GetComponent<PlayerBombManagerScript>();
		PlayerSpecialHitManagerScript specialHits = GetComponent<PlayerSpecialHitManagerScript>();
		MapPoint start = map.GetCellMapPoint(transform.position);
		float[,] fDanger = ComputeDanger(null, 0);
		MapPoint target = null;
		if (fDanger[start.i, start.j] < SAFE){
			// With no way out in time, the bot tries one with no margin as if half a cell ahead on it.
			target = Search(start, fDanger, false, m_fSafetyMargin);
			if (target == null){
				target = Search(start, fDanger, false, -0.5f / GetComponent<PlayerController>().GetCoeffMove());
			}
		}
		else if (bombManager.HasBombTriggersOnMap() || specialHits.IsInvoking("ApplyBombTrigger")){
			// Out of their reach, the bot sets its remote bombs off, and lays none while they go off.
			if (!specialHits.IsInvoking("ApplyBombTrigger")){
				SendMessage("ExecuteSpecialHit", (int)SpecialHit.Attack);
			}
		}
		else if (bombManager.CanIPutBomb() && !Holds(transform.position, VirtualMapElement.Bomb) &&
				Blast(start, bombManager.GetFlameSize(), 0, null)){
			target = Search(start, ComputeDanger(start, bombManager.GetFlameSize()), false, m_fSafetyMargin);
			if (target != null){
				SendMessage("TryPutBombClient");
			}
		}
		if (target == null){
			target = Search(start, fDanger, true, m_fSafetyMargin);
		}
		ArrayList listPath = new ArrayList();
		for (MapPoint cell = (target != null) ? target : start; cell != null; cell = (cell == start) ? null : m_Parents[cell.i, cell.j]){
			listPath.Insert(0, map.GetCellCenter(cell));
		}
		GetComponent<NPCMoveController>().SetPath(listPath);
	}

	/// <summary>
	/// Per cell, the seconds before flames or lava reach it (SAFE when none will), with one more
	/// bomb of the bot's own in the cell extraBomb when it is not null.
	/// </summary>
	private float[,] ComputeDanger(MapPoint extraBomb, float fExtraStrength){
		MapManager map = MapManager.Instance;
		float[,] fDanger = new float[map.m_BoardWidth, map.m_BoardDepth];
		MapPoint lavaCell = null;
		for (int i = 0; i < map.m_BoardWidth; i++){
			for (int j = 0; j < map.m_BoardDepth; j++){
				MapPoint cell = new MapPoint(i, j);
				Vector3 vPosition = map.GetCellCenter(cell);
				if (MapLavaflowManager.Instance.IsNextLavaFlowMapPoint(cell) && !Holds(vPosition, VirtualMapElement.LavaFlow)){
					lavaCell = cell;
				}
				fDanger[i, j] = Holds(vPosition, VirtualMapElement.Flame) ? 0 : SAFE;
			}
		}
		// From its next cell the lava runs straight on, a cell every m_fLavaCellTime, and turns a
		// quarter round the spiral at the board's edge or at older lava (a new run starts so too).
		if (lavaCell != null && m_LavaCell != null && lavaCell != m_LavaCell){
			int[] iStep = new int[]{lavaCell.i - m_LavaCell.i, lavaCell.j - m_LavaCell.j};
			m_iLavaDirection = (Mathf.Abs(iStep[0]) + Mathf.Abs(iStep[1]) == 1) ? iStep : Turn(m_iLavaDirection);
		}
		m_LavaCell = (lavaCell != null) ? lavaCell : m_LavaCell;
		int[] iAhead = m_iLavaDirection;
		lavaCell = m_LavaCell;
		for (int k = 0; lavaCell != null && k * m_fLavaCellTime < LATER; k++){
			fDanger[lavaCell.i, lavaCell.j] = Mathf.Min(fDanger[lavaCell.i, lavaCell.j], k * m_fLavaCellTime);
			if (iAhead != null && !IsLavaWay(lavaCell, iAhead)){
				iAhead = Turn(iAhead);
			}
			lavaCell = (iAhead != null && IsLavaWay(lavaCell, iAhead)) ? new MapPoint(lavaCell.i + iAhead[0], lavaCell.j + iAhead[1]) : null;
		}
		ArrayList listBombs = map.GetVirtualMapElements(VirtualMapElement.Bomb);
		int iCount = listBombs.Count + ((extraBomb != null) ? 1 : 0);
		MapPoint[] cells = new MapPoint[iCount];
		float[] fTimes = new float[iCount];
		float[] fStrengths = new float[iCount];
		for (int iBomb = 0; iBomb < listBombs.Count; iBomb++){
			GameObject goBomb = (GameObject)listBombs[iBomb];
			BombBasicScript bomb = goBomb.GetComponent<BombBasicScript>();
			cells[iBomb] = map.GetCellMapPoint(goBomb.transform.position);
			fStrengths[iBomb] = bomb.m_flameStrength;
			// A moving bomb goes off once it settles; the bot's own remote bombs when it chooses.
			fTimes[iBomb] = goBomb.GetComponent<BombController>().IsMoving() ? 0 : Mathf.Max(0, bomb.GetExplodeDelay());
			if (bomb.m_timeBeforeExplode <= 0 && !bomb.m_hasExploded && bomb.m_owner == gameObject){
				fTimes[iBomb] = LATER;
			}
		}
		if (extraBomb != null){
			cells[iCount - 1] = extraBomb;
			fTimes[iCount - 1] = m_fBombDelay;
			fStrengths[iCount - 1] = fExtraStrength;
		}
		// The bombs in order of explosion: one that earlier flames reach explodes with them.
		bool[] bDone = new bool[iCount];
		for (int iDone = 0; iDone < iCount; iDone++){
			int iNext = -1;
			for (int iBomb = 0; iBomb < iCount; iBomb++){
				if (!bDone[iBomb] && (iNext < 0 || fTimes[iBomb] < fTimes[iNext])){
					iNext = iBomb;
				}
			}
			bDone[iNext] = true;
			Blast(cells[iNext], fStrengths[iNext], fTimes[iNext], fDanger);
			for (int iBomb = 0; iBomb < iCount; iBomb++){
				if (map.IsInVirtualMap(map.GetCellCenter(cells[iBomb]))){
					fTimes[iBomb] = Mathf.Min(fTimes[iBomb], fDanger[cells[iBomb].i, cells[iBomb].j]);
				}
			}
		}
		return fDanger;
	}

	// a quarter turn round the lava's spiral
	private int[] Turn(int[] iDirection){
		return (iDirection != null) ? new int[]{-iDirection[1], iDirection[0]} : null;
	}

	// true when the next cell that way is on the board and holds no lava yet
	private bool IsLavaWay(MapPoint cell, int[] iDirection){
		Vector3 vNext = MapManager.Instance.GetCellCenter(new MapPoint(cell.i + iDirection[0], cell.j + iDirection[1]));
		return MapManager.Instance.IsInVirtualMap(vNext) && !Holds(vNext, VirtualMapElement.LavaFlow);
	}

	/// <summary>
	/// Marks in fDanger (if any) with the time the cells that a bomb of that strength in the cell
	/// burns: its own and up to strength - 1 each way, cut by walls, blocks and bombs, as
	/// BombExplosionScript does. True when it reaches a block or a visible player but the bot.
	/// </summary>
	private bool Blast(MapPoint cell, float fStrength, float fTime, float[,] fDanger){
		MapManager map = MapManager.Instance;
		bool bHit = false;
		if (fDanger != null && map.IsInVirtualMap(map.GetCellCenter(cell))){
			fDanger[cell.i, cell.j] = Mathf.Min(fDanger[cell.i, cell.j], fTime);
		}
		foreach (int[] iDirection in s_iDirections){
			for (int k = 1; k < fStrength; k++){
				MapPoint reached = new MapPoint(cell.i + iDirection[0] * k, cell.j + iDirection[1] * k);
				Vector3 vPosition = map.GetCellCenter(reached);
				if (!map.IsInVirtualMap(vPosition) || Holds(vPosition, VirtualMapElement.Wall)){
					break;
				}
				if (Holds(vPosition, VirtualMapElement.Block)){
					bHit = true;
					break;
				}
				if (fDanger != null){
					fDanger[reached.i, reached.j] = Mathf.Min(fDanger[reached.i, reached.j], fTime);
				}
				if (IsAnOtherPlayerIn(vPosition)){
					bHit = true;
				}
				if (Holds(vPosition, VirtualMapElement.Bomb)){
					break;
				}
			}
		}
		return bHit;
	}

	// true when the cell of the position holds an element of one of those types
	private bool Holds(Vector3 vPosition, params VirtualMapElement[] types){
		foreach (VirtualMapElement type in types){
			if (!MapManager.Instance.IsACellWithout(type, vPosition)){
				return true;
			}
		}
		return false;
	}

	// true when a visible player other than the bot stands in the cell of the position
	private bool IsAnOtherPlayerIn(Vector3 vPosition){
		foreach (GameObject goPlayer in MapManager.Instance.FindVirtualMapElements(VirtualMapElement.Player, vPosition)){
			if (goPlayer != gameObject && !goPlayer.GetComponent<PlayerSpecialHitManagerScript>().IsInvisible()){
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Breadth-first search from the bot's cell over the cells it can walk and leave fMargin seconds
	/// before they burn, not through other players (who may lay a bomb) when fMargin > 0; fills
	/// m_Parents. Returns the nearest safe cell, or with bTargets, over safe cells only, the nearest
	/// other than the bot's own that holds a bonus or is a bomb spot; null when none.
	/// </summary>
	private MapPoint Search(MapPoint start, float[,] fDanger, bool bTargets, float fMargin){
		MapManager map = MapManager.Instance;
		PlayerBombManagerScript bombManager = GetComponent<PlayerBombManagerScript>();
		float fCellTime = 1 / GetComponent<PlayerController>().GetCoeffMove();
		m_Parents = new MapPoint[map.m_BoardWidth, map.m_BoardDepth];
		int[,] iSteps = new int[map.m_BoardWidth, map.m_BoardDepth];
		m_Parents[start.i, start.j] = start;
		ArrayList listQueue = new ArrayList();
		listQueue.Add(start);
		for (int iQueue = 0; iQueue < listQueue.Count; iQueue++){
			MapPoint cell = (MapPoint)listQueue[iQueue];
			Vector3 vPosition = map.GetCellCenter(cell);
			if (fDanger[cell.i, cell.j] == SAFE && (!bTargets || (cell != start && (Holds(vPosition, VirtualMapElement.Bonus) ||
					(bombManager.CanIPutBomb() && Blast(cell, bombManager.GetFlameSize(), 0, null)))))){
				return cell;
			}
			foreach (int[] iDirection in s_iDirections){
				MapPoint next = new MapPoint(cell.i + iDirection[0], cell.j + iDirection[1]);
				Vector3 vNext = map.GetCellCenter(next);
				if (!map.IsInVirtualMap(vNext) || m_Parents[next.i, next.j] != null || (!bTargets && fMargin > 0 && IsAnOtherPlayerIn(vNext)) ||
						Holds(vNext, VirtualMapElement.Wall, VirtualMapElement.Block, VirtualMapElement.Bomb, VirtualMapElement.LavaFlow)){
					continue;
				}
				// The bot must be out of the cell, at the centre of the one after, before it burns.
				iSteps[next.i, next.j] = iSteps[cell.i, cell.j] + 1;
				if (bTargets ? fDanger[next.i, next.j] < SAFE : fDanger[next.i, next.j] <= (iSteps[next.i, next.j] + 1) * fCellTime + fMargin){
					continue;
				}
				m_Parents[next.i, next.j] = cell;
				listQueue.Add(next);
			}
		}
		return null;
	}
}
