/*
 * Types out a poem with a typewriter effect. On start it queues every entry of the poem and shows
 * the first. Each Space or Return either completes the line being typed or moves to the next
 * entry. When the queue is empty, it fades to black and loads the next scene by build index.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System.Collections;
using System.Collections.Generic;

public class PoemManager : MonoBehaviour
{
    Queue<DialogueBase.Info> dialogueInfo = new Queue<DialogueBase.Info>();

    public DialogueBase poem;
    public Text poemText;
    /// <summary>
    /// Seconds waited before each character appears.
    /// </summary>
    public float delay;

    private bool isCurrentlyTyping;
    /// <summary>
    /// Full text of the current entry, used to finish the line at once when skipped.
    /// </summary>
    private string completeTyping;

    private Animator fadeAnim;

    void Start()
    {
        fadeAnim = GameObject.Find("LevelFader").GetComponent<Animator>();
        EnqueuePoem(poem);
    }

    void Update()
    {
        PoemSequence();
    }

    void PoemSequence()
    {
        if (Input.GetKeyDown(KeyCode.Space) || Input.GetKeyDown(KeyCode.Return))
        {
            DequeuePoem();
        }
    }

    public void EnqueuePoem(DialogueBase db)
    {
        foreach (DialogueBase.Info info in db.dialogueInfo)
        {
            dialogueInfo.Enqueue(info);
        }
        DequeuePoem();
    }

    public void DequeuePoem()
    {
        if (isCurrentlyTyping)
        {
            // The text is filled in and the typing coroutine stopped, so this press only completes
            // the line; the next press advances.
            CompleteText();
            StopAllCoroutines();
            isCurrentlyTyping = false;
        }
        else
        {
            if (dialogueInfo.Count == 0)
            {

                // The fade goes on while this stays disabled, so further presses start no more fades.
                StartCoroutine("NextScene");
                enabled = false;
            }
            else
            {
                DialogueBase.Info currentInfo = dialogueInfo.Dequeue();
                completeTyping = currentInfo.textBox;
                // Cleared first because TypeText appends letters one at a time.
                poemText.text = "";
                StartCoroutine(TypeText(currentInfo));
            }
        }

    }

    IEnumerator TypeText(DialogueBase.Info info)
    {
        isCurrentlyTyping = true;
        foreach (char letter in info.textBox.ToCharArray())
        {
            // The wait comes before each letter, so even the first letter appears after delay
            // seconds.
            yield return new WaitForSeconds(delay);
            poemText.text += letter;
        }
        isCurrentlyTyping = false;
    }

    void CompleteText()
    {
        poemText.text = completeTyping;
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
