/*
 * Drives a power meter: the bar's x scale swings linearly between 0 and 1 every barSpeed seconds,
 * currentValue reads that scale, and BarIsActive pauses or resumes the swing, which starts paused.
 */
using UnityEngine;
using DG.Tweening;

public class PowerBar : MonoBehaviour {

	public Transform bar;
	public float barSpeed = 3.0f;

	[ReadOnly]
    public bool barIsActive;

	public bool BarIsActive {
		get {
			return barIsActive;
		}
		set {
			barIsActive = value;
			if (value) {
				bar.transform.DOPlay();
			}
			else {
				bar.transform.DOPause();
			}
		}
	}

	public float currentValue {
		get {
			return bar.transform.localScale.x;
		}
	}

    void Start() {
		bar.transform.localScale = new Vector3(0,1,1);
		bar.transform.DOScale(Vector3.one, barSpeed).SetLoops(-1, LoopType.Yoyo).SetEase(Ease.Linear);
        BarIsActive = false;
    }

}
