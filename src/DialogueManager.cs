using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// The scene's one dialogue box. Types each entry letter by letter, as PoemManager types a poem, and
/// hands control back to the player once the last entry is dismissed.
/// </summary>
public class DialogueManager : MonoBehaviour
{
    public static DialogueManager instance;

    Queue<DialogueBase.Info> dialogueInfo = new Queue<DialogueBase.Info>();

    public GameObject dialogueBox;
    public Text dialogueText;
    public float delay;

    private bool inDialogue;
    private bool isCurrentlyTyping;
    private string completeTyping;
    private int startFrame;

    void Awake()
    {
        instance = this;
    }

    void Update()
    {
        // The press that started the dialogue is not read again as an advance, nor a press made in
        // the pause menu (time stopped).
        if (inDialogue && Time.frameCount != startFrame && Time.timeScale > 0)
        {
            if (Input.GetKeyDown(KeyCode.Space) || Input.GetKeyDown(KeyCode.Return))
            {
                DequeueDialogue();
            }
        }
    }

    public void EnqueueDialogue(DialogueBase db)
    {
        inDialogue = true;
        startFrame = Time.frameCount;
        dialogueBox.SetActive(true);
        dialogueInfo.Clear();

        foreach (DialogueBase.Info info in db.dialogueInfo)
        {
            dialogueInfo.Enqueue(info);
        }
        DequeueDialogue();
    }

    public void DequeueDialogue()
    {
        // A press while text is typing shows the whole line first; the next press moves on.
        if (isCurrentlyTyping)
        {
            CompleteText();
            StopAllCoroutines();
            isCurrentlyTyping = false;
        }
        else if (dialogueInfo.Count == 0)
        {
            EndOfDialogue();
        }
        else
        {
            DialogueBase.Info currentInfo = dialogueInfo.Dequeue();
            completeTyping = currentInfo.textBox;
            dialogueText.text = "";
            StartCoroutine(TypeText(currentInfo));
        }
    }

    IEnumerator TypeText(DialogueBase.Info info)
    {
        isCurrentlyTyping = true;
        foreach (char letter in info.textBox.ToCharArray())
        {
            yield return new WaitForSeconds(delay);
            dialogueText.text += letter;
        }
        isCurrentlyTyping = false;
    }

    void CompleteText()
    {
        dialogueText.text = completeTyping;
    }

    /// <summary>
    /// Hides the box and, where the scene has a player, gives it back its interact UI.
    /// </summary>
    void EndOfDialogue()
    {
        inDialogue = false;
        dialogueText.text = "";
        dialogueBox.SetActive(false);

        GameObject player = GameObject.FindGameObjectWithTag("Player");
        if (player != null)
        {
            player.GetComponent<PlayerBehaviour>().DisplayInteractUI();
        }
    }

    public bool IsInDialogue()
    {
        return inDialogue;
    }
}
