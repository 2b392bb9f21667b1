using UnityEngine;

/// <summary>
/// A dialogue or poem: its entries are typed one by one by DialogueManager or PoemManager.
/// </summary>
[CreateAssetMenu(fileName = "New Dialogue", menuName = "Dialogues")]
public class DialogueBase : ScriptableObject
{
    [System.Serializable]
    public class Info
    {
        public string textBox;
    }

    [Header("Insert Dialogue Information Below")]
    public Info[] dialogueInfo;
}
