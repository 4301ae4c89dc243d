/*
 * Makes a bug wander within a fixed screen area. Each step picks a random point, turns the visible
 * sprite toward it and tweens there at a steady pace, then picks the next. Entering a trigger
 * aborts the current step and picks a new one. Nothing moves until StartMoving is called, and
 * timeClacSpeed must be set before that call.
 */
using UnityEngine;
using DG.Tweening;
using EduUtils.Visual;
using EduUtils.Events;
using EduUtils.Sound;
using EduUtils.GameUtil;
using EduUtils.Interface;
using EduUtils.Interface.Scorekeeping;
using EduUtils.Interface.Navigation;

public class BugController : MonoBehaviour
{

    public Transform thisTransform;
    /// <summary>
    /// Read only when StartMoving builds the time calculator; later changes have no effect.
    /// </summary>
    public float timeClacSpeed = 0.1f;


    private TimeCalculator timeCalc;

    public float moveDistanceMin = 0.5f;
    public float moveDistanceMax = 10;

    private Transform visibleSprite;

    public BugController() { }

    public void StartMoving()
    {
        thisTransform = transform;
        timeCalc = new TimeCalculator(1, timeClacSpeed);
        gameObject.GetOrAddComponent<ColliderEventSystem>().TriggerEntered += TriggerEntered;

        ObjectSequence tempObj = gameObject.GetComponent<ObjectSequence>();
        Transform tempT = tempObj.CurrentChild.transform;
        // The last child of the current variant is the sprite that gets rotated.
        visibleSprite = tempT.GetChild(tempT.childCount-1);

        Move();
    }

    private void TriggerEntered(ColliderEventSystem eventTarget, Collider2D other)
    {
        thisTransform.DOKill();
        Move();
    }

    private void Move()
    {
        Vector3 nextPosition = GetNewMovePosition();

        float time = timeCalc.calcTime(thisTransform.position, nextPosition);

        // Drops any running step so two tweens do not fight over the position.
        thisTransform.DOKill();

        Vector3 dir = nextPosition - visibleSprite.position;
        // Sprites face +y, hence the -90: a target straight to the right gives atan2 of 0, so the
        // sprite turns -90 degrees to face right.
        float angle = Mathf.Atan2(dir.y, dir.x) * Mathf.Rad2Deg - 90;
        Quaternion q = Quaternion.AngleAxis(angle, Vector3.forward);
        visibleSprite.rotation = q;

        thisTransform.DOMove(nextPosition, time)
        .SetEase(Ease.Linear)
        .OnComplete(Move);
    }

    private Vector3 GetNewMovePosition()
    {
        Vector2 nextPosition;
        bool hasToRecalcMove = true;
        do
        {
            // Offsets are drawn in a square whose half-size lies between moveDistanceMin and
            // moveDistanceMax.
            float tempMoveDistance = Random.Range(moveDistanceMin, moveDistanceMax);
            nextPosition = new Vector3(
                thisTransform.position.x + Random.Range((-1) * tempMoveDistance, tempMoveDistance), 
                thisTransform.position.y + Random.Range((-1) * tempMoveDistance, tempMoveDistance),
                0);
            // Retries until the point lands inside x -8..8 and y -4..4.5; the returned z is 0.
            if (
                nextPosition.x >= -8 && nextPosition.x <= 8 &&
                nextPosition.y >= -4 && nextPosition.y <= 4.5f
                )
            {
                hasToRecalcMove = false;
            }
        } while (hasToRecalcMove);
        return nextPosition;
    }
}
