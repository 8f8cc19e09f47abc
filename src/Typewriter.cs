/*
 * Types text into a TMP_Text component one character at a time at a set rate. The untyped part is
 * kept inside a fully transparent color tag, so the text layout stays the same while letters
 * appear. The running coroutine's handle also serves as the typing flag that
 * NarrativeManager.Progress checks.
 */
using System.Collections;
using TMPro;
using UnityEngine;
using Zenject;

public class Typewriter : MonoBehaviour
{
    private const string _invisibleTagOpen = "<color=#00000000>";
    private const string _invisibleTagClose = "</color>";
    [SerializeField] private float _defaultCharsPerSecond = 28f;

    private Coroutine _typingCoroutine;
    
    private string  currentString;
    private TMP_Text currentText;
    public bool IsTyping()
    {
        return _typingCoroutine != null;
    }

    public void DisplayText( TMP_Text textComponent, string text,  float? charsPerSecond = null)
    {
        // Stop any ongoing typing
        if (_typingCoroutine != null)
            StopCoroutine(_typingCoroutine);

        currentString = text;
        currentText = textComponent;
        // Start typing
        _typingCoroutine = StartCoroutine(
            TypeTextCoroutine(
                textComponent, 
                text, 
                charsPerSecond ?? _defaultCharsPerSecond
            )
        );
    }

    public void RevealFullText()
    {
        if (_typingCoroutine != null)
        {
            StopCoroutine(_typingCoroutine);
            // Writes the plain text without the transparent tag and clears the handle, so IsTyping
            // turns false and the next Progress call advances.
            currentText.text = currentString;
            _typingCoroutine = null;
        }
    }

    private IEnumerator TypeTextCoroutine(
        TMP_Text textComponent, 
        string text, 
        float charsPerSecond
    )
    {
        float timePerChar = 1f / charsPerSecond;
        
        // The loop runs Length + 1 times, so the last pass shows the whole text. For "Hi" the
        // passes show nothing, then "H", then "Hi", about 0.036 seconds apart at 28 characters per
        // second.
        for (int i = 0; i <= text.Length; i++)
        {
            // Split text into visible and invisible portions
            string visibleText = text.Substring(0, i);
            string invisibleText = text.Substring(i);
      
            // Build the display string
            textComponent.text = visibleText 
                                 + _invisibleTagOpen 
                                 + invisibleText 
                                 + _invisibleTagClose;

            // Real-time waits keep the typing going while Time.timeScale is 0.
            yield return new WaitForSecondsRealtime(timePerChar);
        }

        _typingCoroutine = null;
    }
}
