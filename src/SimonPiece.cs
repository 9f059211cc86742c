/*
 * Forwards a click on this piece's SpriteRenderer to the SimonGame2D found in the scene at Start.
 */
using UnityEngine;

public class SimonPiece : MonoBehaviour
{
    private SimonGame2D simonGame2D;

    void Start()
    {
        simonGame2D = FindFirstObjectByType<SimonGame2D>();
    }

    private void OnMouseDown()
    {
        simonGame2D.OnPieceClicked(GetComponent<SpriteRenderer>());
    }
}
