/*
 * Steps through the elements of a Narrative by index. Each element's Execute calls back into this
 * manager's display, background, music and sound methods, which pass the work on to the UI
 * controller, BackgroundManager, MusicManager and AudioManager. StartNarration sets Time.timeScale
 * to 0 and EndNarration sets it back to 1, so the typewriter and music fades rely on unscaled
 * time. Progress and GoBack move the index in either direction and run the element they land on.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Zenject;
using UnityEngine.Events;

public class NarrativeManager : MonoBehaviour
{
    [Inject]
    private NarrativeUIController Controller;
    
    [Inject]
    private BackgroundManager BGManager;
    [Inject]
    private Typewriter typewriter;

    [SerializeField] private Narrative currentNarrative;
    [SerializeField] public UnityEvent OnNarrativeEneded;

    [Inject] private AudioManager audioManager;
    [Inject] private MusicManager musicManager;
    
    [SerializeField]
    private bool PlayOnAwake;
    private int currentElementIndex;
    
    public NarrativeElementBase CurrentElement
    {
        get 
        {
            // Past the end, for example after Progress goes from the last element to Count, this
            // returns null instead of throwing.
            if (currentNarrative == null || currentElementIndex < 0 || currentElementIndex >= currentNarrative.elements.Count)
            {
                return null; // Handle out-of-bounds
            }
            return currentNarrative.elements[currentElementIndex];
        }
    }

    private void Start()
    {
        if(PlayOnAwake)
            StartNarration(currentNarrative);
    }

    public void PlaySound(AudioClip clip)
    {
        if (clip != null)
        {
            audioManager.PlaySound(clip);
        }
    }

    public void FlushCharacter()
    {
        Controller.FlushCharacter();
    }

    public void StartNarration(Narrative _narrative)
    {
        // Pausing scaled time is safe for the narrative itself: the Typewriter waits in real time
        // and MusicManager fades with unscaled delta time.
        Time.timeScale = 0;
        this.currentNarrative = _narrative;
        currentElementIndex = 0;

        // A null or empty narrative ends at once, so time runs again.
        if (currentNarrative != null && currentNarrative.elements.Count > 0)
        {
            Debug.Log(Controller);
            Controller.gameObject.SetActive(true);
            BGManager.StartNarration(currentNarrative.InitialBackground);
            musicManager.PlayMusic(currentNarrative.InitialMusic);
            // The first element runs after the background and music are set up, so its changes stay.
            ExecuteElement(currentNarrative.elements[currentElementIndex]);
        }
        else
        {
            EndNarration();
        }
    }
    
    public void EndNarration()
    {
        Time.timeScale = 1;
        Controller.FlushCharacter();
        BGManager.EndNarration();
        Controller.EndNarration();
        Controller.gameObject.SetActive(false);
        // StopMusic starts a random playlist track, so music keeps playing after the narration
        // ends.
        musicManager.StopMusic();
        // Raised after the cleanup, so a listener may start another narration.
        OnNarrativeEneded.Invoke();
    }

    private void ExecuteElement(NarrativeElementBase element)
    {
        element.Execute(this);
    }

    public void DisplayDialogue(Character character, string text)
    {
        Controller.ShowDialogue(character, text);
    }

    public void ChangeMusic(AudioClip newClip)
    {
        musicManager.ChangeMusic(newClip);
    }
    
    public void DisplayNarration(string text)
    {
        Controller.ShowNarration(text);
    }

    public void DisplayChoices(List<ChoiceOption> options)
    {
        Controller.ShowChoices(options);
    }

    public void SetBackground(Sprite newBG)
    {
        BGManager.ChangeBackground( newBG );
    }

    public void HandleChoice(ChoiceOption choice)
    {
        // Moves on to the next element in order, just as Progress does.
        Progress();
    }

    private Dictionary<string, string> gameState = new Dictionary<string, string>();

    public void Progress()
    { 
        // When text is still typing, the first press shows all of it and the next press advances,
        // so a typed line takes two presses to pass.
        if (typewriter.IsTyping())
        {
            typewriter.RevealFullText();
            return;
        }
        
        // With three elements and the index at 2, the index becomes 3 and the narrative ends.
        currentElementIndex++;
        if (currentNarrative != null && currentElementIndex < currentNarrative.elements.Count)
        {
            ExecuteElement(currentNarrative.elements[currentElementIndex]);
        }
        else
        {
            Debug.Log("Narrative finished!");
            EndNarration();
        }
    }

    public void GoBack()
    {
        // Going back runs the earlier element again, so its display and changes are applied again.
        // From index 0 the index becomes -1, is set back to 0, and nothing runs.
        currentElementIndex--;
        if (currentElementIndex >= 0)
        {
            ExecuteElement(currentNarrative.elements[currentElementIndex]);
        }
        else
        {
            currentElementIndex = 0;
            Debug.Log("Already at the beginning of the narrative!");
        }
    }

}
