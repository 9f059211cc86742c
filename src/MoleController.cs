/*
 * Ends a mole level as a win once molesDestroyed, which the moles increment, reaches
 * molesToDestroy. It records the result in PlayerManager, raises the LevelController's finish
 * event and loads the transition scene.
 */
using UnityEngine;

public class MoleController : MonoBehaviour
{
    public int molesDestroyed;
    public int molesToDestroy = 10;
    
    [Header("Flag Control"), SerializeField] public bool gameStarted = false;

    LevelController levelController;
    
    void Start()
    {
        levelController = FindAnyObjectByType<LevelController>();
    }

    void Update()
    {
        if(!gameStarted)
        {
            return;
        }

        if (molesToDestroy <= molesDestroyed && gameStarted)
        {
            // Cleared first so the win runs only once.
            gameStarted = false;

            PlayerManager.instance.lastLevelResult = PlayerManager.LastLevelResult.Win;

            levelController.OnFinishLevel?.Invoke();

            ScenesManager.instance.SceneTransition("TransitionScene");
        }
    }
}
