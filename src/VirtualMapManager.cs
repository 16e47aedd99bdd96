using System.Collections;
using UnityEngine;

/// <summary>
/// The virtual map of the board: which players, walls, blocks, bombs, bonuses, diseases, flames and
/// lava cells are in which cell. MapManager derives from it and holds the board size
/// (m_BoardWidth x m_BoardDepth cells of size 1); cell (i, j) is centred at x = -(i + 0.5),
/// z = j + 0.5, the snapping rule of the bomb code (x = -Floor(|x|) - 0.5, z = Floor(|z|) + 0.5).
///
/// Elements are GameObjects kept per type in order of addition, each with the cell it was last
/// put in; flames are temporary elements counted per cell, since several flames may overlap.
/// Destroyed GameObjects are dropped from the lists whenever the lists are read.
///
/// A free cell is on the board and holds no wall, block, bomb, bonus, disease, flame or lava;
/// players do not take a cell (bombs are laid under and beside them, bonuses and diseases fall
/// where they stand). Off the board a cell holds only what was put there: IsACellWithout says true
/// unless an element of that type was registered in it (the lava registers the cells it reaches,
/// so it adds each one once), and IsAFreeCell says false.
/// </summary>
public class VirtualMapManager : MonoBehaviour
{
	private const int			ELEMENT_TYPE_COUNT = 8;

	/// <summary>
	/// Per element type, the GameObjects in order of addition.
	/// </summary>
	private ArrayList[]			m_listElements = null;

	/// <summary>
	/// Per element type, the cell (MapPoint) of each entry of m_listElements, at the same index.
	/// </summary>
	private ArrayList[]			m_listElementCells = null;

	/// <summary>
	/// Per element type, the count of temporary elements by cell (MapPoint to int).
	/// </summary>
	private Hashtable[]			m_hashTempCounts = null;

	/**************************/
	/********* BOARD **********/
	/**************************/
	/// <summary>
	/// Number of cells along x (columns); MapManager's m_BoardWidth.
	/// </summary>
	protected virtual int VirtualMapWidth
	{
		get
		{
			MapManager map = this as MapManager;
			return (map != null) ? map.m_BoardWidth : 0;
		}
	}

	/// <summary>
	/// Number of cells along z (rows); MapManager's m_BoardDepth.
	/// </summary>
	protected virtual int VirtualMapDepth
	{
		get
		{
			MapManager map = this as MapManager;
			return (map != null) ? map.m_BoardDepth : 0;
		}
	}

	private void InitVirtualMap()
	{
		if (m_listElements != null){
			return;
		}
		m_listElements = new ArrayList[ELEMENT_TYPE_COUNT];
		m_listElementCells = new ArrayList[ELEMENT_TYPE_COUNT];
		m_hashTempCounts = new Hashtable[ELEMENT_TYPE_COUNT];
		for (int iType = 0; iType < ELEMENT_TYPE_COUNT; iType++){
			m_listElements[iType] = new ArrayList();
			m_listElementCells[iType] = new ArrayList();
			m_hashTempCounts[iType] = new Hashtable();
		}
	}

	/// <summary>
	/// The cell holding a position (also off the board).
	/// </summary>
	public MapPoint GetCellMapPoint(Vector3 vPosition)
	{
		return new MapPoint(Mathf.FloorToInt(-vPosition.x), Mathf.FloorToInt(vPosition.z));
	}

	/// <summary>
	/// The centre of a cell, at y 0.
	/// </summary>
	public Vector3 GetCellCenter(MapPoint cell)
	{
		return new Vector3(-(cell.i + 0.5f), 0, cell.j + 0.5f);
	}

	private bool IsOnBoard(MapPoint cell)
	{
		return cell.i >= 0 && cell.i < VirtualMapWidth && cell.j >= 0 && cell.j < VirtualMapDepth;
	}

	/// <summary>
	/// True when the position is on the board.
	/// </summary>
	public bool IsInVirtualMap(Vector3 vPosition)
	{
		return IsOnBoard(GetCellMapPoint(vPosition));
	}

	/**************************/
	/******** ELEMENTS ********/
	/**************************/
	private int IndexOfElement(VirtualMapElement type, GameObject go)
	{
		ArrayList listElements = m_listElements[(int)type];
		for (int iIndex = 0; iIndex < listElements.Count; iIndex++){
			if (ReferenceEquals(listElements[iIndex], go)){
				return iIndex;
			}
		}
		return -1;
	}

	/// <summary>
	/// Drops the entries whose GameObject was destroyed.
	/// </summary>
	private void PurgeDestroyed(VirtualMapElement type)
	{
		ArrayList listElements = m_listElements[(int)type];
		for (int iIndex = listElements.Count - 1; iIndex >= 0; iIndex--){
			if ((GameObject)listElements[iIndex] == null){
				listElements.RemoveAt(iIndex);
				m_listElementCells[(int)type].RemoveAt(iIndex);
			}
		}
	}

	private void SetElementCell(VirtualMapElement type, GameObject go, MapPoint cell)
	{
		int iIndex = IndexOfElement(type, go);
		if (iIndex < 0){
			m_listElements[(int)type].Add(go);
			m_listElementCells[(int)type].Add(cell);
		}
		else {
			m_listElementCells[(int)type][iIndex] = cell;
		}
	}

	/// <summary>
	/// Puts the GameObject in the cell of its position (an object already in the map is moved there).
	/// </summary>
	public void AddVirtualMapElement(VirtualMapElement type, GameObject go)
	{
		InitVirtualMap();
		if (go == null){
			return;
		}
		SetElementCell(type, go, GetCellMapPoint(go.transform.position));
	}

	public void RemoveVirtualMapElement(VirtualMapElement type, GameObject go)
	{
		InitVirtualMap();
		for (int iIndex = m_listElements[(int)type].Count - 1; iIndex >= 0; iIndex--){
			if (ReferenceEquals(m_listElements[(int)type][iIndex], go)){
				m_listElements[(int)type].RemoveAt(iIndex);
				m_listElementCells[(int)type].RemoveAt(iIndex);
			}
		}
	}

	/// <summary>
	/// Moves the GameObject to the cell of vNextPosition; an object not in the map is added there.
	/// </summary>
	public void MoveVirtualMapElement(VirtualMapElement type, GameObject go, Vector3 vPreviousPosition, Vector3 vNextPosition)
	{
		InitVirtualMap();
		if (go == null){
			return;
		}
		SetElementCell(type, go, GetCellMapPoint(vNextPosition));
	}

	/// <summary>
	/// Counts one more temporary element (a flame) in the cell of the position.
	/// </summary>
	public void AddVirtualMapTempElement(VirtualMapElement type, Vector3 vPosition)
	{
		InitVirtualMap();
		MapPoint cell = GetCellMapPoint(vPosition);
		Hashtable hashCounts = m_hashTempCounts[(int)type];
		int iCount = hashCounts.ContainsKey(cell) ? (int)hashCounts[cell] : 0;
		hashCounts[cell] = iCount + 1;
	}

	/// <summary>
	/// Counts one temporary element less in the cell of the position.
	/// </summary>
	public void RemoveVirtualMapTempElement(VirtualMapElement type, Vector3 vPosition)
	{
		InitVirtualMap();
		MapPoint cell = GetCellMapPoint(vPosition);
		Hashtable hashCounts = m_hashTempCounts[(int)type];
		if (!hashCounts.ContainsKey(cell)){
			return;
		}
		int iCount = (int)hashCounts[cell] - 1;
		if (iCount <= 0){
			hashCounts.Remove(cell);
		}
		else {
			hashCounts[cell] = iCount;
		}
	}

	/// <summary>
	/// Number of GameObjects of that type in the map (temporary elements not counted).
	/// </summary>
	public int GetNumVirtualMapElements(VirtualMapElement type)
	{
		InitVirtualMap();
		PurgeDestroyed(type);
		return m_listElements[(int)type].Count;
	}

	/// <summary>
	/// The GameObjects of that type, in order of addition (a copy: the caller may change the map
	/// while going through it).
	/// </summary>
	public ArrayList GetVirtualMapElements(VirtualMapElement type)
	{
		InitVirtualMap();
		PurgeDestroyed(type);
		return new ArrayList(m_listElements[(int)type]);
	}

	/// <summary>
	/// The GameObjects of that type in the cell of the position.
	/// </summary>
	public ArrayList FindVirtualMapElements(VirtualMapElement type, Vector3 vPosition)
	{
		InitVirtualMap();
		PurgeDestroyed(type);
		return FindInCell(type, GetCellMapPoint(vPosition));
	}

	private ArrayList FindInCell(VirtualMapElement type, MapPoint cell)
	{
		ArrayList listFound = new ArrayList();
		ArrayList listCells = m_listElementCells[(int)type];
		for (int iIndex = 0; iIndex < listCells.Count; iIndex++){
			if ((MapPoint)listCells[iIndex] == cell){
				listFound.Add(m_listElements[(int)type][iIndex]);
			}
		}
		return listFound;
	}

	private bool HasInCell(VirtualMapElement type, MapPoint cell)
	{
		if (m_hashTempCounts[(int)type].ContainsKey(cell)){
			return true;
		}
		ArrayList listCells = m_listElementCells[(int)type];
		for (int iIndex = 0; iIndex < listCells.Count; iIndex++){
			if ((MapPoint)listCells[iIndex] == cell &&
					(GameObject)m_listElements[(int)type][iIndex] != null){
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Empties the map and destroys the board elements it holds (players are left alone).
	/// </summary>
	public void FlushVirtualMap()
	{
		InitVirtualMap();
		for (int iType = 0; iType < ELEMENT_TYPE_COUNT; iType++){
			if (iType != (int)VirtualMapElement.Player){
				foreach (GameObject go in m_listElements[iType]){
					if (go != null){
						Destroy(go);
					}
				}
			}
			m_listElements[iType].Clear();
			m_listElementCells[iType].Clear();
			m_hashTempCounts[iType].Clear();
		}
	}

	/**************************/
	/********* CELLS **********/
	/**************************/
	/// <summary>
	/// True when the cell of the position holds nothing of that type (off the board too).
	/// </summary>
	public bool IsACellWithout(VirtualMapElement type, Vector3 vPosition)
	{
		InitVirtualMap();
		return !HasInCell(type, GetCellMapPoint(vPosition));
	}

	private bool IsAFreeCell(MapPoint cell)
	{
		if (!IsOnBoard(cell)){
			return false;
		}
		return !HasInCell(VirtualMapElement.Wall, cell) &&
			!HasInCell(VirtualMapElement.Block, cell) &&
			!HasInCell(VirtualMapElement.Bomb, cell) &&
			!HasInCell(VirtualMapElement.Bonus, cell) &&
			!HasInCell(VirtualMapElement.Disease, cell) &&
			!HasInCell(VirtualMapElement.Flame, cell) &&
			!HasInCell(VirtualMapElement.LavaFlow, cell);
	}

	/// <summary>
	/// True when the cell of the position is on the board and holds no wall, block, bomb, bonus,
	/// disease, flame or lava (players do not count).
	/// </summary>
	public bool IsAFreeCell(Vector3 vPosition)
	{
		InitVirtualMap();
		return IsAFreeCell(GetCellMapPoint(vPosition));
	}

	/// <summary>
	/// The centres (y 0) of all free cells, row by row.
	/// </summary>
	public ArrayList GetAllFreePositions()
	{
		InitVirtualMap();
		ArrayList listPositions = new ArrayList();
		for (int j = 0; j < VirtualMapDepth; j++){
			for (int i = 0; i < VirtualMapWidth; i++){
				MapPoint cell = new MapPoint(i, j);
				if (IsAFreeCell(cell)){
					listPositions.Add(GetCellCenter(cell));
				}
			}
		}
		return listPositions;
	}

	/// <summary>
	/// The centre (y 0) of the free cell nearest to the position (on the ground plane), the
	/// position's own cell included; Vector3.zero when no cell is free.
	/// </summary>
	public Vector3 GetNearestFreePosition(Vector3 vPosition)
	{
		Vector3 vNearest = Vector3.zero;
		float fNearestDistance = float.MaxValue;
		foreach (Vector3 vFree in GetAllFreePositions()){
			float fDx = vFree.x - vPosition.x;
			float fDz = vFree.z - vPosition.z;
			float fDistance = fDx * fDx + fDz * fDz;
			if (fDistance < fNearestDistance){
				fNearestDistance = fDistance;
				vNearest = vFree;
			}
		}
		return vNearest;
	}

	/**************************/
	/********* EVENTS *********/
	/**************************/
	/// <summary>
	/// The swap-avatars disease (invoked by name on MapManager): each living player, in the order of
	/// the map's player list, takes the position the next one had (the last takes the first's).
	/// The teleport goes through the AskForTeleport message, which the enabled one of
	/// PlayerController (humans) and NPCMoveController (bots) carries out.
	/// </summary>
	public void InversAvatarPositions()
	{
		ArrayList listPlayers = GetVirtualMapElements(VirtualMapElement.Player);
		if (listPlayers.Count < 2){
			return;
		}
		Vector3[] vPositions = new Vector3[listPlayers.Count];
		for (int iPlayer = 0; iPlayer < listPlayers.Count; iPlayer++){
			vPositions[iPlayer] = ((GameObject)listPlayers[iPlayer]).transform.localPosition;
		}
		for (int iPlayer = 0; iPlayer < listPlayers.Count; iPlayer++){
			GameObject goPlayer = (GameObject)listPlayers[iPlayer];
			goPlayer.SendMessage("AskForTeleport", vPositions[(iPlayer + 1) % listPlayers.Count]);
		}
	}
}
