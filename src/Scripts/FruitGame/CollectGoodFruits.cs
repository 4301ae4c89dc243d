using UnityEngine;
using System.Collections.Generic;
using DG.Tweening;
using EduUtils.Visual;
using System.Collections;
using EduUtils.Events;
using EduUtils.Interface;
using EduUtils.Sound;
using EduUtils.Interface.Navigation;
using EduUtils.Interface.Scorekeeping;

/// <summary>
/// Fruits spawn with a rotating hand. A click at the right hand angle grows the bar, while time and
/// bad clicks shrink it. A bar of at least 0.98 wins and one below 0.02 loses.
/// </summary>
public class CollectGoodFruits : MainGameScript
{
    public AudioClip goodFX;
    public AudioClip badFX;
    public AudioClip bamfFX;

	public float fruitLifeTime = 6f;
	public float fruitSpawnTime = 2f;
	public int fruitCollectToWin = 20;
	public float birdXCoordToFly = 11.5f;
	public float birdFlySpeed = 5f;	
	public float barIncreaseRate = 0.033f;
	public float decreaseGreenBarPeriod = 2;

	public ParticleSystemCleaner goodEffectPrefab;
	public ParticleSystemCleaner puffEffectPrefab;
	public GameObject fruitPrefab;
	public GameObject bird;
	public Transform birdTransform;
	public Transform greenBar;
	public bool canClick;

	private List<GameObject> spawnedFruits;

    private SoundManager sManager;

    private SoundClip goodFXClip;
    private SoundClip badFXClip;
    private SoundClip bamfFXClip;
	
	void Start()
	{
        SoundManager.reset();
        sManager = SoundManager.getInstance();

        goodFXClip = sManager.addSound(goodFX, "SFX");
        badFXClip = sManager.addSound(badFX, "SFX");
        bamfFXClip = sManager.addSound(bamfFX, "SFX");

		bird.GetOrAddComponent<ColliderEventSystem>().TriggerEntered += BirdTriggerEntered;
		
		spawnedFruits = new List<GameObject>();

		putQ ();
	}

	void BirdTriggerEntered(ColliderEventSystem eventTarget, Collider2D other)
	{
		// Only objects whose name contains "fruit" are removed by the bird.
		if(other.name.Contains("fruit"))
		{
            sManager.Play(bamfFXClip);

			Instantiate(puffEffectPrefab, other.transform.position, Quaternion.identity);
		
			if(spawnedFruits.Contains(other.gameObject))
			{
				spawnedFruits.Remove(other.gameObject);
			}
			
			Destroy(other.gameObject);
		}
	}

	void putQ()
	{
		// The first fruit spawns at once, and the bar first shrinks after one period.
		InvokeRepeating("SpawnFruit", 0, fruitSpawnTime);

		StartBirdy();
		
		InvokeRepeating("DecreaseGreenBar",decreaseGreenBarPeriod,decreaseGreenBarPeriod);
		
		canClick = true;
	}
	
	void SpawnFruit()
	{
		//spawn fruit
		GameObject fruit = Instantiate(fruitPrefab, GetNewFruitPosition(), Quaternion.identity);
		fruit.GetOrAddComponent<MouseEventSystem>().MouseEvent += FruitClicked;
		spawnedFruits.Add(fruit);
		
		//tween hand
		Transform hand = fruit.transform.Find("hand");
		// One full turn over fruitLifeTime.
		hand.DORotate(new Vector3(0,0,-360),fruitLifeTime,RotateMode.FastBeyond360).SetEase(Ease.Linear);
		
		//destroy after lifeTime
		StartCoroutine(FruitDie(fruit, fruitLifeTime + .01f));
	}
	
	
	void StartBirdy()
	{
		//normal direction multiplier
		birdXCoordToFly *= -1;
		
		//equal sign
		birdTransform.localScale = new Vector3(-1 * birdTransform.localScale.x, 1,1);
		
		//random y position
		birdTransform.position = new Vector3(birdTransform.position.x, Random.Range(-4f,4.28f));
		
		//move
		birdTransform.DOMoveX( birdXCoordToFly,birdFlySpeed).SetEase(Ease.Linear).OnComplete(new TweenCallback(StartBirdy));
	}
	
	void DecreaseGreenBar()
	{
		//get new scaling
		float calcColliderSize = greenBar.localScale.x - barIncreaseRate;
		
		//check if around limits
		if( calcColliderSize < 0.02f)
		{
			//end game bad
			EndGame(false);
		}
		else
		{
			greenBar.localScale = new Vector3(calcColliderSize,1,1);
		}
		
	}
	
	void FruitClicked(GameObject target, MouseEventType type)
	{
		if(type == MouseEventType.CLICK && canClick)
		{
			//remove it from mouse click, so nothing is like double clicked
			target.GetOrAddComponent<MouseEventSystem>().MouseEvent -= FruitClicked;
		
			//check hand position, if between range, good click
			Transform hand = target.transform.Find("hand");
			// Stop the hand so its angle is read where the click left it.
			hand.DOKill();
			
			float calcScaling;
			
			
			// rotation.z is the quaternion z component, not an angle in degrees.
			if(hand.rotation.z >= -1.0 && hand.rotation.z <= -0.85f)
			{
				//dark side good!
				Debug.Log("GOOD CLICK");
                sManager.Play(goodFXClip);
				
				//instantiate good particle on point			
				Instantiate(goodEffectPrefab, target.transform.position, Quaternion.identity);
				
				//increase greenbar
				calcScaling = greenBar.localScale.x + barIncreaseRate;
				greenBar.localScale = new Vector3(calcScaling,1,1);
				
				//if is bigger than 1 game end good
				if(calcScaling >= 0.98f)
				{
					//end game good
					EndGame(true);
				}
				else
				{
					//remove obj from list
					if(spawnedFruits.Contains(target))
					{
						spawnedFruits.Remove(target);
					}
					
					//destroy obj
					Destroy(target);
				}
			}
			else
			{
				//not on range, bad click
				Debug.Log("BAD CLICK");
                sManager.Play(badFXClip);

				calcScaling = greenBar.localScale.x - barIncreaseRate;
				// The bar is never shrunk below 0.02; the game ends instead.
				if( calcScaling < 0.02f)
				{
					//end game bad
					EndGame(false);
				}
				else
				{
					greenBar.localScale = new Vector3(calcScaling,1,1);
					
					//remove obj from list
					if(spawnedFruits.Contains(target))
					{
						spawnedFruits.Remove(target);
					}
					
					//destroy obj
					Destroy(target);
				}
			}	
		}
	}
	
	void EndGame(bool isGoodEnd)
	{
		//stop spawning birds and fruits
		canClick = false;
		// CancelInvoke stops fruit spawning and bar decay; KillAll stops the bird loop and the
		// hands.
		CancelInvoke();
		DOTween.KillAll();
				
		if(isGoodEnd)
		{
			//end game good
			Debug.Log("END GAME GOOD");
			ScoreKeeper.getInstance().setScore(Navigator.getInstance().currentScene, 100);
			die(1);
		}
		else
		{
			//end game bad
			Debug.Log("END GAME BAD");
			die(0);
		}
	}
	
	private Vector3 GetNewFruitPosition()
	{
		Vector3 target = Vector3.zero;
		bool tooClose = false;
		
		do
		{
			//get random pos
			target = new Vector3(Random.Range(-7.3f, 7.43f),Random.Range(-4.04f,4.45f),0);
			
			//reset bool
			tooClose = false;
			
			//check if too close
			foreach( var fruit in spawnedFruits)
			{
				//get distance
				Vector3 diff = fruit.transform.position - target;
				float curDistance = diff.sqrMagnitude;
				
				// Squared distance below 3 means fruits stay roughly 1.73 units apart.
				if(curDistance < 3)
				{
					//too close!
					tooClose = true;
					break;
				}
			}
			
		}while( tooClose );//if is too close sample another random
		
		return target;
	}
	
	IEnumerator FruitDie( GameObject fruit, float waitTime)
	{
		yield return new WaitForSeconds(waitTime);
		
		// Null if the fruit was already destroyed by a click or by the bird.
		if(fruit != null)
		{	
			spawnedFruits.Remove(fruit);
			
            fruit.GetOrAddComponent<MouseEventSystem>().MouseEvent -= FruitClicked;

			Destroy(fruit);		
		}
	}
}
