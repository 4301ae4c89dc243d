/*
 * Runs an egg-catching game in which chickens drop eggs on a timer and a mouse click tilts or
 * straightens the dog's frying pan. Start registers the sounds, hooks the trigger handlers of the
 * pan and the floor, and starts the repeating LayEgg. A good egg caught on a level pan shrinks the
 * progress bar and grows the omelette, and a bad egg widens the bar again. When the bar reaches
 * zero, spawning, tweens and egg physics stop and a particle effect plays; its completion calls
 * EndGame.
 */
using DG.Tweening;
using EduUtils.GameUtil;
using EduUtils.Visual;
using EduUtils.Events;
using EduUtils.Interface;
using System;
using System.Collections;
using System.Collections.Generic;
using EduUtils.Sound;
using UnityEngine;

public class CatchEggs : MainGameScript
{
    /// <summary>
    /// Seconds between LayEgg calls. InvokeRepeating in putQ reads it once, so changing it later
    /// has no effect.
    /// </summary>
    public float layEggSpeed = 1.5f;
    public float rotateAngle = 90;
    public float rotateSpeed = 1;
    /// <summary>
    /// Amount each good egg takes off the progress bar's x scale. From a scale of 1, about 20 good
    /// eggs with no bad ones empty the bar.
    /// </summary>
    public float goodEggPoints = 0.05f;
    /// <summary>
    /// Good catches needed before the pan moves to its next child. With 4, every fourth net good
    /// egg grows the omelette.
    /// </summary>
    public float omletteGrowAfterEggsCatched = 4;

    public AudioClip goodFX;
    public AudioClip badFX;

    public AudioClip chickenFX;

    public ParticleSystemCleaner goodEffectPrefab;
    public ParticleSystemCleaner goodEggBreakEffectPrefab;
    public ParticleSystemCleaner badEggBreakEffectPrefab;

    public GameObject goodEggPrefab;
    public GameObject badEggPrefab;
    public Transform eggBreakPosition;
    public Transform dogHandTransform;
    public ObjectSequence fryingPan;
    public ObjectSequence dogHead;

    public Animator[] chickenAnimators;
    public Transform[] chickenTransforms;
    public Transform progressBar;
    public GameObject bottom;
    public bool canClick;

    Randomizer rndChicken;
    /// <summary>
    /// Eggs still in play. Both trigger handlers remove an egg before destroying it, which keeps
    /// this list in step with live eggs for the freeze loop at game end.
    /// </summary>
    List<GameObject> spawndeEggs;
    bool isEnd;

    /// <summary>
    /// Net good catches toward the next omelette growth. A bad egg subtracts 2, so this can drop
    /// below zero.
    /// </summary>
    int eggsCatched;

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

        fryingPan.gameObject.GetOrAddComponent<ColliderEventSystem>().TriggerEntered += FryingPanTriggerEntered;
        bottom.GetOrAddComponent<ColliderEventSystem>().TriggerEntered += BottomTriggerEntered;
        // Good eggs draw their spawn index from 0 to Length-2. LayEgg uses the last transform only
        // for bad eggs.
        rndChicken = new Randomizer(0, chickenTransforms.Length - 2, false);
        spawndeEggs = new List<GameObject>();
        putQ();
    }

    /// <summary>
    /// Any collider that reaches the floor trigger is dropped from the list and destroyed, whatever
    /// its kind.
    /// </summary>
    private void BottomTriggerEntered(ColliderEventSystem eventTarget, Collider2D other)
    {
        spawndeEggs.Remove(other.gameObject);
        Destroy(other.gameObject);
    }

    private void FryingPanTriggerEntered(ColliderEventSystem eventTarget, Collider2D other)
    {
        // Prefab clones keep the prefab name, so the egg kind is told by name. Anything without
        // "egg" is ignored, and "good" selects the good branch.
        if (!other.name.Contains("egg")) return;
        //If the frying pan is straight up on the dog's hand to catch the egg
        if (dogHandTransform.rotation.z >= -0.1f && dogHandTransform.rotation.z <= 0.1f)
        {
            // Disabling the collider first keeps the egg from triggering again before Destroy
            // takes effect at frame end. The level test above reads the rotation quaternion's z,
            // which is sin(angle/2). So ±0.1 is about ±11.5 degrees, while a 90 degree tilt gives
            // about 0.71, and eggs landing on a tilted pan are ignored here.
            other.gameObject.GetComponent<CircleCollider2D>().enabled = false;
            if (other.name.Contains("good"))
            {
                Debug.Log("GOOD EGG CATCHED");
                sManager.Play(goodFXClip);

                // dogHead shows child 2 on a good catch and child 1 on a bad one. AnimateEggBreak
                // restores child 0 after 0.4 s.
                dogHead.setCurrentChildIndex(2);
                Instantiate(goodEggBreakEffectPrefab, eggBreakPosition.position, Quaternion.identity);
                StartCoroutine(AnimateEggBreak());
                float val = progressBar.localScale.x - goodEggPoints;
                // At game end this stops LayEgg, the pending coroutines and every tween, including
                // any pan rotation, so canClick is never set back to true. Eggs in the air freeze
                // because their physics simulation is turned off.
                if (val <= 0)
                {
                    canClick = false;
                    CancelInvoke();
                    StopAllCoroutines();

                    DOTween.KillAll();
                    foreach (GameObject item in spawndeEggs)
                    {
                        item.GetComponent<Rigidbody2D>().simulated = false;
                    }
                    progressBar.localScale = new Vector3(0, progressBar.localScale.y, progressBar.localScale.z);

                    Debug.Log("BAR FILLED, ENDING GAME");

                    Destroy(other.gameObject);

                    // The effect spawns at the world origin. EndGame runs when its particle system
                    // reports done, not right away.
                    var movie = Instantiate(goodEffectPrefab, Vector3.zero, Quaternion.identity);

                    movie.ParticleSystemDone += EndGame;
                    // The return skips the shared remove-and-destroy below, because this egg is
                    // already destroyed.
                    return;
                }
                else
                {
                    progressBar.localScale = new Vector3(val, progressBar.localScale.y, progressBar.localScale.z);
                }
                //Increase the frying pan size(the omlette)
                eggsCatched++;
                if (eggsCatched >= omletteGrowAfterEggsCatched)
                {
                    eggsCatched = 0;
                    // For example, after the 4th net good egg the pan moves from child 0 to child
                    // 1. On the last child, the index stays there.
                    int newIndex = ((int)fryingPan.CurrentChildIndex) + 1;
                    if (newIndex >= fryingPan.children.Length)
                    {
                        newIndex = fryingPan.children.Length - 1;
                    }
                    fryingPan.setCurrentChildIndex(newIndex);
                }
            }
            else
            {
                Debug.Log("BAD EGG CATCHED");

                sManager.Play(badFXClip);

                dogHead.setCurrentChildIndex(1);
                Instantiate(badEggBreakEffectPrefab, eggBreakPosition.position, Quaternion.identity);
                StartCoroutine(AnimateEggBreak());

                eggsCatched -= 2;

                //A bad egg costs as much as 2 good eggs
                float val = progressBar.localScale.x + (goodEggPoints * 2);
                // With goodEggPoints 0.05, a bar at 0.95 becomes 1.05 and is clamped to 1, so bad
                // eggs never push the bar past full.
                if (val > 1)
                {
                    val = 1;
                }
                progressBar.localScale = new Vector3(val, progressBar.localScale.y, progressBar.localScale.z);
            }
            spawndeEggs.Remove(other.gameObject);
            Destroy(other.gameObject);
        }
    }

    private void EndGame(ParticleSystemEvent target)
    {
        isEnd = true;
        Debug.Log("END GAME GOOD");
        die(1);
    }

    IEnumerator AnimateEggBreak()
    {
        yield return new WaitForSeconds(0.4f);
        dogHead.setCurrentChildIndex(0);
    }

    void putQ()
    {
        // The first egg comes at once, then one every layEggSpeed seconds until CancelInvoke runs
        // at game end.
        InvokeRepeating("LayEgg", 0, layEggSpeed);

        canClick = true;
    }

    void LayEgg()
    {
        if (!rndChicken.randomRule.hasNumbersLeft())
        {
            rndChicken.randomRule.Reset();
        }

        int chickenIndex = rndChicken.getRandom(false);
        // About 60% of eggs are good. A bad egg swaps in the last transform as its spawn point,
        // and no laying animation or sound plays for it.
        GameObject spawnedItem = UnityEngine.Random.value < 0.6f ? goodEggPrefab : badEggPrefab;
        if (spawnedItem == badEggPrefab)
        {
            chickenIndex = chickenTransforms.Length - 1;
        }
        else
        {
            chickenAnimators[chickenIndex].Play("layegg");
            
            sManager.Play(chickenFXClip);
            sManager.Play(chickenFXClip);
        }
        var spawned = Instantiate(spawnedItem, chickenTransforms[chickenIndex].position, Quaternion.identity);
        spawndeEggs.Add(spawned);
    }

    private void Update()
    {
        // Only EndGame sets isEnd. Before that, canClick is false during a pan rotation and after
        // the bar empties.
        if (isEnd) return;
        if (!canClick) return;
        if (Input.GetMouseButtonDown(0) || Input.GetMouseButtonDown(1))
        {
            DogClicked();
        }
    }

    private void DogClicked()
    {
        // Input stays blocked until the rotation tween finishes, so a click mid-turn can't start a
        // second tween.
        canClick = false;
        //If the frying pan is straight up, rotate!
        if (dogHandTransform.rotation.z >= -0.1f && dogHandTransform.rotation.z <= 0.1f)
        {
            // A level pan tilts to rotateAngle over rotateSpeed seconds; from any other angle the
            // pan returns to zero.
            dogHandTransform.DORotate(new Vector3(0, 0, rotateAngle), rotateSpeed)
                .SetEase(Ease.Linear)
                .OnComplete(() => canClick = true);
        }
        else //If the frying pan was rotated, rotate it back
        {
            dogHandTransform.DORotate(Vector3.zero, rotateSpeed)
                            .SetEase(Ease.Linear)
                            .OnComplete(() => canClick = true);
        }
    }
}
