/*
 * Plays MakeCherryPies levels in order, keeping one live copy of the current level prefab and
 * linking its events to sound playback and the game end. Finishing a level advances the index
 * after levelDelay, finishing the last one ends with die(1), and a full grid reloads the current
 * scene.
 */
using UnityEngine;
using EduUtils.Events;
using EduUtils.Sound;
using EduUtils.Interface.Scorekeeping;
using EduUtils.Interface;
using EduUtils.Interface.Navigation;

public class MakeCherryPiesLevelManager : MainGameScript
{
    public AudioClip clickFX;
    public AudioClip goodFX;
    public MakeCherryPies[] levels;
    public GameObject replayButton;
	public float levelDelay = 1;

    [ReadOnly]
    public bool canClick = true;
    public int currentLevelIndex;
    [ReadOnly]
    public MakeCherryPies currentLevel;

    private SoundManager sManager;

    private SoundClip clickFXClip;
    private SoundClip goodFXClip;

	void Start()
	{
        SoundManager.reset();
        sManager = SoundManager.getInstance();

        clickFXClip = sManager.addSound(clickFX, "SFX");
        goodFXClip = sManager.addSound(goodFX, "SFX");

        replayButton.GetOrAddComponent<MouseEventSystem>().MouseEvent += ReplayLevel;

        addNextLevel();
	}
	
    //always add new level upon clicking replay button
    void ReplayLevel(GameObject target, MouseEventType type)
    {
        if(type == MouseEventType.CLICK && canClick)
        {
            canClick = false;
            // Replay rebuilds the level at the current index; only levelDone changes
            // currentLevelIndex.
            addNextLevel();
        }
    }

    void addNextLevel()
    {
        // Past the last level, so the whole game is won.
        if (currentLevelIndex >= levels.Length)
        {
            EndGame(1);
            return; // end game!
        }

        if (currentLevel != null)
        {
            // Ticks are separate root objects and are destroyed along with the level copy.
            foreach( var thick in currentLevel.thicks)
            {
                Destroy(thick);
            }
            Destroy(currentLevel.gameObject);
        }

        currentLevel = Instantiate(levels[currentLevelIndex]);
        // Activated so the copy runs even if the prefab is stored inactive.
        currentLevel.gameObject.SetActive(true);

        currentLevel.MakeCherryPiesLevelDone += levelDone;
        currentLevel.DoSound += DoSound;
        currentLevel.EndGame += EndGame;

        canClick = true;
    }

    void levelDone()
    {
        // Blocks replay during the delay before the next level loads.
        canClick = false;

        currentLevelIndex++;

        Invoke("addNextLevel", levelDelay);
    }

    void EndGame(int index)
    {
        if (index == 1)
        {
            Debug.Log("End game good!");

            //FINISHED ALL LEVEL GOOD
            die(index);
        }
        else
        {
            Debug.Log("GRID FULL, END GAME BAD");
            //end game bad, reload same scene from navigator
            Navigator.getInstance().LoadLevel(Navigator.getInstance().currentScene);
        }
    }

    void DoSound(int soundIndex)
    {
        // 0 plays the placement click and 1 the match sound; any other value plays nothing.
        if (soundIndex == 0)
        {
            sManager.Play(clickFXClip);
        }
        else if (soundIndex == 1)
        {
            sManager.Play(goodFXClip);
        }
    }
}
