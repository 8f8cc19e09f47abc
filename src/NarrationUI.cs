/*
 * Shows narration text through the injected Typewriter and moves the bottom-left anchor of its
 * container between two preset positions.
 */
using TMPro;
using UnityEngine;
using Zenject;

public class NarrationUI : MonoBehaviour
{
    [SerializeField]
    public TMP_Text narrationText;
    
    [Inject]
    private Typewriter typewriter;

    [SerializeField] 
    private RectTransform ResizableContainer;
    private Vector2 InitialAnchor;
    [SerializeField]
    private Vector2 ResizedAnchor;

    private void Start()
    {
        // Stores the anchor set in the scene so ResizeContainer(false) can restore it later.
        InitialAnchor = ResizableContainer.anchorMin;
    }

    public void ResizeContainer(bool Character)
    {
        if ( Character )
            ResizableContainer.anchorMin = ResizedAnchor;
        else
            ResizableContainer.anchorMin = InitialAnchor;
    }
    public void ShowNarration(string text)
    {
        typewriter.DisplayText(this.narrationText, text);
    }
}
