/*
 * Spawns one instance of prefab at a fixed position, timed by Update, but only while a level is
 * running and isSpawned is false. OnEnable subscribes to the LevelController's start and finish
 * events, which toggle gameStarted.
 */
using UnityEngine;

public class BallSpawner : MonoBehaviour
{
    public GameObject prefab;
    public Vector3 position;

    [Header("Control")]
    public float nextBallSpawn = 1;
    public bool isSpawned = true;

    [Header("Referencias")] LevelController levelController;
    bool gameStarted;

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

    public void Spawn()
    {
        Instantiate(prefab, position, Quaternion.identity);
    }
    
    private float _timer;
    
    void Start()
    {
        
    }

    void Update()
    {
        // Each spawn sets isSpawned back to true, so one spawn follows each clearing of the flag.
        // With nextBallSpawn 1, the spawn comes after one second of running time.
        if (isSpawned || !gameStarted)
        {
            return;
        }

        _timer += Time.deltaTime;
        
        if (_timer >= nextBallSpawn)
        {
            Spawn();
            isSpawned = true;
            _timer = 0f;
        }
    }
}
