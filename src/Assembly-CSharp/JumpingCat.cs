/*
 * Runs rounds in which the player clicks cheeses in order of their distinct two-digit numbers
 * while the cat jumps between them. putQ numbers the cheeses and drops the cat on the lowest one.
 * Each correct click jumps the cat and, through AnimateNumberFly and CheeseDigitsFlyDone, flies
 * that cheese's digits into the next upNumberBgs slot. Stages 0, 1 and 2 exclude two, one and no
 * edge cheeses. Finishing stage 2 scores 100, while losing every life calls die(0).
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using EduUtils.Common;
using EduUtils.Events;
using DG.Tweening;
using EduUtils.Visual;
using EduUtils.Interface;
using EduUtils.Interface.Scorekeeping;
using EduUtils.Interface.Navigation;
using EduUtils.GameUtil;
using EduUtils.Sound;

public class JumpingCat : MainGameScript {
	
	public LifeHUD lifeHud;
	
	public AudioClip goodFX;
	public AudioClip badFX;
	
	public ParticleSystemCleaner goodEffectPrefab;
	public ParticleSystemCleaner finalGoodEffectPrefab;
	public float timeCalcSpeed = 0.2f;
	public float cheeseTopYOffset = 0.5f;
	
	public GameObject[] cheeses;
	public GameObject[] numberPlates;
	public GameObject[] upNumberBgs;
	
	public Transform[] cheeseDigits;
	
	public Animator catAnimator;
	public Transform catTransform;
	public float catJumpSpeed = 1f;
	public float catOriginalYOnCheese = 0.36f;
	
	public MultiDimensionalSpriteArray[] numbers;
	public bool canClick = false;
	
	/// <summary>
	/// Wrong cheeses picked since the last correct pick; it stays null until the first digit flight
	/// ends.
	/// </summary>
	List<GameObject> alreadyClicked;
	List<int> alreadyUsedCheeseIndexes;
	/// <summary>
	/// Edge cheeses hidden this stage; every search skips them.
	/// </summary>
	List<int> excludedCheeseIndexes;
	
	TimeCalculator timeCalc;
	
	int stage = 0;
	int cheeseIndex;
	/// <summary>
	/// Next free upNumberBgs slot, which also counts the cheeses ordered this round.
	/// </summary>
	int upNumberIndex;
	
	Vector3[] digitsOriginalPositions;
	
	SoundManager sManager;
	SoundClip goodFXClip;
	SoundClip badFXClip;
	
	void Start () {
		SoundManager.reset();
		sManager = SoundManager.getInstance();
		goodFXClip = sManager.addSound(goodFX, "SFX");
		badFXClip = sManager.addSound(badFX, "SFX");
		foreach(GameObject g in cheeses){
			g.GetOrAddComponent<MouseEventSystem>().MouseEvent += CheeseClicked;
		}
		digitsOriginalPositions = new Vector3[cheeseDigits.Length];
		for(int i = 0; i < digitsOriginalPositions.Length; i++){
			digitsOriginalPositions[i] = cheeseDigits[i].position;
		}
		timeCalc = new TimeCalculator(1f, timeCalcSpeed);
		putQ();
	}
	
	
	void CheeseClicked (GameObject target, MouseEventType type){
		// canClick is tested before alreadyClicked, which is null until clicks are first enabled.
		// A wrongly clicked cheese costs no further life until the next correct pick.
		if(type == MouseEventType.StateUP && canClick && !alreadyClicked.Contains(target)){
			int targetIndex = Array.IndexOf(cheeses, target);
			if(alreadyUsedCheeseIndexes.Contains(targetIndex)){
				return;
			}
			
			int nextLowestNumberGreaterIndex = GetNextHigherNumberGreaterThan();
			Debug.Log("nextLowestNumberGreater: "+nextLowestNumberGreaterIndex );
			if(targetIndex == nextLowestNumberGreaterIndex){
				canClick = false;
				alreadyUsedCheeseIndexes.Add(targetIndex);
				Debug.Log("GOOD CLICK");
				sManager.Play(goodFXClip);
				Instantiate(goodEffectPrefab, target.transform.position,Quaternion.identity);
				
				
				
				// Flip the cat's x scale so it faces the target.
				if(cheeses[targetIndex].transform.position.x < catTransform.position.x){
					if(catTransform.localScale.x != -1){
						catTransform.localScale  = new Vector3(-1, 1, 1);
					}
				}else if(catTransform.localScale.x != 1){
					catTransform.localScale  = new Vector3(1, 1, 1);
				}
				
				// Three tweens over catJumpSpeed make an arc: a linear move to just left of the
				// cheese, a 1.64-unit rise in the first half and a fall to catOriginalYOnCheese in
				// the second. Only the horizontal tween continues the flow.
				catTransform.DOMoveX(cheeses[targetIndex].transform.position.x - 0.2f, catJumpSpeed)
				  .SetEase(Ease.Linear)
				  .OnComplete(()=>{
					CatJumpDone(targetIndex);
				});
				catTransform.DOMoveY(catTransform.position.y+1.64f, catJumpSpeed/2f)
				  .SetEase(Ease.Linear);
				  
				catTransform.DOMoveY(catOriginalYOnCheese, catJumpSpeed/2f)
				  .SetEase(Ease.Linear)
				  .SetDelay(catJumpSpeed/2f);
				
				catAnimator.Play("jump", 0);
			}else{
					Debug.Log("BAD CLICK");
					sManager.Play(badFXClip);
					catAnimator.Play("fall", 0);
				
					alreadyClicked.Add(target);
					
					// A return of 0 from decreaseLifes means no lives are left.
					if(lifeHud.decreaseLifes() == 0){
						canClick = false;
						Debug.Log("END GAME BAD");
						die(0);
						return;
					}
			}
		}
	}
	
	/// <summary>
	/// Returns the index of the smallest remaining number, rebuilt from the tens and ones sprite
	/// indices, with 100 above any two-digit value. For 23, 17 and 41 it picks the cheese showing
	/// 17, and with nothing left it returns 0.
	/// </summary>
	int GetNextHigherNumberGreaterThan(){
		int nextLowestNumberGreaterIndex = 0;
		int nextLowestNumberGreater = 100;
		for(int i = 0; i < numbers.Length; i++){
			if(excludedCheeseIndexes.Contains(i)){
				continue;
			}
			if(alreadyUsedCheeseIndexes.Contains(i)){
				continue;
			}
			int cheeseNumber = ((int)numbers[i][0].CurrentChildIndex * 10) + (int)numbers[i][1].CurrentChildIndex;
			if(cheeseNumber < nextLowestNumberGreater){
				nextLowestNumberGreater = cheeseNumber;
				nextLowestNumberGreaterIndex = i;
			}
		}
		return nextLowestNumberGreaterIndex;
	}
	
	void CatJumpDone(int targetIndex){
		
		AnimateNumberFly(targetIndex);
	}
	
	/// <summary>
	/// upNumberIndex advances before the tween ends, so CheeseDigitsFlyDone sees the new count.
	/// </summary>
	void AnimateNumberFly(int targetIndex){
		numberPlates[targetIndex].SetActive(false);
		upNumberBgs[upNumberIndex].SetActive(true);
		float dTime = timeCalc.calcTime(cheeseDigits[targetIndex].position, upNumberBgs[upNumberIndex].transform.position);
		cheeseDigits[targetIndex].DOMove(upNumberBgs[upNumberIndex].transform.position, dTime)
		  .SetEase(Ease.Linear)
		  .OnComplete(CheeseDigitsFlyDone);
		upNumberIndex++;
	}
	
	void CheeseDigitsFlyDone(){
		// The round continues while fewer slots are filled than cheeses are shown; with 6 cheeses,
		// stage 0 ends after 4.
		if(upNumberIndex < cheeses.Length - excludedCheeseIndexes.Count){
			alreadyClicked = new List<GameObject>();
			canClick = true;
		}else{
			stage++;
			sManager.Play(goodFXClip);
			ParticleSystemCleaner particle = Instantiate(finalGoodEffectPrefab, Vector3.zero,Quaternion.identity);
			particle.ParticleSystemDone += FinalGoodEffectDone;
			
			
		}
		
	}
	
	void FinalGoodEffectDone(ParticleSystemEvent target){
		if(stage < 3){
			// Restore every cheese's digits, plate and slot, including edge cheeses unused this
			// stage, before rebuilding.
			for(int i = 0; i < digitsOriginalPositions.Length; i++){
				cheeseDigits[i].position = digitsOriginalPositions[i];
				numberPlates[i].SetActive(true);
				upNumberBgs[i].SetActive(false);
			}
			catTransform.position = new Vector3(0, 7.78f, 0);
			
			putQ();
		}else{
			Debug.Log("END GAME GOOD");
			ScoreKeeper.getInstance().setScore(Navigator.getInstance().currentScene, 100);
			die(1);
		}
	}
	
	void putQ () {
		alreadyUsedCheeseIndexes = new List<int>();
		excludedCheeseIndexes = new List<int>();
		upNumberIndex = 0;
		
		// Stage 0 hides both edge cheeses, stage 1 brings back the first, and later stages show
		// all of them.
		if(stage == 0){
			if(cheeses[0].activeSelf){
				cheeses[0].SetActive(false);
			}
			
			if(cheeses[cheeses.Length - 1].activeSelf){
				cheeses[cheeses.Length - 1].SetActive(false);
			}
			excludedCheeseIndexes.Add(0);
			excludedCheeseIndexes.Add(cheeses.Length - 1);
		}else if(stage == 1){
			if(!cheeses[0].activeSelf){
				cheeses[0].SetActive(true);
			}
			
			if(cheeses[cheeses.Length - 1].activeSelf){
				cheeses[cheeses.Length - 1].SetActive(false);
			}
			excludedCheeseIndexes.Add(cheeses.Length - 1);
		}else{
			if(!cheeses[0].activeSelf){
				cheeses[0].SetActive(true);
			}
			
			if(!cheeses[cheeses.Length - 1].activeSelf){
				cheeses[cheeses.Length - 1].SetActive(true);
			}
		}
		List<int> numCheck = new List<int>();
		int firstDigit = 0;
		int secondDigit = 0;
		int number = -1;
		for(int i = 0; i < numbers.Length; i ++){
			if(excludedCheeseIndexes.Contains(i)){
				continue;
			}
			// Stage 0 uses consecutive numbers from a random start of 1 to 96, so a start of 96
			// followed by three more cheeses ends at 99. Later stages draw distinct numbers from 1
			// to 99.
			if(stage == 0){
				if(number < 0){
					do{
						firstDigit = UnityEngine.Random.Range(0, 10);
						secondDigit = UnityEngine.Random.Range(0, 10);
						number = (firstDigit*10) +  secondDigit;
					}while(number == 0 || number > 96 || numCheck.Contains(number));
				}else{
					number ++;
					firstDigit = number/10;
					secondDigit = number%10;
				}
			}else{
				do{
					firstDigit = UnityEngine.Random.Range(0, 10);
					secondDigit = UnityEngine.Random.Range(0, 10);
					number = (firstDigit*10) +  secondDigit;
				}while(number == 0 || numCheck.Contains(number));
			}
			
			numCheck.Add(number);
			numbers[i][0].setCurrentChildIndex(firstDigit);
			
			// A zero tens digit hides the tens sprite, so 7 shows as one digit.
			if(numbers[i][0].CurrentChildIndex == 0){
				if(numbers[i][0].gameObject.activeSelf){
					numbers[i][0].gameObject.SetActive(false);
				}
			}else{
				if(!numbers[i][0].gameObject.activeSelf){
					numbers[i][0].gameObject.SetActive(true);
				}
			}
			
			numbers[i][1].setCurrentChildIndex(secondDigit);
			
		}
		
		// The consecutive numbers were written in cheese order, so they are shuffled and written
		// again.
		if(stage == 0){
			Debug.Log(numCheck.Count+ " == "+ numbers.Length);
			ArrayUtils.randomizeList(ref numCheck);
			int numCheckIndex = 0;
			for(int i = 0; i < numbers.Length; i ++){
				if(excludedCheeseIndexes.Contains(i)){
					continue;
				}
				number = numCheck[numCheckIndex];
				numCheckIndex ++;
				
				firstDigit = number/10;
				secondDigit = number%10;
				numbers[i][0].setCurrentChildIndex(firstDigit);
				
				if(numbers[i][0].CurrentChildIndex == 0){
					if(numbers[i][0].gameObject.activeSelf){
						numbers[i][0].gameObject.SetActive(false);
					}
				}else{
					if(!numbers[i][0].gameObject.activeSelf){
						numbers[i][0].gameObject.SetActive(true);
					}
				}
				
				numbers[i][1].setCurrentChildIndex(secondDigit);
			}
		}
		
		
		// The lowest cheese starts the round and counts as used; the cat is aligned above it and
		// dropped onto it before the first digit flight.
		cheeseIndex = GetLowestNumberCheeseIndex();
		alreadyUsedCheeseIndexes.Add(cheeseIndex);
		/*Move*/
		catTransform.position = new Vector3(cheeses[cheeseIndex].transform.position.x - 0.2f, catTransform.position.y, 0);
		catTransform.DOMoveY(cheeses[cheeseIndex].transform.position.y + cheeseTopYOffset, 1f)
		  .SetEase(Ease.InQuad)
		  .OnComplete(()=>{
			StartGame(cheeseIndex);
		});
	}
	
	void StartGame(int targetIndex){
		AnimateNumberFly(targetIndex);
	}
	
	/// <summary>
	/// Same search as GetNextHigherNumberGreaterThan without the used check, since putQ has just
	/// emptied that list.
	/// </summary>
	int GetLowestNumberCheeseIndex(){
		int lowestNumberCheeseIndex = 0;
		int lowestNumber = 100;
		for(int i = 0; i < numbers.Length; i++){
			if(excludedCheeseIndexes.Contains(i)){
				continue;
			}
			int  cheeseLowestNumber = ((int)numbers[i][0].CurrentChildIndex * 10) + (int)numbers[i][1].CurrentChildIndex;
			if(cheeseLowestNumber < lowestNumber){
				lowestNumber = cheeseLowestNumber;
				lowestNumberCheeseIndex = i;
			}
		}
		
		return lowestNumberCheeseIndex;
		
	}
	
}
