/*
 * Drives one whack-a-mole hole. A coroutine loop slides the mole up, waits, slides it back down
 * and, after a random pause, rolls a new enemy or ally type and repeats. The loop starts on the
 * LevelController's start event, which also flags the shared MoleController as running. A click
 * during a running level stops the loop and either counts an enemy toward the MoleController's
 * total or takes a life for an ally. HandleHit then hides the mole and restarts the loop. The box
 * collider grows and shrinks with the motion, so the hidden mole's collider has zero height.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Mole : MonoBehaviour
{
    /// <summary>
    /// These are the hidden local position below the wall and the shown local position. ShowHide,
    /// QuickHide and Hide all move between these two.
    /// </summary>
    Vector2 startPosition = new Vector2(0, -2.56f);
    Vector2 endPosition = Vector2.zero;

    /// <summary>
    /// showDuration is the time of each slide in or out. duration is how long the mole stays up,
    /// and SetLevel overwrites it at level start.
    /// </summary>
    [SerializeField] float showDuration = .5f;
    [SerializeField] float duration = 1f;

    /// <summary>
    /// Cleared on the first accepted click and set again by CreateNext, so each appearance can be
    /// hit once.
    /// </summary>
    bool hittable = true;

    [Header("References")] MoleController moleController;
    SpriteRenderer spriteRenderer;
    BoxCollider2D boxCollider2D;

    /// <summary>
    /// Collider shape when fully shown (as authored) and when hidden. These are filled in Awake and
    /// interpolated during the slides.
    /// </summary>
    Vector2 boxOffset;
    Vector2 boxSize;
    Vector2 boxOffsetHidden;
    Vector2 boxSizeHidden;

    public enum MoleType { Enemy, Ally }
    MoleType moleType;

    /// <summary>
    /// Chance that CreateNext picks an Ally instead of an Enemy.
    /// </summary>
    [SerializeField] float hardRate = .25f;

    LevelController levelController;
    bool gameStarted;

    /// <summary>
    /// Bounds in seconds of the random pause between the sink and the next appearance.
    /// </summary>
    float minWaitTime = 0.5f;
    float maxWaitTime = 1.5f;
    
    public Sprite allySprite;
    public Sprite enemySprite;

    public Sprite allySpriteExplode;

    public Animator animator;

    private void OnEnable()
    {
        if (levelController == null)
        {
            levelController = FindAnyObjectByType<LevelController>();
        }

        // Both handlers run on level start. LevelStarted enables clicks and Initialize begins the
        // appearance loop.
        levelController.OnStartLevel += LevelStarted;
        levelController.OnStartLevel += Initialize;

        levelController.OnFinishLevel += LevelFinished;
    }

    void OnDisable()
    {
        if (levelController == null)
        {
            return;
        }
        
        levelController.OnStartLevel -= LevelStarted;
        levelController.OnStartLevel -= Initialize;

        levelController.OnFinishLevel -= LevelFinished;
    }

    void LevelStarted() => gameStarted = true;
    void LevelFinished() => gameStarted = false;

    /// <summary>
    /// Runs in three phases: rise over showDuration, stay for duration, then sink over
    /// showDuration. The loops use elapsed/showDuration, which stays below 1 inside them, so the
    /// position is snapped to the exact target after each loop.
    /// </summary>
    IEnumerator ShowHide(Vector2 start, Vector2 end)
    {
        transform.localPosition = start;

        float elapsed = 0f;
        while(elapsed < showDuration)
        {
            transform.localPosition = Vector2.Lerp(start, end, elapsed / showDuration);
            // The collider grows from the hidden shape to the full shape in step with the rise.
            boxCollider2D.offset = Vector2.Lerp(boxOffsetHidden, boxOffset, elapsed / showDuration);
            boxCollider2D.size = Vector2.Lerp(boxSizeHidden, boxSize, elapsed / showDuration);
            elapsed += Time.deltaTime;
            
            yield return null;
        }

        transform.localPosition = end;
        boxCollider2D.offset = boxOffset;
        boxCollider2D.size = boxSize;
        yield return new WaitForSeconds(duration);

        elapsed = 0f;
        while(elapsed < showDuration)
        {
            transform.localPosition = Vector2.Lerp(end, start, elapsed / showDuration);
            boxCollider2D.offset = Vector2.Lerp(boxOffset, boxOffsetHidden, elapsed / showDuration);
            boxCollider2D.size = Vector2.Lerp(boxSize, boxSizeHidden, elapsed / showDuration);
            elapsed += Time.deltaTime;
            
            yield return null;
        }

        transform.localPosition = start;

        yield return new WaitForSeconds(Random.Range(minWaitTime, maxWaitTime));

        CreateNext();
        // After the random wait and a new type roll, this coroutine hands off to a fresh ShowHide
        // for the next cycle and then ends.
        StartCoroutine(ShowHide(startPosition, endPosition));
    }

    void Awake()
    {
        // Load all references
        moleController = FindFirstObjectByType<MoleController>();
        spriteRenderer = GetComponent<SpriteRenderer>();
        boxCollider2D = GetComponent<BoxCollider2D>();

        // Must run before any ShowHide because the full shape is read from the collider as
        // authored. With the default start y of -2.56, the hidden offset y is -(-2.56)/2 = 1.28
        // and the hidden height is 0.
        boxOffset = boxCollider2D.offset;
        boxSize = boxCollider2D.size;
        boxOffsetHidden = new Vector2(boxOffset.x, -startPosition.y / 2);
        boxSizeHidden = new Vector2(boxSize.x, 0);
    }

    void Initialize()
    {
        // Each mole sets this shared flag, which lets MoleController's Update start checking the
        // win count.
        moleController.gameStarted = true;
        
        // At level 1, SetLevel draws duration between 0.9 and 1.9 seconds.
        SetLevel(1);

        CreateNext();
        StartCoroutine(ShowHide(startPosition, endPosition));
    }

    void Update()
    {
    }

    void CreateNext()
    {
        // Rolls below hardRate make an Ally. With the default 0.25, a roll of 0.1 gives Ally and
        // 0.6 gives Enemy.
        float randomValue = Random.Range(0f, 1f);
        Debug.Log($"Random value: {randomValue}, Hard rate: {hardRate}");

        if (randomValue < hardRate)
        {
            moleType = MoleType.Ally;
            spriteRenderer.sprite = allySprite;
            animator.Play("electric");
            Debug.Log("Ally mole created!");
        }
        else
        {
            moleType = MoleType.Enemy;
            spriteRenderer.sprite = enemySprite;
            animator.Play("appear");
            Debug.Log("Enemy mole created!");
        }
        // Re-arms the mole for one hit on this appearance.
        hittable = true;
    }

    void OnMouseDown()
    {
        // Clicks are ignored before start, after finish, and while time is paused with timeScale
        // 0.
        if (!gameStarted || Time.timeScale <= 0)
        {
            return;
        }

        if (hittable)
        {
            // Handles each type of mole (enemy and ally)
            animator.Play("die");
            // Both branches stop the show/hide loop and hand over to HandleHit. Enemy adds to
            // MoleController's molesDestroyed, while Ally takes a life through PlayerManager.
            switch (moleType)
            {
                case MoleType.Enemy:
                    spriteRenderer.sprite = allySpriteExplode;
                    StopAllCoroutines();
                    SettingsController.instance.PlayBubblePop();
                    StartCoroutine(HandleHit());
                    hittable = false;
                    moleController.molesDestroyed++;
                    break;

                case MoleType.Ally:
                    SettingsController.instance.PlayBubblePop();
                    spriteRenderer.sprite = allySpriteExplode;
                    StopAllCoroutines();
                    StartCoroutine(HandleHit());
                    hittable = false;
                    PlayerManager.instance.SubtractLifes();
                    break;
            }
        }
    }

    // Handles the animation to go back and then the random wait before spawning 
    // another mole
    IEnumerator HandleHit()
    {
        // If the level has ended, the mole stays where it is and no new cycle starts.
        if(!gameStarted)
        {
            yield break;
        }
        // Waits for the hide slide to finish before the 1 to 3 second pause.
        yield return StartCoroutine(QuickHide());
        yield return new WaitForSeconds(Random.Range(1f, 3f));
        CreateNext();
        StartCoroutine(ShowHide(startPosition, endPosition));
    }

    // Translate the mole to be behind the wall
    IEnumerator QuickHide()
    {
        float elapsed = 0;

        while (elapsed < showDuration)
        {
            // Each frame lerps from the current position, so the mole eases toward startPosition
            // and is snapped there after the loop.
            transform.localPosition = Vector2.Lerp(transform.localPosition, startPosition, elapsed / showDuration);
            elapsed += Time.deltaTime;

            yield return null;
        }

        transform.localPosition = startPosition;
    }

    // Hide method called from outside
    public void Hide()
    {
        // Jumps straight to the hidden position and collider shape without animating.
        transform.localPosition = startPosition;
        boxCollider2D.offset = boxOffsetHidden;
        boxCollider2D.size = boxSizeHidden;
    }

    void SetLevel(int level)
    {
        // The window shrinks by 0.1 s per level. Level 1 gives 0.9 to 1.9 and level 5 gives 0.5 to
        // 1.5. From level 10 the minimum is clamped to 0.01, and from level 20 both bounds are
        // 0.01.
        float min = Mathf.Clamp(1f - level * 0.1f, 0.01f, 1f);
        float max = Mathf.Clamp(2f - level * 0.1f, 0.01f, 2f);
        
        //Actualiza
        duration = Random.Range(min, max);
    }
}
