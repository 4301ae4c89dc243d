/*
 * Lists the first pieces whose planting chains start when the matching arrow is clicked.
 */
using UnityEngine;
using EduUtils.Visual;

public class ArrowController : MonoBehaviour {

    public GameObject[] firstPieces;
}
