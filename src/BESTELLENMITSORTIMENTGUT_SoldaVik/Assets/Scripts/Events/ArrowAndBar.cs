/*
 * Waits for two presses of any mouse button or Space. The first pauses the tween with id
 * ARROW_ANIM and starts the bar. The second stops the bar, raises SpeedAndDirectionDone with its
 * value and the arrow's first child, and destroys the object.
 */
using UnityEngine;
using UnityEngine.Events;
using DG.Tweening;

public class ArrowAndBar : MonoBehaviour {
	public event UnityAction<float , Transform> SpeedAndDirectionDone;
	public PowerBar bar;
	public Transform arrow;


	private int state;


	// Update is called once per frame
	void Update () {
		if (Input.GetMouseButtonDown (0) || Input.GetMouseButtonDown (1) || Input.GetMouseButtonDown (2) || Input.GetKeyDown (KeyCode.Space)) {
			if (this.state == 0) {
				this.state = 1;
				DOTween.Pause ("ARROW_ANIM");
				bar.BarIsActive = true;
			} else if (this.state == 1) {
				this.state = 2;
				this.bar.BarIsActive = false;
				if (this.SpeedAndDirectionDone != null) {
					this.SpeedAndDirectionDone (this.bar.currentValue, this.arrow.GetChild(0));
				}
				Destroy (this.gameObject);
			}
		}	
	}
}
