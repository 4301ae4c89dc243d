/*
 * Runs one crumb shooter level: every crumb is a 2D body the player flicks toward a trigger named
 * "bottom" while a clock hand turns once over clockTime seconds. Clicking a resting crumb spawns
 * an ArrowAndBar on it, and when that reports a force scale and an aim point the crumb is launched
 * with up to maxForce. Update reopens clicking once every active crumb has settled. Clearing all
 * crumbs raises CrumbLevelDone, the clock running out raises CrumbLevelReplay(true), and DoSound
 * reports 0 for a pick, 1 for a scored crumb and 2 for a collision.
 */
using UnityEngine;
using UnityEngine.Events;
using EduUtils.Events;
using EduUtils.Visual;
using EduUtils.Interface.Scorekeeping;
using EduUtils.Interface.Navigation;
using DG.Tweening;

public class CrumbShooterLevel : MonoBehaviour {

	public float maxForce = 50.0f;
	public float clockTime = 60.0f;
	public Rigidbody2D[] crumbs;
	public ArrowAndBar arrowBarPrefab;
	public Transform clockArrow;
	public ParticleSystem goodEffect;

	[ReadOnly]
    public bool canClick = true;

    private ArrowAndBar currentShootParams;

    public event UnityAction CrumbLevelDone;
    public event UnityAction<bool> CrumbLevelReplay;
	//SOUND
    public event UnityAction<int> DoSound;

    private GameObject currentCrumb;

    private bool isEnd;

    void Start() {
		foreach(Rigidbody2D crumb in crumbs) {
			crumb.gameObject.AddComponent<MouseEventSystem>().MouseEvent += crumbClick;
			crumb.gameObject.AddComponent<ColliderEventSystem>().TriggerEntered += crumbTriggerEnter;
			crumb.gameObject.GetOrAddComponent<ColliderEventSystem>().ColliderEntered += crumbColliderEntered;
        }

        // One full turn at constant speed, whose completion is the timeout; checkLevelDone kills
        // this tween so a cleared level cannot also time out.
        clockArrow.DORotate(new Vector3(0,0,-360), clockTime, RotateMode.FastBeyond360).SetEase(Ease.Linear).OnComplete(RanOutOfTime);
    }

	void crumbColliderEntered (ColliderEventSystem eventTarget, Collider2D other) {
		//SOUND
	    if (DoSound != null) {
			DoSound(2);
		}
	}

    void RanOutOfTime() {
        isEnd = true;
        canClick = false;

		foreach(Rigidbody2D crumb in crumbs) {
			// Turning physics off stops crumbs from scoring after time is up.
			crumb.simulated = false;
        }

		Debug.Log("OUT OF TIME");
		if(CrumbLevelReplay != null) {
			CrumbLevelReplay(true);
		}
	}

    void crumbTriggerEnter(ColliderEventSystem eventTarget, Collider2D other) {
        if (other.name == "bottom") {
            eventTarget.gameObject.SetActive(false);
			goodEffect.Play();

			//SOUND
			if (DoSound != null) {
				DoSound(1);
			}
			
			checkLevelDone();
        }
    }

    /// <summary>
    /// Crumbs are deactivated as they reach the bottom, so the level is done once none of their
    /// GameObjects is active.
    /// </summary>
    void checkLevelDone() {

        bool levelDone = true;

		foreach(Rigidbody2D crumb in crumbs) {
			if (crumb.gameObject.activeSelf) {
                levelDone = false;
                break;
            }
        }

        if(levelDone && CrumbLevelDone != null) {
			clockArrow.DOKill();
			CrumbLevelDone();
        }

    }

    void crumbClick(GameObject target, MouseEventType type) {
		// Only a crumb at rest can be picked, and canClick then stays false until Update sees
		// every crumb settled and the arrow cleared.
		if (type == MouseEventType.CLICK && canClick && target.GetComponent<Rigidbody2D>().IsSleeping()) {
			canClick = false;

            currentShootParams = Instantiate(arrowBarPrefab, target.transform.position, new Quaternion());
            currentShootParams.SpeedAndDirectionDone += shotParamatersDefinded;
			currentShootParams.transform.parent = gameObject.transform;

            currentCrumb = target;

			//SOUND
			if (DoSound != null) {
				DoSound(0);
			}

		}
    }

    void shotParamatersDefinded(float forceScale, Transform arrowHead) {
        if (currentCrumb == null) {
            return;
        }

		// forceScale scales maxForce, e.g. 0.5 with the default 50 gives a force of 25.
		Geom.launchObj (currentCrumb, currentCrumb.transform.position, arrowHead.position, maxForce * forceScale);

        // Clearing this lets Update turn clicking back on.
        currentShootParams = null;
    }

	void Update() {

        if(isEnd) {
            return;
        }

        bool canClickTest = true;

		// Sleeping or removed crumbs are skipped. A crumb moving slower than 0.1 is stopped and
		// counted as settled, while any other moving crumb keeps clicks closed this frame.
		foreach(Rigidbody2D crumb in crumbs) {

			if (crumb.IsSleeping() || !crumb.gameObject.activeSelf) {
				continue;
			}
			
			if (crumb.velocity.magnitude > 0){
				if (crumb.velocity.magnitude < 0.1f) {
					canClickTest = true;
					crumb.velocity = Vector2.zero;
					continue;
				}
			}
			
			canClickTest = false;
			break;
        }

		if (canClickTest && !canClick && currentShootParams == null) {
			canClick = true;
        }
    }

}
