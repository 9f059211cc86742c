/*
 * Runs a button-mashing race. While a level is running, each press of keyToPress pushes the player
 * right by moveSpeed, otherwise the position drifts back, and reaching maxPosition wins. The
 * LevelController's start and finish events toggle gameStarted.
 */
using UnityEngine;
using UnityEngine.SceneManagement;


public class PressFastController : MonoBehaviour
{
    public GameObject player;
    public float moveSpeed = 1f;
    public float decaySpeed = 0.5f;
    public float maxPosition = 10f;
    public string keyToPress = "Jump";
    public Transform finishLine;

    /// <summary>
    /// Kept in the range 0 to maxPosition, and used directly as the player's world x.
    /// </summary>
    private float currentPosition = 0f;

    bool gameStarted;

    public Animator animator;

    private LevelController levelController;

    void OnEnable()
    {
        if (levelController == null)
        {
            levelController = FindAnyObjectByType<LevelController>();
        }

        levelController.OnStartLevel += LevelStarted;
        levelController.OnFinishLevel += LevelFinished;
    }

    void OnDisable()
    {
        if (levelController == null)
        {
            return;
        }

        levelController.OnStartLevel -= LevelStarted;
        levelController.OnFinishLevel -= LevelFinished;
    }

    void LevelStarted() => gameStarted = true;
    void LevelFinished() => gameStarted = false;

    void Update()
    {
        if (!gameStarted)
        {
            return;
        }

        // GetButtonDown is true only on the frame of the press. Each press adds moveSpeed, while
        // every other frame takes away decaySpeed times deltaTime.
        if (Input.GetButtonDown(keyToPress))
        {
            currentPosition += moveSpeed;
        }
        else
        {
            currentPosition -= decaySpeed * Time.deltaTime;
        }

        // With moveSpeed 1 and decaySpeed 0.5, drift takes 0.5 per second, so more than one press
        // every two seconds gains ground. From 0, reaching the default 10 takes at least ten
        // presses.
        currentPosition = Mathf.Clamp(currentPosition, 0, maxPosition);
        player.transform.position = new Vector3(currentPosition, player.transform.position.y, 0);

        if (currentPosition >= maxPosition)
        {
            WinGame();
        }
    }

    void WinGame()
    {
        animator.Play("die");

        // Clearing gameStarted first stops Update from calling WinGame again on later frames.
        gameStarted = false;

        SettingsController.instance.PlayWinSound();

        PlayerManager.instance.lastLevelResult = PlayerManager.LastLevelResult.Win;

        levelController.OnFinishLevel?.Invoke();

        ScenesManager.instance.SceneTransition("TransitionScene");
    }
}
