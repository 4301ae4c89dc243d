using System.Collections.Generic;
using DG.Tweening;
using EduUtils.Events;
using EduUtils.GameUtil;
using EduUtils.Visual;
using EduUtils.Sound;
using EduUtils.Interface.Scorekeeping;
using EduUtils.Interface.Navigation;
using EduUtils;
using EduUtils.Interface;
using UnityEngine;

/// <summary>
/// Each round shows a random sentence and picks one of its signs as the answer. The game ends after
/// toAsk correct answers, or when the lives run out.
/// </summary>
public class BikingPostmanAndADuck : MainGameScript{
    public LifeHUD lifeHUD;
    public AudioClip goodFX;
    public AudioClip badFX;
    public float bgMoveDistance = 10;
    public float bgMoveSpeed = 5;
    public int toAsk = 5;
    public ParticleSystemCleaner goodEffectPrefab;
    public ObjectSequence sentence;
    public Animator postmanAnimator;
    public GameObject duck;
    public GameObject[] signs;
    public SpriteRenderer[] signRenderers;
    public Transform[] movingBgs;
    public bool canClick;

    private Randomizer rndSentence;
    private int asked;
    private List<GameObject> alreadyClickedButtons;
    private int currentSentenceIndex;
    private ObjectSequence selectedSentenceSign;
    private Vector3[] bgInitialPositions;
    private int bgToMoveBackIndex;

    private SoundManager sManager;
    private SoundClip goodFXClip;
    private SoundClip badFXClip;


    void Start () {
        SoundManager.reset();
        sManager = SoundManager.getInstance();
        goodFXClip= sManager.addSound(goodFX, "SFX");
        badFXClip = sManager.addSound(badFX, "SFX");

        bgInitialPositions = new Vector3[movingBgs.Length];
        for(int i = 0; i < bgInitialPositions.Length; i++){
            bgInitialPositions[i] = movingBgs[i].position;
        }

        foreach(GameObject go in signs){
            go.GetOrAddComponent<MouseEventSystem>().MouseEvent += SignClicked;
        }

        rndSentence = new Randomizer(sentence.children, false);

        //Select the new sentence
        putQ();

        AnimateBackground();
    }
    /// <summary>
    /// Allows the BGs to give the impression the postMan is biking. They move to the right and are reset to a default position on the left
    /// </summary>
    private void AnimateBackground(){
        // The two backgrounds swap roles each cycle. The one at bgToMoveBackIndex jumps back to
        // the first start position and the other to the second, so this needs exactly two entries
        // in movingBgs.
        movingBgs[bgToMoveBackIndex].position = bgInitialPositions[0];
        movingBgs[bgToMoveBackIndex==0?1:0].position = bgInitialPositions[1];
        bgToMoveBackIndex = bgToMoveBackIndex==0?1:0;

        // Both tweens use the same distance and duration, so they stay in step. Only the second
        // carries OnComplete, so the loop restarts once per cycle.
        movingBgs[0].DOMoveX(movingBgs[0].position.x+bgMoveDistance, bgMoveSpeed).SetEase(Ease.Linear);
        movingBgs[1].DOMoveX(movingBgs[1].position.x+bgMoveDistance, bgMoveSpeed).SetEase(Ease.Linear)
        .OnComplete(AnimateBackground);//Use this as a loop like a while(true){}
    }
    /// <summary>
    /// This method is triggered when a sign is clicked. This can be both the right or the wrong sign
    /// </summary>
    private void SignClicked(GameObject target, EduUtils.Events.MouseEventType type){
        // canClick blocks input during the pause after a correct answer and after game over. A
        // sign already clicked wrongly this round can't cost a second life.
        if(type == EduUtils.Events.MouseEventType.MouseUp && canClick && !alreadyClickedButtons.Contains(target)){
            // Matching is by name: the chosen sign's name must contain the clicked sign's name.
            if(selectedSentenceSign.name.Contains(target.name)){
                GoodClickStuff(target.transform.position);
            }else{//Wrong sign clicked, the player looses a life
                Debug.Log("BAD CLICK");
                sManager.Play(badFXClip);
                alreadyClickedButtons.Add(target);
                if(lifeHUD.decreaseLifes() == 0){
                    canClick = false;
                    Debug.Log("END GAME BAD");

                    die(0);
                }
            }
        }

    }
    private void putQ(){
        // asked counts rounds started, including the one from Start. With toAsk = 5, RestartMoving
        // ends the game after the fifth correct answer.
        asked++;
        // A fresh list each round, so wrong clicks from the previous round don't lock signs.
        alreadyClickedButtons = new List<GameObject>();

        //Get a new sentence
        if(!rndSentence.randomRule.hasNumbersLeft()){
            rndSentence.randomRule.Reset();
        }
        currentSentenceIndex = rndSentence.getRandom(false);
        sentence.setCurrentChildIndex(currentSentenceIndex);

        // The int overload of Random.Range excludes the upper bound, so any child can be chosen.
        // Every child must carry an ObjectSequence.
        int selectedSign = Random.Range(0, sentence.CurrentChild.transform.childCount);
        selectedSentenceSign = sentence.CurrentChild.transform.GetChild(selectedSign).gameObject.GetComponent<ObjectSequence>();
        selectedSentenceSign.setCurrentChildIndex(0);

        canClick = true;
    }
    private void GoodClickStuff(Vector3 targetPosition){
        // Set first so clicks during the 3.2 second pause are ignored.
        canClick = false;

        Debug.Log("GOOD CLICK");
        sManager.Play(goodFXClip);
        Instantiate(goodEffectPrefab, targetPosition, Quaternion.identity);
        selectedSentenceSign.setCurrentChildIndex(1);

        //Stop the BG movement
        foreach(Transform tMovingBG in movingBgs){
            // Paused, not killed: RestartMovingStuff resumes the same tweens with DOPlay, so the
            // background loop carries on from where it stopped.
            tMovingBG.DOPause();
        }
        postmanAnimator.enabled = false;
        duck.SetActive(true);

        //reset the list of already clicled items, so there is no conflict with the right list
        alreadyClickedButtons = new List<GameObject>();

        //Wait a few seconds
        Invoke("RestartMoving", 3.2f);
    }
    private void RestartMoving(){
        //Check if the game has reached its end
        if(asked >= toAsk){
            //Move the postman out of the screen, then the end will trigger!
            postmanAnimator.transform.localScale = new Vector3(-1, 1, 1);
            postmanAnimator.enabled = true;
            //Move the postman away, when the move has been made end the game!
            postmanAnimator.transform.DOMoveX(12, 1).SetEase(Ease.Linear).OnComplete(EndGame);
            
        }else{//Do another round
            RestartMovingStuff();
            putQ();
        }
    }
    private void EndGame(){
        Debug.Log("END GAME GOOD");
        ScoreKeeper.getInstance().setScore(Navigator.getInstance().currentScene, 100);
        die(1);
    }
    private void RestartMovingStuff(){
        selectedSentenceSign.setCurrentChildIndex(1);
        selectedSentenceSign = null;
        //Reset the color of the clicked ObjectSequence foreach sign! This will get rid of any highlight color
        foreach(SpriteRenderer tSpriteRenderer in signRenderers){
            if(tSpriteRenderer.color.a != 1){
                tSpriteRenderer.color = new Color(tSpriteRenderer.color.r, tSpriteRenderer.color.g, tSpriteRenderer.color.b, 1);
            }
        }

        //Start moving BGs once the element has been clicked
        foreach(Transform tMovingBG in movingBgs){
            tMovingBG.DOPlay();
        }
        postmanAnimator.enabled = true;
        duck.SetActive(false);
    }
    
}
