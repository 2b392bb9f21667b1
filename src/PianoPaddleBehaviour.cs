/*
 * Judges presses of keyToPress against tiles in this paddle's trigger. tilesCanDestroy is true
 * while a collider tagged Tiles is inside. A hit spawns ripple and flowing particles under the
 * Particles object and lowers missCount. A miss raises it, and the fifth miss in a row triggers
 * death particles, a heavy camera shake and, outside the tutorial, lost health. Presses only count
 * while the game controller allows hits, the level is running, and it is not paused.
 */
using UnityEngine;

public class PianoPaddleBehaviour : MonoBehaviour
{
    #region Variables and References
    public KeyCode keyToPress;
    public GameObject rippleParticle;
    public GameObject flowingParticle;
    public Transform particleSpawnPoint;

    private GameObject parent;

    /// <summary>
    /// Lowest value is -1, since a hit only decrements from 0 or above.
    /// </summary>
    private int missCount;

    private CameraShake cameraShake;
    
    private GameController _gameController;

    private bool tilesCanDestroy;
    #endregion

    #region Default Unity States
    void Start()
    {
        cameraShake = GameObject.FindGameObjectWithTag("MainCamera").GetComponent<CameraShake>();
        parent = GameObject.Find("Particles").gameObject;
        _gameController = GameObject.Find("GameManager").GetComponent<GameController>();
    }

    void Update()
    {
        if (_gameController.CanHitNotes())
        {
            if (_gameController.hasStart && !_gameController.hasLose && !_gameController.hasWon && _gameController.canMinusHealth)
            {
                if (!_gameController.IsGamePaused())
                {
                    if (Input.GetKeyDown(keyToPress))
                    {
                        if (tilesCanDestroy)
                        {
                            // Example: from 0 a hit gives -1, and another hit leaves it at -1.
                            // From -1 it then takes six straight misses to reach 5.
                            if (missCount >= 0)
                            {
                                missCount--;
                            }
                            Instantiate(rippleParticle, particleSpawnPoint.position, Quaternion.identity, parent.transform);
                            Instantiate(flowingParticle, particleSpawnPoint.position, Quaternion.identity, parent.transform);
                        }
                        else
                        {
                            missCount++;
                            if (missCount >= 5)
                            {
                                // Reset before the penalty, so the next penalty again needs five
                                // misses from 0.
                                missCount = 0;
                                _gameController.DeathParticles();
                                cameraShake.HeavyShake();
                                if (_gameController.isTutorial == false)
                                {
                                    _gameController.MinusHealth();
                                }
                            }
                        }
                    }
                }
            }
        }
    }
    #endregion

    #region Trigger Detection
    void OnTriggerEnter2D(Collider2D other)
    {
        if (other.CompareTag("Tiles"))
        {
            tilesCanDestroy = true;
        }
    }

    void OnTriggerExit2D(Collider2D other)
    {
        if (other.CompareTag("Tiles"))
        {
            tilesCanDestroy = false;
        }
    }
    #endregion
}
