/*
 * Runs a scrolling matching game: the background slides toward endPosX while the player clicks
 * upper forms to match the highlighted background form, and each match advances to the next form.
 * Ants that reach the bottom trigger become ghosts that float away. Once every ant is gone the
 * scroll stops and the scene is rebuilt from the last checkpoint passed. When the background
 * reaches endPosX the ants run off and the game ends with die(1). The handlers share checkPoint,
 * checkPointIndex, currentBgForm and the alreadyClicked list of wrong picks.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using EduUtils.Events;
using EduUtils.Sound;
using EduUtils.Visual;
using EduUtils.Interface.Scorekeeping;
using EduUtils.Interface.Navigation;

public class RunningAnts : MainGameScript {

    public float endPosX = 100;
    public float moveSpeed = 60;
    public float outOfScreenY = 5;
    public float ghostMoveSpeed = 1;
    public int checkPointIndex = -1;

    public AudioClip goodFX, badFX;
    public ParticleSystemCleaner goodEffectPrefab;

    public Transform background;
    public Transform[] ants;
    public Transform[] ghosts;
    public GameObject[] upperForms;
    public ObjectSequence[] bgForms;
    public GameObject bottom;
    public Transform[] checkpoints;
    public bool canClick = false;

    private TimeCalculator timeCalc;
    private GameObject upperFormClicked = null;
    private Vector3[] antOriginalPositions;
    private Vector3 checkPoint;
    private int currentBgForm = 0;
    private List<GameObject> alreadyClicked;

    //Sound
    private SoundManager sManager;
	private SoundClip goodFXClip, badFXClip;

    void Start() {

        SoundManager.reset();

        sManager = SoundManager.getInstance();

        goodFXClip = sManager.addSound(goodFX, "SFX");
		badFXClip = sManager.addSound(badFX, "SFX");

        foreach (GameObject upperForm in upperForms) {
            upperForm.GetOrAddComponent<MouseEventSystem>().MouseEvent += UpperFormClicked;
        }

        foreach (Transform checkpoint in checkpoints) {
			checkpoint.gameObject.GetOrAddComponent<ColliderEventSystem>().TriggerEntered += CheckpointTriggerEntered;
        }

		bottom.GetOrAddComponent<ColliderEventSystem>().TriggerEntered += BottomTriggerEntered;

        // Until a checkpoint is reached, a reset returns the background to its starting position.
        checkPoint = background.position;

        timeCalc = new TimeCalculator(background.position, new Vector3(endPosX, background.position.y, background.position.z), moveSpeed);

        antOriginalPositions = new Vector3[ants.Length];

        for(int i = 0; i < antOriginalPositions.Length; i++) {
            antOriginalPositions[i] = ants[i].position;
        }

        putQ();
	}

    void CheckpointTriggerEntered(ColliderEventSystem eventTarget, Collider2D other) {
         
        if (!other.name.Contains("ant")) {
            return;
        }

        sManager.Play(goodFXClip);
		// Unsubscribing makes each checkpoint count only once.
		eventTarget.gameObject.GetOrAddComponent<ColliderEventSystem>().TriggerEntered -= CheckpointTriggerEntered;

        checkPoint = background.position;

        Instantiate(goodEffectPrefab, eventTarget.transform.position, Quaternion.identity);
		// The index is read from the checkpoint's name after its first five characters, minus one;
		// a remainder of "3" gives 2, so ResetAnts will use checkpoints[2].
		checkPointIndex = int.Parse(eventTarget.gameObject.name.Substring(5)) - 1;
    }

    void BottomTriggerEntered(ColliderEventSystem eventTarget, Collider2D other) {

        if (other.name.Contains("ant")) {
			// ants and ghosts are parallel arrays, so the ghost at the fallen ant's index takes
			// its place at the same spot.
			int antIndex = Array.IndexOf(ants,other.transform);
			other.gameObject.SetActive(false);
			ghosts[antIndex].position = other.transform.position;
            ghosts[antIndex].gameObject.SetActive(true);

                       
            // ghostMoveSpeed is used as the tween's duration in seconds.
            ghosts[antIndex].DOMoveY(outOfScreenY, ghostMoveSpeed).SetEase(Ease.Linear);

            if(ants.All(ant => !ant.gameObject.activeSelf)) {
                //everyone out of the screen
                background.DOKill();
                // Killing the background tween stops the scroll so LastRide cannot fire. The reset
                // waits until the ghost tweens have finished.
                Invoke("ResetAnts", ghostMoveSpeed + 0.1f);
            }
        }
    }

    void ResetAnts() {
		// Every ant is restored, not just the fallen ones. After a checkpoint they keep their
		// starting x but stand 0.1 above that checkpoint's y.
		background.position = checkPoint;
		
		for(int i = 0; i < ants.Length; i++) {
            //reset ghost position
            ghosts[i].gameObject.SetActive(false);

            //reset ant position
            ants[i].rotation = Quaternion.identity;
            if(checkPointIndex >= 0) {
				ants[i].position = new Vector3(antOriginalPositions[i].x, checkpoints[checkPointIndex].position.y + 0.1f, 0);
            } else {
                ants[i].position = antOriginalPositions[i];
            }
            ants[i].gameObject.SetActive(true);
        }

        // The duration covers only the distance left from the restored position.
        float moveTime = timeCalc.calcTime(background.position, new Vector3(endPosX, background.position.y, 0));

        background.transform.DOMoveX(endPosX, moveTime).SetEase(Ease.Linear).OnComplete(LastRide);

    }

    void UpperFormClicked(GameObject target, MouseEventType type) {
		// Wrong picks stay in alreadyClicked, so each upper form can be tried once per background
		// form.
		if (type == MouseEventType.CLICK && canClick && !alreadyClicked.Contains(target)) {

			SpriteRenderer thisRenderer = target.GetComponent<SpriteRenderer>();

			// Half alpha marks the pick while it is judged, and full alpha is restored below.
			thisRenderer.color = new Color(thisRenderer.color.r, thisRenderer.color.g, thisRenderer.color.b, 0.5f);
            upperFormClicked = target;
            CheckForGoodMatch(1, target);
        }
    }

    void CheckForGoodMatch(int formType, GameObject target) {
        canClick = false;

        // A match compares the second underscore-separated part of both names, so both names need
        // at least one underscore.
        if(bgForms[currentBgForm].name.Split('_')[1] == upperFormClicked.name.Split('_')[1]) {
			Debug.Log ("GOOD CLICK");
			
			//SOUND
			sManager.Play(goodFXClip);

			bgForms[currentBgForm].setCurrentChildIndex(2);

            Vector3 effectPos;
            // formType 0 puts the effect on the background form; any other value puts it on the
            // clicked upper form.
            if(formType == 0) {
                effectPos = bgForms[currentBgForm].transform.position;
            } else {
                effectPos = upperFormClicked.transform.position;
            }

			Instantiate(goodEffectPrefab, effectPos, Quaternion.identity);

            currentBgForm++;
            bgForms[currentBgForm - 1].setCurrentChildIndex(2);
            // A new background form clears the list of wrong picks.
            alreadyClicked = new List<GameObject>();
		}
		else {
			Debug.Log ("BAD CLICK");
			
			//SOUND
			sManager.Play(badFXClip);
			
			alreadyClicked.Add(target);
		}

        SpriteRenderer thisRenderer = upperFormClicked.GetComponent<SpriteRenderer>();

        thisRenderer.color = new Color(thisRenderer.color.r, thisRenderer.color.g, thisRenderer.color.b, 1f);

        upperFormClicked = null;

		// After the last form is matched, clicks stay off until the scroll ends.
		if(currentBgForm < bgForms.Length) {
            bgForms[currentBgForm].setCurrentChildIndex(1);
            canClick = true;
        }
    }

	void putQ() {
        alreadyClicked = new List<GameObject>();
        bgForms[currentBgForm].setCurrentChildIndex(1);

        float moveTime = timeCalc.calcTime(background.position, new Vector3(endPosX,background.position.y,0));

        // LastRide runs when the background reaches endPosX.
        background.transform.DOMoveX(endPosX, moveTime).SetEase(Ease.Linear).OnComplete(LastRide);

        canClick = true;
    }

    void LastRide() {
        canClick = false;

        foreach (Transform ant in ants) {
            // Each ant runs 20 units right over 4 seconds, and EndGame fires about halfway through
            // that run.
            ant.transform.DOMoveX(ant.position.x + 20, 4).SetEase(Ease.Linear);
        }

        Invoke("EndGame", 2.1f);
	}

    void EndGame() {
		
		// Does nothing if the game has already died.
		if(gameIsDead) {
			return;
        }

		Debug.Log ("END GAME GOOD");
		
		die(1);
    }
}
