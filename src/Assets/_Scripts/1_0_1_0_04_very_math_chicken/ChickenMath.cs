/*
 * Runs a two-round subtraction quiz: two two-digit numbers are shown, each chicken displays a
 * candidate answer, and the player picks one before the clock runs out. The first click on a
 * chicken opens its speech bubble, and a second click on the same chicken submits it. A right
 * answer flies that chicken to a random tree spot, and ChickenFlyDone then either asks the next
 * question through putQ or ends the round. A wrong answer or a timeout costs a life. Round 0 uses
 * every chicken but the first and last, round 1 uses them all, and finishing round 1 saves a score
 * of 100.
 */
using DG.Tweening;
using EduUtils.GameUtil;
using EduUtils.Visual;
using EduUtils.Events;
using EduUtils.Interface;
using EduUtils.Interface.Navigation;
using EduUtils.Interface.Scorekeeping;
using System;
using System.Collections.Generic;
using UnityEngine;
using EduUtils.Sound;


public class ChickenMath : MainGameScript
{
    /// <summary>
    /// Passed to TimeCalculator along with 1. calcTime uses it to set how long a chicken's flight
    /// to the tree takes.
    /// </summary>
    public float timeCalcSpeed = 0.1f;
    /// <summary>
    /// Seconds for one full turn of the clock arrow. RanOutOfTime runs when the turn ends.
    /// </summary>
    public float clockTime = 10;

    public LifeHUD lifeHUD;
    public AudioClip goodFX;
    public AudioClip badFX;

    public AudioClip chickenFX;

    public ParticleSystemCleaner goodEffectPrefab;

    public GameObject[] chickens;
    public Animator[] chickenAnimators;
    public GameObject[] bubbles;
    public MultiDimensionalSpriteArray[] chickenNumbers;
    public ObjectSequence[] firstNumbers;
    public ObjectSequence[] secondNumbers;
    public Transform clockArrowTransform;
    public Transform[] chickenFlyPositions;
    public bool canClick;

    Randomizer rndChicken;
    Randomizer rndFlyPosition;
    TimeCalculator timeCalc;
    /// <summary>
    /// Index of the chicken showing the right answer. It indexes chickens, chickenNumbers, bubbles
    /// and chickenAnimators alike, so those arrays must share one order.
    /// </summary>
    int goodChickenIndex;
    /// <summary>
    /// Bubble of the chicken clicked last. Null means no chicken is selected, so the next click
    /// only opens a bubble.
    /// </summary>
    GameObject clickedChickenBubble;
    Animator clickedChickenAnimator;
    /// <summary>
    /// Chickens already answered wrongly for the current question. putQ resets it, so they can be
    /// tried again on the next question.
    /// </summary>
    List<GameObject> alreadyClicked;
    List<GameObject> chickensOnTree;
    int gameRound = 0;
    /// <summary>
    /// Starting positions, saved here and restored before round 1.
    /// </summary>
    Vector3[] chickensInitialPositions;
    SoundManager sManager;
    SoundClip goodFXClip;
    SoundClip badFXClip;
    SoundClip chickenFXClip;

    private void Start()
    {
        SoundManager.reset();
        sManager = SoundManager.getInstance();
        goodFXClip = sManager.addSound(goodFX, "SFX");
        badFXClip = sManager.addSound(badFX, "SFX");
        chickenFXClip = sManager.addSound(chickenFX, "SFX");

        chickensInitialPositions = new Vector3[chickens.Length];

        for (int i = 0; i < chickens.Length; i++)
        {
            chickensInitialPositions[i] = chickens[i].transform.position;
            //If the chicken isn't the first or the last one
            if (i != 0 && i != chickens.Length - 1)
            {
                // Only the inner chickens get a click handler in round 0. The first and last stay
                // hidden until GoodEffectDone.
                chickens[i].GetOrAddComponent<MouseEventSystem>().MouseEvent += ChickenClicked;
            }
            else if (chickens[i].activeSelf) //if it was the first or the last, and it's active, make it false
            {
                chickens[i].SetActive(false);
            }
        }
        // This randomizer can also yield index 0 and the last index. putQ draws again in round 0
        // until it gets an inner chicken.
        rndChicken = new Randomizer(chickens, false);
        //Randomize the fly positions on the tree
        rndFlyPosition = new Randomizer(chickenFlyPositions, false);

        timeCalc = new TimeCalculator(1, timeCalcSpeed);
        chickensOnTree = new List<GameObject>();
        putQ();
    }

    private void ChickenClicked(GameObject target, MouseEventType type)
    {
        // Other mouse events are ignored, as are clicks while input is locked and clicks on
        // chickens already marked wrong for this question.
        if (type == MouseEventType.LMBClicked && canClick && !alreadyClicked.Contains(target))
        {
            int chickenIndex = Array.IndexOf(chickens, target);
            if (clickedChickenBubble == null)
            {
                sManager.Play(chickenFXClip);

                bubbles[chickenIndex].SetActive(true);
                clickedChickenBubble = bubbles[chickenIndex];
                clickedChickenAnimator = chickenAnimators[chickenIndex];
                clickedChickenAnimator.Play("talk");
            }
            else if (bubbles[chickenIndex] != clickedChickenBubble)
            {
                // When switching, the old chicken goes idle and its bubble closes before the new
                // one talks, so only one bubble is open at a time.
                clickedChickenAnimator.Play("idle");

                clickedChickenBubble.SetActive(false);

                clickedChickenBubble = bubbles[chickenIndex];
                clickedChickenAnimator = chickenAnimators[chickenIndex];
                sManager.Play(chickenFXClip);

                clickedChickenAnimator.Play("talk");

                bubbles[chickenIndex].SetActive(true);
            }
            else if (chickenIndex == goodChickenIndex) //Good question
            {
                // Killing all tweens stops the clock arrow, so RanOutOfTime can't fire during the
                // flight. Removing the handler keeps a chicken on the tree from being clicked
                // again.
                canClick = false;
                DOTween.KillAll();
                target.GetComponent<MouseEventSystem>().MouseEvent -= ChickenClicked;

                Debug.Log("GOOD CLICK");

                sManager.Play(goodFXClip);

                Instantiate(goodEffectPrefab, target.transform.position, Quaternion.identity);

                chickenAnimators[chickenIndex].Play("fly");

                //Move the chicken to the tree
                chickensOnTree.Add(target);

                // Fly positions are reused once every one has been drawn.
                if (!rndFlyPosition.randomRule.hasNumbersLeft())
                {
                    rndFlyPosition.randomRule.Reset();
                }
                int flyPositionIndex = rndFlyPosition.getRandom(false);

                float t = timeCalc.calcTime(target.transform.position, chickenFlyPositions[flyPositionIndex].position);

                clickedChickenBubble.SetActive(false);
                // Clearing the bubble means the next question starts in the click-to-open state.
                // clickedChickenAnimator stays set because ChickenFlyDone uses it.
                clickedChickenBubble = null;
                target.transform.DOMove(chickenFlyPositions[flyPositionIndex].position, t)
                    .SetEase(Ease.InOutQuad)
                    .OnComplete(ChickenFlyDone);
            }
            else
            {
                Debug.Log("BAD CLICK");

                sManager.Play(badFXClip);

                // A wrong pick doesn't end the question: the chicken is locked out through
                // alreadyClicked and the clock keeps running.
                chickenAnimators[chickenIndex].Play("angry");
                alreadyClicked.Add(target);
                // When decreaseLifes returns 0, the game ends as a loss.
                if (lifeHUD.decreaseLifes() == 0)
                {
                    canClick = false;
                    Debug.Log("END GAME BAD");
                    die(0);
                }
            }
        }
    }

    private void ChickenFlyDone()
    {
        clickedChickenAnimator.Play("idle");
        bool doDone = false;
        //GameRound 0, if all chickens but the first and the last are on the tree
        if (gameRound == 0)
        {
            // For example, with 6 chickens, round 0 ends when 4 are on the tree and round 1 ends
            // when all 6 are.
            if (chickensOnTree.Count == chickens.Length - 2)
            {
                doDone = true;
            }
        }
        else if (chickensOnTree.Count == chickens.Length)//GameRound 1, if all chickens are on the tree
        {
            doDone = true;
        }
        if (doDone)
        {
            //End of round 1
            if (gameRound > 0)
            {
                Debug.Log("END GAME GOOD");
                // Only a completed round 1 writes a score; the losing paths call die(0) without
                // one.
                ScoreKeeper.getInstance().setScore(Navigator.getInstance().currentScene, 100);
                die(1);
            }
            else
            {
                gameRound++;
                Debug.Log("END FIRST ROUND");

                // Round 1 begins in GoodEffectDone once this effect finishes, not here.
                var movie = Instantiate(goodEffectPrefab, Vector3.zero, Quaternion.identity);
                movie.ParticleSystemDone += GoodEffectDone;
            }
        }
        else
        {
            putQ();
        }
    }

    private void GoodEffectDone(ParticleSystemEvent target)
    {
        chickensOnTree = new List<GameObject>();
        for (int i = 0; i < chickens.Length; i++)
        {
            // In round 0, every inner chicken lost its handler on its right answer and the outer
            // two never had one, so each chicken ends up with exactly one subscription.
            chickens[i].GetOrAddComponent<MouseEventSystem>().MouseEvent += ChickenClicked;
            chickens[i].transform.position = chickensInitialPositions[i];
            if (!chickens[i].activeSelf)
            {
                chickens[i].SetActive(true);
            }
        }
        // Both randomizers' rules are reset before the first question of round 1.
        rndChicken.randomRule.Reset();
        rndFlyPosition.randomRule.Reset();
        putQ();
    }

    /// <summary>
    /// This function initializes the first question and all the other questions(the wrong ones)
    /// </summary>
    void putQ()
    {
        alreadyClicked = new List<GameObject>();

        // Int Random.Range excludes its maximum, so the tens digit is 2-9 and the units digit 1-9.
        // The second number's tens are below the first's and its units are at most the first's, so
        // the difference needs no borrow and falls between 10 and 89; for example, 74 - 32 = 42.
        int firstNumberFirstDigit = UnityEngine.Random.Range(2, 10);
        int firstNumberSecondDigit = UnityEngine.Random.Range(1, 10);

        firstNumbers[0].setCurrentChildIndex(firstNumberFirstDigit);
        firstNumbers[1].setCurrentChildIndex(firstNumberSecondDigit);

        int secondNumberFirstDigit = UnityEngine.Random.Range(1, firstNumberFirstDigit);
        int secondNumberSecondDigit = UnityEngine.Random.Range(0, firstNumberSecondDigit + 1);

        secondNumbers[0].setCurrentChildIndex(secondNumberFirstDigit);
        secondNumbers[1].setCurrentChildIndex(secondNumberSecondDigit);

        int goodAnswer = firstNumberFirstDigit * 10 + firstNumberSecondDigit - (secondNumberFirstDigit * 10 + secondNumberSecondDigit);

        //If it is the first round, avoid picking the first and the last one(the useless chickens)
        if (gameRound == 0)
        {
            // Draws again until the pick is an inner chicken that isn't already on the tree.
            do
            {
                Debug.Log("Min=" + rndChicken.Min + " Max=" + rndChicken.Max + " Left=" + rndChicken.randomRule.getNumbersLeft());
                goodChickenIndex = rndChicken.getRandom(false);
            } while (goodChickenIndex == 0 || goodChickenIndex == chickens.Length - 1 || chickensOnTree.Contains(chickens[goodChickenIndex]));
        }
        else //Else pick them all!
        {
            Debug.Log("Min=" + rndChicken.Min + " Max=" + rndChicken.Max + " Left=" + rndChicken.randomRule.getNumbersLeft());
            goodChickenIndex = rndChicken.getRandom(false);
        }

        //put the good answer in the good chicken index
        chickenNumbers[goodChickenIndex][0].setCurrentChildIndex(goodAnswer / 10);
        // Element 0 shows the tens (42 / 10 = 4) and element 1 the units (42 % 10 = 2).
        chickenNumbers[goodChickenIndex][1].setCurrentChildIndex(goodAnswer % 10);


        // Collects the answers shown so far, so no two chickens display the same number.
        List<int> usedAnswers = new List<int>();
        usedAnswers.Add(goodAnswer);

        int startChickenIndex, endChickenIndex, wrongAnswerFirstDigit, wrongAnswerSecondDigit, wrongAnswer;

        //If it is the first round, avoid the first and the last one(the unnecessary chickens)
        if (gameRound == 0)
        {
            startChickenIndex = 1;
            // The bounds cover indices 1 to Length-2 in round 0 and every index in round 1.
            // Chickens already on the tree are skipped and keep their old numbers.
            endChickenIndex = chickenNumbers.Length - 1;
        }

        else //Else pick them all!
        {
            startChickenIndex = 0;
            endChickenIndex = chickenNumbers.Length;
        }

        for (int i = startChickenIndex; i < endChickenIndex; i++)
        {
            if (i == goodChickenIndex)
            {
                continue;
            }
            if (chickensOnTree.Contains(chickens[i]))
            {
                continue;
            }

            do
            {
                // Wrong answers use digits 1-9 only, which gives 11 to 99 with no zero digit. The
                // loop draws again on any duplicate.
                wrongAnswerFirstDigit = UnityEngine.Random.Range(1, 10);
                wrongAnswerSecondDigit = UnityEngine.Random.Range(1, 10);

                wrongAnswer = wrongAnswerFirstDigit * 10 + wrongAnswerSecondDigit;
            } while (usedAnswers.Contains(wrongAnswer));

            usedAnswers.Add(wrongAnswer);

            chickenNumbers[i][0].setCurrentChildIndex(wrongAnswerFirstDigit);
            chickenNumbers[i][1].setCurrentChildIndex(wrongAnswerSecondDigit);
        }
        usedAnswers = null;

        Debug.Log("goodChickenIndex: " + goodChickenIndex + ", good number: " + goodAnswer);

        // The arrow is reset before each question and then turned a full -360 degrees.
        // FastBeyond360 keeps it as a full turn instead of treating -360 as no rotation.
        clockArrowTransform.rotation = Quaternion.identity;
        //Rotate the arrow to indicate the remaining time
        clockArrowTransform.DORotate(new Vector3(0, 0, -360), clockTime, RotateMode.FastBeyond360)
            .SetEase(Ease.Linear)
            .OnComplete(RanOutOfTime);

        canClick = true;

    }

    private void RanOutOfTime()
    {
        // Input stays locked on the losing path; otherwise putQ reopens it with a new question.
        canClick = false;
        sManager.Play(badFXClip);
        if (lifeHUD.decreaseLifes() == 0)
        {
            Debug.Log("END GAME BAD");
            die(0);
        }
        else
        {
            rndChicken.randomRule.removeBlock(rndChicken.randomRule.getLastBlock());
            putQ();
        }
    }
}
