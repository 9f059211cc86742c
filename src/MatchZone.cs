/*
 * Counts pieces of its color that are inside the zone, using 2D trigger contacts and writing to
 * the shared counters in DragAndDropController.
 */
using UnityEngine;

public class MatchZone : MonoBehaviour
{
    [Header("References")]
    public DragAndDropController dragAndDropController;
    [SerializeField] private bool _blueZone;
    [SerializeField] private bool _redZone;
    void Start()
    {
        dragAndDropController = FindFirstObjectByType<DragAndDropController>();
    }

    void Update()
    {
        
    }

    /// <summary>
    /// A piece must carry a matching tag to be counted. A zone marked with both colors counts red
    /// and blue pieces alike.
    /// </summary>
    private void OnTriggerEnter2D(Collider2D other)
    {
        if (_redZone && other.CompareTag("RedPiece"))
        {
            Debug.Log("Ha entrado la pieza roja");
            dragAndDropController.redPiecesInZone += 1;
        }
        if(_blueZone && other.CompareTag("BluePiece"))
        {
            Debug.Log("Ha entrado la pieza Azul");
            dragAndDropController.bluePiecesInZone += 1;
        }
    }
/// <summary>
/// Leaving the zone takes the piece back off its count. The counters therefore follow the pieces
/// inside the zone at that moment, not every piece that has ever entered.
/// </summary>
private void OnTriggerExit2D(Collider2D other)
    {
        if (_redZone && other.CompareTag("RedPiece"))
        {
            Debug.Log("Ha entrado la pieza roja");
            dragAndDropController.redPiecesInZone -= 1;
        }
        if(_blueZone && other.CompareTag("BluePiece"))
        {
            Debug.Log("Ha entrado la pieza Azul");
            dragAndDropController.bluePiecesInZone -= 1;
        }
    }
}
