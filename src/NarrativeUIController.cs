/*
 * Shows one of three panels (dialogue, choices or narration) and hides the other two. After
 * showing dialogue or narration, it moves both text containers to match
 * dialogueUI.characterPresent, which is read after the panel has been filled.
 */
using System.Collections.Generic;
using UnityEngine;
using Zenject;

public class NarrativeUIController : MonoBehaviour
{
    [SerializeField] bool ResizeToFitTheCharacter;
    public DialogueUI dialogueUI;
    public ChoiceUI choiceUI;
    public NarrationUI narrationUI;
    
    public void FlushCharacter()
    {
        dialogueUI.FlushCharacter();
    }
    public void ShowDialogue(Character character , string text)
    {
        dialogueUI.gameObject.SetActive(true);
        choiceUI.gameObject.SetActive(false);
        narrationUI.gameObject.SetActive(false);
        dialogueUI.ShowDialogue(character, text);
        HandleCharacterOffset();
    }

    public void ShowNarration(string text)
    {
        dialogueUI.gameObject.SetActive(false);
        choiceUI.gameObject.SetActive(false);
        narrationUI.gameObject.SetActive(true);
        narrationUI.ShowNarration(text);
        HandleCharacterOffset();
    }

    public void HandleCharacterOffset()
    {
        dialogueUI.ResizeContainer( dialogueUI.characterPresent );
        // Both containers are moved, even the hidden one, so they already match the character's
        // presence when a panel is shown later.
        narrationUI.ResizeContainer( dialogueUI.characterPresent);
    }
    
    public void ShowChoices(List<ChoiceOption> options)
    {
        dialogueUI.HideDialogue();
        dialogueUI.gameObject.SetActive(false);
        choiceUI.gameObject.SetActive(true);
        narrationUI.gameObject.SetActive(false);
        choiceUI.ShowChoices(options);
    }
    public void EndNarration()
    {
        // Hides all three panels. NarrativeManager then deactivates this controller's own
        // GameObject.
        dialogueUI.gameObject.SetActive(false);
        choiceUI.gameObject.SetActive(false);
        narrationUI.gameObject.SetActive(false);
    }
}
