using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

public class DialogueUI : MonoBehaviour
{
    [SerializeField]
    private TMP_Text nameText;
    [SerializeField]
    private TMP_Text dialogueText;
    [SerializeField]
    private Image portrait;

    [Inject]
    private Typewriter typewriter;

    [SerializeField]
    private RectTransform ResizableContainer;
    private Vector2 InitialAnchor;
    [SerializeField]
    private Vector2 ResizedAnchor;

    // True while a portrait is shown; the containers make room for it.
    public bool characterPresent;

    private void Start()
    {
        InitialAnchor = ResizableContainer.anchorMin;
    }

    public void ResizeContainer(bool Character)
    {
        if ( Character )
            ResizableContainer.anchorMin = ResizedAnchor;
        else
            ResizableContainer.anchorMin = InitialAnchor;
    }

    public void ShowDialogue(Character character, string text)
    {
        nameText.text = character.characterName;
        portrait.sprite = character.portrait;
        characterPresent = character.portrait != null;
        portrait.enabled = characterPresent;
        typewriter.DisplayText(dialogueText, text);
    }

    public void FlushCharacter()
    {
        portrait.sprite = null;
        portrait.enabled = false;
        characterPresent = false;
    }

    public void HideDialogue()
    {
        nameText.text = "";
        dialogueText.text = "";
    }
}
