using UnityEngine.UI;
using UnityEngine;
using Zenject;
using TMPro;

public class BoonCard : MonoBehaviour
{
    public Image boonIcon;
    public Image boonBG;
    public Button selectButton;
    public TMP_Text boonText;
    private Boon _assignedBoon;
    private BoonManager _boonManager;

    [Inject]
    public void Construct(BoonManager boonManager)
    {
        _boonManager = boonManager;
    }

    // Set up the card with a new boon, called from BoonSelectionUI
    public void Setup(Boon boon)
    {
        _assignedBoon = boon;

        if (boon != null)
        {
            boonIcon.sprite = boon.icon;
            if (boon.element != null)
            {
                // The element colour is written as an RGB hex string into a TextMeshPro color tag;
                // pure red becomes FF0000.
                boonText.text = $"<color=#" + ColorUtility.ToHtmlStringRGB(boon.element.elementColor) + $"><b>{boon.boonName}</b></color>\n{boon.description}";
                boonIcon.color = boon.element.elementColor;
                boonBG.color = boon.element.elementColor;
            }
            else
            {
                boonText.text = $"<b>{boon.boonName}</b>\n{boon.description}";
                boonIcon.color = Color.white;
                boonBG.color = Color.white;
            }

            // Cards are reused, so old listeners are removed before one is added.
            selectButton.onClick.RemoveAllListeners(); // Prevent multiple event bindings
            selectButton.onClick.AddListener(OnSelectBoon);
            gameObject.SetActive(true); // Ensure card is active
        }
        else
        {
            gameObject.SetActive(false); // Hide card if no boon to assign
        }
    }

    // Called when the player selects this boon
    void OnSelectBoon()
    {
        if (_assignedBoon != null)
        {
            // Resets time scale to normal speed before the boon is applied.
            Time.timeScale = 1f; 
            _boonManager.AddBoon(_assignedBoon);
        }
    }

    private void OnDestroy()
    {
        // Ensure we clean up the listener when the object is destroyed
        selectButton.onClick.RemoveListener(OnSelectBoon);
    }
}
