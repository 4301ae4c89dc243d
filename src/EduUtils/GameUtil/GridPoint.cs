namespace EduUtils.GameUtil
{
	// A cell's place in a grid: x the row, y the column. Equal by value.
	public class GridPoint
	{
		public int x;
		public int y;

		public GridPoint(int x, int y)
		{
			this.x = x;
			this.y = y;
		}

		public override bool Equals(object obj)
		{
			GridPoint other = obj as GridPoint;
			return other != null && other.x == x && other.y == y;
		}

		public override int GetHashCode()
		{
			return x * 397 ^ y;
		}
	}
}
