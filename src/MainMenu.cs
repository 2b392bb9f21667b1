/*
 * Runs a keyboard main menu. Arrows or W/S move a static index over the button animators,
 * SceneSelection maps that index to a MenuScenes value, and Space or Enter passes it to GoToScene.
 * Starting the concert stays in this scene and hands over to the cutscene and pause managers.
 * Credits fades out and loads its scene, and Quit opens the quit menu. Input waits half a second
 * after start or CancelMenu, and locks once a button is confirmed.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class MainMenu : MonoBehaviour
{
    [Space(5), Header("Components")]
    [Space(10)]
    public Animator levelFader;
    public Animator mainMenuUIAnim;
    public Animator lightsAnim;
    public Animator[] menuButtonAnims;
    [Space(5), Header("SFX")]
    [Space(10)]
    public AudioClip buttonSelectSFX;
    public AudioClip buttonPressedSFX;
    public AudioClip buttonBackSFX;
    /// <summary>
    /// Set on confirm and cleared only by CancelMenu; while it is true, MenuControls ignores every
    /// key.
    /// </summary>
    private bool _buttonSelected;
    private bool _isQuitting;
    private AudioSource audioSource;
    private CutsceneDialogue cutsceneManager;
    private PauseGame pauseManager;
    private QuitManager quitManager;
    // button-number = button-scene/function
    // 0 = ConcertStart, 1 = Credits, 2 = Quit, 3 = Quit
    public static int mainMenuButtonNumber;
    /// <summary>
    /// Holds unscaled seconds since start or the last confirm or cancel; input opens once this
    /// passes 0.5.
    /// </summary>
    private float timePassed;
    private MenuScenes menuScenes;

    private void Start()
    {
        // Time scale persists across scene loads, so it is set back to 1 on entering the menu.
        Time.timeScale = 1;
        // The static index outlives scene loads, so a previous selection such as 1 is restored
        // together with its MenuScenes value.
        SceneSelection(mainMenuButtonNumber);
        audioSource = GetComponent<AudioSource>();
        cutsceneManager = GameObject.Find("CutScene Manager").GetComponent<CutsceneDialogue>();
        pauseManager = GameObject.Find("GameManager").GetComponent<PauseGame>();
        quitManager = GameObject.Find("QuitManager").GetComponent<QuitManager>();
        // menuButtonAnims must have an entry for every index the selection can reach, which is at
        // least three.
        menuButtonAnims[mainMenuButtonNumber].SetInteger("ButtonState", 1);
    }

    private void Update()
    {
        MenuControls();
    }

    private void MenuControls() //key-down inputs wont register every first frame
    {
        // Unscaled time keeps the delay counting even while time scale is 0.
        timePassed += Time.unscaledDeltaTime;
        if (_buttonSelected == false && timePassed > 0.5f && _isQuitting == false)
        {
            if (Input.GetKeyDown(KeyCode.UpArrow) || Input.GetKeyDown(KeyCode.W))//selecting top button before bottom
            {
                menuButtonAnims[mainMenuButtonNumber].SetInteger("ButtonState", 0);
                // Clamped at 0, so pressing Up on the top button highlights it again and still
                // plays the select sound.
                mainMenuButtonNumber = mainMenuButtonNumber <= 0 ? 0 : mainMenuButtonNumber - 1;

                menuButtonAnims[mainMenuButtonNumber].SetInteger("ButtonState", 1);
                ButtonSelectSFX();
                SceneSelection(mainMenuButtonNumber);
            }
            else if (Input.GetKeyDown(KeyCode.DownArrow) || Input.GetKeyDown(KeyCode.S))//selecting bottom button before top
            {
                menuButtonAnims[mainMenuButtonNumber].SetInteger("ButtonState", 0);
                // Clamped at 2, so the keys never reach index 3; Down from 1 gives 2, and Down
                // from 2 stays at 2.
                mainMenuButtonNumber = mainMenuButtonNumber >= 2 ? mainMenuButtonNumber : mainMenuButtonNumber + 1;

                menuButtonAnims[mainMenuButtonNumber].SetInteger("ButtonState", 1);
                ButtonSelectSFX();
                SceneSelection(mainMenuButtonNumber);
            }
            // A separate if rather than else, so a move and a confirm in the same frame confirm
            // the newly selected button.
            if (Input.GetKeyDown(KeyCode.Space) || Input.GetKeyDown(KeyCode.Return))// pressing the selected button / going to scene
            {
                timePassed = 0;
                _buttonSelected = true;
                menuButtonAnims[mainMenuButtonNumber].SetInteger("ButtonState", 1);
                ButtonPressedSFX();
                // The enum name doubles as the scene name, so Credits needs a build scene with
                // exactly that name.
                GoToScene(menuScenes.ToString());
            }
        }
    }

    private void SceneSelection(int _num)
    {
        switch (_num)
        {
            case 0:  menuScenes = MenuScenes.ConcertStart;  break;
            case 1:  menuScenes = MenuScenes.Credits; break;
            case 2:  menuScenes = MenuScenes.Quit;  break;
            case 3:  menuScenes = MenuScenes.Quit;  break;
            default: break;
        }
    }

    public enum MenuScenes
    {
        ConcertStart,
        ChapterSelection,   //chapter selection should not at use for now
        Credits,
        Quit,
    }

    public void GoToScene(string _sceneName)
    {
        // _buttonSelected stays true on this path, so menu keys stay locked until CancelMenu is
        // called.
        if (menuScenes == MenuScenes.ConcertStart) // start game
        {
            mainMenuUIAnim.SetTrigger("Fade");
            lightsAnim.SetBool("Dim", true);
            cutsceneManager.StartCutscene(); // start game first-time cutscenes
            pauseManager.AllowPausing();    // allow game pausing
        }
        else if (menuScenes == MenuScenes.Credits)  // credits - change scene to this
        {
            // The coroutine is started by its method name, so renaming ChangeScene breaks this
            // call.
            StartCoroutine("ChangeScene", _sceneName);
        }
        else if (menuScenes == MenuScenes.Quit)  // quit game
        {
            quitManager.OpenQuitMenu(1);
        }
    }

    private IEnumerator ChangeScene(string _sceneName)
    {
        levelFader.SetTrigger("BlackOut");
        // Waits a frame for the animator to take the trigger, then for the fade clip on layer 0.
        yield return null;
        // Indexing [0] requires layer 0 to be playing a clip by this frame.
        yield return new WaitForSeconds(levelFader.GetCurrentAnimatorClipInfo(0)[0].clip.length);
        SceneManager.LoadScene(_sceneName);
    }

    public void CancelMenu()
    {
        // Restarting timePassed makes the menu wait another half second before it reads keys
        // again.
        timePassed = 0;
        _buttonSelected = false;
        _isQuitting = false;
    }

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
}
