/*
 * Runs a missing-letter game in which letters spawn in sequence order and slide left, some with
 * their sprite hidden. A click is correct when upLetter's index matches the letter that last
 * entered initialWall, and a matching hidden letter reaching endWall unsmashed moves the target
 * on. A correct click pauses spawning and sliding, flies upLetter onto that letter and reveals it.
 * The game then resumes or, after toAsk successes, scores 100; losing every life ends with die(0).
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using EduUtils.Common;
using EduUtils.Visual;
using EduUtils.Interface;
using EduUtils.Interface.Scorekeeping;
using EduUtils.Interface.Navigation;
using EduUtils.Events;
using EduUtils.GameUtil;
using EduUtils.Sound;

public class SmashLetters : MainGameScript
{
	
	public LifeHUD lifeHud;
	public int missingLetterFrequency = 3;
	
	public AudioClip goodFX;
	public AudioClip badFX;
	
	public BoxCollider2D closeCollider;
	public ParticleSystemCleaner goodEffectPrefab;
	
	public Animator catAnimator;
	public GameObject upLetter;
	public ObjectSequence upLetterSequence;
	
	public GameObject letterPrefab;
	public Transform letterSpawnPosition;
	public float letterMovePositionX = -5f;
	/// <summary>
	/// Used as each letter's slide duration in seconds.
	/// </summary>
	public float letterMoveSpeed = 5f;
	public float letterSpwanSpeed = 2f;
	
	public float timeCalcSpeed = 0.1f;
	
	public GameObject initialWall;
	public GameObject endWall;
	
	public int toAsk = 5;
	public int asked = 0;
	
	public bool canClick = false;
	public float letterDistanceToMove;
	
	/// <summary>
	/// Letter judged on each click: the last to enter initialWall, or the first spawned one before
	/// that.
	/// </summary>
	ObjectSequence letterUnderCatSequence;
	List<GameObject> spawnedLetters;
	int letterCount = 0;
	
	Vector3 upLetterInitialPos;
	TimeCalculator timeCalc;
	
	bool isEnd = false;
	
	SoundManager sManager;
	SoundClip goodFXClip;
	SoundClip badFXClip;


	void Start () {
		SoundManager.reset();
		sManager = SoundManager.getInstance();
		goodFXClip = sManager.addSound(goodFX, "SFX");
		badFXClip = sManager.addSound(badFX, "SFX");
		
		endWall.GetOrAddComponent<ColliderEventSystem>().TriggerEntered += EndWallTriggerEntered;
		initialWall.GetOrAddComponent<ColliderEventSystem>().TriggerEntered += InitialWallTriggerEntered;
		upLetterInitialPos = upLetter.transform.position;
		timeCalc = new TimeCalculator(1f, timeCalcSpeed);
		
		putQ();
	}
	
	void InitialWallTriggerEntered (ColliderEventSystem eventTarget, Collider2D other)
	{
		// upLetter is ignored so its own flight cannot replace the tracked letter.
		if(other.gameObject == upLetter){
			return;
		}
		letterUnderCatSequence = other.gameObject.GetComponent<ObjectSequence>();
	}
	
	void EndWallTriggerEntered (ColliderEventSystem eventTarget, Collider2D other)
	{
		if(other.gameObject == upLetter){
			return;
		}
		// Only a hidden letter matching the target changes it; visible letters and other hidden
		// letters pass.
		ObjectSequence movedObjectSequence = other.gameObject.GetComponent<ObjectSequence>();
		SpriteRenderer movedCurrentChildRenderer = movedObjectSequence.CurrentChild.GetComponent<SpriteRenderer>();
		if(movedCurrentChildRenderer.enabled){
			return;
		}
		if(movedObjectSequence.CurrentChildIndex != upLetterSequence.CurrentChildIndex){
			return;
		}
		ChangeUpLetter(movedObjectSequence);
	}
	
	void ChangeUpLetter (ObjectSequence otherSequence){
		int otherIndex = (int)otherSequence.CurrentChildIndex;
		// The factor is 1 to 3. Stepping by multiples of missingLetterFrequency keeps a
		// hidden-letter index on hidden positions before the single wrap; for example, frequency
		// 3, index 5 and factor 2 give 11.
		int changeFactor = Random.Range(1, 4);
		int moveIndex = otherIndex + missingLetterFrequency * changeFactor;
		if(moveIndex >= otherSequence.children.Length){
			moveIndex -= otherSequence.children.Length;
		}
		upLetterSequence.setCurrentChildIndex(moveIndex);
	}
	
	void UpLetterClicked(){
		if(!canClick){return;}
		canClick = false;
		// On success, spawning stops and every letter tween is paused while upLetter flies.
		if(upLetterSequence.CurrentChildIndex == letterUnderCatSequence.CurrentChildIndex){
			Debug.Log("GOOD CLICK");
			asked ++;
			sManager.Play(goodFXClip);
            StopAllCoroutines();
            CancelInvoke();
			foreach(GameObject g in spawnedLetters)
			{
				g.transform.DOPause();
			}
			catAnimator.Play("hitgood", 0);
			StartCoroutine(CatHitBox(letterUnderCatSequence, 0.3f));
		}else{
			
			Debug.Log("BAD CLICK");
			sManager.Play(badFXClip);
			catAnimator.Play("hitbad", 0);
				
			// At zero lives, isEnd blocks further input and all letter tweens are killed.
			if(lifeHud.decreaseLifes() == 0){
				canClick = false;
				isEnd = true;
				CancelInvoke();
				foreach(GameObject g in spawnedLetters)
				{
					g.transform.DOKill();
				}
				Debug.Log("END GAME BAD");
				die(0);
				return;
			}
			// Clicks stay locked for 1.5 seconds after a wrong pick.
			StartCoroutine(ChangeCatToIdle(1.5f));
		}
	}
	
	IEnumerator ChangeCatToIdle(float waitTime){
		yield return new WaitForSeconds(waitTime);
		canClick = true;
		catAnimator.Play("idle", 0);
	}
	
	/// <summary>
	/// Waits, then flies upLetter onto the tracked letter with a duration from timeCalc.
	/// </summary>
	IEnumerator CatHitBox(ObjectSequence letterUnderCatSeq, float waitTime){
		yield return new WaitForSeconds(waitTime);
		float dTime = timeCalc.calcTime(upLetter.transform.position, letterUnderCatSeq.transform.position);
		upLetter.transform.DOMove(letterUnderCatSeq.transform.position, dTime)
		.SetEase(Ease.Linear)
		.OnComplete(
			()=>{UpLetterMoveDone(letterUnderCatSeq);}
		);
	}
	
	void UpLetterMoveDone(ObjectSequence letterUnderCatSeq){
		SpriteRenderer movedCurrentChildRenderer = letterUnderCatSeq.CurrentChild.GetComponent<SpriteRenderer>();
		movedCurrentChildRenderer.enabled = true;
		Instantiate(goodEffectPrefab, letterUnderCatSeq.transform.position,Quaternion.identity);
		StartCoroutine(GoodEffectDone(letterUnderCatSeq, 1f));
	}
	
	IEnumerator GoodEffectDone(ObjectSequence letterUnderCatSeq, float waitTime){
		yield return new WaitForSeconds(waitTime);
		upLetter.transform.position = upLetterInitialPos;
		
		foreach(GameObject g in spawnedLetters)
		{
			g.transform.DOPlay();
		}
		// The next target is stepped from letterUnderCatSequence's index.
		ChangeUpLetter(letterUnderCatSequence);
		
		if(asked >= toAsk){
			isEnd = true;
			CancelInvoke();
			foreach(GameObject g in spawnedLetters)
			{
				g.transform.DOKill();
			}
			Debug.Log("END GAME GOOD");
			ScoreKeeper.getInstance().setScore(Navigator.getInstance().currentScene, 100);
			die(1);
		}else{
			// Spawning resumes after 1.5 seconds; letterCount was kept, so the order continues.
			InvokeRepeating("SpawnLetter", 1.5f, letterSpwanSpeed);
			canClick = true;
			catAnimator.Play("idle", 0);
		}
		
	}

	void putQ () {
		spawnedLetters = new List<GameObject>();
		letterCount = 0;
		// With missingLetterFrequency 3, index 2 is the first hidden letter.
		upLetterSequence.setCurrentChildIndex(2);
		InvokeRepeating("SpawnLetter", 0f, letterSpwanSpeed);
		canClick = true;
	}
	
	void SpawnLetter(){
		GameObject newLetter = Instantiate(letterPrefab, letterSpawnPosition.position,Quaternion.identity);
		spawnedLetters.Add(newLetter);
		ObjectSequence seq = newLetter.GetComponent<ObjectSequence>();
		seq.setCurrentChildIndex(letterCount);
		
		SpriteRenderer sRenderer = seq.CurrentChild.GetComponent<SpriteRenderer>();
		
		// Hidden indices are those where the index plus one is a multiple of
		// missingLetterFrequency, which gives 2, 5 and 8 with 3; index 0 never is.
		if(letterCount != 0 && (letterCount+1) % missingLetterFrequency == 0){
			sRenderer.enabled = false;
		}
		// After the slide, the letter leaves spawnedLetters and is destroyed.
		newLetter.transform.DOMoveX(letterMovePositionX, letterMoveSpeed)
		.SetEase(Ease.Linear)
		.OnComplete(
			()=>{DestroyLetter(newLetter);}
		);
	
		letterCount ++;
		if(letterCount >= seq.children.Length){letterCount = 0;}
		
		// Until a letter enters initialWall, the first spawned one is the tracked letter.
		if(letterUnderCatSequence == null){
			letterUnderCatSequence = seq;
		}
	}
	
	void DestroyLetter(GameObject newLetter){
		spawnedLetters.Remove(newLetter);
		GameObject.Destroy(newLetter);
	}
	
	void Update () {
		if(isEnd){
			return;
		}
		// Either mouse button counts; the point is mapped to world space at z 0, and clicks inside
		// closeCollider's bounds are ignored.
		if(Input.GetMouseButtonDown(0) || Input.GetMouseButtonDown(1)){
			Vector3 pos = EDUCam.Instance.mousePosition;
			pos = EDUCam.Instance.attachedCamera.ScreenToWorldPoint(pos);
			pos.z = 0;
			
			if(!closeCollider.bounds.Contains(pos)){
				UpLetterClicked();
			}
			
		}
		
	}
}
