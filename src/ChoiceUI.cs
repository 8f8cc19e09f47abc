using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

public class ChoiceUI : MonoBehaviour
{
    [Inject]
    private NarrativeManager narrativeManager;

    [SerializeField]
    private Button choiceButtonPrefab; // Its child holds the option text
    [SerializeField]
    private Transform choiceContainer;

    private List<Button> currentButtons = new List<Button>();

    /// <summary>
    /// Rebuilds the buttons each time; any button hands its option to the manager.
    /// </summary>
    public void ShowChoices(List<ChoiceOption> options)
    {
        foreach (Button button in currentButtons)
        {
            Destroy(button.gameObject);
        }
        currentButtons.Clear();

        foreach (ChoiceOption option in options)
        {
            Button button = Instantiate(choiceButtonPrefab, choiceContainer);
            button.GetComponentInChildren<TMP_Text>().text = option.text;
            button.onClick.AddListener(() => narrativeManager.HandleChoice(option));
            currentButtons.Add(button);
        }
    }
}
