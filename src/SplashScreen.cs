/*
 * Shows a splash screen with the cursor hidden and locked. After delayTime seconds, or at the
 * first Space, Return, KeypadEnter or Escape press, it fades to black and loads the next scene by
 * build index. The timer and the keys only set _skip. The Skip coroutine polls that flag each
 * frame, so the fade starts once whichever comes first.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

public class SplashScreen : MonoBehaviour
{
    public Animator anim;
    public float delayTime;
    private bool _skip;

    void Awake()
    {
        Cursor.visible = false;
        Cursor.lockState = CursorLockMode.Locked;
    }

    void Start()
    {
        StartCoroutine("Skip");
        Invoke("ProceedToNextScene", delayTime);
    }

    void ProceedToNextScene()
    {
        _skip = true;
    }

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Space) || Input.GetKeyDown(KeyCode.Return) || Input.GetKeyDown(KeyCode.KeypadEnter) || Input.GetKeyDown(KeyCode.Escape))
        {
            if (!_skip)
            {
                _skip = true;
            }
        }
    }

    IEnumerator Skip()
    {
        while (!_skip)
        {
            yield return null;
        }
        anim.SetTrigger("BlackOut");
        // The animator takes the trigger at its next update, so the fade clip is read a frame later.
        yield return null;
        // Read one frame after the trigger, once the animator has entered the fade state.
        AnimationClip clip = anim.GetCurrentAnimatorClipInfo(0)[0].clip;
        // Scaled time, so the load waits the full length of the fade clip.
        yield return new WaitForSeconds(clip.length);
        SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex + 1);
    }
}
