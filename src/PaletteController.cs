/*
 * A paddle that stays where it spawned, bounces a ball once, and then removes itself so that
 * PaletteReferenceController can spawn another.
 */
using UnityEngine;

public class PaletteController : MonoBehaviour
{
    public float bouncinessForce = 10f;
    public PaletteReferenceController paletteReferenceController;
    public Vector3 spawnedPoint;
    void Start()
    {
        paletteReferenceController = FindFirstObjectByType<PaletteReferenceController>();
        // The position is read once, so the paddle stays fixed while the reference keeps following
        // the mouse.
        spawnedPoint = paletteReferenceController.paletteReferencePosition;
        
    }

    void Update()
    {
        gameObject.transform.position = spawnedPoint;
    }

    private void OnCollisionEnter2D(Collision2D other)
    {
        if (other.gameObject.CompareTag("BouncingBall"))
        {
            Debug.Log("Estro?");
            // The int overload of Random.Range excludes its upper bound, so x is -2, -1, 0 or 1.
            // With force 10 this gives impulses such as (-20, 10).
            other.gameObject.GetComponent<Rigidbody2D>().AddForce(new Vector2(Random.Range(-2,2),1) * bouncinessForce, ForceMode2D.Impulse);
            // Clearing the flag lets the next click spawn a new paddle.
            paletteReferenceController.isNotDestroyed = false;
            Destroy(gameObject);
        }
    }
}
