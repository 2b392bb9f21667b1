/*
 * Runs the in-game pause menu. When pausing is allowed, Escape toggles the panel. Opening it sets
 * Time.timeScale to 0 and lowers the ambient music, and closing it restores both. While paused, up
 * and down keys cycle a cursor over four options shown by arrow icons, and Return or Space
 * confirms the choice. The main-menu and quit options hand control to QuitManager and set
 * isAnotherMenu, so this script ignores input until QuitManager calls CancelMenu. The credits
 * option hides the panel and plays a scroll; Escape or EndCreditScroller brings the panel back.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

public class PauseGame : MonoBehaviour
{
    #region Variables and References
    public GameObject pausePanel;
    /// <summary>
    /// True while the credits overlay shows; it blocks option input and makes Escape return to the
    /// pause panel.
    /// </summary>
    public bool creditScreen;
    /// <summary>
    /// Gates the Escape toggle, PauseApplication and CancelMenu; it can be set in the inspector or
    /// through AllowPausing.
    /// </summary>
    public bool allowPause;
    bool gameIsPaused;
    /// <summary>
    /// Set while the quit dialog is open; Escape and option keys are ignored until CancelMenu
    /// clears it.
    /// </summary>
    bool isAnotherMenu;
    int buttonOption;
    /// <summary>
    /// Cursor position from 1 (top, Resume) down to -2 (bottom, Quit), wrapping at both ends.
    /// </summary>
    int selectionNumber = 1;
    /// <summary>
    /// Counted in unscaled time so it keeps growing while timeScale is 0; reset after a confirm and
    /// in CancelMenu.
    /// </summary>
    float timePassed;

    public GameObject resumeArrowIcon;
    public GameObject exitArrowIcon;
    public GameObject creditArrowIcon;
    public GameObject quitArrowIcon;

    public GameObject creditsOverlay;
    public Animator creditScroller;

    private Animator fadeScreenAnim;
    private GameObject quitObject;
    private QuitManager quitManager;

    [Space(5)]
    [Header("SFX")]
    [Space(10)]
    public AudioClip buttonSelectSFX;
    public AudioClip buttonPressedSFX;
    public AudioClip buttonBackSFX;
    private AudioSource audioSource;
    #endregion

    #region Default Unity States
    void Start()
    {
        pausePanel.SetActive(false);

        // The scene must contain an object named LevelFader; its animator drives the fade in
        // FadeScreen.
        fadeScreenAnim = GameObject.Find("LevelFader").GetComponent<Animator>();

        // quitManager is set only when an object named QuitManager exists; QuitMenu and
        // MainMenuOptions call through it.
        quitObject = GameObject.Find("QuitManager");
        if (quitObject != null)
        {
            quitManager = quitObject.GetComponent<QuitManager>();
        }

        creditsOverlay.SetActive(false);

        audioSource = GetComponent<AudioSource>();
    }

    void Update()
    {
        if (allowPause)
        {
            if (Input.GetKeyDown(KeyCode.Escape) && !isAnotherMenu)
            {
                if (!gameIsPaused)
                {
                    DisplayPauseOptions();
                }
                else if (gameIsPaused)
                {
                    Resume();
                }
            }
        }

        // If pausing is allowed and the game is paused, the Escape check above has already called
        // Resume in this same frame. DisplayPauseOptions here pauses again, so the net result is
        // the pause panel with time frozen.
        if (creditScreen)
        {
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                creditsOverlay.SetActive(false);
                creditScreen = false;
                DisplayPauseOptions();
            }
        }

        // Runs every frame; while unpaused it only advances the timer.
        PauseScreenOptions();
    }
    #endregion

    #region Main Function
    public void AllowPausing()
    {
        allowPause = true;
    }

    /// <summary>
    /// Only a true argument does anything: it opens the pause panel unless the credits show. False
    /// never resumes.
    /// </summary>
    public void PauseApplication(bool pause)
    {
        if (allowPause && pause)
        {
            if (!creditScreen)
            {
                DisplayPauseOptions();
            }
        }
    }
    #endregion

    #region Select options
    void PauseScreenOptions()
    {
        timePassed += Time.unscaledDeltaTime;
        // The 0.5 second wait after opening or confirming stops the same key press from also
        // picking an option; the panel is hidden while the credits show.
        if (gameIsPaused && timePassed > 0.5f && !creditScreen)
        {
            if (!isAnotherMenu)
            {
                if (Input.GetKeyDown(KeyCode.W) || Input.GetKeyDown(KeyCode.UpArrow))
                {
                    // Up moves toward the top and wraps to the bottom: from 1 (Resume), 2 becomes
                    // -2 (Quit).
                    selectionNumber++;
                    if (selectionNumber > 1)
                    {
                        selectionNumber = -2;
                    }
                    ButtonSelectSFX();
                }
                else if (Input.GetKeyDown(KeyCode.S) || Input.GetKeyDown(KeyCode.DownArrow))
                {
                    // Down wraps the other way: from -2, -3 becomes 1.
                    selectionNumber--;
                    if (selectionNumber < -2)
                    {
                        selectionNumber = 1;
                    }
                    ButtonSelectSFX();
                }

                // Maps the cursor to an option: 1→0 Resume, 0→1 main menu, -1→2 credits, -2→3
                // quit. The arrow icons are refreshed every frame.
                if (selectionNumber == 1)
                {
                    buttonOption = 0;
                    ChangeOptionsColor(buttonOption);
                }
                else if (selectionNumber == 0)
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

                if (Input.GetKeyDown(KeyCode.Return) || Input.GetKeyDown(KeyCode.Space))
                {
                    if (buttonOption == 0)
                    {
                        Resume();
                        ButtonPressedSFX();

                    }
                    else if (buttonOption == 1)
                    {
                        MainMenuOptions();
                        ButtonPressedSFX();
                    }
                    else if (buttonOption == 2)
                    {
                        // The credits hide the panel but leave gameIsPaused true and time frozen,
                        // so Escape or EndCreditScroller can reopen the panel directly.
                        pausePanel.SetActive(false);
                        creditScreen = true;
                        creditsOverlay.SetActive(true);
                        creditScroller.Play("SeasonCreditScrolling");
                    }
                    else if (buttonOption == 3)
                    {
                        QuitMenu();
                        ButtonPressedSFX();
                    }
                    // Restarts the 0.5 second input wait after any confirm.
                    timePassed = 0;
                }
            }
        }
    }

    /// <summary>
    /// Shows exactly one of the four arrow icons; values outside 0–3 leave the icons as they are.
    /// </summary>
    void ChangeOptionsColor(int _optionNumber)
    {
        switch (_optionNumber)
        {
            case 0:
                resumeArrowIcon.SetActive(true);
                exitArrowIcon.SetActive(false);
                creditArrowIcon.SetActive(false);
                quitArrowIcon.SetActive(false);
                break;
            case 1:
                resumeArrowIcon.SetActive(false);
                exitArrowIcon.SetActive(true);
                creditArrowIcon.SetActive(false);
                quitArrowIcon.SetActive(false);
                break;
            case 2:
                resumeArrowIcon.SetActive(false);
                exitArrowIcon.SetActive(false);
                creditArrowIcon.SetActive(true);
                quitArrowIcon.SetActive(false);
                break;
            case 3:
                resumeArrowIcon.SetActive(false);
                exitArrowIcon.SetActive(false);
                creditArrowIcon.SetActive(false);
                quitArrowIcon.SetActive(true);
                break;
        }
    }
    #endregion

    #region Pause Functions
    public void Resume()
    {
        if (AmbientMusic.ambientMusic != null)
        {
            AmbientMusic.ambientMusic.OriginalVolume();
        }
        gameIsPaused = false;
        pausePanel.SetActive(false);
        Time.timeScale = 1;
    }

    /// <summary>
    /// The cursor is not reset here, so the menu reopens on the last option chosen.
    /// </summary>
    void DisplayPauseOptions()
    {
        if (AmbientMusic.ambientMusic != null)
        {
            AmbientMusic.ambientMusic.LowerVolume();
        }
        gameIsPaused = true;
        pausePanel.SetActive(true);
        Time.timeScale = 0;
    }

    /// <summary>
    /// Called through SeasonCreditScroll when the scroll ends, with the same effect as pressing
    /// Escape on the credits.
    /// </summary>
    public void EndCreditScroller()
    {
        creditsOverlay.SetActive(false);
        creditScreen = false;
        DisplayPauseOptions();
    }
    #endregion

    #region Other Functions
    /// <summary>
    /// Fires the BlackOut fade, waits one frame and then the clip's length, then loads the scene
    /// with the given build index.
    /// </summary>
    IEnumerator FadeScreen(int _sceneNumber)
    {
        fadeScreenAnim.SetTrigger("BlackOut");
        // The animator takes the trigger at its next update, so the fade clip is read a frame later.
        yield return null;
        AnimationClip clip = fadeScreenAnim.GetCurrentAnimatorClipInfo(0)[0].clip;
        // WaitForSeconds uses scaled time, so this wait only ends once timeScale is above 0.
        yield return new WaitForSeconds(clip.length);
        SceneManager.LoadScene(_sceneNumber);
    }

    public void QuitMenu()
    {
        // Mode 1 makes QuitManager quit the application on confirm.
        isAnotherMenu = true;
        quitManager.OpenQuitMenu(1);
    }

    public void MainMenuOptions()
    {
        isAnotherMenu = true;
        // Mode 0 makes QuitManager go to the main menu on confirm.
        quitManager.OpenQuitMenu(0);
    }

    /// <summary>
    /// Called back when the quit dialog closes. It keeps the game paused and restarts the input
    /// wait, so the key that closed the dialog does not also pick an option.
    /// </summary>
    public void CancelMenu()
    {
        if (allowPause)
        {
            gameIsPaused = true;
            isAnotherMenu = false;
            timePassed = 0;
        }
    }

    public void GoToMenu()
    {
        // The timeScale reset is required here, because FadeScreen's WaitForSeconds would
        // otherwise never finish while paused.
        Time.timeScale = 1;
        // Passes 2 as the build index of the scene to load.
        StartCoroutine("FadeScreen", 2);
    }
    #endregion

    #region SFX Functions
    public void ButtonSelectSFX()
    {
        audioSource.PlayOneShot(buttonSelectSFX);
    }
    public void ButtonPressedSFX()
    {
        audioSource.PlayOneShot(buttonPressedSFX);
    }
    public void ButtonBackSFX()
    {
        audioSource.PlayOneShot(buttonBackSFX);
    }
    #endregion
}
