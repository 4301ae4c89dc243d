/*
 * Shows a hover marker at this object's start position while the mouse is over it, and parks the
 * marker at (5, -10, 0) otherwise.
 */
using UnityEngine;

public class PictureController : MonoBehaviour
{
    public Transform hoverTransform;
    private Vector3 thisTransformPosition;

    // Use this for initialization
    void Start()
    {
        thisTransformPosition = transform.position;
    }

    void OnMouseEnter()
    {
        hoverTransform.position = thisTransformPosition;
    }

    void OnMouseExit()
    {
        hoverTransform.position = new Vector3(5, -10, 0);
    }
}
