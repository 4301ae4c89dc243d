/*
 * Runs one level of a grid merge puzzle. Each turn picks a fruit type for rightObject, and the
 * player clicks an empty cell to place a fruit of that type there. A flood fill then collects the
 * connected cells of that type. Three or more slide into the clicked cell, which moves to its next
 * sprite, and that cell is checked again for a further chain before a new turn starts. A fruit
 * reaching its last sprite counts as a finished pie and fills the next side slot; filling every
 * slot ends the level, while a full grid with no match raises EndGame(0).
 */
using UnityEngine;
using UnityEngine.Events;
using EduUtils.Visual;
using EduUtils.GameUtil;
using System;
using System.Collections.Generic;
using DG.Tweening;
using System.Collections;
using EduUtils.Events;

public class MakeCherryPies : MonoBehaviour 
{
	//Public
    public ParticleSystemCleaner goodEffectPrefab;
    public ParticleSystemCleaner puffEffectPrefab;
    public ParticleSystemCleaner endEffectPrefab;

	public GridRep grid;
	public ObjectSequence rightObject;
	public ObjectSequence[] sideObjects;
	public GameObject fruitObjectPrefab;
	public GameObject thickPrefab;
	/// <summary>
	/// Cleared on each placement and set again only when putQ starts a new turn, so clicks during a
	/// match or chain are ignored.
	/// </summary>
	public bool canClick;
	
	//Privates
	private TimeCalculator timeCalc;
	/// <summary>
	/// Also indexes sideObjects, so it picks the slot for the next tick.
	/// </summary>
	private int nrOfPiesDone;
    /// <summary>
    /// Ticks are instantiated without a parent, so they outlive the level object unless destroyed
    /// separately.
    /// </summary>
    [HideInInspector]
	public List<GameObject> thicks;
	/// <summary>
	/// Once set, putQ returns at once, so no turn starts after the last pie.
	/// </summary>
	private bool isEnd;

    private event UnityAction makeCherryPiesLevelDone;
    /// <summary>
    /// Only subscribing and unsubscribing are exposed; the backing event is raised inside this
    /// class after a null check.
    /// </summary>
    public event UnityAction MakeCherryPiesLevelDone
    {
        add
        {
            makeCherryPiesLevelDone += value;
        }
        remove
        {
            makeCherryPiesLevelDone -= value;
        }
    }

    private event UnityAction<int> doSound;
    /// <summary>
    /// Raised with 0 on a placement and 1 on a match or level finish.
    /// </summary>
    public event UnityAction<int> DoSound
    {
        add
        {
            doSound += value;
        }
        remove
        {
            doSound -= value;
        }
    }

    private event UnityAction<int> endGame;
    /// <summary>
    /// Raised with 0 when the grid is full and no match formed.
    /// </summary>
    public event UnityAction<int> EndGame
    {
        add
        {
            endGame += value;
        }
        remove
        {
            endGame -= value;
        }
    }
	
	void Start()
	{
		for( int i = 0; i < grid.Length; i++)
		{
			for( int o = 0; o < grid[i].elements.Length; o++)
			{	
				//get or add component mouse event to each
                grid[i][o].GetOrAddComponent<MouseEventSystem>().MouseEvent += GridCellClicked;
			}
		}
		
		// putQ without arguments picks the first type and enables clicks.
		nrOfPiesDone = 0;
		thicks = new List<GameObject>();
		
		putQ();
	}

	void GridCellClicked(GameObject target, MouseEventType type)
	{
        if (!canClick) { return; }

        if (type != MouseEventType.CLICK) { return; }

        // A cell whose own sequence shows child 2 can't take a fruit.
        if (target.GetComponent<ObjectSequence>().CurrentChildIndex == 2) { return; }
		
        // The code treats child 3 as a cell's fruit, so a cell with more than three children is
        // occupied.
        if (target.transform.childCount > 3) { return; }

        //STOP CLICK, CANT CLICK UNTIL PUT Q!
        canClick = false;
        
        if (doSound != null)
        {
            doSound(0);
        }

		//Get which index on grid
		GridPoint curPoint = grid.getPositionOfDirectChild(target);
		
		//Instantiate
		GameObject fruitInstance = Instantiate(fruitObjectPrefab, target.transform.position, Quaternion.identity);
		
		//Set correct index
		fruitInstance.transform.parent = target.transform;
		// The fruit shows this turn's type, which is also the type searched for next.
		fruitInstance.GetComponent<ObjectSequence>().setCurrentChildIndex((int)rightObject.CurrentChildIndex);

        Instantiate(puffEffectPrefab, target.transform.position, Quaternion.identity);

        CheckIfTwoOtherNearby(curPoint, rightObject.CurrentChildIndex);
	}
	
	void CheckIfTwoOtherNearby(GridPoint currentPosition,uint rightObjectIndex)
	{
        // Reached from a chain when the upgraded index lies beyond rightObject's children; no
        // match is searched and a new turn starts.
        if (rightObjectIndex >= rightObject.children.Length)
        {
            putQ();
            return;
        }

		//resolve queue
        //create array to hold good togther
		List<GridPoint> goodGroup = new List<GridPoint>();
        
        //add current point
        goodGroup.Add(currentPosition);

        // getGoodNeighbors extends and returns the same list as goodGroup, so group[0] stays the
        // clicked cell and a count of 3 means two matching neighbours plus the clicked cell.
        List<GridPoint> getGroup = new List<GridPoint>();
		//check for good neighbors
        getGroup = getGoodNeighbors( grid.getNeighbors(currentPosition), rightObjectIndex, goodGroup);

	    //if array has more than 2 element its a current match, let them come together
		if(getGroup.Count < 3)
        {
            // The grid is checked for fullness only when no match formed.
            if (IsGridFull())
            {
                // Stops any running match coroutine before reporting the end.
                StopAllCoroutines();
                //GRID FULL, END GAME
                if (endGame != null)
                {
                    endGame(0);
                }
            }
            else
            {
                Debug.Log("no good group yet!");
                putQ();
            }
		}
        else
        {
            //start match
            Debug.Log("Good group found!");
            StartCoroutine( doGoodMatch(getGroup));
        }

        
	}

    bool IsGridFull()
    {
        bool isFull = true;
        // A cell with fewer than four children has no fruit, so one such cell makes the grid not
        // full.
        for( int i = 0; i < grid.rows; i++)
        {
            for( int o = 0; o < grid.cols; o++)
            {
                //find each fruit on row that isnt zero
                if(grid[i][o].transform.childCount < 4)
                {
                    //==3 could have the brush, simple get out one with less than 3
                    isFull = false;
                    // break leaves only the inner loop, but once isFull is false nothing sets it
                    // back.
                    break;
                }
            }
        }

        return isFull;
    }
	
	IEnumerator doGoodMatch(List<GridPoint> group)
	{
		//set origin	
		Transform origin = grid[group[0].x][group[0].y].transform;
		
		//move all to origin
		for( int i = 1; i < group.Count; i++)
		{
			GridPoint curPoint = group[i];
		
			// Each other cell's fruit slides to the origin over 0.5 seconds; the 0.6 second wait
			// below covers that.
			Transform target = grid[curPoint.x][curPoint.y].transform.GetChild(3);

            target.DOMove(origin.position, .5f);
		}

		//wait for move
		yield return new WaitForSeconds(.6f);

        //destroy move obj
        for (int i = 1; i < group.Count; i++)
        {
            // Only cells still holding a fruit are cleared.
            if( grid[group[i].x][group[i].y].transform.childCount > 3)
            {
                Destroy(grid[group[i].x][group[i].y].transform.GetChild(3).gameObject);
            }
        }
		
		//do animation
        if (doSound != null)
        {
            doSound(1);
        }
        Instantiate(goodEffectPrefab, origin.position, Quaternion.identity);

        // The origin keeps its own fruit and moves it one sprite forward; example: three type-0
        // fruits merge into one type-1 fruit.
        ObjectSequence currentSpriteSequence = origin.GetChild(3).gameObject.GetComponent<ObjectSequence>();
        int currentSpriteIndex = (int)currentSpriteSequence.CurrentChildIndex;
        // Reaching the last sprite index counts as a finished pie; example: with 5 sprites, index
        // 4 is baked.
        currentSpriteIndex++;

        //check CherryPieIndex + 1
        if (currentSpriteIndex >= currentSpriteSequence.children.Length - 1)
        {
            //do all actions if its fully baked
            currentSpriteSequence.setCurrentChildIndex(currentSpriteIndex);

            //instantiate thicks on side
            GameObject thick = Instantiate(thickPrefab, sideObjects[nrOfPiesDone].transform.position, Quaternion.identity);
            // The tick is kept in thicks so it can be destroyed along with the level.
            thicks.Add(thick);

            nrOfPiesDone++;

            if (nrOfPiesDone >= sideObjects.Length)
            {
                //end!
                isEnd = true;

                Debug.Log("END LEVEL GOOD");

                if (doSound != null)
                {
                    doSound(1);
                }
                
                ParticleSystemCleaner cleaner = Instantiate(endEffectPrefab, Vector3.zero, Quaternion.identity);
                
                // EndLevel raises the level-done event only when this effect finishes.
                cleaner.ParticleSystemDone += EndLevel;
            }
        }
        else
        {
            currentSpriteSequence.setCurrentChildIndex(currentSpriteIndex);
        }

        //sleep for a while
        yield return new WaitForSeconds(.8f);

        //continue normaly
        putQ(group[0], (uint)currentSpriteIndex);
	}

    void EndLevel(ParticleSystemEvent target)
    {
        if (makeCherryPiesLevelDone != null)
        {
            makeCherryPiesLevelDone();
        }
    }

    //function to recursively gather all good neighbors
    List<GridPoint> getGoodNeighbors(GridPoint[] neighbors,uint typeToCheck, List<GridPoint> alreadyKnown)
    {
        // Works in place: the same list is extended and returned, and the Contains check stops
        // cells already in it from being visited again.
        List<GridPoint> target = alreadyKnown;

        //foreach neighbor, check if it already knows it, if it dont, check if it is good
        foreach (GridPoint curNeighbor in neighbors)
        {
            if(grid[curNeighbor.x][curNeighbor.y].transform.childCount >= 4)
            {
                //has fruit
                if(!target.Contains(curNeighbor))
                {
                    //not in our list yet
                    ObjectSequence os = grid[curNeighbor.x][curNeighbor.y].transform.GetChild(3).gameObject.GetComponent<ObjectSequence>();
                    if( os != null)
                    {
                        if(os.CurrentChildIndex == typeToCheck)
                        {
                            //GOOD!
                            target.Add(curNeighbor);
                            // Recursing from each new match collects the whole connected region of
                            // that type, not just direct neighbours.
                            getGoodNeighbors(grid.getNeighbors(curNeighbor), typeToCheck, target);
                        }
                    }
                }
            }
        }

        return target;
    }
	
	/// <summary>
	/// With a position it continues a chain: after a merge the origin is rechecked at its upgraded
	/// type, so one merge can trigger another. Without a position it starts a new turn.
	/// </summary>
	void putQ(GridPoint currentPosition=null, uint currentSpriteIndex=0)
	{
        if (isEnd)
        {
            return;
        }

        if (currentPosition != null)
        {
            CheckIfTwoOtherNearby(currentPosition, currentSpriteIndex);
        }
        else
        {
            // Gives about 70% type 0, 20% type 1 and 10% type 2; for example 0.5 gives 0, 0.8
            // gives 1 and 0.95 gives 2.
            float ran = UnityEngine.Random.value;
            if (ran < .7f)
            {
                rightObject.setCurrentChildIndex(0); //rascunha
            }
            else if (ran >= .7f && ran < .9f)
            {
                rightObject.setCurrentChildIndex(1); //seca
            }
            else
            {
                rightObject.setCurrentChildIndex(2); //pincel
            }

            // This is the only place clicks are enabled again.
            canClick = true;
        }
	}
}
