/*
 * Runs a series of TrapTheMouse level prefabs, one instance at a time, and turns each level's
 * outcome into progress, lives and sounds. A trapped mouse advances to the next prefab after
 * levelDelay. An escape costs a life and rebuilds the same level, or ends with die(0) when no
 * lives remain. Finishing every prefab records a score of 100 for the current scene and calls
 * die(1).
 */
using UnityEngine;
using EduUtils.Interface;
using EduUtils.GameUtil;

using EduUtils.Sound;

using EduUtils.Interface.Scorekeeping;
using EduUtils.Interface.Navigation;
public class TrapTheMouseLevelManager : MainGameScript
{
  public AudioClip clickFX;
  public AudioClip goodFX;
  public AudioClip badFX;

  public LifeHUD lifeHud;

  public TrapTheMouse[] levels;
  public int currentLevelIndex;
  
  [ReadOnly]
  public TrapTheMouse currentLevel;

  public float levelDelay = 1;

  [ReadOnly]
  public bool canClick = true;

  SoundManager sManager;
  SoundClip clickFXClip;
  SoundClip goodFXClip;
  SoundClip badFXClip;

  void Start()
  {
    SoundManager.reset();
    sManager = SoundManager.getInstance();
    clickFXClip = sManager.addSound(clickFX, "SFX");
    goodFXClip = sManager.addSound(goodFX, "SFX");
    badFXClip = sManager.addSound(badFX, "SFX");
    addNextLevel();
  }

  void addNextLevel()
  {
    // Reached after the last level is won, or at once if levels is empty.
    if (currentLevelIndex >= levels.Length)
    {
      ScoreKeeper.getInstance().setScore(Navigator.getInstance().currentScene, 100);
      Debug.Log("End game good!");
      die(1);
      return;
    }

    if (currentLevel != null)
    {
      // The old instance is destroyed before its replacement is made, so at most one level exists
      // at a time.
      Destroy(currentLevel.gameObject);
    }
    // After an escape the index is unchanged, so the same prefab is rebuilt with freshly
    // randomised looks and mouse direction.
    currentLevel = Instantiate<TrapTheMouse>(levels[currentLevelIndex]);
    currentLevel.gameObject.SetActive(true);
    currentLevel.TrapTheMouseLevelDone += levelDone;
    currentLevel.DoSound += DoSound;
    canClick = true;
  }

  void levelDone(int index)
  {
    canClick = false;
    if (index == 1)
    {
      Debug.Log("LEVEL DONE");
      currentLevelIndex++;
      // Invoke finds addNextLevel by name, so renaming that method breaks level changes.
      Invoke("addNextLevel", levelDelay);
    }
    else
    {
      Debug.Log("MOUSE ESCAPED, RELOAD LEVEL");

      if (lifeHud.decreaseLifes() > 0)
      {
        Invoke("addNextLevel", levelDelay);
      }
      else
      {
        //EndGame, no more lives
        Debug.Log("end game bad");
        die(0);
      }
    }
  }

  /// <summary>
  /// 1 from a trap plays the good clip, 0 from an escape plays the bad clip, and any other value,
  /// such as 2 for a click, plays the click clip.
  /// </summary>
  void DoSound(int soundType)
  {
    if (soundType == 1)
    {
      this.sManager.Play(goodFXClip);
    }
    else if (soundType == 0)
    {
      this.sManager.Play(badFXClip);
    }
    else
    {
      this.sManager.Play(clickFXClip);
    }
  }
}
