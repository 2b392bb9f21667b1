using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// The intro cutscene: plays its dialogue through DialogueManager, then fades and loads the next
/// scene in build order.
/// </summary>
public class CutsceneDialogue : MonoBehaviour
{
    public DialogueBase cutscene;

    private Animator fadeAnim;
    private bool _cutsceneStarted;

    void Start()
    {
        fadeAnim = GameObject.Find("LevelFader").GetComponent<Animator>();
    }

    void Update()
    {
        // Once the cutscene's dialogue has ended, the game starts.
        if (_cutsceneStarted && !DialogueManager.instance.IsInDialogue())
        {
            _cutsceneStarted = false;
            StartCoroutine("NextScene");
        }
    }

    public void StartCutscene()
    {
        _cutsceneStarted = true;
        DialogueManager.instance.EnqueueDialogue(cutscene);
    }

    IEnumerator NextScene()
    {
        fadeAnim.SetTrigger("BlackOut");
        yield return null;
        AnimationClip clip = fadeAnim.GetCurrentAnimatorClipInfo(0)[0].clip;
        yield return new WaitForSeconds(clip.length);
        SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex + 1);
    }
}
