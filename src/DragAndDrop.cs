/*
 * Lets a UI piece follow the mouse while a level is running. At Start the piece adds itself to the
 * red or blue total in DragAndDropController. LevelController's start and finish events turn
 * dragging on and off. The image is dimmed during a drag and restored when the drag ends.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class DragAndDrop : MonoBehaviour, IDragHandler, IBeginDragHandler, IEndDragHandler
{
    [Header("References")]
    public DragAndDropController dragAndDropController;
    public LevelController levelController;
    private RectTransform rectTransform;
    private Image image;
    [Header("ColorPieceController")]
    [SerializeField] private bool _redPiece;
    [SerializeField] private bool _bluePiece;
    private bool canPick = false;
    
    private void Awake()
    {
        // This lookup runs in Awake because OnEnable subscribes to this controller, and Unity
        // calls Awake before OnEnable.
        levelController = FindFirstObjectByType<LevelController>();
    }

    void OnEnable()
    {
        levelController.OnStartLevel += LevelStarted;
        levelController.OnFinishLevel += LevelFinished;
    }

    void OnDisable()
    {
        levelController.OnStartLevel -= LevelStarted;
        levelController.OnFinishLevel -= LevelFinished;
    }

    void LevelStarted() => canPick = true;
    void LevelFinished() => canPick = false;

    public void OnBeginDrag(PointerEventData eventData)
    {
        // Outside a running level the press is ignored, so the image keeps full alpha.
        if (!canPick) return;
        image.color = new Color32(255,255,255,170);
    }

    public void OnDrag(PointerEventData eventData)
    {
        if (!canPick) return;
        transform.position = Input.mousePosition;
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        // Full alpha is restored without checking canPick, so a drag that began during play still
        // recovers its color after the level finishes.
        image.color = new Color32(255,255,255,255);
    }

    void Start()
    {
        dragAndDropController = FindFirstObjectByType<DragAndDropController>();
        rectTransform = GetComponent<RectTransform>();
        image = GetComponent<Image>();
        // Both flags are checked separately, so a piece marked with both colors counts toward both
        // totals.
        if (_redPiece)
        {
            dragAndDropController.redPiece += 1;
        }
        if (_bluePiece)
        {
            dragAndDropController.bluePiece += 1;
        }
    }

    void Update()
    {
        
    }
}
