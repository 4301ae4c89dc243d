/*
 * Links a piece to the next one in its planting chain and flags whether that next piece ends the
 * chain.
 */
using UnityEngine;

public class PieceController : MonoBehaviour {

    public GameObject nextPiece;
    public bool isNextPieceFinal;

}
