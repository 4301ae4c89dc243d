/*
 * Runs a two-digit arithmetic quiz in which each correct answer shoots a bird off its branch. putQ
 * shows n1, the sign and n2, puts the true result on a random button among resultNumbers and fills
 * the others with distinct wrong values. A correct click turns the canon toward a random visible
 * bird and fires the last visible marble, and the hit bird then flies away before the next
 * question is posed. When no bird remains, the score is set to 100 and the game ends with die(1).
 * Each wrong click locks that button for the question and costs a life, with die(0) at zero.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using EduUtils.Events;
using EduUtils.Sound;
using EduUtils.GameUtil;
using EduUtils.Visual;
using EduUtils.Interface.Scorekeeping;
using EduUtils.Interface.Navigation;

public class CountThenShootBirds : MainGameScript {
    public float timeCalcSpeed = 0.1f;
	public AudioClip shootFX, goodFX, badFX, bamfFX;
	public ParticleSystemCleaner goodEffectPrefab, poofEffectPrefab;
    public LifeHUD lifeHUD;

    public ObjectSequence[] marbleSequences;
    public ObjectSequence[] firstNumbers;
    public ObjectSequence secondNumber;
    public MultiDimensionalSpriteArray[] resultNumbers;
    public ObjectSequence sign;

    public Transform canon;

    public ObjectSequence[] leaves;
    public Transform[] birdTransforms;
    public Animator[] birdAnimators;
    public ObjectSequence[] numberButtons;
    public Ease birdEase;

    public bool canClick = false;

    private Randomizer rndMarble, rndLeaf, rndSignType;
    private TimeCalculator timeCalc;
    private int goodAnswerIndex;
    private List<ObjectSequence> alreadyClicked;
    private int lastFirstNumber = -1;
    private int lastGoodAnswerIndex = -1;
    private int signType;

    //Sound
    private SoundManager sManager;
    private SoundClip goodFXClip, badFXClip, bamfFXClip, shootFXClip;

    void Start () {
        SoundManager.reset();

        sManager = SoundManager.getInstance();

        shootFXClip = sManager.addSound(shootFX, "SFX");
		goodFXClip = sManager.addSound(goodFX, "SFX");
		badFXClip = sManager.addSound(badFX, "SFX");
		bamfFXClip = sManager.addSound(bamfFX, "SFX");

        foreach (ObjectSequence numberButton in numberButtons) {
            numberButton.gameObject.GetOrAddComponent<SequenceMouseEvent>().MouseEvent += NumberButtonClicked;
        }

        // Each pool is reset when it runs out, so there can be more sequences than child variants.
        rndMarble = new Randomizer(marbleSequences[0].children, false);
        rndLeaf = new Randomizer(leaves[0].children, false);
        rndSignType = new Randomizer(sign.children, false);

        foreach (ObjectSequence marbleSequence in marbleSequences) {
            if (!rndMarble.randomRule.hasNumbersLeft()) {
                rndMarble.randomRule.Reset();
            }
            marbleSequence.setCurrentChildIndex(rndMarble.getRandom());
        }
        foreach(ObjectSequence leafSequence in leaves) {
            if (!rndLeaf.randomRule.hasNumbersLeft()) {
                rndLeaf.randomRule.Reset();
            }
            leafSequence.setCurrentChildIndex(rndLeaf.getRandom());
        }

        timeCalc = new TimeCalculator(1f, timeCalcSpeed);

        putQ();
    }

    void NumberButtonClicked(ObjectSequence target, MouseEventType type) {
		// Buttons already answered wrongly for this question are ignored.
		if (type == MouseEventType.CLICK && canClick && !alreadyClicked.Contains(target)) {
			int targetIndex = Array.IndexOf(numberButtons, target);
			StartCoroutine(ClickEffect(target));

            if (targetIndex == goodAnswerIndex) {
				canClick = false;
				Debug.Log ("GOOD CLICK");
				//SOUND
				sManager.Play(goodFXClip);

				Instantiate(goodEffectPrefab, target.transform.position, Quaternion.identity);

				// canClick stays false until the bird has flown away and putQ runs again.
				RotateCanon();
            }
            else {
				Debug.Log ("BAD CLICK");
				//SOUND
				sManager.Play(badFXClip);

				alreadyClicked.Add(target);
				
				if (lifeHUD.decreaseLifes() == 0) {
					canClick = false;
					Debug.Log ("END GAME BAD");
					die(0);
				}
            }
        }
    }

    void RotateCanon() {
        int rndBird = GetRndVisibleBird();
        int lastMarbleIndex = GetLastVisibleMarble();

        // The marble is parented at the canon's pivot so it turns with the barrel while aiming.
        marbleSequences[lastMarbleIndex].CurrentChild.GetComponent<SpriteRenderer>().sortingLayerName = "Foreground9";
        marbleSequences[lastMarbleIndex].transform.parent = canon;
        marbleSequences[lastMarbleIndex].transform.localPosition = Vector3.zero;

        Vector3 dir = birdTransforms[rndBird].position - canon.position;
        // Subtracting 90 makes an upward aim a zero rotation: a bird straight above gives dir
        // (0,1), Atan2 gives 90, and the angle is 0.
        float angle = Mathf.Atan2(dir.y, dir.x) * Mathf.Rad2Deg - 90;
        Quaternion q = Quaternion.AngleAxis(angle, Vector3.forward);
        canon.DORotate(q.eulerAngles, 0.5f).SetEase(Ease.Linear).OnComplete(() => ShootMarble(rndBird, lastMarbleIndex));
    }

    /// <summary>
    /// Returns the highest index of an active marble, or 0 if none is active.
    /// </summary>
    int GetLastVisibleMarble() {
        int marbleIndex = 0;
        for (int i = marbleSequences.Length - 1; i >= 0; i--) {
            if (marbleSequences[i].gameObject.activeSelf) {
                marbleIndex = i;
                break;
            }
        }
        return marbleIndex;
    }

    /// <summary>
    /// Retries random indices until it lands on an active bird, so at least one bird must be
    /// active; BirdFlewAway only asks for a new question while that holds.
    /// </summary>
    int GetRndVisibleBird() {
        int rndBird = 0;
        do {
            rndBird = UnityEngine.Random.Range(0, birdTransforms.Length);
        } while (!birdTransforms[rndBird].gameObject.activeSelf);
        return rndBird;
    }

    void ShootMarble(int rndBird, int lastMarbleIndex) {

		//SOUND
		sManager.Play(shootFXClip);
        
		// Detaching before the move keeps the flight in world space, free of the canon's rotation.
		marbleSequences[lastMarbleIndex].transform.parent = null;

        float moveTime = timeCalc.calcTime(marbleSequences[lastMarbleIndex].transform.position, birdTransforms[rndBird].position);

		marbleSequences[lastMarbleIndex].transform.DOMove(birdTransforms[rndBird].position, moveTime).SetEase(Ease.Linear).OnComplete(() => BirdIsHit(rndBird, lastMarbleIndex));
    }

    void BirdIsHit(int rndBird, int lastMarbleIndex) {

		//SOUND
		sManager.Play(bamfFXClip);

		Instantiate(poofEffectPrefab, birdTransforms[rndBird].position, Quaternion.identity);
        marbleSequences[lastMarbleIndex].gameObject.SetActive(false);

        foreach (Transform child in birdTransforms[rndBird]) {
            child.gameObject.GetComponent<SpriteRenderer>().sortingLayerName = "Foreground3";
        }

        SpriteRenderer leafRenderer = leaves[rndBird].CurrentChild.GetComponent<SpriteRenderer>();

        leafRenderer.sortingLayerName = "Foreground4";
        Vector3 newPos = new Vector3(birdTransforms[rndBird].position.x, 6.5f, 0);
        float moveTime = timeCalc.calcTime(birdTransforms[rndBird].position, newPos);
        // The bird rises to y 6.5 with its duration tripled, so it moves at a third of the
        // marble's pace.
        moveTime *= 3;
        birdAnimators[rndBird].Play("fly", 0);
        birdTransforms[rndBird].DOMoveY(newPos.y, moveTime).SetEase(birdEase).OnComplete(() => BirdFlewAway(rndBird, leafRenderer));
    }

    void BirdFlewAway(int rndBird, SpriteRenderer leafRenderer) {
        leafRenderer.sortingLayerName = "Foreground2";
        birdTransforms[rndBird].gameObject.SetActive(false);

        if (CountVisibleBirds() == 0) {
            Debug.Log("ALL BIRDS GONE, END GAME GOOD");
            ScoreKeeper.getInstance().setScore(Navigator.getInstance().currentScene, 100);
            die(1);
        }
        else {
            // The canon is straightened before the next aim.
            canon.rotation = Quaternion.identity;
            putQ();
        }
    }

    int CountVisibleBirds() {
        int nVisibleChilds = 0;
        foreach (Transform bird in birdTransforms) {
            if (bird.gameObject.activeSelf) {
                nVisibleChilds++;
            }
        }
        return nVisibleChilds;
    }
	
	/// <summary>
	/// Shows the pressed frame (child 2) for a tenth of a second, then returns to child 0.
	/// </summary>
	private IEnumerator ClickEffect(ObjectSequence targetSequence) {
		targetSequence.setCurrentChildIndex(2);
		yield return new WaitForSeconds(0.1f);
		targetSequence.setCurrentChildIndex(0);
	}

	void putQ() {
        alreadyClicked = new List<ObjectSequence>();
        if (!rndSignType.randomRule.hasNumbersLeft()) {
            rndSignType.randomRule.Reset();
        }
		signType = rndSignType.getRandom();
        signType = 1;
		sign.setCurrentChildIndex(signType);

        int n1, n2, sum;

        List<int> resultList = new List<int>();
		
		// Sign 0 builds an addition that always carries. n1 is 11 to 89 and never a multiple of
		// ten, and n2 starts at 10 minus n1's units digit, so the units add up to at least 10. For
		// n1 = 47, n2 is 3 to 9 and the largest sum is 56.
		if(signType == 0) {
            //soma

            do {
                n1 = UnityEngine.Random.Range(11, 90);
            } while (n1 == lastFirstNumber || (n1 % 10) == 0);

            lastFirstNumber = n1;

            n2 = UnityEngine.Random.Range(10 - (n1 % 10), 10);
            sum = n1 + n2;
        }
        else {
            //subtracao

            do {
                n1 = UnityEngine.Random.Range(20, 99);
            } while (n1 == lastFirstNumber);

            lastFirstNumber = n1;

            // n2 is made larger than n1's units digit so the units must borrow: for n1 = 53, n2 is
            // 4 to 9, giving 44 to 49. When n1 ends in 9, Range gets equal bounds and returns 10,
            // which is clamped to 9.
            n2 = UnityEngine.Random.Range((n1 % 10) + 1, 10);

            if (n2 >= 10) {
                n2 = 9;
            }

            sum = n1 - n2;
        }

        resultList.Add(sum);

        // n1 always has two digits here, so its tens and units fill the two digit sequences.
        firstNumbers[0].setCurrentChildIndex(n1 / 10);
        firstNumbers[1].setCurrentChildIndex(n1 % 10);
        secondNumber.setCurrentChildIndex(n2);

        // The correct answer never lands on the same button twice in a row.
        do {
            goodAnswerIndex = UnityEngine.Random.Range(0, resultNumbers.Length);
        } while (goodAnswerIndex == lastGoodAnswerIndex);

        lastGoodAnswerIndex = goodAnswerIndex;

        // The result is two digits in both branches (11 to 98) and is split into tens and units.
        resultNumbers[goodAnswerIndex][0].setCurrentChildIndex(sum/10);
        resultNumbers[goodAnswerIndex][1].setCurrentChildIndex(sum%10);

        int badResult;
		
		for(int i = 0; i < resultNumbers.Length; i++) {

			if(i == goodAnswerIndex) {
				continue;
			}
			// Wrong answers are drawn from 10 to 99 and kept distinct from the true result and
			// from each other through resultList.
			do {
                badResult = UnityEngine.Random.Range(10, 100);
            } while (resultList.Contains(badResult));

            resultList.Add(badResult);

            resultNumbers[i][0].setCurrentChildIndex(badResult / 10);
            resultNumbers[i][1].setCurrentChildIndex(badResult % 10);
		}

        resultList = null;

		canClick = true;
    }
}
