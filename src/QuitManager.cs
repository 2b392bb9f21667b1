/*
 * Runs a two-button confirm dialog opened by other menus through OpenQuitMenu. Mode 0 goes to the
 * main menu, mode 1 quits the application and mode 2 restarts the level. Up selects button 1
 * (confirm) and Down selects button 0 (cancel), and Return or Space acts on the selection.
 * Cancelling tells whichever of MainMenu, GameController or PauseGame was found at start to take
 * input back. Input waits 0.5 seconds of unscaled time after opening or confirming.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class QuitManager : MonoBehaviour
{
    #region Variables and References
    public Animator quitMenuAnim;
    /// <summary>
    /// Needs at least two entries: index 0 is cancel and index 1 is confirm. ButtonState 1 marks
    /// the highlighted button and 0 a plain one.
    /// </summary>
    public Animator[] quitButtonAnims;

    [Space(5)]
    [Header("SFX")]
    [Space(10)]
    public AudioClip buttonSelectSFX;
    public AudioClip buttonPressedSFX;
    public AudioClip buttonBackSFX;

    private bool _isQuitting;

    private AudioSource audioSource;

    #region Game Objects
    GameObject gameManager;
    GameObject mainMenuManager;
    GameObject pauseManager;
    #endregion

    #region Script References
    MainMenu mainMenu;
    PauseGame pauseMenu;
    GameController gameController;
    #endregion

    int quitMenuButtonNumber;
    
    /* menuState = 0 == Main Menu
     * menu = 1 == Quit
     * menu = 2 == Restart
     */
    int menuState;

    /// <summary>
    /// Unscaled, so the wait still runs while the game is paused with timeScale 0.
    /// </summary>
    float timePassed;
    #endregion

    #region Default Unity States
    void Start()
    {
        audioSource = GetComponent<AudioSource>();

        gameManager = GameObject.Find("GameManager");
        mainMenuManager = GameObject.Find("MainMenuManager");

        if (gameManager != null)
        {
            // GameController takes priority; PauseGame is looked up only when GameManager has no
            // GameController.
            if (gameManager.TryGetComponent<GameController>(out GameController gc))
            {
                gameController = gc;
            }
            else
            {
                if (gameManager.TryGetComponent<PauseGame>(out PauseGame pg))
                {
                    pauseMenu = pg;
                }
            }
        }

        if (mainMenuManager != null)
        {
            if (mainMenuManager.TryGetComponent<MainMenu>(out MainMenu mm))
            {
                mainMenu = mm;
            }
        }

        // The cursor starts on button 0, so cancel is highlighted first.
        quitButtonAnims[quitMenuButtonNumber].SetInteger("ButtonState", 1);
    }

    void Update()
    {
        timePassed += Time.unscaledDeltaTime;
        if (_isQuitting)
        {
            if (timePassed > 0.5f)
            {
                if (Input.GetKeyDown(KeyCode.UpArrow) || Input.GetKeyDown(KeyCode.W))
                {
                    quitButtonAnims[quitMenuButtonNumber].SetInteger("ButtonState", 0);
                    quitMenuButtonNumber = 1;
                    quitButtonAnims[quitMenuButtonNumber].SetInteger("ButtonState", 1);
                    ButtonSelectSFX();
                }
                if (Input.GetKeyDown(KeyCode.DownArrow) || Input.GetKeyDown(KeyCode.S))
                {
                    quitButtonAnims[quitMenuButtonNumber].SetInteger("ButtonState", 0);
                    quitMenuButtonNumber = 0;
                    quitButtonAnims[quitMenuButtonNumber].SetInteger("ButtonState", 1);
                    ButtonSelectSFX();
                }
                if (Input.GetKeyDown(KeyCode.Return) || Input.GetKeyDown(KeyCode.Space))
                {
                    quitButtonAnims[quitMenuButtonNumber].SetInteger("ButtonState", 1);
                    ButtonPressedSFX();
                    timePassed = 0;
                    // Button 1 carries out the chosen mode; button 0 only closes the dialog.
                    if (quitMenuButtonNumber == 1)
                    {
                        QuitGame();
                    }
                    else
                    {
                        CloseQuitMenu();
                    }

                }
            }
        }
    }
    #endregion

    #region Quit Functions
    public void OpenQuitMenu(int _menu)
    {
        _isQuitting = true;
        quitMenuAnim.SetTrigger("Show");
        menuState = _menu;
        timePassed = 0;
    }

    public void CloseQuitMenu()
    {
        _isQuitting = false;
        quitMenuAnim.SetTrigger("Show");

        // Main menu is notified before the game controller, and only one of them is notified. The
        // pause menu is notified separately whenever it was found.
        if (mainMenuManager != null)
        {
            mainMenu.CancelMenu();
        }
        else if (gameController != null)
        {
            gameController.CancelMenu();
        }

        if (pauseMenu != null)
        {
            pauseMenu.CancelMenu();
        }
    }

    public void QuitGame()
    {
        // For mode 0, GameController handles the scene change if present; otherwise PauseGame
        // does.
        if (menuState == 0)
        {
            if (gameController != null)
            {
                gameController.GoToMenu();
            }
            else if (pauseMenu != null)
            {
                pauseMenu.GoToMenu();
            }
        }
        else if (menuState == 1)
        {
            Application.Quit();
        }
        else if (menuState == 2)
        {
            // Mode 2 relies on a GameController having been found at start.
            gameController.RestartLevel();
        }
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
