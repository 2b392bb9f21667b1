/*
 * Animates a piano key and its highlight when keyToPress goes down and up. Input is ignored until
 * waitTime seconds have passed. The key plays its own AudioSource in the tutorial or before the
 * level has started; once started it only animates. pianoHighLight chooses which highlight bool
 * parameter is driven. canPressKey gates only the press animation, while release always lifts the
 * key.
 */
using UnityEngine;

public class PianoKeyBehaviour : MonoBehaviour
{
    #region Variables and References
    /// <summary>
    /// Seconds of scaled time before the key reacts to input.
    /// </summary>
    public float waitTime = 1.5f;
    public PianoHighLight pianoHighLight;
    public enum PianoHighLight
    {
        HOME,
        CONCERT
    }



    public KeyCode keyToPress;
    public Transform particleSpawnPoint;

    private GameObject parent;

    private AudioSource keyAudio;

    private bool canPressKey;

    /// <summary>
    /// Counted with Time.deltaTime, so it does not advance while timeScale is 0.
    /// </summary>
    private float timeBeforeKeyEnable;
    private GameController gameController;

    public Animator highLight;
    Animator keyAnimator;
    public Animator hitAnimator;


    #endregion

    #region Default Unity States
    void Start()
    {
        parent = GameObject.Find("Particles").gameObject;
        gameController = GameObject.Find("GameManager").GetComponent<GameController>();
        canPressKey = true;
        keyAudio = GetComponent<AudioSource>();
        keyAnimator = GetComponent<Animator>();
    }

    void Update()
    {
        timeBeforeKeyEnable += Time.deltaTime;
        if (timeBeforeKeyEnable >= waitTime)
        {
            // Clamping keeps the counter at waitTime, so the check stays true without the value
            // growing.
            timeBeforeKeyEnable = waitTime;

            if (Input.GetKeyDown(keyToPress) && !gameController.IsGamePaused())
            {
                if (gameController.isTutorial)
                {
                    KeyDown();
                    keyAudio.Play();
                }
                else
                {
                    // Once the level has started, a press animates the key but does not play
                    // keyAudio.
                    if (gameController.hasStart)
                    {
                        KeyDown();
                    }
                    else if (!gameController.hasStart)
                    {
                        KeyDown();
                        keyAudio.Play();
                    }
                }
            }

            // Release is not gated by pause or canPressKey, so a key held down still lifts.
            if (Input.GetKeyUp(keyToPress))
            {
                KeyUp();
            }
        }
    }
    #endregion

    #region Main Function

    /// <summary>
    /// HOME and CONCERT differ only in the highlight parameter name they set.
    /// </summary>
    void KeyDown()
    {
        if (canPressKey)
        {
            switch (pianoHighLight)
            {
                case PianoHighLight.HOME:
                    keyAnimator.SetBool("KeyIsDown", true);
                    highLight.SetBool("KeyIsPressedAtHome", true);
                    hitAnimator.SetTrigger("Hit");
                    break;
                case PianoHighLight.CONCERT:
                    keyAnimator.SetBool("KeyIsDown", true);
                    highLight.SetBool("KeyIsPressed", true);
                    hitAnimator.SetTrigger("Hit");
                    break;
            }
        }
    }

    void KeyUp()
    {
        switch (pianoHighLight)
        {
            case PianoHighLight.HOME:
                highLight.SetBool("KeyIsPressedAtHome", false);
                keyAnimator.SetBool("KeyIsDown", false);
                break;
            case PianoHighLight.CONCERT:
                highLight.SetBool("KeyIsPressed", false);
                keyAnimator.SetBool("KeyIsDown", false);
                break;
        }
    }

    public void CanPressKey()
    {
        canPressKey = true;
    }

    public void CannotPressKey()
    {
        canPressKey = false;
    }
    #endregion
}
