/*
 * Runs a pair-matching game with moving bugs. Each bug shows a word picked by index, and the two
 * bugs of a pair carry indices 2k and 2k+1. The first part uses the synonym branch of each bug and
 * the second the antonym branch; each part is a round of bugsToMatchPerRound matches, with
 * bugPairs pairs on screen at the start. Clicking one bug selects it and clicking another tests
 * the pair: a match draws a dotted line and removes both two seconds later, possibly spawning a
 * replacement pair, while a mismatch costs a life. Ending the second round records a score of 100.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using EduUtils.Visual;
using EduUtils.Events;
using EduUtils.Sound;
using EduUtils.GameUtil;
using EduUtils.Interface;
using EduUtils.Interface.Scorekeeping;
using EduUtils.Interface.Navigation;

public class ConnectBugs : MainGameScript
{

    public LifeHUD lifeHUD;
    public AudioClip goodFX;
    public AudioClip badFX;
    public AudioClip clickFX;
    public AudioClip midro;

    public ParticleSystemCleaner puff1EffectPrefab;
    public ParticleSystemCleaner puff2EffectPrefab;

    /// <summary>
    /// Matches needed to finish a round; also the total number of pairs spawned in that round.
    /// </summary>
    public int bugsToMatchPerRound = 5;
    /// <summary>
    /// Pairs spawned at the start of each round.
    /// </summary>
    public int bugPairs = 4;
    public float bugsMoveSpeed = 1;
    public GameObject bugPrefab;
    public GameObject dotPrefab;
    public Transform[] spawnPoints;
    public bool canClick;

    /// <summary>
    /// Bugs alive this round; matched bugs leave the list when destroyed, except for the final
    /// match of a round, where the whole list is destroyed.
    /// </summary>
    public List<GameObject> bugs;

    private Randomizer rndSpawnPoint;
    private Randomizer rndSynonymsSequence;
    private Randomizer rndAntonymsSequence;

    private GameObject selectedBug;
    private GameObject tempSelectedBug;

    private int score;
    private int numberOfSpawns;
    /// <summary>
    /// Word indices drawn so far; a new pair's first index is redrawn until it is not in this list.
    /// </summary>
    private List<int> usedBugIndexes;
    private bool isFirstPart = true;
    /// <summary>
    /// Match coroutines still waiting; a round ends only in the last of them.
    /// </summary>
    private int destroyBugsCoroutines;

    private SoundManager sManager;
    private SoundClip goodFXClip;
    private SoundClip badFXClip;
    private SoundClip clickFXClip;
    private SoundClip midroClip;

    private void Start()
    {
        SoundManager.reset();
        sManager = SoundManager.getInstance();
        goodFXClip = sManager.addSound(goodFX, "SFX");
        badFXClip = sManager.addSound(badFX, "SFX");
        clickFXClip = sManager.addSound(clickFX, "SFX");
        midroClip = sManager.addSound(midro, "VOICE");
        rndSpawnPoint = new Randomizer(spawnPoints, false);
        putQ();
    }

    private void putQ()
    {
        bugs = new List<GameObject>();
        usedBugIndexes = new List<int>();
        score = 0;
        // One pair is spawned per required match.
        numberOfSpawns = bugsToMatchPerRound;
        for (int i = 0; i < bugPairs; i++)
        {
            SpawnTwoNewBugs();
        }

        canClick = true;
    }

    private void SpawnTwoNewBugs()
    {
        // Reuses spawn points once all have been drawn.
        if (!rndSpawnPoint.randomRule.hasNumbersLeft())
        {
            rndSpawnPoint.randomRule.Reset();
        }
        int tempRndSpawnPoint = rndSpawnPoint.getRandom(false);

        GameObject temp = Instantiate(bugPrefab, spawnPoints[tempRndSpawnPoint].position, Quaternion.identity);
        bugs.Add(temp);

        ObjectSequence tempObj = temp.GetComponent<ObjectSequence>();
        // Random.Range on ints excludes the upper bound, so the bug gets variant 0 or 1.
        tempObj.setCurrentChildIndex(Random.Range(0, 2));

        // Built lazily from the first bug spawned, from the word lists of its branch 0 and branch
        // 1; nulled between parts so they are rebuilt.
        if (rndSynonymsSequence == null)
        {
            rndSynonymsSequence = new Randomizer(tempObj.CurrentChild.transform.GetChild(0).gameObject.GetComponent<ObjectSequence>().children, false);
            rndAntonymsSequence = new Randomizer(tempObj.CurrentChild.transform.GetChild(1).gameObject.GetComponent<ObjectSequence>().children, false);
        }
        ObjectSequence tempObj2 = tempObj.CurrentChild.GetComponent<ObjectSequence>();

        int tempSequenceIndex;
        if (isFirstPart)
        {
            // Branch 0 is used in the first part, branch 1 in the second.
            tempObj2.setCurrentChildIndex(0);
            do
            {
                if (!rndSynonymsSequence.randomRule.hasNumbersLeft())
                {
                    rndSynonymsSequence.randomRule.Reset();
                }
                tempSequenceIndex = rndSynonymsSequence.getRandom(false);
            } while (usedBugIndexes.Contains(tempSequenceIndex));
        }
        else
        {
            tempObj2.setCurrentChildIndex(1);
            do
            {
                if (!rndAntonymsSequence.randomRule.hasNumbersLeft())
                {
                    rndAntonymsSequence.randomRule.Reset();
                }
                tempSequenceIndex = rndAntonymsSequence.getRandom(false);
            } while (usedBugIndexes.Contains(tempSequenceIndex));
        }

        ObjectSequence tempObj3 = tempObj2.CurrentChild.GetComponent<ObjectSequence>();
        tempObj3.setCurrentChildIndex(tempSequenceIndex);
        usedBugIndexes.Add(tempSequenceIndex);
        temp.GetOrAddComponent<MouseEventSystem>().MouseEvent += BugClicked;

        BugController tempController = temp.GetComponent<BugController>();
        tempController.timeClacSpeed = bugsMoveSpeed;
        tempController.StartMoving();

        // The partner's spawn point comes from a second draw on the same pool.
        GameObject temp2 = Instantiate(bugPrefab, spawnPoints[rndSpawnPoint.getRandom(false)].position, Quaternion.identity);
        bugs.Add(temp2);

        ObjectSequence tempObj4 = temp2.GetComponent<ObjectSequence>();
        ObjectSequence tempObj5;
        // First part: the partner shows the same variant; second part: the other variant.
        if (isFirstPart)
        {
            tempObj4.setCurrentChildIndex((int)tempObj.CurrentChildIndex);
            tempObj5 = tempObj4.CurrentChild.GetComponent<ObjectSequence>();
            tempObj5.setCurrentChildIndex(0);
        }
        else
        {
            tempObj4.setCurrentChildIndex(tempObj.CurrentChildIndex == 0 ? 1 : 0);
            tempObj5 = tempObj4.CurrentChild.GetComponent<ObjectSequence>();
            tempObj5.setCurrentChildIndex(1);
        }

        ObjectSequence tempObj6 = tempObj5.CurrentChild.GetComponent<ObjectSequence>();
        int tempSequenceIndex2;
        // Partners are 2k and 2k+1: 4 pairs with 5, and 7 with 6.
        if (tempSequenceIndex%2 == 0)
        {
            tempSequenceIndex2 = tempSequenceIndex + 1;
        }
        else
        {
            tempSequenceIndex2 = tempSequenceIndex - 1;
        }
        tempObj6.setCurrentChildIndex(tempSequenceIndex2);
        usedBugIndexes.Add(tempSequenceIndex2);
        temp2.GetOrAddComponent<MouseEventSystem>().MouseEvent += BugClicked;

        BugController tempController2 = temp2.GetComponent<BugController>();
        tempController2.timeClacSpeed = bugsMoveSpeed;
        tempController2.StartMoving();
    }

    /// <summary>
    /// Handles mouse-up only: no selection selects the bug, the same bug deselects it, and any
    /// other bug tests the pair.
    /// </summary>
    private void BugClicked(GameObject target, MouseEventType type)
    {
        if (type == MouseEventType.UP && canClick)
        {
            // Variant object; its last child holds the sprite.
            GameObject currentBug = target.GetComponent<ObjectSequence>().CurrentChild;
            GameObject currentSpriteObj = currentBug.transform.GetChild(currentBug.transform.childCount - 1).gameObject;

            if (selectedBug == null)
            {
                sManager.Play(clickFXClip);
                selectedBug = target;
                GameObject tempCurrentBug = selectedBug.GetComponent<ObjectSequence>().CurrentChild;
                GameObject tempCurrentSprite = tempCurrentBug.transform.GetChild(tempCurrentBug.transform.childCount-1).gameObject;
                SpriteRenderer tempSR = tempCurrentSprite.GetComponent<SpriteRenderer>();
                // Half alpha marks the selection.
                tempSR.color = new Color(tempSR.color.r, tempSR.color.g, tempSR.color.b, 0.5f);
            }
            else
            {
                if (selectedBug == target)
                {
                    sManager.Play(clickFXClip);
                    GameObject tempCurrentBug = selectedBug.GetComponent<ObjectSequence>().CurrentChild;
                    GameObject tempCurrentSprite = tempCurrentBug.transform.GetChild(tempCurrentBug.transform.childCount-1).gameObject;
                    SpriteRenderer tempSR = tempCurrentSprite.GetComponent<SpriteRenderer>();
                    tempSR.color = new Color(tempSR.color.r, tempSR.color.g, tempSR.color.b, 1);
                    selectedBug = null;
                }
                else
                {
                    GameObject tempCurrentSelectedBug = selectedBug.GetComponent<ObjectSequence>().CurrentChild;
                    GameObject tempCurrentSelectedSprite = tempCurrentSelectedBug.transform.GetChild(tempCurrentSelectedBug.transform.childCount - 1).gameObject;

                    // The word index sits two sequence levels below the variant, as set when
                    // spawning.
                    ObjectSequence tempSelectedObj = tempCurrentSelectedBug.GetComponent<ObjectSequence>().CurrentChild.GetComponent<ObjectSequence>();
                    int selectedIndex = (int)tempSelectedObj.CurrentChildIndex;

                    GameObject tempTargetBug = target.GetComponent<ObjectSequence>().CurrentChild;

                    ObjectSequence tempTargetObj = tempTargetBug.GetComponent<ObjectSequence>().CurrentChild.GetComponent<ObjectSequence>();
                    int targetIndex = (int)tempTargetObj.CurrentChildIndex;

                    bool hasMatched = false;

                    // Mirrors the spawn pairing: selected 5 and target 4 match (4 even, 4 == 5-1);
                    // selected 4 and target 5 match (5 odd, 5 == 4+1); selected 5 and target 6 do
                    // not.
                    if (targetIndex % 2 == 0)
                    {
                        if (targetIndex == selectedIndex - 1)
                        {
                            hasMatched = true;
                        }
                    }
                    else
                    {
                        if (targetIndex == selectedIndex + 1)
                        {
                            hasMatched = true;
                        }
                    }

                    if (hasMatched)
                    {
                        // Both bugs stop reacting to clicks and triggers and freeze their
                        // animation.
                        target.GetOrAddComponent<MouseEventSystem>().MouseEvent -= BugClicked;
                        selectedBug.GetOrAddComponent<MouseEventSystem>().MouseEvent -= BugClicked;


                        target.GetComponent<CircleCollider2D>().enabled = false;
                        selectedBug.GetComponent<CircleCollider2D>().enabled = false;

                        currentSpriteObj.GetComponent<Animator>().enabled = false;
                        tempCurrentSelectedSprite.GetComponent<Animator>().enabled = false;

                        // Kept so the dots can start from it after selectedBug is cleared.
                        tempSelectedBug = selectedBug;
                        selectedBug = null;
                        SpriteRenderer tempSr = currentSpriteObj.GetComponent<SpriteRenderer>();
                        tempSr.color = new Color(tempSr.color.r, tempSr.color.g, tempSr.color.b, 0.5f);

                        Vector3 tempColliderPosition2;
                        float tempDotDistance;

                        Vector3 tempPosition = tempSelectedBug.transform.position;
                        Vector3 tempPosition2 = target.transform.position;
                        List<GameObject> dots = new List<GameObject>();
                        tempDotDistance = 0;
                        // Places a dot every 0.5 units from the selected bug toward the target
                        // until one lies within 0.5 of it: at distance 2.2, dots land at 0.5, 1.0,
                        // 1.5 and 2.0. The first dot is placed before any check.
                        do
                        {
                            tempDotDistance += 0.5f;
                            tempColliderPosition2 = LerpByDistance(tempPosition, tempPosition2, tempDotDistance);
                            GameObject tempDot = Instantiate(dotPrefab, tempColliderPosition2, Quaternion.identity);

                            tempDot.transform.LookAt2D(tempPosition2);
                            dots.Add(tempDot);
                        } while (Vector3.Distance(tempColliderPosition2, tempPosition2) > 0.5f);

                        Debug.Log("GOOD MATCH");

                        sManager.Play(goodFXClip);

                        // Stops both bugs so the line stays on them.
                        target.transform.DOKill();
                        tempSelectedBug.transform.DOKill();

                        Instantiate(puff1EffectPrefab, target.transform.position, Quaternion.identity);
                        Instantiate(puff2EffectPrefab, tempSelectedBug.transform.position, Quaternion.identity);

                        score++;
                        // Counted before the coroutine starts so DestroyBugs can tell whether
                        // others are pending.
                        destroyBugsCoroutines++;

                        StartCoroutine(DestroyBugs(dots, target, tempSelectedBug, 2));
                    }
                    else
                    {
                        Debug.Log("BAD MATCH");

                        sManager.Play(badFXClip);

                        SpriteRenderer tempSelectedSR = tempCurrentSelectedSprite.GetComponent<SpriteRenderer>();
                        tempSelectedSR.color = new Color(tempSelectedSR.color.r, tempSelectedSR.color.g, tempSelectedSR.color.b, 1);

                        // A wrong pair clears the selection as well as costing a life.
                        selectedBug = null;

                        // With zero lives left, clicks are disabled, every bug is frozen and the
                        // game ends as a loss.
                        if (lifeHUD.decreaseLifes() == 0)
                        {
                            canClick = false;

                            foreach (GameObject gO in bugs)
                            {
                                gO.transform.DOKill();
                            }

                            Debug.Log("END GAME BAD");
                            die(0);
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Returns the point x units from A toward B, not clamped at B: with A (0,0,0), B (3,4,0) and x
    /// 2.5 it gives (1.5,2,0).
    /// </summary>
    public Vector3 LerpByDistance(Vector3 A, Vector3 B, float x)
    {
        Vector3 P = x * Vector3.Normalize(B - A) + A;
        return P;
    }

    System.Collections.IEnumerator DestroyBugs(List<GameObject> dots, GameObject bug1, GameObject bug2, float waitTime)
    {
        yield return new WaitForSeconds(waitTime);

        // The dots are removed two seconds after each match, whatever happens next.
        destroyBugsCoroutines--;
        foreach (GameObject gO in dots)
        {
            Destroy(gO);
        }

        // Round complete: only the last pending match coroutine clears the round; earlier ones
        // only remove their dots.
        if (score >= bugsToMatchPerRound)
        {
            if (destroyBugsCoroutines > 0)
            {
                yield break;
            }
            // Stops every tween, including all moving bugs, before they are destroyed.
            DOTween.KillAll();
            // The list still holds the bugs of this match, so they are destroyed here too.
            foreach (GameObject gO in bugs)
            {
                Destroy(gO);
            }
            // Switches to the antonym part and starts a new round with fresh randomizers.
            if (isFirstPart)
            {
                isFirstPart = false;
                rndSynonymsSequence = null;
                rndAntonymsSequence = null;
                SoundManager.getInstance().Play(midroClip);
                putQ();
            }
            else
            {
                canClick = false;
                Debug.Log("END GAME GOOD");

                ScoreKeeper.getInstance().setScore(Navigator.getInstance().currentScene, 100);
                die(1);
            }
        }
        else
        {
            bugs.Remove(bug1);
            bugs.Remove(bug2);
            Destroy(bug1);
            Destroy(bug2);

            // With 5 matches and 4 pairs, the count starts at 5; the first match leaves 4 and
            // spawns one more pair, and later matches spawn none, so 5 pairs appear in all.
            numberOfSpawns--;
            if (numberOfSpawns >= bugPairs)
            {   
                // Emptied before the replacement pair is drawn, so its draw is checked only
                // against this empty list.
                usedBugIndexes = new List<int>();
                SpawnTwoNewBugs();
            }
        }
    }
}
