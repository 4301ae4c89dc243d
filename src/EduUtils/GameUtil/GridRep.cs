using System;
using System.Collections.Generic;
using UnityEngine;
using EduUtils.Visual;

namespace EduUtils.GameUtil
{
	// A grid of cells: rows of GameObjects.
	[Serializable]
	public class GridRep
	{
		public MultiDimensionalGameObjectArray[] elements;

		public int Length { get { return elements.Length; } }
		public int rows { get { return elements.Length; } }
		public int cols { get { return elements.Length > 0 ? elements[0].elements.Length : 0; } }

		public MultiDimensionalGameObjectArray this[int row] { get { return elements[row]; } }

		// The row and column of a cell, or null if it is not in the grid.
		public GridPoint getPositionOfDirectChild(GameObject cell)
		{
			for (int i = 0; i < elements.Length; i++)
				for (int j = 0; j < elements[i].elements.Length; j++)
					if (elements[i][j] == cell) return new GridPoint(i, j);
			return null;
		}

		// The up to four orthogonal neighbours inside the grid.
		public GridPoint[] getNeighbors(GridPoint point)
		{
			List<GridPoint> result = new List<GridPoint>();
			GridPoint[] around = {
				new GridPoint(point.x - 1, point.y), new GridPoint(point.x + 1, point.y),
				new GridPoint(point.x, point.y - 1), new GridPoint(point.x, point.y + 1) };
			foreach (GridPoint p in around)
				if (p.x >= 0 && p.x < elements.Length && p.y >= 0 && p.y < elements[p.x].elements.Length)
					result.Add(p);
			return result.ToArray();
		}
	}
}
