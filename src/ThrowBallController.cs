/*
 * Tracks whether a throwing level is running by flipping a flag on the level controller's start
 * and finish events. Once the target counter reaches zero while that flag is set, it plays the win
 * sound, records a win, raises the finish event and moves to the transition scene.
 */
using System;
using UnityEngine;
using UnityEngine.UIElements;
using Random = UnityEngine.Random;

public class ThrowBallController : MonoBehaviour
{
    /// <summary>
    /// The win check compares this counter with zero; nothing in this class changes it.
    /// </summary>
    public int numberOfTargetsToDestroy;

    [Header("Flag de Control")] public bool gameStarted;

    [Header("Referencias")] private LevelController levelController;

    private void OnEnable()
    {
        if (levelController == null)
        {
            levelController = FindAnyObjectByType<LevelController>();
        }

        levelController.OnStartLevel += LevelStarted;
        levelController.OnFinishLevel += LevelFinished;
    }

    private void OnDisable()
    {
        if (levelController == null)
        {
            return;
        }

        levelController.OnStartLevel -= LevelStarted;
        levelController.OnFinishLevel -= LevelFinished;
    }

    private void LevelStarted() => gameStarted = true;
    private void LevelFinished() => gameStarted = false;

    void Start()
    {
    }

    void Update()
    {
        // Clearing gameStarted after the win keeps this block from repeating every frame while the
        // counter stays at zero.
        if (numberOfTargetsToDestroy == 0 && gameStarted)
        {
            SettingsController.instance.PlayWinSound();
            PlayerManager.instance.lastLevelResult = PlayerManager.LastLevelResult.Win;
            levelController.OnFinishLevel?.Invoke();
            ScenesManager.instance.SceneTransition("TransitionScene");
            gameStarted = false;
        }
    }
}
