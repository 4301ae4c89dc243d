/*
 * Runs a word game in which a fox runs past a scrolling background and the player clicks the
 * picture that matches a word shown with its parts out of order. putQ picks the word, scrambles
 * its parts and fills the pictures. PictureClicked drops a cage on a right answer and takes a life
 * on a wrong one. MoveCageBackUp pauses the scroll, then either wins after toAsk questions or
 * lifts the cage and asks again. Losing every life sends chickens at the fox and ends the game
 * with a fight.
 */
using EduUtils.GameUtil;
using UnityEngine;
using DG.Tweening;
using System.Collections.Generic;
using EduUtils.Visual;
using EduUtils.Events;
using EduUtils.Sound;
using System.Collections;
using EduUtils.Interface;
using EduUtils.Interface.Navigation;
using EduUtils.Interface.Scorekeeping;

public class RunningFox : MainGameScript
{
    /// <summary>
    /// Distance each background scrolls left per cycle, and the seconds that scroll takes.
    /// </summary>
    public float bgMoveDistance = 10;
    public float bgMoveSpeed = 5;
    public float cageFallSpeed = 0.5f;
    public LifeHUD lifeHUD;
    public AudioClip goodFX;
    public AudioClip badFX;
    public AudioClip fightFX;
    public ParticleSystemCleaner goodEffectPrefab;
    public Animator foxAnimator;
    public float cageOnFoxTime = 1;
    public GameObject chickens;
    public float chickensMoveSpeed = 0.5f;
    public ObjectSequence cage;
    public GameObject board;
    public Transform[] movingBgs;
    public GameObject[] picturesToClick;
    public ObjectSequence[] pictures;
    public ObjectSequence word;
    public MultiDimensionalSpriteArray[] wordParts;
    public GameObject fighting;
    public int toAsk = 5;
    public bool canClick = false;
    public bool simulateBadEnd = false;
    private Vector3[] bgInitialPositions;
    private int bgToMoveBackIndex = 0;
    private Randomizer rndWord;
    private int currentWordIndex;
    private int goodPictureIndex;
    private List<GameObject> alreadyClicked;
    /// <summary>
    /// Questions asked so far, counting the current one, because putQ increments it first.
    /// </summary>
    private int asked = 0;
    /// <summary>
    /// Keeps the right picture slot from repeating between consecutive questions; -1 lets any slot
    /// be chosen first.
    /// </summary>
    private int lastGoodPictureIndex = -1;
    private SoundManager sManager;
    private SoundClip goodFXClip;
    private SoundClip badFXClip;
    private SoundClip fightFXClip;

    void Start()
    {
        SoundManager.reset();
        sManager = SoundManager.getInstance();
        goodFXClip = sManager.addSound(goodFX, "SFX");
        badFXClip = sManager.addSound(badFX, "SFX");
        fightFXClip = sManager.addSound(fightFX, "SFX");
        bgInitialPositions = new Vector3[movingBgs.Length];
        for (int i = 0; i < bgInitialPositions.Length; i++)
        {
            bgInitialPositions[i] = movingBgs[i].position;
        }
        foreach (GameObject picture in picturesToClick)
        {
            picture.GetOrAddComponent<MouseEventSystem>().MouseEvent += PictureClicked;
        }
        rndWord = new Randomizer(word.children, false);
        putQ();
        AnimateBackground();
    }

    private void AnimateBackground()
    {
        // The backgrounds swap recorded start positions each cycle; both then slide left, and
        // completing the second tween starts the next cycle.
        movingBgs[bgToMoveBackIndex].position = bgInitialPositions[0];
        movingBgs[bgToMoveBackIndex == 0 ? 1 : 0].position = bgInitialPositions[1];
        bgToMoveBackIndex = bgToMoveBackIndex == 0 ? 1 : 0;
        movingBgs[0].DOMoveX(movingBgs[0].position.x - bgMoveDistance, bgMoveSpeed).SetEase(Ease.Linear);
        movingBgs[1].DOMoveX(movingBgs[1].position.x - bgMoveDistance, bgMoveSpeed).SetEase(Ease.Linear).OnComplete(AnimateBackground);
    }

    private void PictureClicked(GameObject target, MouseEventType type)
    {
        if (type == MouseEventType.MouseDown && canClick && !alreadyClicked.Contains(target))
        {
            int index = System.Array.IndexOf(picturesToClick, target);
            if (index == goodPictureIndex)
            {
                canClick = false;
                Debug.Log("GOOD CLICK");
                sManager.Play(goodFXClip);
                Instantiate(goodEffectPrefab, target.transform.position, Quaternion.identity);
                // A right answer lays the parts in order, with part i showing child i, which
                // reveals the word.
                for (int i = 0; i < wordParts[currentWordIndex].elements.Length; i++)
                {
                    wordParts[currentWordIndex][i].setCurrentChildIndex(i);
                }
                // asked equals toAsk only on the last question, where the cage switches to its
                // second child.
                if (asked == toAsk)
                {
                    cage.setCurrentChildIndex(1);
                }
                cage.transform.DOMoveY(foxAnimator.transform.position.y, cageFallSpeed).SetEase(Ease.InQuad);
                // Waits for the cage fall plus a small margin.
                StartCoroutine(MoveCageBackUp(cageFallSpeed + 0.01f));
            }
            else
            {
                Debug.Log("BAD CLICK");
                sManager.Play(badFXClip);
                alreadyClicked.Add(target);
                // When decreaseLifes returns 0, the board hides and chickens run to 3 units right
                // of the fox, and the fight starts when they arrive.
                if (lifeHUD.decreaseLifes() == 0)
                {
                    canClick = false;
                    chickens.SetActive(true);
                    board.SetActive(false);
                    chickens.transform.DOMoveX(foxAnimator.transform.position.x + 3, chickensMoveSpeed).SetEase(Ease.Linear).OnComplete(DoFightingAnimation);
                }
            }
        }
    }

    private void DoFightingAnimation()
    {
        // KillAll stops every tween, including the background loop, so nothing moves behind the
        // fight.
        DOTween.KillAll(false);
        sManager.Play(fightFXClip);
        foxAnimator.gameObject.SetActive(false);
        chickens.SetActive(false);
        fighting.SetActive(true);
        Invoke("EndGameBad", 2);
    }

    private void EndGameBad()
    {
        Debug.Log("END GAME BAD");
        die(0);
    }

    private IEnumerator MoveCageBackUp(float waitTime)
    {
        yield return new WaitForSeconds(waitTime);
        foxAnimator.Play("trapped", 0);
        movingBgs[0].DOPause();
        movingBgs[1].DOPause();
        // A right answer on question toAsk wins; earlier ones hold the cage for cageOnFoxTime,
        // lift it to y 8, resume the backgrounds and ask again.
        if (asked >= toAsk)
        {
            DOTween.KillAll(false);
            Debug.Log("END GAME GOOD");
            ScoreKeeper.getInstance().setScore(Navigator.getInstance().currentScene, 100);
            die(1);
        }
        else
        {
            yield return new WaitForSeconds(cageOnFoxTime);
            cage.transform.DOMoveY(8, cageFallSpeed).SetEase(Ease.Linear);
            yield return new WaitForSeconds(cageFallSpeed + 0.01f);
            movingBgs[0].DOPlay();
            movingBgs[1].DOPlay();
            foxAnimator.Play("run", 0);
            putQ();
        }
    }

    private void putQ()
    {
        asked++;
        alreadyClicked = new List<GameObject>();
        // Once the randomizer has no numbers left it is reset, so words start repeating.
        if (!rndWord.randomRule.hasNumbersLeft())
        {
            rndWord.randomRule.Reset();
        }
        currentWordIndex = rndWord.getRandom(false);
        word.setCurrentChildIndex(currentWordIndex);
        List<int> listOfRandoms = new List<int>();
        for (int i = 0; i < wordParts[currentWordIndex].elements.Length; i++)
        {
            int random;
            // Part 0 never draws index 0 and each index is used once, so e.g. three parts can show
            // 1,0,2 or 2,1,0 but never 0,2,1.
            int minValue = i == 0 ? 1 : 0;
            do
            {
                random = Random.Range(minValue, wordParts[currentWordIndex].elements.Length);
            } while (listOfRandoms.Contains(random));
            listOfRandoms.Add(random);
            wordParts[currentWordIndex][i].setCurrentChildIndex(random);
        }
        listOfRandoms = null;
        do
        {
            // The right slot is 0–3 and differs from the last question's slot.
            goodPictureIndex = Random.Range(0, 4);
        } while (goodPictureIndex == lastGoodPictureIndex);
        lastGoodPictureIndex = goodPictureIndex;
        pictures[goodPictureIndex].setCurrentChildIndex(currentWordIndex);
        List<int> wordsToShow = new List<int>();
        wordsToShow.Add(currentWordIndex);
        // The other pictures show distinct words besides the answer, so word.children needs at
        // least as many entries as pictures for this loop to finish.
        for (int i = 0; i < pictures.Length; i++)
        {
            if (i == goodPictureIndex)
            {
                continue;
            }
            int random;
            do
            {
                random = Random.Range(0, word.children.Length);
            } while (wordsToShow.Contains(random));
            wordsToShow.Add(random);
            pictures[i].setCurrentChildIndex(random);
        }
        wordsToShow = null;
        canClick = true;
    }
}
