/*
 * Runs one rhythm level as a MonoBehaviour. It shows an optional step-by-step tutorial that
 * advances on Space or Return, then plays a countdown, and the first ResumeTime call after that
 * makes the note spawner start. Each frame, Update reads keys, updates the progress bar from the
 * level's AudioSource, checks for a win near the end of the clip, clamps and draws the hearts, and
 * polls the lose, win and pause menus. Hits feed AddComboCount and AddMotivation; a full
 * motivation bar restores a heart, while NoteMissed removes one and resets the bar. Pausing
 * freezes Time.timeScale and the audio, and every scene change goes through the FadeScreen
 * coroutine.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class GameController : MonoBehaviour
{
    /// <summary>
    /// Heart look of the motivation bar; ChangeState fires the matching animator trigger and, for
    /// grayHeart, also sets the motivation gained per hit.
    /// </summary>
    public enum State
    {
        grayHeart = 0,
        redHeart = 5,
    }

    /// <summary>
    /// Start reads this: SPRING forces the tutorial on and WINTER lowers the heart cap to 10.
    /// AddMotivation also uses WINTER to stop restoring hearts at 10 instead of 20.
    /// </summary>
    public enum SeasonRhythm
    {
        SPRING, SUMMER, FALL, WINTER, CONCERT,
    }

    /// <summary>
    /// Never initialised, so it starts at the enum's zero value, grayHeart, until ChangeState moves
    /// it.
    /// </summary>
    private State state;

    public SeasonRhythm seasonRhythm;

    /// <summary>
    /// Update clamps numberOfHearts to this every frame; Start lowers it to 10 for WINTER.
    /// </summary>
    private int maxNumberOfHearts = 20;
    /// <summary>
    /// Heart count set in the Inspector and kept in [0, maxNumberOfHearts]. More than 10 counts as
    /// red hearts, and more than 10 and more than 15 turn on the two volume particles. A miss at 1
    /// heart opens the lose screen instead of going to 0.
    /// </summary>
    [Space(5, order = 0)]
    [Header("Health Stats", order = 1)]
    public int numberOfHearts;

    /// <summary>
    /// Filled in Start from the children of heartsParentObject, in hierarchy order; slot i is shown
    /// while i &lt; numberOfHearts. AddHealth reads hearts[numberOfHearts] while below the cap, so
    /// there must be at least maxNumberOfHearts children.
    /// </summary>
    private List<Image> hearts = new List<Image>();

    [Space(5, order = 0)]
    [Header("Health UI", order = 1)]
    [Space(20, order = 2)]
    public GameObject heartsParentObject;
    public Sprite fullHeart;
    public Sprite emptyHeart;

    [Space(5, order = 0)]
    [Header("Particle Transform Positions", order = 1)]
    [Space(20, order = 2)]
    public Transform effectTransformMid;
    public Transform effectTransformBottom;
    public Transform effectTransformLeft;
    public Transform effectTransformRight;
    public Transform comboTransform;

    public Transform paddleTransformOne;
    public Transform paddleTransformTwo;

    /// <summary>
    /// Found by name in Start; most spawned effects are parented under it.
    /// </summary>
    private GameObject parent;


    [Space(5, order = 0)]
    [Header("Particle Effects", order = 1)]
    [Space(20, order = 2)]
    public GameObject heartRippleEffect01;
    public GameObject greyHeartRippleEffect01;
    public GameObject heartEffect02;
    public GameObject greyHeartEffect02;
    public GameObject explodeEffect01;
    public GameObject explodeEffect02;
    public GameObject redHeartBurst;
    public GameObject greyHeartBurst;
    public GameObject brokenHeartBurst;
    public GameObject comboParticle;

    public GameObject rippleHighLight;
    public GameObject heartHighLight;

    public GameObject subtleVolumeParticle01;
    public GameObject subtleVolumeParticle02;

    public Animator comboHighLight;

    [Space(5, order = 0)]
    [Header("Motivation Bar", order = 1)]
    [Space(20, order = 2)]
    public Image heartUi;
    public Image heartFiller;
    public Animator heartAni;


    [Space(5, order = 0)]
    [Header("Game UI", order = 1)]
    [Space(20, order = 2)]
    public Image rhythmProgressBar;
    public GameObject pausePanel;
    public GameObject losePanel;
    public GameObject winPanel;


    /// <summary>
    /// StartRhythm calls StartSpawning on this once the rhythm begins.
    /// </summary>
    [Space(5, order = 0)]
    [Header("Game Elements", order = 1)]
    [Space(20, order = 2)]
    public Notespawner noteSpawner;
    public Animator comboTextAnimator;
    /// <summary>
    /// Consecutive hits counted by AddComboCount; the on-screen number appears only from 5.
    /// </summary>
    private int comboCount;
    /// <summary>
    /// Misses not yet cancelled: NoteMissed adds one and each hit in AddComboCount removes one.
    /// ComboReset clears the combo only while this is at least 1, so a hit that lands before the
    /// reset cancels it.
    /// </summary>
    private int noteMissed;
    /// <summary>
    /// Keeps AddComboHighLight from setting the animator bool again until ComboReset clears it.
    /// </summary>
    private bool comboHL;
    public Text comboText;

    public GameObject blackOverlay;
    public GameObject whiteOverlay;

    public GameObject noteToSpawnR;
    public GameObject noteToSpawnL;

    /// <summary>
    /// Forced on for SPRING in Start; cleared by tutorial step 9, by the BackQuote skip, or by
    /// StartRhythm. While set, misses and hits only shake the camera and change no score.
    /// </summary>
    [Space(5, order = 0)]
    [Header("Tutorial Elements", order = 1)]
    [Space(20, order = 2)]
    public bool isTutorial;
    public TutorialNote tutorialNote;
    public Text tutorialText;
    public Text skipText;
    public Text continueText;
    public GameObject rightOverlay;
    public GameObject leftOverlay;
    public GameObject rightOverlayTwo;
    public GameObject leftOverlayTwo;
    public GameObject arrows;
    public Animator tutorialTextAnimator;
    public Animator arrowAnimator;
    public Animator leftPianoKey;
    public Animator rightPianoKey;
    public GameObject hitNoteParentL;
    public GameObject hitNoteParentR;
    public GameObject heartEffectParent;
    public Transform positionOne;
    public Transform positionTwo;

    /// <summary>
    /// Tutorial step, raised by Space or Return while canAddCounter is set and matched in Update's
    /// switch. SpawnNotes sets it to 3 when it ends.
    /// </summary>
    public int counter;
    /// <summary>
    /// BackQuote presses; the second press skips the tutorial.
    /// </summary>
    private int skipCounter;

    [Space(5, order = 0)]
    [Header("Count Down Text", order = 1)]
    [Space(20, order = 2)]
    public GameObject countDownText;

    /// <summary>
    /// Played as "CountDownAnim" by CountDownTimer and as "FadeAway" when the pause menu opens.
    /// </summary>
    Animator countDownAni;

    /// <summary>
    /// Shared menu cursor. The lose menu uses 0 and 1, the pause menu uses 0 to 4, and
    /// ChangeOptionsColor reads it to move the arrow icons.
    /// </summary>
    [Space(5, order = 0)]
    [Header("Options Selection", order = 1)]
    [Space(20, order = 2)]
    private int buttonOption;
    /// <summary>
    /// Pause menu position in the range -3 to 1; it wraps at both ends and keeps its value between
    /// pauses.
    /// </summary>
    private int selectionNumber;
    private bool isSelectingOption;

    public Image tryAgainButton;
    public Image noThanksButton;
    public Image replayButton;

    public GameObject noThanksArrowIcon;
    public GameObject tryAgainArrowIcon;
    public GameObject resumeArrowIcon;
    public GameObject restartArrowIcon;
    public GameObject exitArrowIcon;
    public GameObject creditsArrowIcon;
    public GameObject quitArrowIcon;

    public GameObject creditsOverlay;
    public Animator creditScroller;

    [Space(5, order = 0)]
    [Header("Conditions", order = 1)]
    [Space(20, order = 2)]
    public bool hasWon;
    public bool hasLose;
    /// <summary>
    /// Set when the countdown starts and cleared on a win. While set, Space no longer restarts the
    /// countdown and Resume goes back through the countdown.
    /// </summary>
    public bool hasStart;
    /// <summary>
    /// Lets Space or Return advance the tutorial; SpawnNotes clears it while the demo notes play.
    /// </summary>
    private bool tutorialInteract;
    /// <summary>
    /// Ensures ResumeTime starts the spawner only once.
    /// </summary>
    private bool rhythmStarted;
    private bool gameIsPaused;
    /// <summary>
    /// Cleared during the note demo so key presses there do not skip tutorial steps.
    /// </summary>
    private bool canAddCounter;
    /// <summary>
    /// Set while the quit manager's dialog is open. It blocks Escape and the pause menu input until
    /// CancelMenu clears it.
    /// </summary>
    private bool isQuitting;
    public bool creditScreen;

    /// <summary>
    /// Animator on the "LevelFader" object; FadeScreen triggers its blackout before loading a
    /// scene.
    /// </summary>
    [Space(5, order = 0)]
    [Header("Extras", order = 1)]
    [Space(20, order = 2)]
    Animator fadeScreenAnim;

    [Space(5, order = 0)]
    [Header("SFX", order = 1)]
    [Space(10, order = 2)]
    public AudioClip buttonSelectSFX;
    public AudioClip buttonPressedSFX;
    public AudioClip buttonBackSFX;

    AudioSource soundManager;

    /// <summary>
    /// Motivation added per hit. It starts at 5, so 4 hits fill the bar of 20. After the first fill
    /// it becomes 3 in grayHeart and 2.5 in redHeart.
    /// </summary>
    [Space(5, order = 0)]
    [Header("Motivation Value", order = 1)]
    [Space(20, order = 2)]
    private float motivationValueToAdd = 5f;

    public float currentMotivation { get; set; }
    public float maxMotivation { get; set; }
    /// <summary>
    /// Seconds between the drain steps of MinusSlider, measured in scaled time.
    /// </summary>
    float waitTime = 0.01f;
    /// <summary>
    /// Cleared while MinusSlider drains the bar, so hits during the drain add nothing.
    /// </summary>
    bool canAddMotivation = true;
    /// <summary>
    /// Cleared by the countdown and in the last 3 seconds of the song; set again by ResumeTime.
    /// </summary>
    public bool canMinusHealth = true;
    /// <summary>
    /// Clip length in seconds, cached in Start for the win check and the progress bar.
    /// </summary>
    float _songLength;

    /// <summary>
    /// Summed from unscaled delta time, so it keeps counting while Time.timeScale is 0. The pause
    /// menu ignores input until it passes 0.5 s, and it is reset after each choice.
    /// </summary>
    float timePassed;

    bool canHitNotes = true;

    QuitManager quitManager;

    private CameraShake cameraShake; 

    AudioSource _audio;

    /// <summary>
    /// Finds the scene objects by name or tag. GameObject.Find returns only active objects, so the
    /// hit highlight and heart effect parents must be active when the scene loads, even though
    /// later code hides them. A missing object makes the following member access throw.
    /// </summary>
    private void Awake()
    {
        hitNoteParentL = GameObject.Find("HitNoteHighlightL").gameObject;
        hitNoteParentR = GameObject.Find("HitNoteHighlightR").gameObject;
        heartEffectParent = GameObject.Find("HeartEffectParent").gameObject;
        cameraShake = GameObject.FindGameObjectWithTag("MainCamera").GetComponent<CameraShake>();
        fadeScreenAnim = GameObject.Find("LevelFader").GetComponent<Animator>();
        quitManager = GameObject.Find("QuitManager").GetComponent<QuitManager>();
        _audio = GetComponent<AudioSource>();
        soundManager = GameObject.Find("SoundManager").GetComponent<AudioSource>();
        countDownAni = countDownText.GetComponent<Animator>();
    }

    // Start is called before the first frame update
    void Start()
    {
        // Uses the Inspector-assigned comboText; the next lines replace it with the Text on the
        // combo animator's object. The season is applied before the tutorial check, so a SPRING
        // level always enters the tutorial.
        SetComboText(" ");
        parent = GameObject.Find("Particles").gameObject;
        comboText = comboTextAnimator.GetComponent<Text>();
        creditsOverlay.SetActive(false);

        switch(seasonRhythm)
        {
            case SeasonRhythm.SPRING:
                isTutorial = true;
                break;
            case SeasonRhythm.WINTER:
                // WINTER halves the cap; other seasons keep 20 and the Inspector value of
                // isTutorial.
                maxNumberOfHearts = 10;
                break;
        }
        
        subtleVolumeParticle01.SetActive(false);
        subtleVolumeParticle02.SetActive(false);

        if(isTutorial)
        {
            tutorialInteract = true;
            canAddCounter = true;
            StartTutorial();
            SetSkipText("");
            SetContinueText("PRESS 'SPACE' TO CONTINUE");
        }
        else
        {
            SetContinueText("PRESS 'SPACE' TO START");
        }

        foreach (Transform t in heartsParentObject.transform)
        {
            hearts.Add(t.GetComponent<Image>());
        }

        // The bar starts empty: 0 / 20 gives a fill of 0.
        maxMotivation = 20f;
        currentMotivation = 0;
        _songLength = _audio.clip.length;
        heartFiller.fillAmount = CalculateMotivation();
    }

    public void SetComboText(string text)
    {
        comboText.text = text;
    }

    public void SetTutorialText(string text)
    {
        // Each call restarts the fade-in, even when the text is emptied.
        tutorialTextAnimator.SetTrigger("FadeIn");
        tutorialText.text = text;
    }

    public void SetSkipText(string text)
    {
        skipText.text = text;
    }

    public void SetContinueText(string text)
    {
        continueText.text = text;
    }

    /// <summary>
    /// Started by name from tutorial step 2, so the BackQuote skip can stop it by the same name.
    /// The waits use scaled time, so pausing freezes the demo. The steps are: right note, 5.5 s,
    /// left note, 5.5 s, both notes, 5.5 s, plus the 0.5 s gaps.
    /// </summary>
    public IEnumerator SpawnNotes()
    {
        // Stops Space from advancing the tutorial while the demo runs.
        tutorialInteract = false;
        SetTutorialText("");

        rightPianoKey.SetBool("KeyIsPressedAtHome", false);
        leftPianoKey.SetBool("KeyIsPressedAtHome", false);

        //Spawn R key
        leftOverlay.GetComponent<Animator>().SetTrigger("FadeIn");
        rightOverlayTwo.GetComponent<Animator>().SetTrigger("FadeIn");
        hitNoteParentR.SetActive(true);
        SetTutorialText("PRESS THE PIANO KEY 'O' WHEN THE NOTE REACHES HIT BAR.");
        SetContinueText("");
        tutorialNote.SpawnRightNote();
        canAddCounter = false;

        yield return new WaitForSeconds(5.5f);
        hitNoteParentR.SetActive(false);
        leftOverlay.GetComponent<Animator>().SetTrigger("FadeOut");
        rightOverlayTwo.GetComponent<Animator>().SetTrigger("FadeOut");

        yield return new WaitForSeconds(.5f);
        //Spawn L key
        rightOverlay.GetComponent<Animator>().SetTrigger("FadeIn");
        leftOverlayTwo.GetComponent<Animator>().SetTrigger("FadeIn");
        hitNoteParentL.SetActive(true);
        SetTutorialText("PRESS THE PIANO KEY 'W' WHEN THE NOTE REACHES HIT BAR.");
        tutorialNote.SpawnLeftNote();

        yield return new WaitForSeconds(5.5f);
        hitNoteParentL.SetActive(false);
        rightOverlay.GetComponent<Animator>().SetTrigger("FadeOut");
        leftOverlayTwo.GetComponent<Animator>().SetTrigger("FadeOut");

        rightOverlay.GetComponent<Animator>().SetTrigger("FadeOut");
        yield return new WaitForSeconds(.5f);
        leftOverlayTwo.GetComponent<Animator>().SetTrigger("FadeIn");
        rightOverlayTwo.GetComponent<Animator>().SetTrigger("FadeIn");

        //Spawn both keys
        SetTutorialText("PRESS BOTH PIANO KEYS AT THE SAME TIME WHEN THE NOTES REACHES HIT BAR.");
        tutorialNote.SpawnLeftNote();
        tutorialNote.SpawnRightNote();

        yield return new WaitForSeconds(5.5f);
        tutorialTextAnimator.SetTrigger("FadeOut");
        leftOverlayTwo.GetComponent<Animator>().SetTrigger("FadeOut");
        rightOverlayTwo.GetComponent<Animator>().SetTrigger("FadeOut");

        SetTutorialText("");

        // Shows the heart UI that StartTutorial hid, and highlights it for the next step.
        heartsParentObject.SetActive(true);
        heartUi.enabled = true;
        heartFiller.enabled = true;
        Instantiate(heartHighLight, effectTransformMid.position, Quaternion.identity, heartEffectParent.transform);
        // The case-3 text is set just below, so the next Space press raises the counter to 4 and
        // goes straight to the filler explanation.
        counter = 3;
        SetTutorialText("SEE THE BLINKING HEARTS ?");
        SetContinueText("PRESS 'SPACE' TO CONTINUE");
        SetSkipText("PRESS 'BACKQUOTE' TO SKIP . . .");
        canAddCounter = true;
        tutorialInteract = true;

        yield return new WaitForSeconds(2f);
    }

    public void StartTutorial()
    {
        // Hides the hearts and filler until SpawnNotes or the skip shows them again.
        heartsParentObject.SetActive(false);
        heartUi.enabled = false;
        heartFiller.enabled = false;

        SetTutorialText("SEE THE HIT BARS ?");

        Instantiate(rippleHighLight, paddleTransformOne.position, Quaternion.identity, hitNoteParentL.transform);
        Instantiate(rippleHighLight, paddleTransformTwo.position, Quaternion.identity, hitNoteParentR.transform);
    }

    void CountDownTimer()
    {
        // Blocks heart loss for the length of the countdown; ResumeTime restores it.
        canMinusHealth = false;
        SetContinueText("");
        countDownAni.Play("CountDownAnim");
    }

    // Update is called once per frame
    void Update()
    {
        // Unscaled time, so this counter keeps running in the pause menu.
        timePassed += Time.unscaledDeltaTime;

        if (Input.GetKeyDown(KeyCode.Escape))
        {
            // Escape toggles pause only when no end screen, credits or quit dialog is open. While
            // the credits are open, Escape closes them instead and the pause menu stays open.
            if (!hasLose && !hasWon && !creditScreen && !isQuitting)
            {
                if (gameIsPaused)
                {
                    Resume();
                }
                else if (!gameIsPaused)
                {
                    DisplayPauseOptions();
                }
            }

            if(creditScreen)
            {
                creditsOverlay.SetActive(false);
                creditScreen = false;
            }
        }

        if (isTutorial == true)
        {
            if (!hasWon && !hasLose && !gameIsPaused)
            {
                if (tutorialInteract == true)
                {
                    // The step switch runs on every press, even when canAddCounter blocks the
                    // increment, so it repeats the current step's text.
                    if (Input.GetKeyDown(KeyCode.Space) || Input.GetKeyDown(KeyCode.Return))
                    {
                        if (canAddCounter == true)
                        {
                            counter++;
                        }
                        switch (counter)
                        {
                            // Step 1 hides the hit bar highlights and puts both piano keys in
                            // their pressed-at-home state.
                            case 1:
                                SetTutorialText(" ");
                                hitNoteParentL.SetActive(false);
                                hitNoteParentR.SetActive(false);

                                arrowAnimator.SetTrigger("FadeOut");
                                SetTutorialText("NOTES MAY APPEAR ON THE RIGHT OR LEFT.");
                                rightPianoKey.SetBool("KeyIsPressedAtHome", true);
                                leftPianoKey.SetBool("KeyIsPressedAtHome", true);
                                break;
                            case 2:
                                if (gameIsPaused)
                                {
                                    break;
                                }
                                StartCoroutine("SpawnNotes");
                                break;
                            case 3:
                                SetTutorialText("SEE THE BLINKING HEARTS ?");
                                break;
                            case 4:
                                SetTutorialText("THAT'S YOUR HEART FILLER.");
                                break;
                            case 5:
                                SetTutorialText("EVERY NOTE YOU HIT WILL FILL IT UP.");
                                heartEffectParent.SetActive(false);
                                break;
                            case 6:
                                SetTutorialText("ONCE IT'S FILLED, YOU WILL RESTORE A HEART.");
                                break;
                            case 7:
                                SetTutorialText("MISSING A NOTE OR SPAMMING OF KEYS WILL DO NO GOOD.");
                                break;
                            case 8:
                                SetTutorialText("THAT'S ALL FOR NOW.");
                                SetSkipText("");
                                break;
                            // Step 9 ends the tutorial. The next Space press reaches the
                            // non-tutorial branch and starts the countdown.
                            case 9:
                                SetTutorialText("");
                                SetContinueText("PRESS 'SPACE' TO START");
                                isTutorial = false;
                                break;
                        }
                    }
                }

                // Checked outside tutorialInteract, so the skip also works during the note demo.
                // The first press only changes the prompt; the second stops the demo and restores
                // the heart UI.
                if (Input.GetKeyDown(KeyCode.BackQuote))
                {
                    skipCounter++;
                    SetSkipText("PRESS 'BACKQUOTE' AGAIN TO SKIP . . .");

                    switch (skipCounter)
                    {
                        case 2:
                            SetTutorialText("");
                            SetSkipText("");
                            SetContinueText("PRESS 'SPACE' TO START");

                            arrowAnimator.SetTrigger("FadeOut");
                            hitNoteParentL.SetActive(false);
                            hitNoteParentR.SetActive(false);

                            rightPianoKey.SetBool("KeyIsPressed", false);
                            leftPianoKey.SetBool("KeyIsPressed", false);
                            rightOverlay.GetComponent<Animator>().SetTrigger("FadeOut");
                            leftOverlayTwo.GetComponent<Animator>().SetTrigger("FadeOut");
                            leftOverlay.GetComponent<Animator>().SetTrigger("FadeOut");
                            rightOverlayTwo.GetComponent<Animator>().SetTrigger("FadeOut");

                            StopCoroutine("SpawnNotes");

                            heartEffectParent.SetActive(false);
                            heartsParentObject.SetActive(true);
                            heartUi.enabled = true;
                            heartFiller.enabled = true;
                            isTutorial = false;
                            break;
                    }
                }
            }
        }
        else
        {
            if (!hasLose && !hasWon && !gameIsPaused)
            {
                if(Input.GetKeyDown(KeyCode.Space) || Input.GetKeyDown(KeyCode.Return))
                {
                    // hasStart makes this start the countdown only once.
                    if (!hasStart)
                    {
                        StartInitialCountDown();
                    }
                }
            }
        }

        RhythmMusicProgressBar();
        CheckWhenMusicEnds();

        // Clamped before the hearts are drawn, so a value above the cap never reaches the loop
        // below.
        if (numberOfHearts > maxNumberOfHearts)
            numberOfHearts = maxNumberOfHearts;

        if (numberOfHearts > 10)
        {
            subtleVolumeParticle01.SetActive(true);
        }
        else
        {
            subtleVolumeParticle01.SetActive(false);
        }

        if (numberOfHearts > 15)
        {
            subtleVolumeParticle02.SetActive(true);
        }
        else
        {
            subtleVolumeParticle02.SetActive(false);
        }

        // Hearts with an index below the count get the full sprite and are shown; the rest are
        // hidden. Example: 12 hearts out of 20 shows slots 0 to 11.
        for (int i = 0; i < hearts.Count; i++)
        {
            if (i < numberOfHearts)
            {
                hearts[i].sprite = fullHeart;
            }
            else
            {
                hearts[i].enabled = false;
            }

            if (i < numberOfHearts)
            {
                hearts[i].enabled = true;
            }
            else
            {
                hearts[i].enabled = false;
            }
        }

        // Polled every frame; each checks its own flag and returns when that menu is not active.
        LoseScreenOptions();
        WinScreenOptions();
        PauseScreenOptions();
    }

    public void StartInitialCountDown()
    {
        // Set before CountDownTimer, so a pause during the countdown resumes through the countdown
        // again.
        hasStart = true;
        CountDownTimer();
    }

    public void StartRhythm()
    {
        isTutorial = false;
        rhythmStarted = true;
        noteSpawner.StartSpawning();
    }

    void CheckWhenMusicEnds()
    {
        if (!gameIsPaused && !hasWon && !hasLose)
        {
            // Win when playback is within 0.5 s of the clip end and a heart remains. Example: a
            // 120 s clip wins at 119.5 s, and heart loss stops from 117 s.
            if (_audio.time >= _songLength - 0.5f && numberOfHearts > 0)
            {
                hasWon = true;
                hasStart = false;
            }

            if (_audio.time >= _songLength - 3f && numberOfHearts > 0)
            {
                canMinusHealth = false;
            }
        }
    }

    void RhythmMusicProgressBar()
    {
        // Fraction of the clip played, from 0 to 1.
        rhythmProgressBar.fillAmount = _audio.time / _songLength;
    }

    public void ChangeState(State toState)
    {
        state = toState;
        switch (state)
        {
            case State.grayHeart:
                // Only grayHeart changes the gain; redHeart keeps its gain until AddMotivation
                // sets 2.5 on the next fill.
                motivationValueToAdd = 3f;
                heartAni.SetTrigger("IsGrey");
                break;
            case State.redHeart:
                heartAni.SetTrigger("IsOrange");
                break;
        }
    }

    /// <summary>
    /// Adds the current gain unless a drain is running, then checks for a full bar. When full, the
    /// gain drops, gray turns red above 10 hearts, and a heart is restored if below the season
    /// limit.
    /// </summary>
    public void AddMotivation()
    {
        if (!isTutorial)
        {
            if (canAddMotivation)
            {
                // Gain is 5 on a fresh level: 0, 5, 10, 15, 20. The fourth hit fills the bar.
                currentMotivation += motivationValueToAdd;
                Calculate();
            }

            if (currentMotivation >= maxMotivation)
            {
                if (state == State.grayHeart)
                {
                    motivationValueToAdd = 3f;
                    if (numberOfHearts > 10)
                    {
                        ChangeState(State.redHeart);
                    }
                }

                else if (state == State.redHeart)
                {
                    motivationValueToAdd = 2.50f;
                }

                if (seasonRhythm == SeasonRhythm.WINTER)
                {
                    if (numberOfHearts < 10)
                    {
                        SpawnParticles();
                        // StartCoroutine runs the first drain step at once, so by the next line
                        // the bar is already 1 lower than before.
                        StartCoroutine(MinusSlider(1f));

                        if (currentMotivation <= 1f)
                        {
                            currentMotivation = 1f;
                            Calculate();
                        }

                        AddHealth();
                    }
                }
                else
                {
                    // When already at 20 hearts (10 in WINTER), nothing drains. Each further hit
                    // then keeps adding past maxMotivation.
                    if (numberOfHearts < 20)
                    {
                        SpawnParticles();
                        StartCoroutine(MinusSlider(1f));

                        if (currentMotivation <= 1f)
                        {
                            currentMotivation = 1f;
                            Calculate();
                        }

                        AddHealth();
                    }
                }
            }
        }
    }

    /// <summary>
    /// Takes minusValue off up to 25 times, waiting waitTime after each step. Once the bar is 0 or
    /// lower, the remaining passes finish without waiting. Example: from 21 with step 1, it reaches
    /// 0 after 21 waits. canAddMotivation stays false until the loop ends.
    /// </summary>
    public IEnumerator MinusSlider(float minusValue)
    {
        for (int i = 0; i < 25; i++)
        {
            canAddMotivation = false;

            if (currentMotivation > 0f)
            {
                currentMotivation -= minusValue;
                Calculate();
                yield return new WaitForSeconds(waitTime);
            }
        }
        canAddMotivation = true;
    }

    float CalculateMotivation()
    {
        // Example: 5 / 20 gives a fill of 0.25.
        return currentMotivation / maxMotivation;
    }

    public void Calculate()
    {
        heartFiller.fillAmount = CalculateMotivation();
    }

    /// <summary>
    /// The heart is removed before the gray check, so the check sees the new count. Example: 10
    /// hearts drops to 9 and switches to grayHeart. The bar restarts at 1 of 20.
    /// </summary>
    public void NoteMissed()
    {
        if (!isTutorial)
        {
            MinusHealth();
            SetMotivation(1);
            cameraShake.HeavyShake();
            if(numberOfHearts < 10)
            {
                ChangeState(State.grayHeart);
            }

            noteMissed++;
        }
        else
        {
            cameraShake.HeavyShake();
        }
    }

    public void ComboReset()
    {
        if (!isTutorial)
        {
            if (noteMissed >= 1)
            {
                comboCount = 0;
                SetComboText(" ");
                noteMissed = 0;
                comboHighLight.SetBool("IsEnabled", false);
                comboHL = false;
            }
        }
    }

    //Adds to the combos counter when hitting a note
    public void AddComboCount()
    {
        // Each hit cancels one counted miss. From 5 on, every hit pops the number and spawns a
        // particle, and hits 10, 20, 30 and 40 also trigger Grow.
        if (!isTutorial)
        {
            comboCount++;

            if (noteMissed > 0)
            {
                noteMissed--;
            }

            if (comboCount >= 5)
            {

                if (comboCount == 10 || comboCount == 20 || comboCount == 30 || comboCount == 40)
                {
                    comboTextAnimator.SetTrigger("Grow");
                }

                comboTextAnimator.SetTrigger("Pop");
                Instantiate(comboParticle, comboTransform.position, Quaternion.identity, parent.transform);
                SetComboText(comboCount.ToString());
            }

        }
    }

    public void AddComboHighLight()
    {
        // Turns the highlight on once, when the combo first reaches 5; ComboReset clears comboHL
        // for the next run.
        if (comboCount >= 5 && !comboHL)
        {
            comboHighLight.SetBool("IsEnabled", true);
            comboHL = true;
        }
    }

    public void SetMotivation(float value)
    {
        currentMotivation = value;
        Calculate();
    }

    public void MinusHealth()
    {
        if (!isTutorial && !hasWon && !gameIsPaused)
        {
            // The first test alone decides this branch. Above 10, the top heart bursts and is
            // removed; at 1 or fewer, the lose screen opens and the count stays; from 2 to 10, a
            // heart is removed with no effect. Example: 11 bursts hearts[10] and leaves 10.
            if(numberOfHearts > 10 && numberOfHearts > 1)
            {
                Instantiate(brokenHeartBurst, hearts[numberOfHearts - 1].transform.position, Quaternion.identity);
                numberOfHearts--;
            }
            else if (numberOfHearts <= 1)
            {
                DisplayLoseOptions();
            }
            else
            {
                numberOfHearts--;
            }
        }
    }

    public void AddHealth()
    {
        // Bursts at the slot about to fill: grey below 10, red from 10 on. Example: 9 spawns a
        // grey burst at hearts[9] and becomes 10.
        if(numberOfHearts < maxNumberOfHearts)
        {
            if (numberOfHearts < 10)
            {
                Instantiate(greyHeartBurst, hearts[numberOfHearts].transform.position, Quaternion.identity);
            }
            else
            {
                Instantiate(redHeartBurst, hearts[numberOfHearts].transform.position, Quaternion.identity);
            }

            numberOfHearts++;
        }
    }

    public bool CanHitNotes()
    {
        return canHitNotes;
    }

    public bool IsGamePaused()
    {
        return gameIsPaused;
    }

    public AudioSource GetAudioSource()
    {
        return _audio;
    }

    /// <summary>
    /// Red effects spawn at the scene root; grey effects go under the Particles object.
    /// </summary>
    public void SpawnParticles()
    {
        if (state == State.redHeart)
        {
            Instantiate(heartRippleEffect01, effectTransformMid.position, Quaternion.identity);
            Instantiate(heartEffect02, effectTransformMid.position, Quaternion.identity);
        }
        if (state == State.grayHeart)
        {
            Instantiate(greyHeartRippleEffect01, effectTransformMid.position, Quaternion.identity, parent.transform);
            Instantiate(heartEffect02, effectTransformMid.position, Quaternion.identity, parent.transform);
        }

    }

    public void HitParticles()
    {
        Instantiate(explodeEffect02, effectTransformRight.position, Quaternion.identity, parent.transform);
        Instantiate(explodeEffect02, effectTransformLeft.position, Quaternion.identity, parent.transform);
    }

    public void DeathParticles()
    {
        Instantiate(explodeEffect01, effectTransformBottom.position, Quaternion.identity, parent.transform);
        Instantiate(explodeEffect02, effectTransformRight.position, Quaternion.identity, parent.transform);
        Instantiate(explodeEffect02, effectTransformLeft.position, Quaternion.identity, parent.transform);
        Instantiate(explodeEffect02, effectTransformBottom.position, Quaternion.identity, parent.transform);
    }

    /// <summary>
    /// Only a true argument acts; false leaves any open pause menu as it is.
    /// </summary>
    public void PauseApplication(bool pause)
    {
        if (pause)
        {
            DisplayPauseOptions();
        }
        
    }

    void PauseScreenOptions()
    {
        // Ignored during the 0.5 s after a choice, during the credits and while the quit dialog is
        // open.
        if (gameIsPaused && timePassed > 0.5f && !creditScreen && !isQuitting)
        {
            if (Input.GetKeyDown(KeyCode.W) || Input.GetKeyDown(KeyCode.UpArrow))
            {
                selectionNumber++;
                
                // Up runs 0, 1, -3, -2, -1, 0; down runs the same cycle in reverse.
                if(selectionNumber > 1)
                {
                    selectionNumber = -3;
                }

                ButtonSelectSFX();
            }
            else if (Input.GetKeyDown(KeyCode.S) || Input.GetKeyDown(KeyCode.DownArrow))
            {
                selectionNumber--;

                if (selectionNumber < -3)
                {
                    selectionNumber = 1;
                }

                ButtonSelectSFX();
            }

            // Mapping from position to option: 0 resume, 1 restart, -1 main menu, -2 credits, -3
            // quit. It is applied every frame, so the arrow icons always follow the cursor.
            if (selectionNumber == 0)
            {
                buttonOption = 0;
                ChangeOptionsColor(buttonOption);
            }
            else if (selectionNumber == 1)
            {
                buttonOption = 1;
                ChangeOptionsColor(buttonOption);
            }
            else if (selectionNumber == -1)
            {
                buttonOption = 2;
                ChangeOptionsColor(buttonOption);
            }
            else if (selectionNumber == -2)
            {
                buttonOption = 3;
                ChangeOptionsColor(buttonOption);
            }
            else if (selectionNumber == -3)
            {
                buttonOption = 4;
                ChangeOptionsColor(buttonOption);
            }

            if (Input.GetKeyDown(KeyCode.Return) || Input.GetKeyDown(KeyCode.Space))
            {
                if (buttonOption == 0)
                {
                    Resume();

                    ButtonPressedSFX();
                }
                else if (buttonOption == 1)
                {
                    RestartMenu();

                    ButtonPressedSFX();
                }
                else if (buttonOption == 2)
                {
                    MainMenuOptions();

                    ButtonPressedSFX();
                }
                
                else if (buttonOption == 3)
                {
                    // The credits leave the pause panel open and gameIsPaused set. Escape or
                    // EndCreditScroller closes them.
                    pausePanel.SetActive(true);
                    creditScreen = true;
                    creditsOverlay.SetActive(true);
                    creditScroller.Play("Scrolling");

                    ButtonPressedSFX();
                }
                else if (buttonOption == 4)
                {
                    QuitMenu();

                    ButtonPressedSFX();
                }

                timePassed = 0;
            }
        }
    }

    public void Resume()
    {
        pausePanel.SetActive(false);
        gameIsPaused = false;


        // After the countdown has started, resuming replays the countdown and leaves audio and
        // time frozen for ResumeTime. Before that, it unpauses at once.
        if (hasStart)
        {
            CountDownTimer();
        }
        else if (!hasStart)
        {
            canHitNotes = true;

            _audio.UnPause();
            Time.timeScale = 1;
        }
    }

    /// <summary>
    /// The first call after the tutorial starts note spawning. Later calls only restore audio, time
    /// scale, hitting and the heart loss that the countdown blocked.
    /// </summary>
    public void ResumeTime()
    {
        if(!rhythmStarted && !isTutorial)
        {
            rhythmStarted = true;
            StartRhythm();
        }

        // Inside the last 3 seconds, CheckWhenMusicEnds clears this again on the next frame.
        canHitNotes = true;
        canMinusHealth = true;

        _audio.UnPause();
        Time.timeScale = 1;
    }

    void WinScreenOptions()
    {
        if (hasWon)
        {
            // Time scale must be 1 here because FadeScreen waits in scaled time. The scene loaded
            // is the next one in build order.
            gameIsPaused = false;

            Time.timeScale = 1;

            StartCoroutine("FadeScreen", SceneManager.GetActiveScene().buildIndex + 1);
        }
    }

    public void Button_Replay()
    {
        // Resets the time scale first, because FadeScreen's scaled wait would never end while it
        // is 0.
        Time.timeScale = 1;
        StartCoroutine("FadeScreen", SceneManager.GetActiveScene().buildIndex);
    }

    public void Button_Next()
    {
        Time.timeScale = 1;
        StartCoroutine("FadeScreen", SceneManager.GetActiveScene().buildIndex + 1);
    }

    /// <summary>
    /// Horizontal input is read every frame, not as a key press; the select sound plays only when the
    /// option changes. Right chooses option 0, which leaves to scene 2; left chooses option 1, which
    /// retries the level.
    /// </summary>
    void LoseScreenOptions()
    {
        // buttonOption is 0 when the lose panel opens, so the first right input does nothing and
        // only a left input plays the select sound.
        if (hasLose)
        {
            float input = Input.GetAxisRaw("Horizontal");

            if (input > 0 && buttonOption != 0)
            {
                buttonOption = 0;
                ChangeOptionsColor(buttonOption);

                ButtonSelectSFX();
            }
            else if (input < 0 && buttonOption != 1)
            {
                buttonOption = 1;
                ChangeOptionsColor(buttonOption);

                ButtonSelectSFX();
            }

            if (Input.GetKeyDown(KeyCode.Return) || Input.GetKeyDown(KeyCode.Space))
            {
                if (buttonOption == 0)
                {
                    losePanel.SetActive(false);
                    Button_DontTryAgain();

                    ButtonPressedSFX();
                }
                else
                {
                    Button_TryAgain();

                    ButtonPressedSFX();
                }

                // Cleared after a choice, so later key presses are not read while the fade runs.
                hasLose = false;
            }
        }
    }

    public void Button_TryAgain()
    {
        Time.timeScale = 1;
        StartCoroutine("FadeScreen", SceneManager.GetActiveScene().buildIndex);
    }

    public void Button_DontTryAgain()
    {
        Time.timeScale = 1;
        // Goes to build index 2, the same scene as GoToMenu.
        StartCoroutine("FadeScreen", 2);
    }

    void ChangeOptionsColor(int _optionNumber)
    {
        // Options 0 and 1 set the arrows of both the lose and pause menus together. Options 2 to 4
        // touch only the pause menu arrows and leave the lose arrows unchanged.
        if(_optionNumber == 0)
        {
            tryAgainArrowIcon.SetActive(false);
            noThanksArrowIcon.SetActive(true);
            resumeArrowIcon.SetActive(true);
            restartArrowIcon.SetActive(false);
            exitArrowIcon.SetActive(false);
            creditsArrowIcon.SetActive(false);
            quitArrowIcon.SetActive(false);
        }
        else if (_optionNumber == 1)
        {
            tryAgainArrowIcon.SetActive(true);
            noThanksArrowIcon.SetActive(false);
            resumeArrowIcon.SetActive(false);
            restartArrowIcon.SetActive(true);
            exitArrowIcon.SetActive(false);
            creditsArrowIcon.SetActive(false);
            quitArrowIcon.SetActive(false);
        }

        else if (_optionNumber == 2)
        {
            resumeArrowIcon.SetActive(false);
            restartArrowIcon.SetActive(false);
            exitArrowIcon.SetActive(true);
            creditsArrowIcon.SetActive(false);
            quitArrowIcon.SetActive(false);
        }
        else if (_optionNumber == 3)
        {
            resumeArrowIcon.SetActive(false);
            restartArrowIcon.SetActive(false);
            exitArrowIcon.SetActive(false);
            creditsArrowIcon.SetActive(true);
            quitArrowIcon.SetActive(false);
        }
        else if (_optionNumber == 4)
        {
            resumeArrowIcon.SetActive(false);
            restartArrowIcon.SetActive(false);
            exitArrowIcon.SetActive(false);
            creditsArrowIcon.SetActive(false);
            quitArrowIcon.SetActive(true);
        }
    }

    void DisplayLoseOptions()
    {
        hasLose = true;
        // Starts the lose cursor on option 0, the leave choice, and shows its arrow.
        buttonOption = 0;
        
        losePanel.SetActive(true);
        ChangeOptionsColor(buttonOption);

        CancelInvoke("DisplayWinOptions");

        // Stop resets playback, unlike the Pause used in the pause menu, which keeps the position
        // for UnPause.
        _audio.Stop();

        Time.timeScale = 0;
    }

    void DisplayPauseOptions()
    {
        // Blocks hits and fades out any running countdown before freezing audio and time.
        canHitNotes = false;

        gameIsPaused = true;

        countDownAni.Play("FadeAway");
        pausePanel.SetActive(true);
        _audio.Pause();
        Time.timeScale = 0;
    }

    public void EndCreditScroller()
    {
        creditsOverlay.SetActive(false);

        creditScreen = false;

        // Reopens the pause menu state the credits were started from.
        DisplayPauseOptions();
    }

    public void QuitMenu()
    {
        isQuitting = true;
        // QuitMenu, MainMenuOptions and RestartMenu each pass a different number to OpenQuitMenu.
        // Each sets isQuitting, which holds back the pause menu input until CancelMenu.
        quitManager.OpenQuitMenu(1);
    }

    public void MainMenuOptions()
    {
        isQuitting = true;
        quitManager.OpenQuitMenu(0);
    }

    public void GoToMenu()
    {
        Time.timeScale = 1;
        StartCoroutine("FadeScreen", 2);
    }

    public void RestartMenu()
    {
        isQuitting = true;
        quitManager.OpenQuitMenu(2);
    }

    public void RestartLevel()
    {
        Time.timeScale = 1;
        StartCoroutine("FadeScreen", SceneManager.GetActiveScene().buildIndex);
    }

    public void CancelMenu()
    {
        gameIsPaused = true;
        isQuitting = false;
        // Resetting the timer keeps the key that closed the dialog from also selecting a pause
        // option.
        timePassed = 0;
    }

    public void ButtonSelectSFX()
    {
        // PlayOneShot on the shared sound source lets menu sounds overlap without cutting each
        // other off.
        soundManager.PlayOneShot(buttonSelectSFX);
    }

    public void ButtonPressedSFX()
    {
        soundManager.PlayOneShot(buttonPressedSFX);
    }

    public void ButtonBackSFX()
    {
        soundManager.PlayOneShot(buttonBackSFX);
    }

    /// <summary>
    /// Loads the scene only after one full length of the fade clip, read a frame after the BlackOut
    /// trigger, once the animator has taken it.
    /// </summary>
    IEnumerator FadeScreen(int _sceneNumber)
    {
        // Index 0 of the clip info needs a clip playing on layer 0 once the trigger has been
        // taken. The wait uses scaled time, so callers set Time.timeScale to 1 first.
        fadeScreenAnim.SetTrigger("BlackOut");
        yield return null;

        yield return new WaitForSeconds(fadeScreenAnim.GetCurrentAnimatorClipInfo(0)[0].clip.length);

        SceneManager.LoadScene(_sceneNumber);
    }
}
