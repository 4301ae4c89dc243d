/*
 * Runs the crumb shooter game as a chain of levels: each CrumbShooterLevel prefab in levels is
 * created in turn, and its done, replay and sound events are routed back here. Finishing the last
 * level scores 100 and ends the game with die(1). The replay button and a level's timeout both
 * rebuild the current level without advancing. Only a timeout costs a life, and losing the last
 * one ends with die(0). canClick blocks the replay button while a level is being swapped.
 */
using UnityEngine;
using UnityEngine.Events;
using DG.Tweening;
using EduUtils.Events;
using EduUtils.Sound;
using EduUtils.Interface.Scorekeeping;
using EduUtils.Interface.Navigation;
using EduUtils.GameUtil;

public class CrumbLevelManager : MainGameScript {

	public AudioClip clickFX;
	public AudioClip goodFX;
	public float levelDelay = 1.0f;
	public LifeHUD lifeHud;
    public CrumbShooterLevel[] levels;
    public GameObject replayButton;

    public int currentLevelIndex = 0;

    [ReadOnly]
    public CrumbShooterLevel currentLevel;
	[ReadOnly]
	public bool canClick = true;

	//SOUND 

	private SoundManager sManager;

	private SoundClip clickFXClip;
	private SoundClip goodFXClip;

    void Start () {
        SoundManager.reset();

		sManager = SoundManager.getInstance();

		clickFXClip = sManager.addSound(clickFX, "SFX");
		goodFXClip = sManager.addSound(goodFX, "SFX");

        replayButton.GetOrAddComponent<MouseEventSystem>().MouseEvent += ReplayLevel;

		addNextLevel();
	}
	
    /// <summary>
    /// Once the index passes the last prefab, the game is won. Otherwise the old instance is
    /// destroyed and a fresh copy of levels[currentLevelIndex] is created, so calling this without
    /// changing the index restarts the same level.
    /// </summary>
    void addNextLevel() {

        if(currentLevelIndex >= levels.Length) {
            Debug.Log("End game good!");
            ScoreKeeper.getInstance().setScore(Navigator.getInstance().currentScene, 100);
            die(1);
            return;
        }

        //Destroy previous level
        if(currentLevel != null) {
            Destroy(currentLevel.gameObject);
        }
       
        currentLevel = Instantiate(levels[currentLevelIndex]);
        currentLevel.gameObject.SetActive(true);

        currentLevel.CrumbLevelDone += levelDone;
		currentLevel.CrumbLevelReplay += ReplayLevelCode;

		//SOUND
		currentLevel.DoSound += DoSound;

		canClick = true;
    }

    void ReplayLevel(GameObject target, MouseEventType type) {
        if (type == MouseEventType.CLICK && canClick) {
			ReplayLevelCode();
        }
    }

    void levelDone() {
		currentLevelIndex++;
		canClick = false;

		// The finished level stays on screen for levelDelay seconds before it is replaced, and
		// canClick stays false meanwhile.
		Invoke("addNextLevel", levelDelay);
    }

	void ReplayLevelCode(bool isTimeOut = false) {

		canClick = false;

		// Only a timeout costs a life; a replay from the button restarts the level without any
		// loss.
		if (isTimeOut && lifeHud.decreaseLifes() == 0) {
			die(0);
			return;
		}

        addNextLevel();
    }

	/// <summary>
	/// Index 0 plays the click clip and 1 the good clip; any other index plays nothing here.
	/// </summary>
	void DoSound(int soundIndex) {
	    switch(soundIndex) {
	        case 0:
				sManager.Play(clickFXClip);
	            break;
	        case 1:
				sManager.Play(goodFXClip);
	            break;
	    }
	}
}
