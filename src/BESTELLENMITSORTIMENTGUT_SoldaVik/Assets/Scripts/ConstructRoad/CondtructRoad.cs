/*
 * Runs a road-building puzzle on a grid of ObjectSequence tiles, indexed by row and then column.
 * Start lays a random path from a start row in column 0 to the last column, sets the sprites of
 * the path tiles and randomizes all other tiles. Clicking a tile opens a box with a word task. A
 * correct word-part click clears the tile once its effect ends, and a wrong one costs a life.
 * canClick, canClickElement and canClickSetWordPart make tile choice and answer alternate. When
 * goodPathElements is empty, the ants walk goodElementPositions through their AntControllers and
 * the game ends with a score of 100.
 */
using UnityEngine;
using System.Collections;
using EduUtils.Interface;
using EduUtils.Visual;
using EduUtils.Events;
using EduUtils.GameUtil;
using System.Collections.Generic;


public class CondtructRoad : MainGameScript {
	public float antMoveSpeed = 0.5f;
	public EduUtils.GameUtil.LifeHUD lifeHUD;
	public bool canClick;
	public bool canClickElement;
	public bool canClickSetWordPart;


	public AudioClip clickFX;
	public AudioClip goodFX;
	public AudioClip badFX;

	public ParticleSystemCleaner goodEffectPrefab;
	public Transform[] antPositions;
	public Transform[] exitSignPositions;

	public Transform[] ants;
	public AntController[] antControllers;
	public Transform exitSign;
	public GameObject box;

	public MultiDimensionalSpriteArray[] grid;
	public ObjectSequence sets;
	public MultiDimensionalGameObjectArray[] setClickables;
	public ObjectSequence setWords;
	public ObjectSequence[] setWordSequences;
	public MultiDimensionalSpriteArray[] setWordParts;

	/// <summary>
	/// Filled in path order by GenerateGoodPath. Start uses it to skip path tiles when randomizing,
	/// and it shrinks as path tiles are solved, so empty means won.
	/// </summary>
	public List<GameObject> goodPathElements;

	private Randomizer rndElement;
	private Randomizer rndSet;
	private Randomizer rndSetWord;
	private Randomizer rndSetWordPart;
	private int currentSet;
	private int currentSetWord;
	private int currentSetWordPart;

	private int startIndex;
	private int endIndex;
	private GameObject elementSelected;
	/// <summary>
	/// Holds the same cells as positions and is never shrunk, so the ants still get the full route
	/// after goodPathElements has emptied.
	/// </summary>
	private List < Vector3 > goodElementPositions;
	private List < string > usedWords;


	EduUtils.Sound.SoundManager sManager;
	EduUtils.Sound.SoundClip clickFXClip;
	EduUtils.Sound.SoundClip goodFXClip;
	EduUtils.Sound.SoundClip badFXClip;

	// Use this for initialization
	void Start () {
		EduUtils.Sound.SoundManager.reset();
		sManager = EduUtils.Sound.SoundManager.getInstance();

		clickFXClip = sManager.addSound(clickFX, "SFX");
		goodFXClip = sManager.addSound(goodFX, "SFX");
		badFXClip = sManager.addSound(badFX, "SFX");

		this.usedWords = new List < string > ();

		this.goodElementPositions = new List < Vector3 > ();
		// Every ant is moved to the height of the start row, so the first X-only tween in
		// AntController lands on the path's first tile.
		this.startIndex = Random.Range (0, this.antPositions.Length);
		foreach (Transform ant in ants) {
			ant.position = new Vector3 (ant.position.x, this.antPositions [startIndex].position.y, 0f);
		}
		this.GenerateGoodPath();
		this.SetupSpritesForgeneratedPath ();

		this.rndElement = new Randomizer (this.grid [0] [0].children, false);
		this.rndSet = new Randomizer ( sets.children, false);
		this.rndSetWord = new Randomizer (this.setWordParts [0].elements, false);
		this.rndSetWordPart = new Randomizer (this.setWordParts [0].elements, false);

		for (int i = 0; i < this.grid.Length; i++) {
			for (int k = 0; k < this.grid [i].elements.Length; k++) {
				//nicht Zerstörbar wenn im guten Pfad
				if (!this.goodPathElements.Contains (this.grid [i] [k].gameObject)) {
					// The randomizer is refilled when exhausted, so a grid with more tiles than
					// children still gets a child for each tile.
					if (!this.rndElement.randomRule.hasNumbersLeft ()) {
						this.rndElement.randomRule.Reset ();
					}
					this.grid [i] [k].setCurrentChildIndex (this.rndElement.getRandom (false));
				}
				this.grid [i] [k].gameObject.GetOrAddComponent<SequenceMouseEvent> ().MouseEvent += GridElementClicked;
			}
		}
		for (int i = 0; i < setClickables.Length; i++) {
			for (int k = 0; k < setClickables[i].elements.Length; k++) {
				setClickables [i] [k].gameObject.GetOrAddComponent<MouseEventSystem>().MouseEvent += SetClickableClicked;
			}
		}
		this.putQ ();
	}


	/// <summary>
	/// Random walk in which i is the row and k the column. k never decreases, so the loop ends once
	/// the last column is reached. The step out of column 0 is always forward. After that, about
	/// half of the steps go forward, a quarter up and a quarter down, and a candidate already on
	/// the path is redrawn.
	/// </summary>
	private void GenerateGoodPath () {
		int newIndex = this.startIndex;
		int newK = 0;


		goodPathElements.Add (this.grid [startIndex] [0].gameObject);
		goodElementPositions.Add (this.grid [startIndex] [0].transform.position);
		while (newK < this.grid[0].elements.Length-1) {
			if (newK == 0) {
				newK++;
			} else {
				int tempIndex;
				int tempK;
				do {
					tempIndex = newIndex;
					tempK = newK;
					if (Random.value <= 0.5f) {
						tempK++;
						continue;
					} else if (Random.value < 0.5f){
						tempIndex--;
						// At row 0 a step up either stays on row 0 and moves forward or bounces to
						// row 1. The bottom edge below mirrors this with grid.Length-1 and
						// grid.Length-2.
						if (tempIndex < 0) {
							if (Random.value >= 0.5f) {
								tempIndex = 0;
								tempK++;
							} else {
								tempIndex = 1;
							}
						}
					} else {
						tempIndex++;
						if (tempIndex >= this.grid.Length) {
							if (Random.value >= 0.5f) {
								tempIndex = this.grid.Length-1;
								tempK++;
							} else {
								tempIndex = this.grid.Length-2;
							}
						}
					}
				} while(goodPathElements.Contains(this.grid[tempIndex][tempK].gameObject));
				newIndex = tempIndex;
				newK = tempK;
			}
			goodPathElements.Add (this.grid [newIndex] [newK].gameObject);
			goodElementPositions.Add (this.grid [newIndex] [newK].transform.position);
		}
		this.endIndex = newIndex;
		this.exitSign.position = this.exitSignPositions [this.endIndex].position;
	}

	/// <summary>
	/// Reads the row and column of each tile and its neighbours from fields 1 and 2 of the object
	/// name split on '_', so tile names must carry both numbers there. Child 7 is used where the
	/// neighbours share the row or the column, rotated 90° for a column. Child 9 is used where the
	/// path turns, with a rotation chosen by the side the neighbours lie on.
	/// </summary>
	private void SetupSpritesForgeneratedPath () {
		this.grid [startIndex] [0].setCurrentChildIndex (7);

		for (int i = 1; i < this.goodPathElements.Count-1; i++) {
			ObjectSequence currentElement = this.goodPathElements [i].GetComponent<ObjectSequence> ();
			string[] previousName = this.goodPathElements [i-1].name.Split (new char[]{ '_' });
			int previousGridIndex = int.Parse (previousName[1]);
			int previousIndexK = int.Parse (previousName[2]);
			string[] nextName = this.goodPathElements [i+1].name.Split (new char[]{ '_' });
			int nextGridIndex = int.Parse (nextName[1]);
			int nextIndexK = int.Parse (nextName[2]);
			string[] currentName = this.goodPathElements [i].name.Split (new char[]{ '_' });
			int currentGridIndex = int.Parse (currentName[1]);
			int currentIndexK = int.Parse (currentName[2]);

			// Example: previous at row 2 column 3, current at row 2 column 4, next at row 3 column
			// 4 matches the third case and gets child 9 unrotated.
			if (previousGridIndex == currentGridIndex && nextGridIndex == currentGridIndex) {
				currentElement.setCurrentChildIndex (7);
			} else if (previousIndexK == currentIndexK && nextIndexK == currentIndexK) {
				currentElement.setCurrentChildIndex (7);
				currentElement.CurrentChild.transform.Rotate (new Vector3 (0f, 0f, 90f));
			} else if (previousGridIndex == currentGridIndex && nextGridIndex > currentGridIndex && nextIndexK == currentIndexK) {
				currentElement.setCurrentChildIndex (9);
			} else if (previousGridIndex == currentGridIndex && nextGridIndex < currentGridIndex && nextIndexK == currentIndexK) {
				currentElement.setCurrentChildIndex (9);
				currentElement.CurrentChild.transform.Rotate (new Vector3 (0f, 0f, 270f));
			} else if (previousIndexK == currentIndexK && previousGridIndex < currentGridIndex && nextGridIndex == currentGridIndex) {
				currentElement.setCurrentChildIndex (9);
				currentElement.CurrentChild.transform.Rotate (new Vector3 (0f, 0f, 180f));
			} else if (previousIndexK == currentIndexK && previousGridIndex > currentGridIndex && nextGridIndex == currentGridIndex) {
				currentElement.setCurrentChildIndex (9);
				currentElement.CurrentChild.transform.Rotate (new Vector3 (0f, 0f, 90f));
			}
		}
		this.grid [endIndex] [this.grid [0].elements.Length-1].setCurrentChildIndex (7);
	}



	/// <summary>
	/// Takes one answer per selected tile, because canClickSetWordPart is cleared at once. A click
	/// is correct when the clicked object's name equals the name of the word-part element picked
	/// for this round.
	/// </summary>
	private void SetClickableClicked (GameObject target, MouseEventType type) {
		if (type == MouseEventType.ClickDown) {
			if (this.canClick && canClickSetWordPart) {
				canClickSetWordPart = false;
				if (target.name == this.setWordParts [currentSet].elements [this.currentSetWord].name) {
					Debug.Log ("GOOD CLICK");
					this.sManager.Play (this.goodFXClip);
					// The first child of the shown part stays hidden while the effect plays and is
					// shown again in GoodEffectDone.
					setWordParts [currentSet].elements [currentSetWord].CurrentChild.transform.GetChild (0).gameObject.SetActive (false);
					ParticleSystemCleaner goodEffect  = Instantiate (this.goodEffectPrefab, target.transform.position, Quaternion.identity);
					goodEffect.ParticleSystemDone += GoodEffectDone;

				} 
				else {
					Debug.Log ("BAD CLICK");
					this.sManager.Play (this.badFXClip);
					// A wrong answer closes the box and frees tile selection again, leaving the
					// tile on the path to be retried. At zero lives, die(0) ends the game.
					this.box.SetActive (false);
					this.canClickElement = true;
					this.elementSelected = null;
					int life = lifeHUD.decreaseLifes ();
					if (life == 0) {
						this.canClick = false;
						Debug.Log ("END GAME BAD");
						this.die (0);
					}
				}
			}

		}
	}

	/// <summary>
	/// The solved tile loses its click handler and its last child is hidden. Only tiles on the path
	/// shrink goodPathElements, so a non-path tile can be solved without bringing the win closer.
	/// </summary>
	private void GoodEffectDone (ParticleSystemEvent target) {
		this.box.SetActive (false);
		this.setWordParts [currentSet].elements [currentSetWord].CurrentChild.transform.GetChild (0).gameObject.SetActive (true);
		if (this.elementSelected != null) {
			this.elementSelected.gameObject.GetComponent<SequenceMouseEvent> ().MouseEvent -= GridElementClicked;

			this.elementSelected.transform.GetChild (this.elementSelected.transform.childCount - 1).gameObject.SetActive (false);
			if (this.goodPathElements.Contains (this.elementSelected)) {
				this.goodPathElements.Remove (this.elementSelected);
			}
			this.elementSelected = null;
		}
		if (this.goodPathElements.Count == 0) {
			this.canClick = false;
			Debug.Log ("PATH FOUND, START ANIMATE ANTS");
			StartCoroutine (this.AnimateAnts ());

		} else {
			canClickElement = true;
		}
	}

	/// <summary>
	/// Ants start antMoveSpeed apart, then the wait adds one antMoveSpeed per route point plus one
	/// more. Example: 3 ants, 10 points and 0.5 s give 1.5 s of starts, then 5.5 s before EndGame.
	/// </summary>
	private IEnumerator AnimateAnts () {
		for (int i = 0; i < this.ants.Length; i++) {
			this.antControllers [i].MoveAnt (this.goodElementPositions);
			yield return new WaitForSeconds (this.antMoveSpeed);
		}
		yield return new WaitForSeconds (this.antMoveSpeed * (this.goodElementPositions.Count) + this.antMoveSpeed);
		this.EndGame ();
	}

	private void EndGame () {
		Debug.Log ("END GAME GOOD");
		EduUtils.Interface.Scorekeeping.ScoreKeeper.getInstance ().setScore (EduUtils.Interface.Navigation.Navigator.getInstance ().currentScene, 100);
		this.die (1);
	}

	/// <summary>
	/// Starts the task for a clicked tile. It picks a set, then redraws word and word part until
	/// the pair of child names has not been used yet, giving up after 10000 tries and keeping the
	/// last draw.
	/// </summary>
	private void GridElementClicked (ObjectSequence target, MouseEventType type) {
		if (type == MouseEventType.ClickDown) {
			if (this.canClick && this.canClickElement) {
				canClickElement = false;

				this.elementSelected = target.gameObject;
				if (!rndSet.randomRule.hasNumbersLeft ()) {
					this.rndSet.randomRule.Reset ();
				}
				this.currentSet = this.rndSet.getRandom (false);
				this.sets.setCurrentChildIndex (this.currentSet);
				// The same index selects the child in both sets and setWords, so setWords needs at
				// least as many children as sets.
				this.setWords.setCurrentChildIndex (this.currentSet);

				string wordToSett = string.Empty;
				int indexLoopCounter = 0;
				do {
					if (!this.rndSetWord.randomRule.hasNumbersLeft()) {
						this.rndSetWord.randomRule.Reset ();
					}
					this.currentSetWord = this.rndSetWord.getRandom (false);
					this.setWordSequences [this.currentSet].setCurrentChildIndex (this.currentSetWord);

					if (!this.rndSetWordPart.randomRule.hasNumbersLeft()) {
						this.rndSetWordPart.randomRule.Reset ();
					}
					this.currentSetWordPart = this.rndSetWordPart.getRandom (false);
					this.setWordParts [this.currentSet].elements [currentSetWord].setCurrentChildIndex (currentSetWordPart);
					indexLoopCounter++;
					//um optische gleiche Wörter zu vermeiden
					wordToSett = this.setWordSequences [this.currentSet].CurrentChild.name + this.setWordParts [this.currentSet].elements [currentSetWord].CurrentChild.name;
				} while(this.usedWords.Contains (wordToSett) && indexLoopCounter < 10000);
				// usedWords is never cleared, so each combination appears once per game unless the
				// loop hit its cap.
				this.usedWords.Add (wordToSett);
				if (indexLoopCounter >= 10000) {
					Debug.Log ("FORCE QUITED LOOP");
				}
				sManager.Play (this.clickFXClip);
				// canClickElement stays false until GoodEffectDone or a wrong answer frees it.
				this.box.SetActive (true);
				canClickSetWordPart = true;
			}

		}
	}


	private void putQ () {
		this.canClick = true;
		this.canClickElement = true;
	}
}
