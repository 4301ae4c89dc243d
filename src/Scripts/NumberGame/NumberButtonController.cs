/*
 * Hover highlight: shows child 1 of the sequence while the pointer is over the button, and child 0
 * when it leaves.
 */
using UnityEngine;
using EduUtils.Visual;

public class NumberButtonController : MonoBehaviour 
{
    public ObjectSequence thisSequence;

	void OnMouseEnter() 
    {
        thisSequence.setCurrentChildIndex(1);
    }
	
	void OnMouseExit () 
    {
        thisSequence.setCurrentChildIndex(0);
    }
}
