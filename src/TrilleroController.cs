/*
 * Runs a cups-and-ball game. When the level starts, the cups are lifted above their spawn points,
 * dropped back, and then swapped in random pairs for a set number of rounds while the ball follows
 * its cup. The player then clicks a cup. For two seconds all cups rise, and then the game either
 * finishes the level as a win or takes a life.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Random = UnityEngine.Random;

public class TrilleroController : MonoBehaviour
{
    [Header("Control")] public GameObject ball;
    public GameObject[] cups;
    public Transform[] spawns;
    public float translationTime = 1f;
    public int moves = 5;

    /// <summary>
    /// Counts finished swaps; once it reaches moves, the player gets a turn.
    /// </summary>
    private int _currentMoves;
    private int ballIndex;
    private bool playerTurn;
    private bool electionMade;
    private bool hasWin;
    private bool moveCups;

    GameObject _selectedCup;
    GameObject _selectedCup2;
    /// <summary>
    /// Used both for swap interpolation and for the two-second reveal in Check; it is reset to 0
    /// after every swap, so the reveal starts from zero.
    /// </summary>
    float _timer;
    Vector3 _initialPosition;
    Vector3 _initialPosition2;
    
    [Header("Referencias")] private LevelController levelController;
    private bool gameStarted;

    private void OnEnable()
    {
        if (levelController == null)
        {
            levelController = FindAnyObjectByType<LevelController>();
        }

        levelController.OnStartLevel += LevelStarted;
        // StartGame shares the start event with LevelStarted, so the cup sequence begins as soon
        // as the flag is set.
        levelController.OnStartLevel += StartGame;
        levelController.OnFinishLevel += LevelFinished;
    }

    private void OnDisable()
    {
        if (levelController == null)
        {
            return;
        }

        levelController.OnStartLevel -= LevelStarted;
        levelController.OnStartLevel -= StartGame;
        levelController.OnFinishLevel -= LevelFinished;
    }

    private void LevelStarted() => gameStarted = true;
    private void LevelFinished() => gameStarted = false;

    void Start()
    {
        _timer = 0;
        // The ball is bound to an index in cups, so it follows that cup object through every swap
        // rather than a position.
        ballIndex = Random.Range(0, cups.Length);
        ball.transform.position = cups[ballIndex].transform.position;

        for (int i = 0; i < cups.Length; i++)
        {
            cups[i].transform.position = cups[i].transform.position;
        }
    }

    void Update()
    {
        if (!gameStarted)
        {
            return;
        }

        TranslateCup();

        if (playerTurn)
        {
            SelectCup();
        }

        if (electionMade)
        {
            Check(hasWin);
        }
    }

    private void StartGame()
    {
        StartCoroutine(StartMatch());
    }

    private IEnumerator StartMatch()
    {
        for (int i = 0; i < cups.Length; i++)
        {
            // Each cup is placed 3 units above its spawn, so spawns needs at least as many entries
            // as cups.
            Vector3 upPosition = new Vector3(spawns[i].position.x, spawns[i].position.y + 3, 0);
            cups[i].transform.position = upPosition;
        }

        yield return new WaitForSeconds(2f);

        for (int i = 0; i < cups.Length; i++)
        {
            cups[i].transform.position = spawns[i].position;
        }

        yield return new WaitForSeconds(.3f);

        moveCups = true;
    }

    public void TranslateCup()
    {
        if (!moveCups)
        {
            return;
        }

        if (_selectedCup == null)
        {
            _selectedCup = cups[Random.Range(0, cups.Length)];
            _selectedCup2 = cups[Random.Range(0, cups.Length)];

            // Rerolls until the two cups differ, so at least two cups are needed or this loop
            // never ends.
            while (_selectedCup2 == _selectedCup)
            {
                _selectedCup2 = cups[Random.Range(0, cups.Length)];
            }

            _initialPosition = _selectedCup.transform.position;
            _initialPosition2 = _selectedCup2.transform.position;
        }

        // With translationTime 1 and _timer 0.5, t is 0.5 and the two cups meet halfway. Lerp
        // clamps t at 1, so a timer that overshoots still leaves each cup exactly on the other's
        // start.
        var t = _timer / translationTime;


        _selectedCup.transform.position = Vector3.Lerp(_initialPosition, _initialPosition2, t);
        _selectedCup2.transform.position = Vector3.Lerp(_initialPosition2, _initialPosition, t);

        ball.transform.position = cups[ballIndex].transform.position;


        if (_timer >= translationTime)
        {
            _currentMoves++;
            // With the default of 5 moves, the fifth completed swap stops movement and hands
            // control to the player.
            if (_currentMoves >= moves)
            {
                moveCups = false;
                playerTurn = true;
            }

            _selectedCup = null;
            _selectedCup2 = null;
            _timer = 0;
        }
        else
        {
            // The timer advances after the positions are set, so the first frame of each swap
            // draws t = 0.
            _timer += Time.deltaTime;
        }
    }

    private void SelectCup()
    {
        if (Input.GetMouseButtonDown(0) && !electionMade)
        {
            var mousePos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
            // A zero-direction raycast returns the collider under the clicked point.
            RaycastHit2D hit = Physics2D.Raycast(new Vector2(mousePos.x, mousePos.y), Vector2.zero);

            if (hit.collider != null)
            {
                if (hit.collider.gameObject == cups[ballIndex])
                {
                    hasWin = true;
                    Debug.Log("Win");
                }
                else
                {
                    Debug.Log("lose");
                    hasWin = false;
                }

                // This is set only on a hit, so clicks on empty space are ignored. Once set,
                // further clicks do nothing.
                electionMade = true;
            }
        }
    }

    private void Check(bool win)
    {
        for (int i = 0; i < cups.Length; i++)
        {
            // Cups rise 1.5 units per second to reveal the ball.
            cups[i].transform.position = cups[i].transform.position + (Vector3.up * 1.5f) * Time.deltaTime;
        }

        _timer += Time.deltaTime;

        if (_timer >= 2f)
        {
            // Clearing gameStarted stops Update, so the result below runs once. A loss only
            // subtracts a life.
            gameStarted = false;
            if (win)
            {
                SettingsController.instance.PlayWinSound();
                PlayerManager.instance.lastLevelResult = PlayerManager.LastLevelResult.Win;
                levelController.OnFinishLevel?.Invoke();
                ScenesManager.instance.SceneTransition("TransitionScene");
            }
            else
            {
                PlayerManager.instance.SubtractLifes();
            }
        }
    }
}
