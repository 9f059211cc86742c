/*
 * Moves a marker with the mouse in world space. While a level is running, a left click spawns one
 * paddle at the marker. The isNotDestroyed flag, shared with PaletteController, prevents a second
 * paddle until the current one is destroyed.
 */
using UnityEngine;

public class PaletteReferenceController : MonoBehaviour
{
    public PaletteController paletteController;
    public GameObject palettePrefabReference;
    public GameObject palettePrefab;
    public bool isNotDestroyed = false;
    public Vector3 paletteReferencePosition;
    [Header("Referencias")]
    private LevelController levelController;
    private bool gameStarted;
    void OnEnable()
    {
        // The lookup is done here because OnEnable runs before Start. The null check avoids a new
        // search each time the object is enabled again.
        if (levelController == null)
        {
            levelController = FindAnyObjectByType<LevelController>();   
        }
        levelController.OnStartLevel += LevelStarted;
        levelController.OnFinishLevel += LevelFinished;
    }

    void OnDisable()
    {
        // If no controller was found, there is nothing to unsubscribe from.
        if (levelController == null) return;
        levelController.OnStartLevel -= LevelStarted;
        levelController.OnFinishLevel -= LevelFinished;
    }

    void LevelStarted() => gameStarted = true;
    void LevelFinished() => gameStarted = false;

    void Update()
    {
        paletteController = FindAnyObjectByType<PaletteController>();
        // The mouse position is converted to world space, then offset by one unit on z.
        paletteReferencePosition = Camera.main.ScreenToWorldPoint(Input.mousePosition) + new Vector3(0, 0,1);
        gameObject.transform.position = paletteReferencePosition;
        // The marker moves even before the level starts. Only spawning waits for the level.
        if (!gameStarted) return;
        if (Input.GetMouseButtonDown(0) && !isNotDestroyed)
        {
            // The flag is set before spawning so that the next click is blocked until the paddle
            // hits a ball.
            isNotDestroyed = true;
            Instantiate(palettePrefab, paletteReferencePosition, Quaternion.identity);
        }
    }
}
