using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using EduUtils.Visual;
using EduUtils.Events;
using EduUtils.GameUtil;
using EduUtils.Sound;
using EduUtils.Interface;
using EduUtils.Interface.Scorekeeping;
using EduUtils.Interface.Navigation;
using EduUtils;

/// <summary>
/// The footprint path is shown while the clock turns. The player then drops a bomb on a highlighted
/// grass, and the footprints replay one by one. A hit starts the next round; a miss costs a life
/// and replays the same path.
/// </summary>
public class BombTheInvisibleMan : MainGameScript {
    public float lookTime = 5;
    public float invisibleWalkingSpeed = 0.5f;
    public LifeHUD lifeHUD;
    public int toAsk = 4;
    public float fadeTime = 0.5f;
    public AudioClip badFX;
    public AudioClip bamfFX;
    public AudioClip clickFX;
    public AudioClip stepFX;

    public ParticleSystemCleaner bombEffectPrefab;
    public MultiDimensionalSpriteArray[] grasses;
    public MultiDimensionalSpriteArray[] highlights;
    public ObjectSequence bomb;
    public GameObject footprintPrefab;
    public Transform clockArrow;
    public GameObject fadeInOut;
    public SpriteRenderer fadeInOutRenderer;

    public bool canClick;

    private Randomizer rndGrass1;
    private Randomizer rndGrass2;
    private Randomizer rndBomb;
    /// <summary>
    /// Controls where the footpring starts (always to one of the flanks)
    /// </summary>
    private int startIndex;
    /// <summary>
    /// The amount of times the asked has been asked
    /// </summary>
    private int asked;

    public List<ObjectSequence> footprintPath;
    /// <summary>
    /// The selectable grid that will be activated ater the clock arrow has stopped rotating
    /// </summary>
    private List<ObjectSequence> clickableGridElements;
    /// <summary>
    /// The currently active grid highlights
    /// </summary>
    private List<GameObject> activeHighlights;
    
    /// <summary>
    /// Keeps track of the <see cref="footprints"/> tails
    /// </summary>
    private List<GameObject> footprints;
    /// <summary>
    /// The X coordinate of the bomb inside the <see cref="grasses"/> multi dimensional array. This hold the parent coordinate so 
    /// they will not need any offset calculation
    /// </summary>
    private int bombXCoord;
    /// <summary>
    /// The Y coordinate of the bomb inside the <see cref="grasses"/> multi dimensional array. This hold the parent coordinate so 
    /// they will not need any offset calculation
    /// </summary>
    private int bombYCoord;

    private SoundManager sManager;
    private SoundClip badFXClip;
    private SoundClip bamfFXClip;
    private SoundClip clickFXClip;
    private SoundClip stepFXClip;

    void Start(){
        SoundManager.reset();
        sManager = SoundManager.getInstance();
        badFXClip = sManager.addSound(badFX, "SFX");
        bamfFXClip = sManager.addSound(bamfFX, "SFX");
        clickFXClip = sManager.addSound(clickFX, "SFX");
        stepFXClip = sManager.addSound(stepFX, "SFX");

        //Create the randomizers
        rndGrass1 = new Randomizer(grasses[0].elements[0].children, false);
        // Cells choose between these two randomizers depending on whether their parent name
        // contains "p1".
        rndGrass2 = new Randomizer(grasses[0].elements[1].children, false);
        rndBomb = new Randomizer(bomb.children, false);

        for(int i = 0; i < grasses.Length; i++){
            for(int j = 0; j < grasses[i].elements.Length; j++){
                grasses[i][j].gameObject.GetOrAddComponent<SequenceMouseEvent>().MouseEvent += GrassClicked;
            }
        }

        putQ();
    }
    /// <summary>
    /// Generates a list of <see cref="ObjectSequence"/> starting on one of the flanks. This will continue to the next possible flank
    /// </summary>
    private void GenerateGoodPath(){
        // X indexes the grasses array (rows) and Y indexes elements (columns). The path starts in
        // column 0 of row startIndex and ends in the last column.
        int goodX = startIndex;
        int goodY = 0;

        //Add the first element
        footprintPath.Add(grasses[startIndex][0]);
        GameObject tempFProint = Instantiate(footprintPrefab, grasses[startIndex][0].transform.position, Quaternion.identity);
        // SetupFootprintRotations splits this name on '_' and reads parts 1 and 2 as x and y.
        // Example: prefab "Footprint" plus parent "g_2_3" gives "Footprintg_2_3", which yields x =
        // 2, y = 3. The prefab name must therefore contain no '_'.
        tempFProint.name += grasses[startIndex][0].transform.parent.name; //This will save the parent name to be used later on for the rotatins etc...
        // StartInvisibleWalking also reads the coordinates from this parent's name.
        tempFProint.transform.parent = grasses[startIndex][0].transform.parent; //Use the same parent for scaling!
        footprints.Add(tempFProint);

        while(goodY < grasses[0].elements.Length-1){
            if(goodY == 0){//if the path is on the left flank just go to the right!
                goodY++;
            }else{//It is in the center area
                int lX, lY;
                //This only loops until an uninhabitated Element is found. This will create a pathway that will generate until the right flank is reached
                do{
                    lX = goodX;
                    lY = goodY;
                    if(Random.value <= 0.5f){
                        lY++;
                    }else if(Random.value < 0.5f){
                        lX--;
                        if(lX < 0){
                            if(Random.value >= 0.5f)
                                { lX = 0; lY++; }
                            else
                                { lX = 1; }

                        }
                    }else{
                        lX++;
                        if(lX >= grasses.Length){
                            if(Random.value >= 0.5f)
                                { lX = grasses.Length-1; lY++; }
                            else
                                { lX = grasses.Length-2; }
                        }
                    }
                }while(footprintPath.Contains(grasses[lX][lY]));
                goodX = lX;
                goodY = lY;
            }
            footprintPath.Add(grasses[goodX][goodY]);
            tempFProint = Instantiate(footprintPrefab, grasses[goodX][goodY].transform.position, Quaternion.identity);
            tempFProint.name += grasses[goodX][goodY].transform.parent.name; //This will save the parent name to be used later on for the rotatins etc...
            tempFProint.transform.parent = grasses[goodX][goodY].transform.parent; //Use the same parent for scaling!
            footprints.Add(tempFProint);
        }
    }
    /// <summary>
    /// Looks for the correct rotation according to the direction the next footprint has to be placed in
    /// </summary>
    private void SetupFootprintRotations(){
        //In any case rotate the first footprint
        footprints[0].transform.Rotate(new Vector3(0,0,90));

        for(int i = 1; i < footprints.Count; i++){
            //Gets the x,y of the current footprint
            string[] currentFootprintParentSplit = footprints[i].name.Split('_');
            int currentFootprintXCoord = int.Parse(currentFootprintParentSplit[1]), currentFootprintYCoord = int.Parse(currentFootprintParentSplit[2]);
            //Gets the x,y of the footprint before the current footprint
            string[] footprintParentSplit = footprints[i-1].name.Split('_');
            int footprintXCoord = int.Parse(footprintParentSplit[1]), footprintYCoord = int.Parse(footprintParentSplit[2]);

            // Moving right rotates 90 degrees and a lower x rotates 180. A higher x keeps the
            // prefab's own orientation.
            if(currentFootprintXCoord == footprintXCoord && currentFootprintYCoord > footprintYCoord){//The x is the same and the y has increased
                footprints[i].transform.Rotate(new Vector3(0,0,90));
            }else if(currentFootprintXCoord < footprintXCoord && currentFootprintYCoord == footprintYCoord){//The x is smaller and the y is the same
                footprints[i].transform.Rotate(new Vector3(0,0,180));
            }else{
                //The direction is going upwards, in that case the footprint is ok
            }
        }
    }
    private void GrassClicked(ObjectSequence target, EduUtils.Events.MouseEventType type){
        // Only highlighted cells accept the bomb, and canClick drops at once, so one bomb is
        // placed per round.
        if(type == EduUtils.Events.MouseEventType.MouseUp && canClick && clickableGridElements.Contains(target)){
            canClick = false;

            sManager.Play(clickFXClip);

            //Move the bomb on the clicked grass
            if(!rndBomb.randomRule.hasNumbersLeft()){
                rndBomb.randomRule.Reset();
            }
            bomb.setCurrentChildIndex(rndBomb.getRandom(false));
            bomb.transform.position = target.transform.position;
            //Save the x, y of the clicked grass
            string[] targetParentSplit = target.transform.parent.name.Split('_');
            // Taken from the parent name so they compare directly with the footprint parents'
            // coordinates.
            bombXCoord = int.Parse(targetParentSplit[1]); bombYCoord = int.Parse(targetParentSplit[2]);

            StartCoroutine(StartInvisibleWalking());
        }
    }
    private IEnumerator StartInvisibleWalking(){
        bool bombTriggered = false;
        //Animate the invisible footsteps. This will also animate the Green ones that are currently invisible!
        for(int i = 0; i < footprints.Count; i++){
            //Gets the x,y of the current footprint
            string[] footprintParentCoords = footprints[i].transform.parent.name.Split('_');
            int footprintXCoord = int.Parse(footprintParentCoords[1]), footprintYCoord = int.Parse(footprintParentCoords[2]);

            // Footprints before the bomb cell become visible one at a time. The first one on the
            // bomb cell triggers it.
            if(footprintXCoord == bombXCoord && footprintYCoord == bombYCoord){
                //Set the bomb to a removed position
                bombTriggered = true;
                // The bomb is moved off screen rather than disabled.
                bomb.transform.position = new Vector3(-20, 0, 0);
                //make the triggered bomb sound
                sManager.Play(bamfFXClip);
                //Spawn the particle effect and wait until it has been played
                ParticleSystemCleaner goodEffect = Instantiate(bombEffectPrefab, footprints[i].transform.position, Quaternion.identity);
                // Wait just past the particle lifetime so the effect has finished.
                yield return new WaitForSeconds(goodEffect.maxLifeTime+0.01f);

                //Check if the game has reached the end
                if(asked >= toAsk){
                    Debug.Log("END GAME GOOD");
                    ScoreKeeper.getInstance().setScore(Navigator.getInstance().currentScene, 100);
                    die(1);
                    yield break;
                }

                //The end is not reached, so continue the game

                //Fade the screen in
                fadeInOut.SetActive(true);
                fadeInOutRenderer.DOFade(1, fadeTime).SetEase(Ease.Linear);
                // The extra 0.01 seconds lets the fade tween finish before the next step.
                yield return new WaitForSeconds(fadeTime+0.01f);
                //Fade the screen out
                fadeInOutRenderer.DOFade(0, fadeTime).SetEase(Ease.Linear);
                yield return new WaitForSeconds(fadeTime+0.01f);
                fadeInOut.SetActive(false);

                //Restart
                BombEffectDone();
                //The bomb has been found, now break out of the loop
                break;
            }

            //This is not a trigger, so make the footpring visible and connnue
            sManager.Play(stepFXClip);
            footprints[i].gameObject.SetActive(true);
            yield return new WaitForSeconds(invisibleWalkingSpeed);
        }
        //Called when the bomb has been missed
        if(!bombTriggered){
            Debug.Log("NO BOMB TRIGGERED");
            sManager.Play(badFXClip);

            // decreaseLifes returns the lives left, and zero ends the game.
            if(lifeHUD.decreaseLifes() == 0){
                canClick = false;
                Debug.Log("END GAME BAD");

                die(0);
            }else{
                //Fade the screen in
                fadeInOut.SetActive(true);
                fadeInOutRenderer.DOFade(1, fadeTime).SetEase(Ease.Linear);
                yield return new WaitForSeconds(fadeTime+0.01f);
                //Fade the screen out
                fadeInOutRenderer.DOFade(0, fadeTime).SetEase(Ease.Linear);
                yield return new WaitForSeconds(fadeTime+0.01f);
                fadeInOut.SetActive(false);

                //Restart with a replay
                putQ(true);
            }
        }
    }
    private void BombEffectDone(){
        //Disable the highlights
        foreach(GameObject go in activeHighlights){
            go.SetActive(false);
        }
        //Disable the footprints
        foreach(GameObject go in footprints){
            // Destroyed rather than hidden; putQ creates new lists for the next path.
            Destroy(go);
        }
        putQ();
    }
    /// <summary>
    /// Setups up the game
    /// </summary>
    private void putQ(bool retry = false){
        //Disable all the highlights when starting a new round / question
        for(int i = 0; i < grasses.Length; i++){
            for(int j = 0; j < grasses[i].elements.Length; j++){
                  highlights[i].elements[j].gameObject.SetActive(false);
              }
        }
        
        if(retry){
            // Removes the bomb from the missed spot.
            bomb.transform.position = new Vector3(-20, 0, 0);
            foreach(GameObject go in footprints){
                // The kept footprints are shown again while the clock turns.
                go.SetActive(true);
            }
        }else{
            asked++;//Increase the amount by one

            footprintPath = new List<ObjectSequence>();
            footprints = new List<GameObject>();
            activeHighlights = new List<GameObject>();

            //Make a path starting on a random row
            startIndex = Random.Range(0, grasses.Length);
            GenerateGoodPath();
            SetupFootprintRotations();

            //Setup random parts
            for(int i = 0; i < grasses.Length; i++){
                for(int j = 0; j < grasses[i].elements.Length; j++){
                    // Off-path cells get a random grass variant, and path cells always show child
                    // 0.
                    if(!footprintPath.Contains(grasses[i].elements[j])){//Set all the random ones
                        Randomizer rnd = grasses[i].elements[j].transform.parent.name.Contains("p1")?rndGrass1:rndGrass2;//This will decide which randomizer to use based on the name
                        if(!rnd.randomRule.hasNumbersLeft()){
                            rnd.randomRule.Reset();
                        }
                        grasses[i][j].setCurrentChildIndex(rnd.getRandom(false));
                    }else{//Reset the footprints
                        if(grasses[i][j].CurrentChildIndex != 0){
                            grasses[i][j].setCurrentChildIndex(0);
                        }
                    }
                }
            }
        }

        //Setup the clock arrow
        clockArrow.DORotate(new Vector3(0, 0, -360), lookTime, RotateMode.FastBeyond360).SetEase(Ease.Linear)
        .OnComplete(ShowSelectableGrid);
    }
    /// <summary>
    /// This will create the selecteble grid generated of <see cref="ObjectSequence"/>
    /// </summary>
    private void ShowSelectableGrid(){
        //Deactivate the footprints
        foreach(GameObject go in footprints){
            go.SetActive(false);
        }
        //Start the clickable grid
        clickableGridElements = GenerateClickableGrid(toAsk-asked+1);
        canClick = true;
    }
    /// <summary>
    /// This method generates a grid that will be clickable by the user!
    /// </summary>
    private List<ObjectSequence> GenerateClickableGrid(int clickableGridSize){
        List<ObjectSequence> clickableGrid = new List<ObjectSequence>();

        // In the first round the whole field is clickable.
        if(asked == 1){//This is the first rond, so show all the grass available
            //Show the entire grid highlighted
             for(int i = 0; i < grasses.Length; i++){
                for(int j = 0; j < grasses[i].elements.Length; j++){
                    if(highlights[i][j].CurrentChildIndex != 1){
                        highlights[i][j].setCurrentChildIndex(1);
                    }
                    
                    highlights[i].elements[j].gameObject.SetActive(true);
                    activeHighlights.Add(highlights[i].elements[j].gameObject);
                    clickableGrid.Add(grasses[i][j]);
                }
            }
        }else{
        /*This will create a random square of fixed size that contains at least one footprint.
        */
        int gridStartX, gridStartY;
            do{
                // The upper bound is exclusive and the loops below run to start + size inclusive,
                // so the square has size + 1 cells per side. For example, size 3 gives a 4x4
                // square starting at most at Length - 4.
                gridStartX = Random.Range(0, grasses.Length-clickableGridSize);
                gridStartY = Random.Range(0, grasses[0].elements.Length-clickableGridSize);
            }while(NoFootprintInGrid(gridStartX, gridStartY, clickableGridSize));
            
            //This will take the clickableGridSize (soley based on asked) and highlight grid accordingly
            for(int i = gridStartX; i <= gridStartX + clickableGridSize; i++){
                for(int j = gridStartY; j <= gridStartY + clickableGridSize; j++){
                    if(highlights[i][j].CurrentChildIndex != 1){
                        highlights[i][j].setCurrentChildIndex(1);
                    }   
                    highlights[i].elements[j].gameObject.SetActive(true);
                    activeHighlights.Add(highlights[i].elements[j].gameObject);
                    clickableGrid.Add(grasses[i][j]);
                }
            }
        }

        //Show the big white highlight
        for(int i = 0; i < grasses.Length; i++){
            // These covers are not tracked in activeHighlights. putQ switches every highlight off
            // at the start of each round.
            for(int j = 0; j < grasses[i].elements.Length; j++){
                if(!clickableGrid.Contains(grasses[i][j])){
                    if(highlights[i][j].CurrentChildIndex != 0){
                        highlights[i][j].setCurrentChildIndex(0);
                    }
                    highlights[i][j].gameObject.SetActive(true);
                }
            }
        }

        return clickableGrid;
    }
    /// <summary>
    /// Use to create a grid with <see cref="GenerateClickableGrid(int)"/>. Will loop through the grid to see if the area is still free of footprints.
    /// </summary>
    /// <param name="gridStartX">The grids startig X coordinat based on the <see cref="grasses"/> multi dimensional array</param>
    /// <param name="gridStartY">The grids startig Y coordinat based on the <see cref="grasses"/> multi dimensional array</param>
    /// <param name="clickableGridSize">The <paramref name="clickableGridSize"/></param>
    /// <returns></returns>
    private bool NoFootprintInGrid(int gridStartX, int gridStartY, int clickableGridSize){
        bool rBool = true;
        for(int i = gridStartX; i <= gridStartX + clickableGridSize; i++){
            for(int j = gridStartY; j <= gridStartY + clickableGridSize; j++){
                // Footprints are parented under the grass's parent (see GenerateGoodPath), so a
                // footprint there pushes the child count above two.
                if(grasses[i][j].transform.parent.childCount > 2){//ignore the tow
                    rBool = false;
                    break;
                }
            }
        }
        return rBool;
    }
}
