/*
 * Drives the planting game across a list of level prefabs. It spawns one level at a time, wires
 * its events, and runs a clock hand that turns once over clockTime seconds. The clock running out
 * or a level reporting failure costs a life and restarts the same level after two seconds, or ends
 * the game when no lives remain. A successful level advances the index, and finishing the last one
 * records a score of 100 before ending.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using EduUtils.Interface;
using EduUtils.Interface.Scorekeeping;
using EduUtils.Interface.Navigation;
using EduUtils.GameUtil;
using EduUtils.Visual;
using EduUtils.Events;
using DG.Tweening;
using EduUtils.Sound;

public class PlantPlantsLevelManager : MainGameScript {

    public LifeHUD lifeHUD;
    public AudioClip clickFX;
    public AudioClip goodFX;
    public AudioClip badFX;
    public AudioClip plantFX;

    /// <summary>
    /// Prefabs instantiated in order, selected by currentLevelIndex.
    /// </summary>
    public PlantPlants[] levels;
    public int currentLevelIndex = 0;

    public GameObject restartButton;

    public float clockTime = 20;
    public Transform clockArrow;

    private PlantPlants currentLevel;

    private SoundManager sManager;

    private SoundClip clickFXClip;
    private SoundClip goodFXClip;
    private SoundClip badFXClip;
    private SoundClip plantFXClip;

    private void Start() {
        SoundManager.reset();
        //Add sound and clips
        sManager = SoundManager.getInstance();
        clickFXClip = sManager.addSound(clickFX, "SFX");
        goodFXClip = sManager.addSound(goodFX, "SFX");
        badFXClip = sManager.addSound(badFX, "SFX");
        plantFXClip = sManager.addSound(plantFX, "SFX");

        showLevel();

        restartButton.AddComponent<MouseEventSystem>().MouseEvent += doRestart;
    }

    private void doRestart(GameObject target, MouseEventType type) {
        // Ignored once the index has passed the last level.
        if (type == MouseEventType.UP && currentLevelIndex < levels.Length) {
            sManager.Play(clickFXClip);

            // Cancels a pending delayed reload and the clock tween so the restart is not followed
            // by a second reload or a stale timeout.
            CancelInvoke("showLevel");
            clockArrow.DOKill();
            showLevel();
        }
    }

    private void showLevel() {
        // Unsubscribes before destroying so the old instance can no longer call into this manager.
        if (currentLevel != null) {
            currentLevel.gameObject.SetActive(false);
            currentLevel.LevelDone -= levelDone;
            currentLevel.DoSound -= DoSound;
            Destroy(currentLevel.gameObject);
        }
        currentLevel = Instantiate(levels[currentLevelIndex]);
        currentLevel.gameObject.SetActive(true);
        currentLevel.LevelDone += levelDone;
        currentLevel.DoSound += DoSound;
        // Resets the hand so each level gets the full clockTime.
        clockArrow.rotation = Quaternion.identity;
        clockArrow.DORotate(new Vector3(0f, 0f, -360f), clockTime, RotateMode.FastBeyond360).SetEase(Ease.Linear)
                .OnComplete(TakeLife);
    }

    void TakeLife() {
        //take a life;
        //update hud
        //if die()
        //else showLevel after 2secs
        sManager.Play(badFXClip);

        // The return value is the lives left after the decrease; zero ends the game as a loss.
        if (lifeHUD.decreaseLifes() == 0) {
            Debug.Log("END GAME BAD");
            die(0);
        } else {
            Invoke("showLevel", 2);
        }
    }

    private void levelDone() {
        // A success cancels any pending reload of the current level.
        CancelInvoke("showLevel");
        currentLevelIndex++;

        if (currentLevelIndex < levels.Length) {
            showLevel();
        } else {
            Debug.Log("end game good!");
            ScoreKeeper.getInstance().setScore(Navigator.getInstance().currentScene, 100);
            die(1);
        }
    }

    /// <summary>
    /// Both the win and the loss code stop the clock first so it cannot also time out.
    /// </summary>
    private void DoSound(int soundType) {
        if (soundType == 0) {
            clockArrow.DOKill();
            sManager.Play(goodFXClip);
        } else if (soundType == 1) {
            clockArrow.DOKill();
            TakeLife();
        } else if (soundType == 2) {
            sManager.Play(clickFXClip);
        } else {
            sManager.Play(plantFXClip);
        }
    }
}
