using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Drag-to-aim fling. Press and drag on the object to aim opposite the pointer; release to push it
/// and turn gravity on.
/// </summary>
public class PlatformerThrowable : MonoBehaviour
{
    private Vector3 _throwVector;
    private Rigidbody2D _rb2D;
    [SerializeField] private LineRenderer _lr;

    public float ballVelocity = 200f;
    public float gravityScaleRB2D = 1f;
    
    [Header("Referencias")] LevelController levelController;
    bool gameStarted;

    public AudioClip sticky;

    private void OnEnable()
    {
        // Intenta agarrar referencia en caso de que no la tenga
        if (levelController == null)
        {
            levelController = FindAnyObjectByType<LevelController>();
        }

        levelController.OnStartLevel += LevelStarted; // Permite el movimiento
        // Gravity stays off before the level starts and after it ends. Starting the level sets it
        // to 1.
        levelController.OnStartLevel += GravityOn;

        levelController.OnFinishLevel += LevelFinished; // Evita el movimiento
        levelController.OnFinishLevel += GravityOff;
    }

    void OnDisable()
    {
        // En caso de que no haya un levelController no sube
        if (levelController == null)
        {
            return;
        }
        
        levelController.OnStartLevel -= LevelStarted; // Permite el movimiento
        levelController.OnStartLevel -= GravityOn;
        
        levelController.OnFinishLevel -= LevelFinished; // Evita el movimiento
        levelController.OnFinishLevel -= GravityOff;
    }

    void LevelStarted() => gameStarted = true;
    void LevelFinished() => gameStarted = false;
    void GravityOn() => _rb2D.gravityScale = 1;
    void GravityOff() => _rb2D.gravityScale = 0;
    
    private void Awake()
    {
        _rb2D = GetComponent<Rigidbody2D>(); // Nuestro rigidbody
        _lr = GetComponent<LineRenderer>(); // Nuestro lineRenderer
    }

    private void Start()
    {
        // The object hangs in place until the level starts or it is thrown.
        _rb2D.gravityScale = 0; // Al inicio no tiene gravedad
        _lr.startColor = Color.red; // Le puedo un color a la flecha inicialmente rojo
        _lr.endColor = Color.blue; // Color azul
    }

    private void OnMouseDown()
    {
        if (!gameStarted)
        {
            return;
        }

        CalculateThrowVector(); // Dibuja la flecha al clickear
        SetArrow();
    }

    private void OnMouseDrag()
    {
        if (!gameStarted)
        {
            return;
        }
        
        CalculateThrowVector(); // Le indica hacia adonde se mueve
        SetArrow();
    }

    public void CalculateThrowVector() // Flecha que se crea al hacer click sobre el objeto
    {
        // This is the pointer's offset from the object. The throw goes the opposite way, like a
        // slingshot.
        Vector2 positionClick = Camera.main.ScreenToWorldPoint(Input.mousePosition) - transform.position; // Posiciona la flecha en el vector donde arrancarà=> hacia atrás del objeto
        // With the pointer 1 unit to the left and ballVelocity 200, the force is (200, 0). A
        // pointer exactly on the pivot gives a zero vector and no push.
        _throwVector = -positionClick.normalized * ballVelocity; // Le otorga la dirección que se hace para antes de que el objeto salte
    }

    public void SetArrow() // Set de values de la flecha creada al clickear
    {
        _lr.positionCount = 2;
        _lr.SetPosition(0, Vector3.zero);
        // The arrow is always 2 units long; drag distance does not change the force.
        _lr.SetPosition(1, _throwVector.normalized * 2);
        _lr.enabled = true;
    }

    public void OnMouseUp()
    {
        if (!gameStarted)
        {
            return;
        }

        RemoveArrow();
        Throw(); // Salta y arranca a caer
    }

    public void RemoveArrow() // La flecha desparece al momento de soltar el mouse
    {
        _lr.enabled = false;
    }

    public void Throw()
    {
        // Each release adds force on top of the current velocity. Nothing here limits how many
        // throws are made.
        _rb2D.AddForce(_throwVector); // Añade la fuerza del vector hacia atrás del objeto y le agrega el vector Y para que lo arroje
        _rb2D.gravityScale = gravityScaleRB2D;
    }

    private void OnTriggerEnter2D(Collider2D other)
    {
        if (!gameStarted)
        {
            return;
        }

        // Para cuando toco el WinZone
        if (other.CompareTag("WinZone"))
        {
            SettingsController.instance.PlayWinSound();

            // Reaching the WinZone records a win, then finishes the level and changes scene.
            PlayerManager.instance.lastLevelResult = PlayerManager.LastLevelResult.Win;

            levelController.OnFinishLevel?.Invoke();

            ScenesManager.instance.SceneTransition("TransitionScene");
        }
    }

    void OnCollisionEnter2D(Collision2D other)
    {
        if(!gameStarted)
        {
            return;
        }
        // Pregunta con cuál objeto colisiona
        // En caso de ser tipo paragua, de la colisión se para y no sigue saltando
        if (other.gameObject.CompareTag("Sticky"))
        {
            SettingsController.instance.PlaySFX(sticky);
            // Gravity is off so the object can rest here until the next Throw restores
            // gravityScaleRB2D.
            _rb2D.gravityScale = 0;
        }
        if (other.gameObject.CompareTag("Pinchito"))
        {
            // Every contact costs one life; this script has no lose handling of its own.
            PlayerManager.instance.SubtractLifes();
        }
    }
}
