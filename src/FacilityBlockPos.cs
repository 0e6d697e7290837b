/// <summary>
/// A cell of the block map: x is the column, y the row (row 0 is the ground row). A value type,
/// so a copy never follows later changes of the position it was taken from.
/// </summary>
public struct FacilityBlockPos
{
	public	int		x;		// 横のブロック位置
	public	int		y;		// 縦のブロック位置

	public FacilityBlockPos( int iX, int iY )
	{
		x = iX;
		y = iY;
	}

	public FacilityBlockPos( FacilityBlockPos sPos )
	{
		x = sPos.x;
		y = sPos.y;
	}

	public static bool operator ==( FacilityBlockPos sPosA, FacilityBlockPos sPosB )
	{
		return ( sPosA.x == sPosB.x ) && ( sPosA.y == sPosB.y );
	}

	public static bool operator !=( FacilityBlockPos sPosA, FacilityBlockPos sPosB )
	{
		return !( sPosA == sPosB );
	}

	public override bool Equals( object obj )
	{
		if( !( obj is FacilityBlockPos ) )
		{
			return false;
		}
		return this == (FacilityBlockPos)obj;
	}

	public override int GetHashCode()
	{
		return ( x * 397 ) ^ y;
	}
}
