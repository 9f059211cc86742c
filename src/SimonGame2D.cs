/*
 * Runs a Simon memory round. On level start it dims every piece, builds a random sequence of piece
 * indices and plays it back by raising each piece's alpha, then hands the turn to the player.
 * Clicks arrive through OnPieceClicked: a correct piece advances the step and finishing the
 * sequence wins the level, while a wrong piece costs a life. isPlayerTurn gates input and is also
 * dropped briefly while a clicked piece flashes.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class SimonGame2D : MonoBehaviour
{
    [Header("Config")]
    public int sequenceLength = 3;
    public float highlightDuration = 0.5f;
    public float intervalDuration = 0.3f;
    public SpriteRenderer[] pieces;

    /// <summary>
    /// Holds indices into pieces, and repeats are allowed. currentStep is the position in this list
    /// the player must match next.
    /// </summary>
    private List<int> sequence = new List<int>();
    private int currentStep = 0;
    private bool isPlayerTurn = false;

    [Header("Referencias")] LevelController levelController;
    bool gameStarted;

    public AudioClip clin;

    private void OnEnable()
    {
        if (levelController == null)
        {
            levelController = FindAnyObjectByType<LevelController>();
        }

        levelController.OnStartLevel += LevelStarted;
        levelController.OnStartLevel += StartGame;

        levelController.OnFinishLevel += LevelFinished;
    }

    void OnDisable()
    {
        if (levelController == null)
        {
            return;
        }

        levelController.OnStartLevel -= LevelStarted;
        levelController.OnStartLevel -= StartGame;

        levelController.OnFinishLevel -= LevelFinished;
    }

    void LevelStarted() => gameStarted = true;
    void LevelFinished() => gameStarted = false;

    private void StartGame()
    {
        InitializePieces();
        StartSimonSequence();
    }

    private void InitializePieces()
    {
        foreach (var piece in pieces)
        {
            Color color = piece.color;
            // Half alpha marks an idle piece; HighlightPiece raises it to full alpha.
            color.a = 0.5f;
            piece.color = color;
        }
    }

    private void StartSimonSequence()
    {
        sequence.Clear();
        currentStep = 0;
        isPlayerTurn = false;

        for (int i = 0; i < sequenceLength; i++)
        {
            // Integer Random.Range excludes its upper bound, so each value is a valid index into
            // pieces.
            sequence.Add(Random.Range(0, pieces.Length));
        }

        StartCoroutine(PlaySequence());
    }

    private IEnumerator PlaySequence()
    {
        yield return new WaitForSeconds(1f); // Tiempo inicial antes de empezar

        foreach (int index in sequence)
        {
            HighlightPiece(index);
            yield return new WaitForSeconds(highlightDuration);
            
            ResetPiece(index);
            yield return new WaitForSeconds(intervalDuration);
        }

        // Input opens only after the whole playback. Three steps at 0.5 + 0.3 s each, plus the
        // first second, take 3.4 s.
        isPlayerTurn = true;
    }

    private void HighlightPiece(int index)
    {
        SpriteRenderer piece = pieces[index];
        Color color = piece.color;
        color.a = 1f;
        piece.color = color;
    }

    private void ResetPiece(int index)
    {
        SpriteRenderer piece = pieces[index];
        Color color = piece.color;
        color.a = 0.5f;
        piece.color = color;
    }

    public void OnPieceClicked(SpriteRenderer clickedPiece)
    {
        if (!isPlayerTurn || !gameStarted)
        {
            return;
        }

        int clickedIndex = System.Array.IndexOf(pieces, clickedPiece);
        // The clicked piece flashes and blocks further clicks for highlightDuration, whether or
        // not it is correct.
        StartCoroutine(HighlightClickedPiece(clickedIndex));

        if (clickedIndex == sequence[currentStep])
        {
            SettingsController.instance.PlaySFX(clin);

            currentStep++;
            // With sequenceLength 3, the third correct click makes currentStep 3 and wins.
            if (currentStep >= sequence.Count)
            {
                // Toda la sequencia correcta
                SettingsController.instance.PlayWinSound();

                PlayerManager.instance.lastLevelResult = PlayerManager.LastLevelResult.Win;

                levelController.OnFinishLevel?.Invoke();

                ScenesManager.instance.SceneTransition("TransitionScene");
            }
        }
        else
        {
            // A wrong click leaves currentStep unchanged, so the player retries the same step.
            PlayerManager.instance.SubtractLifes();
        }
    }

    private IEnumerator HighlightClickedPiece(int index)
    {
        HighlightPiece(index);
        isPlayerTurn = false;

        yield return new WaitForSeconds(highlightDuration);
        
        isPlayerTurn = true;
        ResetPiece(index);
    }
}
