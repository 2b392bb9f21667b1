/*
 * Fades a child prompt through its animator on request, and on trigger hands this object's
 * dialogue to the shared DialogueManager unless one is already running.
 */
using UnityEngine;

public class Interactable : MonoBehaviour
{
    public DialogueBase dialogue;
    private GameObject interactUI;
    private Animator interactUI_Anim;

    void Start ()
    {
        // Requires a direct child named UI that carries an Animator; otherwise Start throws.
        interactUI = transform.Find("UI").gameObject;
        interactUI_Anim = interactUI.GetComponent<Animator>();
    }

    public void DisplayInteractUI(bool _display)
    {
        interactUI_Anim.SetBool("Fade", _display);
    }

    public void TriggerDialogue()
    {
        if (DialogueManager.instance.IsInDialogue() == false)
        {
            DialogueManager.instance.EnqueueDialogue(dialogue);
        }
    }
}
