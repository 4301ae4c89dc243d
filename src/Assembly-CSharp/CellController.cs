/*
 * Once at start, finds this cell's row and column in the parent's grid and collects every other
 * grid element within neighbourDistance world units as a neighbour.
 */
using UnityEngine;
using System.Collections.Generic;
using EduUtils.Visual;
using EduUtils.GameUtil;

public class CellController : MonoBehaviour {
	public float neighbourDistance = 1.48f;
	public GridPoint position;
	public List<ObjectSequence> neighbours = new List<ObjectSequence>();
	
	MultiDimensionalSpriteArray[] grid;

	void Start () {
		// Start rebuilds the list, so any neighbours assigned in the inspector are discarded.
		neighbours = new List<ObjectSequence>();
		grid = transform.parent.gameObject.GetComponent<TrapTheMouse>().grid;
		for(int i = 0; i < grid.Length; i++){
			for(int j = 0; j < grid[i].elements.Length; j++){
				if(grid[i][j].gameObject == gameObject){
					position = new GridPoint(i, j);
				}else{
					float distanceBetween = Vector3.Distance(grid[i][j].transform.position, transform.position);
					if(distanceBetween <= neighbourDistance){
						neighbours.Add(grid[i][j]);
					}
				}
			}
		}
	}
}
