/*
 * Runs a letter-recognition game. Each question shows a picture and a word from matching sequences
 * while birds keep spawning on a timer, and the player must click the letter button whose name
 * matches the first child of the active word. A correct click stops spawning, plays the scare
 * animation and sends every bird back to a spawn point. When the good particle effect finishes,
 * its callback either asks the next question or, after toAsk questions, ends with full score. A
 * wrong click costs a life from lifeHUD, and a bird landing while maxBirds or more exist ends the
 * game with die(0).
 */
using UnityEngine;
using System.Collections.Generic;
using EduUtils.Interface;
using EduUtils.Events;
using EduUtils.GameUtil;
using EduUtils.Visual;
using EduUtils.Sound;
using DG.Tweening;
using System.Collections;
using EduUtils.Interface.Scorekeeping;
using EduUtils.Interface.Navigation;

public class ScareTheBirds : MainGameScript
{	
	//Public
	public LifeHUD lifeHUD;

	public int maxBirds = 20;
    public float birdSpawnSpeed = 1f;
    /// <summary>
    /// Passed to TimeCalculator in Start, which sets the duration of every bird flight tween.
    /// </summary>
    public float timeCalcSpeed = .1f;
    public int toAsk = 5;

    public AudioClip scareFX;
    public AudioClip goodFX;
    public AudioClip badFX;

	public ParticleSystemCleaner goodEffectPrefab;
	public GameObject[] letterButtons;
	public ObjectSequence picture;
	public ObjectSequence word;
	public Animator scareDeviceAnimator;
	public GameObject birdPrefab;
	public Transform[] birdSpawnPositions;
	public bool canClick;
	/// <summary>
	/// Compared with squared distance in GetNewBirdPosition, so 4.3 keeps birds about 2.07 units
	/// apart.
	/// </summary>
	public float distanceBetweenBirds = 4.3f;
	
	//Privates
	private Randomizer rndWord;
	/// <summary>
	/// Reset whenever it runs out, so spawn points are drawn without repeats until each one has
	/// been used.
	/// </summary>
	private Randomizer rndBirdSpawnPosition;
	private int currentWordIndex;
	private List<GameObject> birds;
	private TimeCalculator timeCalc;
	private GameObject currentWordChild;
	private int asked;
	/// <summary>
	/// Holds the wrong buttons already clicked this question, so a repeat click on one is ignored
	/// and one wrong letter costs at most one life; putQ recreates it.
	/// </summary>
	private List<GameObject> alreadyClicked;
	private SoundManager sManager;
	
	private SoundClip goodFXClip;
	private SoundClip badFXClip;
	private SoundClip scareFXClip;
	/// <summary>
	/// Starts at -1 so the first word drawn is never rejected.
	/// </summary>
	private int lastWordIndex = -1;
	
	void Start ()
	{
       SoundManager.reset();
       sManager = SoundManager.getInstance();

       scareFXClip = sManager.addSound(scareFX, "SFX");
       goodFXClip = sManager.addSound(goodFX, "SFX");
       badFXClip = sManager.addSound(badFX, "SFX");

		foreach( GameObject obj in letterButtons)
		{
			// Every letter button reports its mouse events to LetterButtonClicked.
			obj.GetOrAddComponent<MouseEventSystem>().MouseEvent += LetterButtonClicked;
		}
		
		rndWord = new Randomizer(word.children);
		rndBirdSpawnPosition = new Randomizer(birdSpawnPositions);
		
		birds = new List<GameObject>();
		timeCalc = new TimeCalculator(1f, timeCalcSpeed); //1 unit in 1 seconds
		// Must run after the randomizers and the bird list exist, since it starts the spawn timer
		// at once.
		putQ();
	}
	
	private void SpawnBird()
	{
		if(!rndBirdSpawnPosition.randomRule.hasNumbersLeft())
		{
			rndBirdSpawnPosition.randomRule.Reset();
		}
	
		//Instantiate
		GameObject bird = Instantiate(birdPrefab, birdSpawnPositions[rndBirdSpawnPosition.getRandom()].position, Quaternion.identity);
		
		//add to list
		birds.Add(bird);
		
		//move to random spot
		Vector3 target = GetNewBirdPosition();
		
		float t = timeCalc.calcTime(bird.transform.position, target);

		
		// Each bird is added to birds at spawn, so the count checked on arrival includes birds
		// still in flight.
		bird.transform.DOMove(target, t).SetEase(Ease.Linear).OnComplete(delegate(){
			CheckNumberOfBirds(bird.transform);
		});
	}

	private void CheckNumberOfBirds(Transform lastBirdTransform)
	{
		// Example: with maxBirds 20, the first bird to land while 20 or more have spawned since
		// the last scare ends the game.
		if( birds.Count >= maxBirds)
		{
			//STOP EVERYTHING FROM NOW ON, END GAME BAD
			canClick = false;
			CancelInvoke();
			// Stops all tweens, including every bird's hover shake, before leaving.
			DOTween.KillAll();
			Debug.Log("TOO MANY BIRDS, END GAME BAD");
			this.die(0);
		}
		else
		{
			// The bird hovers with an endless yoyo shake until ScareBirdsAway kills its tweens.
			lastBirdTransform.DOShakePosition(1f,.2f,2,90,false,true).SetEase(Ease.Linear).SetLoops(-1,LoopType.Yoyo);
		}
	}


	private Vector3 GetNewBirdPosition()
	{
		Vector3 target = Vector3.zero;
		bool tooClose = false;
		// After 10000 samples the spacing check stops rejecting, so a crowded screen still yields
		// a target; only the centre rectangle keeps rejecting.
		int loopCounter = 0;
		
		do
		{
			//get random pos
			target = new Vector3(Random.Range(-8.8f, 8.8f),Random.Range(-2.9f,4.9f),0);
			
			//reset bool
			tooClose = false;
			loopCounter++;
			
			//check if too close
			foreach( var bird in birds)
			{
				//get distance
				Vector3 diff = bird.transform.position - target;
				// Squared distance, compared directly with distanceBetweenBirds.
				float curDistance = diff.sqrMagnitude;
				
				//no free spot after many samples: let this bird stand closer
				if(curDistance < distanceBetweenBirds && loopCounter < 10000)
				{
					//too close!
					tooClose = true;
					break;
				}
			}
			
			//check too close to center (pot of happyness)
			if(target.y < 1.32f && target.x > -3.75f && target.x < 3.75f)
			{
				tooClose = true;
			}
			

			
		}while( tooClose );//if is too close sample another random
		
		return target;
	}
	
	void LetterButtonClicked(GameObject target, MouseEventType type)
	{
		// Ignores other event types, clicks while locked, and letters already marked wrong for
		// this question.
		if(type == MouseEventType.CLICK && canClick && !alreadyClicked.Contains(target))
		{
			StartCoroutine(ClickEffect(target.GetComponent<ObjectSequence>()));
			
			// A button is matched to the answer by GameObject name only.
			if(target.name == currentWordChild.name)
			{
				//STOP EVERYTHING FROM NOW ON!!
				canClick = false;
				// Stops further SpawnBird calls; birds already on screen stay until ScareBirdsAway
				// moves them.
				CancelInvoke();
				
				//GOOD! Trigger animation
				Debug.Log("GOOD CLICK");
				sManager.Play(goodFXClip);

				// Hides the answer child; putQ reactivates the next one.
				currentWordChild.SetActive(false);					
				scareDeviceAnimator.Play("rotate", 0);
				sManager.Play(scareFXClip);

				ParticleSystemCleaner cleaner = Instantiate(goodEffectPrefab, target.transform.position, Quaternion.identity);
				// GoodEffectDone runs when this effect finishes and chooses between the next
				// question and the game end.
				cleaner.ParticleSystemDone += GoodEffectDone;

				ScareBirdsAway( cleaner.maxLifeTime);
			}
			else
			{
				Debug.Log("BAD CLICK");
				sManager.Play(badFXClip);

				alreadyClicked.Add(target);

				// The return value of decreaseLifes is treated as the number of lives left.
				if(lifeHUD.decreaseLifes() == 0)
				{
					//no more lives, end game
					canClick = false;
					CancelInvoke();
					DOTween.KillAll();
					Debug.Log("END GAME BAD");
					die(0);
				}			
			}			
		}
	}

	private void ScareBirdsAway(float goodEffectLifetime)
	{
		// Half the effect lifetime is spread out as launch delays. Example: lifetime 4 with 5
		// birds gives 2 / 5 = 0.4, so the birds leave at 0, 0.4, 0.8, 1.2 and 1.6 seconds.
		float timeToFly = goodEffectLifetime / 2;
		float delayForEach = timeToFly / birds.Count;
		float calcTime;
		float delay = 0;

		foreach( GameObject bird in birds)
		{
			// Kills the hover shake so it doesn't run during the return flight.
			bird.transform.DOKill();
						
			if(!rndBirdSpawnPosition.randomRule.hasNumbersLeft())
			{
				rndBirdSpawnPosition.randomRule.Reset();
			}
			
			//move to random position
			Vector3 target = birdSpawnPositions[rndBirdSpawnPosition.getRandom()].position;
			
			calcTime = timeCalc.calcTime(bird.transform.position, target);
			
			bird.transform.DOMove(target, calcTime).SetEase(Ease.Linear).SetDelay(delay).OnComplete(delegate(){
				// Each bird is destroyed once it reaches its spawn point.
				Destroy(bird);
			});
			
			delay += delayForEach;
		}
		
		// The list is cleared at once while the tweens still hold the birds, so the next
		// question's count starts from zero.
		birds.Clear();
	}
	
    private IEnumerator ClickEffect(ObjectSequence targetSequence)
    {
        // Shows child 2 for 0.1 seconds as click feedback, then goes back to child 0.
        targetSequence.setCurrentChildIndex(2);
        yield return new WaitForSeconds(0.1f);
        targetSequence.setCurrentChildIndex(0);
    }

	void GoodEffectDone(ParticleSystemEvent target)
	{
		scareDeviceAnimator.Play("idle", 0);
		
		// putQ increments asked before each question, so with toAsk 5 the game ends after the
		// fifth correct answer.
		if(asked >= toAsk)
		{
			//end game good!
			CancelInvoke();
			DOTween.KillAll();
			Debug.Log("END GAME GOOD");
			ScoreKeeper.getInstance().setScore(Navigator.getInstance().currentScene, 100);
			die(1);
		}
		else
		{
			//put next q
			putQ();
		}
	}

	void putQ()
	{
		asked++;
		alreadyClicked = new List<GameObject>();
		// Draws again until the index differs from the previous question's, resetting the
		// randomizer whenever it runs out.
		do
		{
			//check randomizer
			if(!rndWord.randomRule.hasNumbersLeft())
			{
				rndWord.randomRule.Reset();
			}
			currentWordIndex = rndWord.getRandom();
		}while(currentWordIndex == lastWordIndex);

		lastWordIndex = currentWordIndex;

		//deactivate all current pics with sequences		
		picture.setCurrentChildIndex(currentWordIndex);
		word.setCurrentChildIndex(currentWordIndex);
		// The answer is the first child of the selected word child; a letter button's name must
		// match it.
		currentWordChild = word.CurrentChild.transform.GetChild(0).gameObject;
		
		if(!currentWordChild.activeSelf)
		{
			currentWordChild.SetActive(true);
		}
		
		//start spawning birds
		canClick = true;

		// Spawns one bird immediately, then one every birdSpawnSpeed seconds until CancelInvoke.
		InvokeRepeating("SpawnBird",0,birdSpawnSpeed);
	}
}
