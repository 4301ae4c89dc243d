/*
 * Runs an addition game in which a fox climbs a wall: each round shows a two-digit sum, and the
 * player must click bricks whose number is greater than that sum before a clock hand completes a
 * turn. putQ builds the round and BrickClicked judges clicks. A correct click drops a new brick
 * through AnimateBrickFall and BrickFallDone, while a wrong click or a timeout makes the fox climb
 * through AnimateFox. The game is won when every slot in brickPositions is filled and lost when
 * the fox climbs higher than the wall. canClick blocks input during animations, and most tweens
 * carry the id FOX_CLIMB so that one DOTween.Kill stops them when the game ends.
 */
using EduUtils.GameUtil;
using UnityEngine;
using DG.Tweening;
using System.Collections.Generic;
using EduUtils.Visual;
using EduUtils.Events;
using System.Collections;
using EduUtils.Sound;
using EduUtils.Interface;
using EduUtils.Interface.Navigation;
using EduUtils.Interface.Scorekeeping;

public class ClimbingFox : MainGameScript
{
    public float clockTime = 30;
    public AudioClip goodFX;
    public AudioClip badFX;
    public AudioClip brickFX;
    public ParticleSystemCleaner goodEffectPrefab;
    /// <summary>
    /// Tens and units digit displays of the first addend; secondNumbers holds those of the second.
    /// </summary>
    public ObjectSequence[] firstNumbers;
    public ObjectSequence[] secondNumbers;
    public GameObject[] bricksToClick;
    public ObjectSequence[] brickToClickRenderers;
    /// <summary>
    /// For each clickable brick, a pair of digit sequences (tens at [0], units at [1]);
    /// BrickClicked reads the brick's value back from their current child indexes.
    /// </summary>
    public MultiDimensionalSpriteArray[] brickNumbers;
    public GameObject brickPrefab;
    public Transform clockArrow;
    public Transform foxTransform;
    public Animator foxAnimator;
    public Transform[] brickPositions;
    public Transform[] brickSpawnPosition;
    /// <summary>
    /// Number of bricks per round whose value beats the sum, and also the number of correct clicks
    /// that end the round.
    /// </summary>
    public int goodBricks = 3;
    /// <summary>
    /// Alternates between spawn points, starting at 1; BrickFallDone reads it after the toggle to
    /// count every second brick as a new wall level.
    /// </summary>
    private int brickSpawnPosIndex = 1;
    public bool canClick = false;
    /// <summary>
    /// Bricks clicked wrongly this round; they are ignored until putQ replaces the list.
    /// </summary>
    private List<GameObject> alreadyClicked;
    private Randomizer rndBrick;
    private int finalNumber;
    /// <summary>
    /// Next free slot in brickPositions; reaching its length wins the game.
    /// </summary>
    private int newBrickPositionsIndex = 0;
    private TimeCalculator timeCalc;
    public float timeCalcSpeed = 0.2f;
    public float foxClimbAmount = 0.5f;
    private int goodBricksUsed = 0;
    /// <summary>
    /// The fox's climbs and the wall's height; bricksLevel starts at 1, so the fox loses as soon as
    /// it climbs more levels than the wall has.
    /// </summary>
    private int foxLevel = 0;
    private int bricksLevel = 1;
    public GameObject sign;
    public Transform signDefaultPosition;
    public Transform signHiddenPosition;
    private SoundManager sManager;
    private SoundClip goodFXClip;
    private SoundClip badFXClip;
    private SoundClip brickFXClip;

    void Start()
    {
        SoundManager.reset();
        sManager = SoundManager.getInstance();
        goodFXClip = sManager.addSound(goodFX, "SFX");
        badFXClip = sManager.addSound(badFX, "SFX");
        brickFXClip = sManager.addSound(brickFX, "SFX");
        foreach (GameObject brick in bricksToClick)
        {
            brick.GetOrAddComponent<MouseEventSystem>().MouseEvent += BrickClicked;
        }
        rndBrick = new Randomizer(bricksToClick, false);
        timeCalc = new TimeCalculator(1, timeCalcSpeed);
        // putQ also starts the clock and enables clicks.
        putQ();
    }

    private void BrickClicked(GameObject target, MouseEventType type)
    {
        if (type == MouseEventType.MouseDown && canClick && !alreadyClicked.Contains(target))
        {
            int index = System.Array.IndexOf(bricksToClick, target);
            SpriteRenderer spriteRend = brickToClickRenderers[index].CurrentChild.GetComponent<SpriteRenderer>();
            // A brick dimmed to half alpha was already used correctly this round, so it cannot
            // score twice.
            if (spriteRend.color.a != 1)
            {
                return;
            }
            // Rebuilds the number from the digit indexes, e.g. tens index 7 and units index 3 give
            // 73.
            int value = ((int)brickNumbers[index][0].CurrentChildIndex * 10) + (int)brickNumbers[index][1].CurrentChildIndex;
            if (value > finalNumber)
            {
                //good click
                canClick = false;
                // Stops the clock so that RanOutOfTime cannot fire while the brick falls;
                // BrickFallDone restarts it.
                clockArrow.DOKill();
                Debug.Log("GOOD CLICK");
                sManager.Play(goodFXClip);
                goodBricksUsed++;
                Instantiate(goodEffectPrefab, target.transform.position, Quaternion.identity);
                spriteRend.color = new Color(spriteRend.color.r, spriteRend.color.g, spriteRend.color.b, 0.5f);
                AnimateBrickFall();
            }
            else
            {
                //bad click
                Debug.Log("BAD CLICK");
                sManager.Play(badFXClip);
                // The wrong brick is locked out for the rest of the round, and the fox gains a
                // level, which can end the game.
                alreadyClicked.Add(target);
                StartCoroutine(AnimateFox());
            }
        }
    }

    private void AnimateBrickFall()
    {
        // Spawns from alternating sides and drops with an InQuad ease to the next slot;
        // TimeCalculator derives the fall time from the spawn-to-slot distance, and BrickFallDone
        // waits exactly that long.
        GameObject newBrick = Instantiate(brickPrefab, brickSpawnPosition[brickSpawnPosIndex].position, Quaternion.identity);
        brickSpawnPosIndex = brickSpawnPosIndex == 1 ? 0 : 1;
        float time = timeCalc.calcTime(newBrick.transform.position, brickPositions[newBrickPositionsIndex].position);
        newBrick.transform.DOMoveY(brickPositions[newBrickPositionsIndex].position.y, time).SetEase(Ease.InQuad).SetId("FOX_CLIMB");
        newBrickPositionsIndex++;
        StartCoroutine(BrickFallDone(time));
    }

    private IEnumerator BrickFallDone(float waitTime)
    {
        yield return new WaitForSeconds(waitTime);
        sManager.Play(brickFXClip);
        // After the toggle, 1 means the brick came from spawn 0, which is every second brick: the
        // first brick leaves the index at 0, and the second sets it to 1, which raises bricksLevel
        // from 1 to 2.
        if (brickSpawnPosIndex == 1)
        {
            bricksLevel++;
        }
        // Filling the last slot wins at once, before the round check, so a final correct click
        // never starts a new question.
        if (newBrickPositionsIndex >= brickPositions.Length)
        {
            DOTween.Kill("FOX_CLIMB", false);
            Debug.Log("END GAME GOOD");
            ScoreKeeper.getInstance().setScore(Navigator.getInstance().currentScene, 100);
            die(1);
            yield break;
        }
        // Round complete: undim used bricks, reset the randomizer and swap the question while the
        // sign is out of view; putQ runs at 0.5 s, when the hide tween ends and the show tween
        // begins.
        if (goodBricksUsed >= goodBricks)
        {
            foreach (var brick in brickToClickRenderers)
            {
                SpriteRenderer spriteRend = brick.CurrentChild.GetComponent<SpriteRenderer>();
                if (spriteRend.color.a != 1)
                {
                    spriteRend.color = new Color(spriteRend.color.r, spriteRend.color.g, spriteRend.color.b, 1);
                }
            }
            rndBrick.randomRule.Reset();
            canClick = false;
            sign.transform.DOMove(signHiddenPosition.position, 0.5f).SetEase(Ease.Linear).SetId("FOX_CLIMB");
            Invoke("putQ", 0.5f);
            sign.transform.DOMove(signDefaultPosition.position, 0.5f).SetEase(Ease.Linear).SetDelay(0.5f).SetId("FOX_CLIMB");
        }
        else
        {
            // Otherwise the same question continues with a fresh full turn of the clock.
            clockArrow.rotation = Quaternion.identity;
            clockArrow.DORotate(new Vector3(0, 0, -360), clockTime, RotateMode.FastBeyond360).SetEase(Ease.Linear).OnComplete(RanOutOfTime).SetId("FOX_CLIMB");
            canClick = true;
        }
    }

    private IEnumerator AnimateFox()
    {
        // foxLevel rises at once, but the climb waits for the 0.86 s prepare animation.
        foxLevel++;
        foxAnimator.Play("prepare", 0);
        yield return new WaitForSeconds(0.86f);
        foxTransform.DOMoveY(foxTransform.position.y + foxClimbAmount, 0.4f).SetEase(Ease.Linear).SetId("FOX_CLIMB");
        // With bricksLevel 1, a second wrong click or timeout gives foxLevel 2 and loses; the 0.41
        // s wait lets the 0.4 s climb finish before tagged tweens are killed.
        if (foxLevel > bricksLevel)
        {
            canClick = false;
            yield return new WaitForSeconds(0.41f);
            DOTween.Kill("FOX_CLIMB", false);
            Debug.Log("END GAME BAD");
            die(0);
        }
    }

    private void putQ()
    {
        goodBricksUsed = 0;
        alreadyClicked = new List<GameObject>();
        // Tens digit 3–5 and units digit 1–8 of the first addend, since Random.Range excludes its
        // int maximum.
        int firstFinalNumber = Random.Range(3, 6);
        int secondFinalNumber = Random.Range(1, 9);
        firstNumbers[0].setCurrentChildIndex(firstFinalNumber);
        firstNumbers[1].setCurrentChildIndex(secondFinalNumber);
        // The second addend's digits are bounded so that the tens add to at most 7 and the units
        // to at most 9, so the sum never carries; e.g. 42 + 25 = 67.
        int firstSumNumber = Random.Range(1, 8 - firstFinalNumber);
        int secondSumNumber = Random.Range(1, 10 - secondFinalNumber);
        secondNumbers[0].setCurrentChildIndex(firstSumNumber);
        secondNumbers[1].setCurrentChildIndex(secondSumNumber);
        int firstValueNumber = (firstFinalNumber * 10) + secondFinalNumber;
        int secondValueNumber = (firstSumNumber * 10) + secondSumNumber;
        finalNumber = firstValueNumber + secondValueNumber;
        // Because there is no carry, minValue is exactly the tens digit of finalNumber (6 for 67).
        int minValue = firstFinalNumber + firstSumNumber;
        int first;
        int second;
        int value;
        List<int> listOfValues = new List<int>();
        List<int> listOfIndexes = new List<int>();
        Debug.Log("good brick indexes: ");
        // Good bricks get tens from minValue to 9 and units 1–9, redrawn until the value is above
        // finalNumber and unique among good bricks; for 67 that means values from 68 to 99.
        for (int i = 0; i < goodBricks; i++)
        {
            do
            {
                first = Random.Range(minValue, 10);
                second = Random.Range(1, 10);
                value = (first * 10) + second;
            } while (((first * 10) + second) <= finalNumber || listOfValues.Contains(value));
            listOfValues.Add(value);
            int randomIndex = rndBrick.getRandom(false);
            listOfIndexes.Add(randomIndex);
            Debug.Log(", " + randomIndex);
            brickNumbers[randomIndex][0].setCurrentChildIndex(first);
            brickNumbers[randomIndex][1].setCurrentChildIndex(second);
        }
        int third;
        int fourth;
        int fourthValue;
        List<int> listOfValues2 = new List<int>();
        // Every other brick gets tens from 1 to minValue and a value below finalNumber, unique
        // among them; for 67 that means 11 to 66.
        for (int i = 0; i < brickNumbers.Length; i++)
        {
            if (listOfIndexes.Contains(i))
            {
                continue;
            }
            do
            {
                third = Random.Range(1, minValue + 1);
                fourth = Random.Range(1, 10);
                fourthValue = (third * 10) + fourth;
            } while (fourthValue >= finalNumber || listOfValues2.Contains(fourthValue));
            listOfValues2.Add(fourthValue);
            brickNumbers[i][0].setCurrentChildIndex(third);
            brickNumbers[i][1].setCurrentChildIndex(fourth);
        }
        // Each question starts one full clockwise turn lasting clockTime seconds; completing it
        // calls RanOutOfTime.
        clockArrow.rotation = Quaternion.identity;
        clockArrow.DORotate(new Vector3(0, 0, -360), clockTime, RotateMode.FastBeyond360).SetEase(Ease.Linear).OnComplete(RanOutOfTime).SetId("FOX_CLIMB");
        canClick = true;
    }

    /// <summary>
    /// A timeout costs a fox climb, like a wrong click, then replaces the question the same way a
    /// finished round does.
    /// </summary>
    private void RanOutOfTime()
    {
        //time over, play sad animation
        canClick = false;
        Debug.Log("RAN OUT OF TIME");
        sManager.Play(badFXClip);
        StartCoroutine(AnimateFox());
        foreach (var brick in brickToClickRenderers)
        {
            SpriteRenderer spriteRend = brick.CurrentChild.GetComponent<SpriteRenderer>();
            if (spriteRend.color.a != 1)
            {
                spriteRend.color = new Color(spriteRend.color.r, spriteRend.color.g, spriteRend.color.b, 1);
            }
        }
        rndBrick.randomRule.Reset();
        canClick = false;
        sign.transform.DOMove(signHiddenPosition.position, 0.5f).SetEase(Ease.Linear);
        Invoke("putQ", 0.5f);
        sign.transform.DOMove(signDefaultPosition.position, 0.5f).SetEase(Ease.Linear).SetDelay(0.5f);
    }
}
