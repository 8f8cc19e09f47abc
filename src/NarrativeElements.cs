using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class DialogueElement : NarrativeElementBase
{
    public Character character;
    public string text;

    public override void Execute(NarrativeManager manager)
    {
        manager.DisplayDialogue(character, text);
    }
}

[System.Serializable]
public class NarrationElement : NarrativeElementBase
{
    public string text;

    public override void Execute(NarrativeManager manager)
    {
        manager.DisplayNarration(text);
    }
}

/// <summary>
/// Waits for the player: the chosen option moves the narrative on.
/// </summary>
[System.Serializable]
public class ChoiceElement : NarrativeElementBase
{
    public List<ChoiceOption> options = new List<ChoiceOption>();

    public override void Execute(NarrativeManager manager)
    {
        manager.DisplayChoices(options);
    }
}

/// <summary>
/// The elements below act at once and move straight on to the next element.
/// </summary>
[System.Serializable]
public class BackgroundElement : NarrativeElementBase
{
    public Sprite background;

    public override void Execute(NarrativeManager manager)
    {
        manager.SetBackground(background);
        manager.Progress();
    }
}

[System.Serializable]
public class MusicElement : NarrativeElementBase
{
    public AudioClip music;

    public override void Execute(NarrativeManager manager)
    {
        manager.ChangeMusic(music);
        manager.Progress();
    }
}

[System.Serializable]
public class SoundElement : NarrativeElementBase
{
    public AudioClip sound;

    public override void Execute(NarrativeManager manager)
    {
        manager.PlaySound(sound);
        manager.Progress();
    }
}

[System.Serializable]
public class FlushCharacterElement : NarrativeElementBase
{
    public override void Execute(NarrativeManager manager)
    {
        manager.FlushCharacter();
        manager.Progress();
    }
}
