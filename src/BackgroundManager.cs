using UnityEngine;
using UnityEngine.UI;

public class BackgroundManager : MonoBehaviour
{
    [SerializeField]
    private Image backgroundImage;

    public void StartNarration(Sprite background)
    {
        backgroundImage.sprite = background;
        backgroundImage.enabled = true;
    }

    public void ChangeBackground(Sprite background)
    {
        backgroundImage.sprite = background;
    }

    public void EndNarration()
    {
        backgroundImage.enabled = false;
    }
}
