/*
 * Walks an ant along a list of world positions with DOTween: MoveAnt hides the arrow and starts
 * AnimateAnt, which waits out each tween before starting the next and then sends the ant past the
 * exit sign.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;
using System.Collections.Generic;

public class AntController : MonoBehaviour {
	public float antMoveSpeed = 0.5f;
	public float timeCalcSpeed = 0.1f;

	public GameObject arrow;

	public Animator antAnimator;
	public Transform thisTransform;
	public Transform exitSign;

	private EduUtils.Visual.TimeCalculator timeCalc;

	// Use this for initialization
	void Start () {
		this.timeCalc = new EduUtils.Visual.TimeCalculator (1f, this.timeCalcSpeed);
	}


	public void MoveAnt (List < Vector3 > movePositions) {
		if (this.arrow != null) {
			this.arrow.SetActive (false);
		}
		StartCoroutine (this.AnimateAnt (movePositions));
	}

	public IEnumerator AnimateAnt (List<Vector3> movePositions) {
		this.antAnimator.enabled = true;
		// Only X is tweened toward the first point, so the ant must already be at that point's
		// height. The duration comes from timeCalc, which Start has to create before MoveAnt is
		// called.
		float dTime = this.timeCalc.calcTime (this.thisTransform.position, movePositions [0]);
		thisTransform.DOMoveX (movePositions [0].x, dTime).SetEase(Ease.Linear);
		yield return new WaitForSeconds (dTime + 0.01f);
		for (int i = 1; i < movePositions.Count; i++) {
			thisTransform.LookAt2D (movePositions[i]);
			this.thisTransform.DOMove (movePositions [i], this.antMoveSpeed).SetEase(Ease.Linear);
			yield return new WaitForSeconds (this.antMoveSpeed + 0.01f);
		}
		thisTransform.DOMoveX (this.exitSign.position.x + 2f, this.antMoveSpeed * 2f).SetEase(Ease.Linear);
	}

}
