/*
 * Makes a breakable target. At Start it adds itself to the ThrowBallController's target count. A
 * ThrowableBubble entering its trigger is destroyed, decrements that count and swaps in the broken
 * sprite.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class TargetController : MonoBehaviour
{
    public ThrowBallController throwBallController;

    private bool _destroyed = false;

    public SpriteRenderer spriteRenderer;
    public Sprite brokenSprite;

    void Start()
    {
        throwBallController = FindFirstObjectByType<ThrowBallController>();
        throwBallController.numberOfTargetsToDestroy++;
    }

    void Update()
    {
    }

    void OnTriggerEnter2D(Collider2D other)
    {
        // _destroyed makes each target count down once.
        if (_destroyed)
        {
            return;
        }

        if (other.CompareTag("ThrowableBubble"))
        {
            SettingsController.instance.PlayBubblePop();

            Destroy(other.gameObject);
            
            throwBallController.numberOfTargetsToDestroy--;

            spriteRenderer.sprite = brokenSprite;
            _destroyed = true;
        }
    }
}
