/*
 * Compares the pieces placed in zones with the total pieces of each color, and once both colors
 * are complete it ends the level as a win.
 */
using UnityEngine;

public class DragAndDropController : MonoBehaviour
{
    [Header("Contador de piezas de cada color")]
    public int redPiece = 0;
    public int bluePiece = 0;
    [Header("Contador de piezas colocadas en zona")]
    public int redPiecesInZone = 0;
    public int bluePiecesInZone = 0;
    private LevelController levelController;
    private bool finished;
    void Start()
    {
        levelController = FindAnyObjectByType<LevelController>();
    }

    void Update()
    {
       // With zero totals the check already holds, because 0 >= 0. The finished flag makes the win
       // steps run only once.
       if (redPiecesInZone >= redPiece && bluePiecesInZone >= bluePiece && !finished)
        {
            SettingsController.instance.PlayWinSound();
            finished = true;
            PlayerManager.instance.lastLevelResult = PlayerManager.LastLevelResult.Win;
            // Firing finish first disables dragging in every piece before the scene changes.
            levelController.OnFinishLevel?.Invoke();
            ScenesManager.instance.SceneTransition("TransitionScene");
        }
    }
}
