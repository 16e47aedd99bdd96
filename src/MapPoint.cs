/// <summary>
/// A cell of the virtual map: column i (centred at x = -(i + 0.5)) and row j (centred at
/// z = j + 0.5). Two map points are equal when they name the same cell.
/// </summary>
public class MapPoint
{
	public int i;
	public int j;

	public MapPoint(int iColumn, int iRow)
	{
		i = iColumn;
		j = iRow;
	}

	public static bool operator ==(MapPoint lhs, MapPoint rhs)
	{
		if ( ReferenceEquals( lhs, rhs ) )
			return true;
		if ( ReferenceEquals( lhs, null ) || ReferenceEquals( rhs, null ) )
			return false;
		return lhs.i == rhs.i && lhs.j == rhs.j;
	}

	public static bool operator !=(MapPoint lhs, MapPoint rhs)
	{
		return !(lhs == rhs);
	}

	public override bool Equals(object obj)
	{
		return (obj as MapPoint) == this;
	}

	public override int GetHashCode()
	{
		return i * 397 ^ j;
	}

	public override string ToString()
	{
		return "(" + i + ", " + j + ")";
	}
}
