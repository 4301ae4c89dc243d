/*
 * Runs one planting level. Each arrow can be clicked once, and a click starts a chain walk from
 * every first piece listed for that arrow. The walk fills empty boxes one after another with a
 * random plant until a filled box, a missing link or the end-of-chain flag stops it. Clicks stay
 * blocked while chains run, and a shared counter lets the last chain to finish decide what comes
 * next. Once every arrow is used, the level succeeds only if every box holds a plant, and the
 * result goes out through the LevelDone and DoSound events.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;
using EduUtils.Visual;
using EduUtils.Events;
using EduUtils.GameUtil;
using UnityEngine.Events;

public class PlantPlants : MonoBehaviour {

    #region unity_events
    public event UnityAction LevelDone;
    /// <summary>
    /// Codes sent are 0 for level won, 1 for level lost, 2 for arrow clicked and 3 for plant
    /// placed; the level manager maps them to sounds and life handling.
    /// </summary>
    public event UnityAction<int> DoSound;
    #endregion

    public ParticleSystemCleaner goodEffectPrefab;
    public ParticleSystemCleaner poofEffectPrefab;

    public GameObject[] pieces;
    /// <summary>
    /// Parallel with pieces: a piece's index in pieces selects its controller here, and each
    /// piece's first child is its plant.
    /// </summary>
    public PieceController[] pieceControllers;

    public ObjectSequence[] arrows;
    /// <summary>
    /// Parallel with arrows; the clicked arrow's index selects its controller.
    /// </summary>
    public ArrowController[] arrowControllers;

    public float plantingSpeed = 0.15f;

    public bool canClick;

    private Randomizer rndPlant;

    private int arrowsClicked = 0;

    /// <summary>
    /// Chain coroutines still running; CheckForWin decrements it and acts only when it reaches
    /// zero.
    /// </summary>
    private int runningCoroutines = 0;

    private void Start() {
        foreach (ObjectSequence temp in arrows) {
            temp.gameObject.GetOrAddComponent<SequenceMouseEvent>().MouseEvent += ArrowClicked;
        }

        // Plant choices are indices into the child list of the first piece's plant sequence, so
        // they are applied by index to every piece's plant.
        rndPlant = new Randomizer((pieces[0].transform.GetChild(0).gameObject.GetComponent<ObjectSequence>().children), false);
        putQ();
    }

    private void ArrowClicked(ObjectSequence target, MouseEventType type) {
        if (type == MouseEventType.UP && canClick) {
            // Unsubscribing makes each arrow usable once.
            target.gameObject.GetComponent<SequenceMouseEvent>().MouseEvent -= ArrowClicked;
            canClick = false;

            arrowsClicked++;

            if (DoSound != null) {
                DoSound(2);
            }

            int i = System.Array.IndexOf(arrows, target);
            StartCoroutine(ArrowClickAnimation(target));

            foreach (GameObject gO in arrowControllers[i].firstPieces) {
                StartCoroutine(FillEmptyBoxesWithPlants(gO));
            }
        }
    }

    IEnumerator ArrowClickAnimation(ObjectSequence target) {

        //Shake Arrow Animation
        target.setCurrentChildIndex(1);
        // Shows child 1 for a tenth of a second to shake the arrow.
        yield return new WaitForSeconds(0.1f);
        target.setCurrentChildIndex(0);
        SpriteRenderer targetRenderer = target.CurrentChild.GetComponent<SpriteRenderer>();
        // Half alpha marks the arrow as used.
        targetRenderer.color = new Color(targetRenderer.color.r, targetRenderer.color.g, targetRenderer.color.b, 0.5f);
    }

    IEnumerator FillEmptyBoxesWithPlants(GameObject firstPiece) {
        // Counted before the first yield so CheckForWin sees this chain; a chain whose first box
        // is already full ends without yielding and checks at once.
        runningCoroutines++;

        GameObject currentPiece = firstPiece;
        bool canContinue = true;
        bool isLastPiece = false;
        bool isNextPieceFinal = false;

        do {
            GameObject currentPiecePlant = currentPiece.transform.GetChild(0).gameObject;
            // An already planted box ends the chain without planting, so chains from different
            // arrows stop where they meet.
            if (currentPiecePlant.activeSelf) {
                canContinue = false;
            } else {
                int currentPieceIndex = System.Array.IndexOf(pieces, currentPiece);
                ObjectSequence currentPieceSequence = currentPiecePlant.GetComponent<ObjectSequence>();
                // Refills the pool once every plant has been drawn.
                if (!rndPlant.randomRule.hasNumbersLeft()) {
                    rndPlant.randomRule.Reset();
                }
                currentPieceSequence.setCurrentChildIndex(rndPlant.getRandom(false));
                currentPiecePlant.SetActive(true);

                if (DoSound != null) {
                    DoSound(3);
                }
                Instantiate(poofEffectPrefab, currentPiecePlant.transform.position, Quaternion.identity);

                // The final flag acts one step late: if piece A reports its next piece as final, A
                // is planted with isLastPiece false, then B is planted with isLastPiece true and
                // the walk stops after B.
                isLastPiece = isNextPieceFinal;
                if (!isNextPieceFinal) {
                    isNextPieceFinal = pieceControllers[currentPieceIndex].isNextPieceFinal;
                }
                currentPiece = pieceControllers[currentPieceIndex].nextPiece;
                if (currentPiece == null || isLastPiece) {
                    canContinue = false;
                }
                // Pauses between plants so the chain fills visibly.
                yield return new WaitForSeconds(plantingSpeed);
            }
        } while (canContinue);

        CheckForWin();
    }

    /// <summary>
    /// Called at the end of every chain; only the last one to finish gets past the counter.
    /// </summary>
    private void CheckForWin() {
        runningCoroutines--;
        if (runningCoroutines > 0) {
            return;
        }
        if (arrowsClicked >= arrows.Length) {
            Debug.Log("ALL ARROWS CLICKED");

            bool isAllBoxesFilled = true;
            foreach (GameObject gO in pieces) {
                if (!gO.transform.GetChild(0).gameObject.activeSelf) {
                    isAllBoxesFilled = false;
                    break;
                }
            }

            if (isAllBoxesFilled) {
                Debug.Log("ALL BOXES FILLED, END LEVEL GOOD");

                if (DoSound != null) {
                    DoSound(0);
                }

                // LevelDone is raised only when the celebration effect reports it is done.
                Instantiate(goodEffectPrefab, Vector3.zero, Quaternion.identity).ParticleSystemDone += GoodLevelDone;

            } else {
                BadLevelDone();
            }
        } else {
            // Arrows remain, so clicks are allowed again.
            canClick = true;
        }
    }

    private void GoodLevelDone(ParticleSystemEvent target) {
        if (LevelDone != null) {
            LevelDone();
        }
    }

    private void BadLevelDone() {
        Debug.Log("NOT ALL BOXES FILLED, END LEVEL BAD");

        if (DoSound != null) {
            DoSound(1);
        }
    }

    /// <summary>
    /// Enables clicks for the first arrow.
    /// </summary>
    private void putQ() {
        canClick = true;
    }
}
