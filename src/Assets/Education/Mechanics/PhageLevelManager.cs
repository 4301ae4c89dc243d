/*
 * Runs a sequence of prefab levels. It instantiates the current level and listens for its end and
 * its sound requests. After delayBetweenLevels it moves on, or replays the level after a loss, or
 * calls die(1) once past the last level. The restart button re-creates the current level.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;
using EduUtils.GameUtil;
using EduUtils.Interface;
using EduUtils.Visual;
using System.Collections.Generic;
using EduUtils.Sound;
using EduUtils.Events;
using EduUtils.Interface.Scorekeeping;
using EduUtils.Interface.Navigation;

public class PhageLevelManager : MainGameScript
{
	public AudioClip goodFX, badFX;
	public float delayBetweenLevels = 1.5f;
	public GameObject resetartButton;

	public PhageShroomGame[] levels;
	public int currentLevelIndex = 0;

	private PhageShroomGame currentLevel;

	private SoundManager sManager;
	private SoundClip goodFXClip, badFXClip;

	// Use this for initialization
	void Start () {

		SoundManager.reset ();
		sManager = SoundManager.getInstance ();
		goodFXClip = sManager.addSound (goodFX, "SFX");
		badFXClip = sManager.addSound (badFX, "SFX");

		resetartButton.GetOrAddComponent<MouseEventSystem> ().MouseEvent += doRestart;

		this.renderLevel ();
	}

	void doRestart (GameObject target, MouseEventType type) {
		if (type == MouseEventType.DOWN)
			this.renderLevel ();
	}

	void renderLevel () {
		if (this.currentLevel != null) {
			this.currentLevel.gameObject.SetActive (false);
			this.currentLevel.GameEnded -= levelDone;
			Destroy (this.currentLevel.gameObject);
		}

		// Both restart and advance rebuild the level from the prefab at currentLevelIndex.
		this.currentLevel = Instantiate (levels[currentLevelIndex]);
		this.currentLevel.GameEnded += levelDone;
		this.currentLevel.DoSound += DoSound;
		this.currentLevel.gameObject.SetActive (true);
	}

	void levelDone (bool playerWon) {
		if (playerWon)
			this.StartCoroutine (this.advanceLevel ());
		else {
			// Decrementing here cancels the increment in advanceLevel, so a lost level is
			// replayed: index 2 becomes 1 and then 2 again.
			currentLevelIndex--;
			this.StartCoroutine (this.advanceLevel ());
		}
	}

	IEnumerator advanceLevel () {
		yield return new WaitForSeconds (delayBetweenLevels);
		this.currentLevelIndex++;

		if (this.currentLevelIndex < this.levels.Length)
			this.renderLevel ();
		else {
			Debug.Log ("End game good!");
			this.die (1);
		}
	}

	void DoSound (int soundType) {
		// Type 1 plays the good clip; every other value plays the bad one.
		if (soundType == 1)
			this.sManager.Play (this.goodFXClip);
		else
			this.sManager.Play (this.badFXClip);
	}
}
