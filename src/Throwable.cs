using UnityEngine;

/// <summary>
/// Drag-to-aim ball. Pressing or dragging sets the aim, and releasing applies the force once.
/// Nothing reacts until the level has started.
/// </summary>
public class Throwable : MonoBehaviour
{
    private ThrowBallController throwBallController;
    [Header("References")]
    public BallSpawner ballSpawner;

    Vector3 _throwVector;
    Rigidbody2D _rb2D;
    [SerializeField] LineRenderer _lr;
    public float ballVelocity = 200f;


    void Awake()
    {
        throwBallController = FindFirstObjectByType<ThrowBallController>();
        ballSpawner = FindFirstObjectByType<BallSpawner>();
        _rb2D = GetComponent<Rigidbody2D>();
        _lr = GetComponent<LineRenderer>();
    }

    void Start()
    {
    }

    void Update()
    {
    }

    private void OnMouseDown()
    {
        if (!throwBallController.gameStarted) return;
        CalculateThrowVector();
        SetArrow();
    }


    private void OnMouseDrag()
    {
        if (!throwBallController.gameStarted) return;
        CalculateThrowVector();
        SetArrow();
    }

    public void CalculateThrowVector()
    {
        var
            mouseVector = (Vector2)(Camera.main.ScreenToWorldPoint(Input.mousePosition) -
                          transform.position); // Calcula el vector que une el centro de mi objeto con el punto donde esta el mouse

        var normalizedDirection =
            -mouseVector.normalized; // Calculamos el vector normalizado, es decir la direccion mirando al otro lado, por eso le ponemos el menos
        // The magnitude is always ballVelocity, whatever the drag length. With the pointer 3 units
        // left of the ball and 200, the vector is (200, 0). With the pointer exactly on the
        // centre, it is zero.
        _throwVector = normalizedDirection *
                       ballVelocity; // Calculamos el vector de lanzariento sumandole mi direccion normalizada mutliplicada por la fuerza de impulso de los lanzamientos 
    }

    public void SetArrow()
    {
        _lr.positionCount = 2;
        _lr.SetPosition(0, Vector3.zero);
        // The arrow is always 2 units long, so it shows direction only, not strength.
        _lr.SetPosition(1, _throwVector.normalized * 2);
        _lr.enabled = true;
    }


    public void OnMouseUp()
    {
        if (!throwBallController.gameStarted) return;
        RemoveArrow();
        Throw();
    }

    public void RemoveArrow()
    {
        _lr.enabled = false;
    }

    public void Throw()
    {
        _rb2D.AddForce(_throwVector);
        ballSpawner.isSpawned = false;
    }
}
