/*
 * Moves a spawned note from its spawn point to y = -3.3 in step with Notespawner's song position,
 * and judges key presses through trigger zones. Entering HitBar allows pressing, the Perfect and
 * Great zones choose the reward, and reaching DestroyTile counts a miss. Notespawner calls
 * SetNoteProperties right after Instantiate, before Start runs, and that call sets the key and
 * target beat.
 */
using UnityEngine;

public class Note : MonoBehaviour
{

    private GameObject parent;

    [Space(5), Header("Particles Effect")]
    public GameObject smallBurstParticle;
    public GameObject bigBurstParticle;
    public GameObject rippleParticle;
    public GameObject shiningParticle;
    public GameObject explodeParticle;

    // private variables
    private Vector3 spawnPos;
    private Vector3 removePos;

    private KeyCode _keyToPress;
    private bool _canBePressed;
    private bool _isPerfect;
    private bool _isGreat;

    private float _beatOfThisNote;

    private AudioSource _audio;

    // helper
    private GameController _gameController;

    private void Start()
    {
        parent = GameObject.Find("Particles").gameObject;
        // Both lookups need an object tagged GameController that carries GameController and
        // AudioSource components.
        _gameController = GameObject.FindGameObjectWithTag("GameController").GetComponent<GameController>();
        _audio = GameObject.FindGameObjectWithTag("GameController").GetComponent<AudioSource>();

        // Start runs after Notespawner's Instantiate, so spawnPos is the position of the lane's
        // spawn point.
        spawnPos = this.transform.position;
        removePos = new Vector3(spawnPos.x, -3.3f, spawnPos.z);
    }

    private void Update()
    {
        if (_canBePressed)
        {
            if (_gameController.CanHitNotes())
            {
                if (_isPerfect)
                {
                    if (Input.GetKeyDown(_keyToPress))
                    {
                        // Destroy takes effect at the end of the frame, so the scoring calls below
                        // still run.
                        Destroy(this.gameObject);
                        _gameController.AddComboHighLight();
                        SpawnPerfectParticles();
                        _gameController.AddMotivation();
                        // Only a perfect hit adds to the combo count; the great branch skips this
                        // call.
                        _gameController.AddComboCount();
                    }
                }

                else if (_isGreat)
                {
                    if (Input.GetKeyDown(_keyToPress))
                    {
                        Destroy(this.gameObject);
                        _gameController.AddComboHighLight();
                        SpawnParticles();
                        _gameController.AddMotivation();
                    }
                }
                else
                {
                    // A press inside the hit bar but outside both zones removes the note with no
                    // reward and no combo reset.
                    if (Input.GetKeyDown(_keyToPress))
                    {
                        Destroy(this.gameObject);
                    }
                }
            }
        }
        Move();
    }

    private void Move()
    {
        // t = (advance - (beat - songBeats)) / advance. With advance 2 and beat 10, the note is at
        // spawn at song beat 8, halfway at 9 and at the removal point at 10. Vector2.Lerp clamps t
        // to 0..1 and drops z, so z becomes 0.
        transform.position = Vector2.Lerp(spawnPos, removePos,
                                (Notespawner.beatsSpawnedInAdvance - (_beatOfThisNote - Notespawner.songPositionInBeats))
                                / Notespawner.beatsSpawnedInAdvance);
    }

    private void SpawnPerfectParticles()
    {
        Instantiate(rippleParticle, transform.position, Quaternion.identity, parent.transform);
        Instantiate(shiningParticle, transform.position, Quaternion.identity, parent.transform);
        Instantiate(bigBurstParticle, transform.position, Quaternion.identity, parent.transform);

        _gameController.HitParticles();
    }

    private void SpawnParticles()
    {
        Instantiate(smallBurstParticle, transform.position, Quaternion.identity, parent.transform);

        _gameController.HitParticles();
    }

    private void DeathEffects()
    {
        Instantiate(explodeParticle, transform.position, Quaternion.identity, parent.transform);
        _gameController.DeathParticles();
    }

    public void SetNoteProperties(float _beatsecs, int _basedOnSpawnPosition)  //based on parameters sent from Notespawner, 
                                                                              //assign it's own _keyToPress and what beat it is.
    {
        // Move compares this value with Notespawner.songPositionInBeats, so it is measured in
        // beats.
        _beatOfThisNote = _beatsecs;

        switch (_basedOnSpawnPosition)           //IMPORTART TO ASSIGN
        {
            case 0: _keyToPress = KeyCode.Q; break;
            case 1: _keyToPress = KeyCode.W; break;
            case 2: _keyToPress = KeyCode.O; break;
            case 3: _keyToPress = KeyCode.P; break;
            // Any position outside 0 to 3 leaves _keyToPress at KeyCode.None.
            default: break;
        }
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        // Each note in the hit bar reads the key on its own, so one press takes every note of that
        // lane inside the window.
        if (collision.CompareTag("HitBar"))
        {
            _canBePressed = true;
        }

        if (collision.CompareTag("DestroyTile"))
        {
            // Reaching DestroyTile counts a miss, resets the combo and plays the explode effect
            // before the note is removed.
            _gameController.NoteMissed();
            _gameController.ComboReset();
            DeathEffects();
            Destroy(this.gameObject);
        }

        if (collision.CompareTag("HitSpacePerfect")) //1
        {
            _isPerfect = true;
            _isGreat = false;
        }

        if (collision.CompareTag("HitSpaceGreat")) //0.5
        {
            _isPerfect = false;
            _isGreat = true;
        }
    }

    private void OnTriggerExit2D(Collider2D collision)
    {
        if (collision.CompareTag("HitBar"))
        {
            _canBePressed = false;
        }

        if (collision.CompareTag("HitSpacePerfect")) //1
        {
            _isPerfect = false;
            _isGreat = false;
        }

        if (collision.CompareTag("HitSpaceGreat")) //0.5
        {
            _isPerfect = true;
            _isGreat = false;
        }
    }
}
