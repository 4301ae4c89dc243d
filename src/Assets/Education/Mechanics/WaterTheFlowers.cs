/*
 * An addition quiz played over rounds. Each round, putQ picks a flower and shows a two-digit plus
 * one-digit sum with one operand hidden. It writes the hidden operand on one water can and
 * distinct decoys on the rest, then starts the flower's die animation and the FlowerDieing timer.
 * The right can stops that timer, flies to the flower, waters it, reveals the operand, returns and
 * calls CheckGameDone. A wrong can or a timeout costs a life; running out of lives, or every
 * flower dying, calls die(0), and reaching toAsk rounds scores 100 and calls die(1).
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;
using EduUtils.GameUtil;
using EduUtils.Interface;
using EduUtils.Visual;
using System.Collections.Generic;
using EduUtils.Sound;
using EduUtils.Events;
using EduUtils.Interface.Scorekeeping;
using EduUtils.Interface.Navigation;
	
public class WaterTheFlowers : MainGameScript
{
	public LifeHUD lifeHUD;

	public AudioClip goodFX, badFX, waterFX;

	public int toAsk = 5;

	public bool canClick;

	public ParticleSystemCleaner goodEffectPrefab;

	/// <summary>
	/// Indexed by operand: firstGoodFlowerNumber holds each operand's tens digit and
	/// secondGoodFlowerNumber its ones digit, so 47 + 5 gives {4, 0} and {7, 5}.
	/// </summary>
	int[] firstGoodFlowerNumber = new int[2];
	int[] secondGoodFlowerNumber = new int[2];

	public GameObject[] cans, canWaterEffects; //cans = Water Cans array, canWaterEffects = Particle System array
	public MultiDimensionalSpriteArray[] canNumbers; //for the number on each water can
	public Animator[] flowerAnimators; //contains alive and die states
	public MultiDimensionalSpriteArray[] flowerNumbers; //for flowers' first and second numbers and midway numbers
	public GameObject[] plusSigns, equalSigns; //signs above flowers

	/// <summary>
	/// The hidden pair is elements missingNumbersPos*2 and missingNumbersPos*2 + 1, so 0 hides the
	/// first operand and 1 hides the second.
	/// </summary>
	int missingNumbersPos; //0: Numbers on both ends are missing, 1: Midway numbers are missing
	int goodFlower;
	int goodWaterCan;
	/// <summary>
	/// Holds the wrong cans already clicked this round. putQ resets it, so each wrong can costs at
	/// most one life per round.
	/// </summary>
	List<GameObject> alreadyClicked;

	private int lastGoodFlowerIndex = -1, lastGoodWaterCanIndex = -1;

	public Transform[] waterCanFlyPositions;
	public float waterCanRotateAngle = 55.39f;
	private GameObject movingWaterCan;

	public float timeCalcSpeed = 0.1f;
	TimeCalculator timeCalc;

	public float flowerWateringTime = 1f; //time the flower gets its water
	public float flowerAnimationTime = 10f; //time flower stays alive if not watered

	Vector3[] waterCanOriginalPositions;

	/// <summary>
	/// Incremented at the start of each putQ, including rounds that begin after a flower dies.
	/// </summary>
	int asked;
	List<int> deadFlowers; //to keep track of which flowers died

	private SoundManager sManager;
	private SoundClip goodFXClip, badFXClip, waterFXClip;

	void Start ()
	{
		SoundManager.reset ();
		sManager = SoundManager.getInstance ();
		goodFXClip = sManager.addSound (goodFX, "SFX");
		badFXClip = sManager.addSound (badFX, "SFX");
		waterFXClip = sManager.addSound (waterFX, "SFX");

		//Setting add mouse handlers on water cans
		foreach (GameObject can in cans)
			can.GetOrAddComponent<MouseEventSystem> ().MouseEvent += WaterCanClicked;

		// Saved so StartWatering can fly each can back to its start.
		waterCanOriginalPositions = new Vector3[cans.Length];

		for (int i = 0; i < waterCanOriginalPositions.Length; i++)
			waterCanOriginalPositions [i] = cans [i].transform.position;

		timeCalc = new TimeCalculator (1, timeCalcSpeed);

		deadFlowers = new List<int> ();
		// deadFlowers must exist before putQ runs, because putQ reads it.
		putQ ();
	}

	void WaterCanClicked (GameObject target, MouseEventType type)
	{
		// Clicks count only while a round is open, and only on a can not yet rejected this round.
		if (type == MouseEventType.DOWN && canClick &&
			!alreadyClicked.Contains (target)) {
			//Get the water can's index
			int waterCanClickedIndex = System.Array.IndexOf (cans, target);

			if (waterCanClickedIndex == goodWaterCan) {
				canClick = false;

				// Stops the FlowerDieing timer, so the flower does not die while it is being
				// watered.
				StopAllCoroutines ();

				Debug.Log ("GOOD CLICK");

				sManager.Play (goodFXClip);

				//Instantiate good clicking effect
				Instantiate (goodEffectPrefab, target.transform.position, Quaternion.identity);

				movingWaterCan = target;
				
				float moveFloatTime = timeCalc.calcTime(target.transform.position, waterCanFlyPositions [goodFlower].position);

				movingWaterCan.transform.DOMove (waterCanFlyPositions [goodFlower].position, moveFloatTime).SetEase (Ease.Linear);
				// The rotation starts just after the move ends. StartWatering waits for the move
				// plus the 0.5 s tilt, and it reuses the move time for the return trip.
				movingWaterCan.transform.DORotate (new Vector3 (0, 0, waterCanRotateAngle), 0.5f).SetEase (Ease.Linear).SetDelay(moveFloatTime + 0.01f);

				//Wait for water can to move
				StartCoroutine (StartWatering (movingWaterCan, waterCanClickedIndex, moveFloatTime + 0.52f, moveFloatTime + 0.01f));

			} else {
				Debug.Log ("BAD CLICK");

				sManager.Play (badFXClip);

				alreadyClicked.Add (target);

				// A wrong click leaves the timer running. The game ends when decreaseLifes returns
				// 0.
				if (lifeHUD.decreaseLifes () == 0) {
					canClick = false;

					Debug.Log ("END GAME BAD");
					die (0);
				}
			}
		}
	}

	/// <summary>
	/// Plays the water sound after waitTime and runs the can's particles for flowerWateringTime. It
	/// then switches the flower to alive and reveals its digits before the can returns.
	/// </summary>
	IEnumerator StartWatering (GameObject movingWaterCan, int movingWaterCanIndex, float waitTime, float dTime)
	{
		yield return new WaitForSeconds (waitTime);

		//Flower gets watered
		sManager.Play (waterFXClip);

		canWaterEffects [movingWaterCanIndex].SetActive (true);

		yield return new WaitForSeconds (flowerWateringTime);

		//Flower is healthy
		flowerAnimators [goodFlower].Play ("alive", 0);

		//Disable water particle system after animation
		canWaterEffects [movingWaterCanIndex].SetActive (false);

		//Show missing numbers
		for (int i = 0; i < flowerNumbers [goodFlower].elements.Length; i++) {
			//Don't activate if already active or is digit with index 0
			if (i % 2 == 0 && flowerNumbers [goodFlower].elements [i].CurrentChildIndex == 0) {
				// Even indices are tens digits, and a 0 there stays hidden, so a second operand of
				// 05 shows as 5.
				continue;
			}

			if (!flowerNumbers [goodFlower].elements [i].gameObject.activeSelf) {
				flowerNumbers [goodFlower].elements [i].gameObject.SetActive (true);
			}
		}

		//Instantiate good clicking effect
		sManager.Play (goodFXClip);
		Instantiate(goodEffectPrefab, flowerAnimators [goodFlower].transform.position, Quaternion.identity);

		//Move water can back to original system
		movingWaterCan.transform.DORotate (Vector3.zero, 0.5f).SetEase (Ease.Linear);

		// Waits out the 0.5 s rotation back before moving.
		yield return new WaitForSeconds (0.51f);

		movingWaterCan.transform.DOMove (waterCanOriginalPositions [movingWaterCanIndex], dTime).SetEase (Ease.Linear);

		//Wait for movement
		yield return new WaitForSeconds (dTime + 0.01f);

		// The next round, or the win, comes only after the can is back in place.
		CheckGameDone ();
	}

	void CheckGameDone ()
	{
		// Checked only after a watering; for example, with toAsk 5 the fifth round's watering
		// wins.
		if (asked >= toAsk) { //WIN
			StopAllCoroutines ();

			Debug.Log ("END GAME GOOD");

			ScoreKeeper.getInstance ().setScore (Navigator.getInstance ().currentScene, 100);
			die (1);
		} else {
			putQ();
		}
	}

	void putQ ()
	{
		asked++;

		alreadyClicked = new List<GameObject> ();

		//Set the good flower
		bool repeat = false;
		do {
			repeat = false;
			goodFlower = Random.Range (0, 3);

			// Random.Range(0, 3) picks from 0–2. Dead flowers are never picked. While at least two
			// flowers live, the same flower is not picked twice in a row; with one flower left it
			// may repeat.
			if (deadFlowers.Count < flowerAnimators.Length - 1) {
				if (goodFlower == lastGoodFlowerIndex || deadFlowers.Contains (goodFlower)) {
					repeat = true;
				}
			} else {
				if (deadFlowers.Contains (goodFlower)) {
					repeat = true;
				}
			}

		} while (repeat);



		lastGoodFlowerIndex = goodFlower;

		//Set which of the flower's numbers is missing. 0 for both ends, 1 for mid-way
		missingNumbersPos = Random.Range (0, 2);

		//Set good water can
		do {
			// Redrawn until it differs from the previous round's can.
			goodWaterCan = Random.Range (0, cans.Length);

		} while (goodWaterCan == lastGoodWaterCanIndex);

		lastGoodWaterCanIndex = goodWaterCan;

		Debug.Log ("goodWaterCan: " + goodWaterCan);

		int canNumbersLength = canNumbers [0].elements [0].children.Length;

		// Integer Random.Range excludes the maximum, so the first operand is 10–90 and the second
		// is 1–9. The sum is then 11–99 and fits in two digits.
		int randomFirstFlowerNumber = Random.Range (10, 91);
		int secondFlowerNumber = Random.Range (1, 10);

		firstGoodFlowerNumber [0] = randomFirstFlowerNumber / 10;
		secondGoodFlowerNumber [0] = randomFirstFlowerNumber % 10;

		firstGoodFlowerNumber [1] = 0;
		secondGoodFlowerNumber [1] = secondFlowerNumber;

		// Elements 0–1 show the first operand, 2–3 the second (whose tens digit is always 0), and
		// 4–5 the sum. For example, 47 + 5 sets 4, 7, 0, 5, 5, 2.
		flowerNumbers [goodFlower].elements [0].setCurrentChildIndex (firstGoodFlowerNumber [0]);
		flowerNumbers [goodFlower].elements [1].setCurrentChildIndex (secondGoodFlowerNumber [0]);

		flowerNumbers [goodFlower].elements [2].setCurrentChildIndex (firstGoodFlowerNumber [1]);
		flowerNumbers [goodFlower].elements [3].setCurrentChildIndex (secondGoodFlowerNumber [1]);

		int midWayAnswer = randomFirstFlowerNumber + secondFlowerNumber;

		flowerNumbers [goodFlower].elements [4].setCurrentChildIndex (midWayAnswer / 10);
		flowerNumbers [goodFlower].elements [5].setCurrentChildIndex (midWayAnswer % 10);


		//Hide numbers on flower
		for (int i = 0; i < flowerNumbers.Length; i++) {
			for (int j = 0; j < flowerNumbers [i].elements.Length; j++) {
				// On the chosen flower, the operand pair to find is hidden. The other pairs show,
				// except a leading-zero tens digit. The other flowers are fully hidden.
				if (i == goodFlower) {
					//Hide randomly selected digit in the good flower
					if (j == missingNumbersPos * 2 || j == missingNumbersPos * 2 + 1) {
						if (flowerNumbers [i].elements [j].gameObject.activeSelf) {
							flowerNumbers [i].elements [j].gameObject.SetActive (false);
						}
					} else { //hide other numbers
						//for digit 0 element 
						if (j % 2 == 0 && flowerNumbers [i].elements [j].CurrentChildIndex == 0) {
							if (flowerNumbers [i].elements [j].gameObject.activeSelf) {
								flowerNumbers [i].elements [j].gameObject.SetActive (false);
							}
						} else {
							if (!flowerNumbers [i].elements [j].gameObject.activeSelf) {
								flowerNumbers [i].elements [j].gameObject.SetActive (true);	
							}
						}
					}
				} else { //Hide numbers on other flowers
					if (flowerNumbers [i].elements [j].gameObject.activeSelf) {
						flowerNumbers [i].elements [j].gameObject.SetActive (false);	
					}
				}
			}
		}

		// Only the chosen flower shows its + and = signs.
		for (int i = 0; i < plusSigns.Length; i++) {
			if (i == goodFlower) {
				if (!plusSigns [i].activeSelf) {
					plusSigns [i].SetActive (true);	
				}
				if (!equalSigns [i].activeSelf) {
					equalSigns [i].SetActive (true);	
				}
			} else {
				if (plusSigns [i].activeSelf) {
					plusSigns [i].SetActive (false);	
				}
				if (equalSigns [i].activeSelf) {
					equalSigns [i].SetActive (false);	
				}
			}
		}

		// The good can shows the hidden operand's digits with a zero tens digit hidden, so a
		// hidden second operand of 05 reads 5.
		canNumbers [goodWaterCan].elements [0].setCurrentChildIndex ((int)flowerNumbers [goodFlower].elements [missingNumbersPos * 2].CurrentChildIndex);
		canNumbers [goodWaterCan].elements [1].setCurrentChildIndex ((int)flowerNumbers [goodFlower].elements [missingNumbersPos * 2 + 1].CurrentChildIndex);

		if (canNumbers [goodWaterCan].elements [0].CurrentChildIndex == 0 && 
			canNumbers [goodWaterCan].elements [0].gameObject.activeSelf)
			canNumbers [goodWaterCan].elements [0].gameObject.SetActive (false);

		// Read back from the can's digits after they are set.
		bool goodCanHas1Digit = (canNumbers [goodWaterCan].elements [0].CurrentChildIndex == 0);

		int randomSecondDigit, firstRangeLimit, secondRangeLimit, goodWaterCanNumber;

		// Decoys are drawn with the same digit count as the answer: 1–9 for one digit, 10–99 for
		// two.
		if (goodCanHas1Digit) {
			firstRangeLimit = 1;
			secondRangeLimit = 10;
			goodWaterCanNumber = (int)(canNumbers [goodWaterCan].elements [1].CurrentChildIndex);

		} else {
			firstRangeLimit = 10;
			secondRangeLimit = 100;
			goodWaterCanNumber = (int)(canNumbers [goodWaterCan].elements [0].CurrentChildIndex) * 10 +
			(int)(canNumbers [goodWaterCan].elements [1].CurrentChildIndex);
		}

		List<int> usedCanNumbers = new List<int> ();
		usedCanNumbers.Add(goodWaterCanNumber);

		//Set missing numbers on can
		for (int i = 0; i < cans.Length; i++) {
			//for good water can
			if (i == goodWaterCan) {
				//Checking whether to show missing numbers
				if (!canNumbers [i].elements [1].gameObject.activeSelf) {
					canNumbers [i].elements [1].gameObject.SetActive (true);
				}

				if (!goodCanHas1Digit && !canNumbers [i].elements [0].gameObject.activeSelf) {
					canNumbers [i].elements [0].gameObject.SetActive (true);
				}

			} else {
				// Redrawn until unused, so every can shows a different number.
				do {
					randomSecondDigit = Random.Range (firstRangeLimit, secondRangeLimit);
				} while (usedCanNumbers.Contains(randomSecondDigit));

				usedCanNumbers.Add (randomSecondDigit);

				canNumbers [i].elements [0].setCurrentChildIndex (randomSecondDigit / 10);
				canNumbers [i].elements [1].setCurrentChildIndex (randomSecondDigit % 10);

				if (goodCanHas1Digit) {
					if (canNumbers [i].elements [0].gameObject.activeSelf) {
						canNumbers [i].elements [0].gameObject.SetActive (false);	
					}
				} else {
					//Checking whether to show missing numbers
					if (!canNumbers [i].elements [0].gameObject.activeSelf) {
						canNumbers [i].elements [0].gameObject.SetActive (true);
					}
					if (!canNumbers [i].elements [1].gameObject.activeSelf) {
						canNumbers [i].elements [1].gameObject.SetActive (true);
					}
				}
			}
		}
		usedCanNumbers = null;




		canClick = true;
		// Each round opens with the flower wilting. FlowerDieing fires just after
		// flowerAnimationTime unless a correct click stops it.
		flowerAnimators [goodFlower].Play ("die", 0);

		StartCoroutine (FlowerDieing (flowerAnimationTime + 0.01f));
	}

	IEnumerator FlowerDieing (float waitTime)
	{
		yield return new WaitForSeconds (waitTime);

		//If player hasn't clicked on anything
		canClick = false;
		Debug.Log ("FLOWER DIED");
		sManager.Play (badFXClip);

		// A timeout costs a life. If lives remain, the flower is marked dead and is never chosen
		// again.
		if (lifeHUD.decreaseLifes () == 0) { //YOU LOSE
			canClick = false;				

			Debug.Log ("END GAME BAD");
			die (0);

		} else {
			deadFlowers.Add (goodFlower);

			// For example, with three flowers a third death ends the game even when lives remain.
			if (deadFlowers.Count >= flowerAnimators.Length) {
				StopAllCoroutines ();

				Debug.Log ("END GAME BAD");
				die (0);
			} else {
				putQ ();
			}
		}
	}
}
