/*
 * Runs a word-choice game against a growing crowd of ants. Ants spawn on a timer and push
 * barIndicator right. Each round one word slot shows a good word and the rest bad ones, and
 * picking the good word drops the bomb with the same index. The explosion sends up to
 * maxAntsToScare ants away and pushes the bar left. The game is won when the bar reaches
 * barIndicatorMin or no ants remain, and lost at barIndicatorMax, beyond maxAnts or at zero lives.
 * putQ sets up each round and must run before WordClicked, because it creates alreadyClicked.
 */
using UnityEngine;
using EduUtils.Interface;
using EduUtils.Visual;
using DG.Tweening;
using EduUtils.Events;
using System.Collections.Generic;
using EduUtils.GameUtil;
using System;


public class ScareAntsWithBombs : MainGameScript {

	public int maxAnts = 30;
	public float barIndicatorMax = 8.5f;
	public float barIndicatorMin = -8.5f;

	public float antSpawnMinYCoord = -5f;
	public float antSpawnMaxYCoord = 0f;
	public float timeCalcSpeed = 0.1f;
	public int maxAntsToScare = 2;

	public int startWithNumberOfAnts = 10;


	public float spawnAntTime = 2f;
	public float bombFallSpeed = 0.5f;
	public float barIndicatorIncreaseAmount = 0.2f;

	public float distanceBetweenAnts = 3f;

	public float bombsYCoord = 2f;

	public EduUtils.GameUtil.LifeHUD lifeHUD;
	public bool canClick;

	//Randomizer
	private Randomizer rndGoodWord;
	private Randomizer rndBadWord;
	private Randomizer rndGoodWordPosition;
	private Randomizer rndBomb;
	private Randomizer rndAntSpawnPosition;

	public AudioClip goodFX;
	public AudioClip badFX;
	public AudioClip bamfFX;

	public ParticleSystemCleaner starsEffectPrefab;
	public ParticleSystemCleaner[] goodEffectPrefabs;

	public ObjectSequence[] words;
	public ObjectSequence[] bombs;

	public GameObject antPrefab;
	public Transform barIndicator;
	public Transform[] antSpawnPositions;


	private TimeCalculator timeCalc;
	private List<ObjectSequence> alreadyClicked;

	private int goodWordIndex;
	private int goodWordPositionIndex;
	private List<GameObject> ants;

	private EduUtils.Sound.SoundManager sManager;
	private EduUtils.Sound.SoundClip goodFXClip;
	private EduUtils.Sound.SoundClip badFXClip;
	private EduUtils.Sound.SoundClip bamfFXClip;



	// Use this for initialization
	void Start () {
		EduUtils.Sound.SoundManager.reset();
		sManager = EduUtils.Sound.SoundManager.getInstance();
		goodFXClip = sManager.addSound(goodFX, "SFX");
		badFXClip = sManager.addSound(badFX, "SFX");
		bamfFXClip = sManager.addSound(bamfFX , "SFX");


		foreach (ObjectSequence word in words) {
			word.gameObject.GetOrAddComponent<SequenceMouseEvent> ().MouseEvent += WordClicked;
		}

		// Good words are child indices 0 to 17 and bad words 18 to the last. WordClicked, however,
		// judges a click by the child name containing "good".
		rndGoodWord = new Randomizer (0, 17, false);
		rndBadWord = new Randomizer (18, words[0].children.Length-1, false);
		rndBomb = new Randomizer (bombs[0].children, false);

		rndGoodWordPosition = new Randomizer (words, false);
		rndAntSpawnPosition = new Randomizer (antSpawnPositions, false);

		timeCalc = new TimeCalculator (1f, timeCalcSpeed);

		ants = new List<GameObject> ();

		//Spawn StartAnts
		for (int i = 0; i < this.startWithNumberOfAnts; i++) {
			SpawnAnt ();
		}

		// The bar is reset after the start ants spawn, so those spawns do not count toward it.
		this.barIndicator.transform.position = new Vector3 (0f, barIndicator.transform.position.y, 0f);

		InvokeRepeating ("SpawnAnt", this.spawnAntTime, this.spawnAntTime);

		this.putQ ();
	}


	private void WordClicked (ObjectSequence target, MouseEventType type) {
		// A bad word already clicked this round is ignored, so it costs at most one life per
		// round.
		if (type == MouseEventType.ClickDown && this.canClick && !alreadyClicked.Contains (target)) {
			if (target.CurrentChild.name.Contains ("good")) {
				// canClick stays false until the explosion and putQ open the next round, so no
				// second bomb can be dropped.
				this.canClick = false;
				Debug.Log ("GOOD CLICK");
				this.sManager.Play (this.goodFXClip);
				Instantiate (this.starsEffectPrefab, target.transform.position, Quaternion.identity);
				// Words and bombs share indices: the bomb under the clicked word falls to y -2 and
				// explodes on arrival.
				int targetIndex = Array.IndexOf (this.words, target);
				this.bombs [targetIndex].transform.DOMoveY (-2f, this.bombFallSpeed).SetEase(Ease.Linear).OnComplete(()=>{ExplodeBomb(targetIndex);});
			} 
			else {
				Debug.Log ("BAD CLICK");
				this.sManager.Play (badFXClip);
				alreadyClicked.Add (target);
				int life = lifeHUD.decreaseLifes ();
				if (life == 0) {
					CancelInvoke ();
					this.canClick = false;
					Debug.Log ("END GAME BAD");
					this.die (0);
				}
			}
		}
	}

	/// <summary>
	/// The effect is picked by the bomb's current child index, so goodEffectPrefabs needs an entry
	/// for each bomb child. Chosen ants are taken out of ants at once, so spawns and later
	/// explosions no longer see them. They then walk to a spawn point, where DestroyAnt removes
	/// them.
	/// </summary>
	private void ExplodeBomb (int bombIndex) {
		this.sManager.Play (this.bamfFXClip);
		Instantiate (this.goodEffectPrefabs [(int)this.bombs [bombIndex].CurrentChildIndex], this.bombs [bombIndex].transform.position, Quaternion.identity);
		this.bombs [bombIndex].gameObject.SetActive (false);
		this.bombs [bombIndex].transform.position = new Vector3 (this.bombs [bombIndex].transform.position.x, bombsYCoord, 0f);
		List<GameObject> selectedAnts = new List<GameObject> ();
		if (ants.Count == 0) {
			this.EndGame (true, this.barIndicatorMin);
			return;
		}
		// Example: maxAntsToScare 2 with only 1 ant left scares 1.
		int antsToScare = this.maxAntsToScare;
		if (this.ants.Count < maxAntsToScare) {
			antsToScare = this.ants.Count;
		}
		for (int i = 0; i < antsToScare; i++) {
			if (this.ants.Count == 0) {
				this.EndGame (true, this.barIndicatorMin);
				return;
			}
			int randomAnt;
			int indexLoopCounter = 0;
			do {
				randomAnt = UnityEngine.Random.Range (0, this.ants.Count);
				indexLoopCounter++;
			} while ( selectedAnts.Contains(this.ants [randomAnt]) && indexLoopCounter < 10000);

			if (indexLoopCounter >= 10000) {
				Debug.Log ("No more ants found, breaking loop");
				break;
			}
			selectedAnts.Add (this.ants [randomAnt]);

			GameObject currentAnt = this.ants [randomAnt];
			this.ants.Remove (currentAnt);
			if (!this.rndAntSpawnPosition.randomRule.hasNumbersLeft()) {
				this.rndAntSpawnPosition.randomRule.Reset ();
			}
			int randomSpawn = this.rndAntSpawnPosition.getRandom (false);
			currentAnt.transform.DOKill ();
			currentAnt.GetComponent<Animator> ().Play ("walk");
			// Scale x becomes 1 when walking left and -1 when walking right, matching SpawnAnt,
			// which gives -1 to ants spawned left of x 0.
			if (currentAnt.transform.position.x  > this.antSpawnPositions [randomSpawn].position.x) {
				if (currentAnt.transform.localScale.x == -1f) {
					currentAnt.transform.localScale = new Vector3 (1f , 1f, 1f);
				}
			}
			if (currentAnt.transform.position.x  < this.antSpawnPositions [randomSpawn].position.x) {
				if (currentAnt.transform.localScale.x == 1f) {
					currentAnt.transform.localScale = new Vector3 (-1f , 1f, 1f);
				}
			}
			float dTime = this.timeCalc.calcTime (currentAnt.transform.position, this.antSpawnPositions [randomSpawn].position);
			currentAnt.transform.DOMove (this.antSpawnPositions [randomSpawn].position, dTime).SetEase(Ease.Linear).OnComplete(()=>{DestroyAnt(currentAnt);});
		}

		selectedAnts = null;

		// Each scared ant moves the bar left by 1.5 times barIndicatorIncreaseAmount. With 0.2 and
		// 2 ants that is 0.6, while each spawn moves it right by 0.2.
		float newX = this.barIndicator.transform.position.x - this.barIndicatorIncreaseAmount * antsToScare*1.5f;

		this.barIndicator.transform.position = new Vector3 (newX, this.barIndicator.transform.position.y, 0f);

		if (barIndicator.position.x <= this.barIndicatorMin) {
			this.EndGame (true, this.barIndicatorMin);
		} else if (barIndicator.position.x >= this.barIndicatorMax) {
			this.EndGame (false, this.barIndicatorMax);
		} else {
			foreach (ObjectSequence bomb in this.bombs) {
				if (!bomb.gameObject.activeSelf) {
					bomb.gameObject.SetActive (true);
				}
			}

			// putQ draws bad words without a refill check, so this reset gives each round fresh
			// draws.
			this.rndBadWord.randomRule.Reset ();
			this.putQ ();
		}

	}


	private void DestroyAnt (GameObject ant) {
		Destroy (ant);
	}


	/// <summary>
	/// Builds a round: a new alreadyClicked list, one random slot with a good word, every other
	/// slot with a bad word, and a new child for each bomb.
	/// </summary>
	private void putQ () {
		this.alreadyClicked = new List<ObjectSequence> ();

		if (!this.rndGoodWordPosition.randomRule.hasNumbersLeft ()) {
			this.rndGoodWordPosition.randomRule.Reset ();
		}
		this.goodWordPositionIndex = this.rndGoodWordPosition.getRandom (false);

		if (!this.rndGoodWord.randomRule.hasNumbersLeft ()) {
			this.rndGoodWord.randomRule.Reset ();
		}
		this.goodWordIndex = this.rndGoodWord.getRandom (false);

		this.words [this.goodWordPositionIndex].setCurrentChildIndex (this.goodWordIndex);

		for (int i = 0; i < this.words.Length; i++) {
			if (i == this.goodWordPositionIndex) {
				continue;
			}
			int randomWordIndex;
			randomWordIndex = this.rndBadWord.getRandom (false);
			this.words [i].setCurrentChildIndex (randomWordIndex);
		}
		foreach (ObjectSequence bomb in this.bombs) {
			if (!this.rndBomb.randomRule.hasNumbersLeft ()) {
				this.rndBomb.randomRule.Reset ();
			}
			int randomBombIndex = this.rndBomb.getRandom (false);
			bomb.setCurrentChildIndex (randomBombIndex);
		}

		this.canClick = true;
	}


	private void SpawnAnt () {
		// The limit is checked before adding: with maxAnts 30 and 30 ants alive, the next spawn
		// ends the game as lost.
		if (this.ants.Count + 1 > this.maxAnts) {
			Debug.Log ("TOO MANY ANTS");
			this.EndGame (false, this.barIndicatorMax);
			return;
		}
		if (!this.rndAntSpawnPosition.randomRule.hasNumbersLeft()) {
			this.rndAntSpawnPosition.randomRule.Reset ();
		}
		int randomSpawn = this.rndAntSpawnPosition.getRandom (false);
		GameObject ant = Instantiate (antPrefab, this.antSpawnPositions [randomSpawn].position, Quaternion.identity);
		this.ants.Add (ant);
		if (ant.transform.position.x  < 0f) {
			ant.transform.localScale = new Vector3 (-1f , 1f, 1f);
		}
		float newX = this.barIndicator.transform.position.x + this.barIndicatorIncreaseAmount;
		this.barIndicator.transform.position = new Vector3 (newX, this.barIndicator.transform.position.y, 0f);

		// If the bar hits the maximum, the new ant stays where it appeared. Otherwise it walks to
		// a free spot and switches to idle on arrival.
		if (this.barIndicator.position.x >= this.barIndicatorMax) {
			this.EndGame (false, this.barIndicatorMax);
		} else {
			Vector3 targetPosition = this.GetAntMovePosition ();
			float dTime = this.timeCalc.calcTime (ant.transform.position, targetPosition);
			ant.transform.DOMove (targetPosition, dTime).SetEase(Ease.Linear).OnComplete( () => {ant.GetComponent<Animator> ().Play ("idle");});
		}
	}

	/// <summary>
	/// Draws points in a fixed rectangle until no listed ant is too near, giving up after 10000
	/// tries and returning the last point. The new ant is already in ants at its spawn point, so
	/// points near it are redrawn as well.
	/// </summary>
	private Vector3 GetAntMovePosition () {
		Vector3 randomPosition = Vector3.zero;
		bool distanceToSmall = false;
		int loopCounter = 0;
		do {
			randomPosition = new Vector3 (UnityEngine.Random.Range(-8.7f, 8.7f), UnityEngine.Random.Range(-3.71f, 0.78f), 0f);
			distanceToSmall = false;
			loopCounter++;
			foreach (GameObject otherAnt in this.ants) {
				Vector3 diff = otherAnt.transform.position - randomPosition;
				float distance = diff.sqrMagnitude;
				// The squared distance is compared with distanceBetweenAnts. With 3, centres
				// closer than about 1.73 units are rejected.
				if (distance < this.distanceBetweenAnts) {
					distanceToSmall = true;
					break;
				}
			}
		} while(distanceToSmall && loopCounter < 10000);
		return randomPosition;
	}

	/// <summary>
	/// Snaps the bar to the given limit, stops spawning and kills the ant tweens, including the
	/// idle callbacks of ants still walking in.
	/// </summary>
	private void EndGame (bool isGoodEnd, float barIndicatorX) {
		this.barIndicator.transform.position = new Vector3 (barIndicatorX, this.barIndicator.transform.position.y, 0f);
		this.CancelInvoke ();
		foreach (GameObject ant in this.ants) {
			ant.transform.DOKill ();
		}
		if (isGoodEnd) {
			this.MoveAntsOutOfScreen ();
		} else {
			Debug.Log ("END GAME BAD");
			this.die(0);
		}
	}
	/// <summary>
	/// Each remaining ant walks to a random spawn point. EndGameGood runs after the longest of
	/// these durations, so every ant has arrived.
	/// </summary>
	private void MoveAntsOutOfScreen () {
		float maxDTime = 0f;
		foreach (GameObject ant in this.ants) {			
			if (!this.rndAntSpawnPosition.randomRule.hasNumbersLeft()) {
				this.rndAntSpawnPosition.randomRule.Reset ();
			}
			int randomSpawn = this.rndAntSpawnPosition.getRandom (false);

			float dTime = this.timeCalc.calcTime (ant.transform.position, this.antSpawnPositions [randomSpawn].position);
			if (dTime > maxDTime) {
				maxDTime = dTime;
			}
			ant.GetComponent<Animator> ().Play ("walk");
			if (ant.transform.position.x  > this.antSpawnPositions [randomSpawn].position.x) {
				if (ant.transform.localScale.x == -1f) {
					ant.transform.localScale = new Vector3 (1f , 1f, 1f);
				}
			}
			if (ant.transform.position.x  < this.antSpawnPositions [randomSpawn].position.x) {
				if (ant.transform.localScale.x == 1f) {
					ant.transform.localScale = new Vector3 (-1f , 1f, 1f);
				}
			}
			ant.transform.DOMove (this.antSpawnPositions [randomSpawn].position, dTime).SetEase(Ease.Linear) ;
		}
		this.Invoke ("EndGameGood", maxDTime);
	}

	private void EndGameGood () {
		Debug.Log ("END GAME GOOD");
		EduUtils.Interface.Scorekeeping.ScoreKeeper.getInstance ().setScore (EduUtils.Interface.Navigation.Navigator.getInstance ().currentScene, 100);
		this.die (1);
	}

}
