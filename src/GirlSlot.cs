using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class GirlSlot : MonoBehaviour
{
    [SerializeField] private Image portrait;
    [SerializeField] private TMP_Text label;
    [SerializeField] private GameObject lockIcon;

    public void SetGirl(Girl girl, Sprite look)
    {
        portrait.sprite = look;
        portrait.enabled = true;
        label.text = girl.name;
        lockIcon.SetActive(false);
    }

    public void SetEmpty()
    {
        portrait.enabled = false;
        label.text = "";
        lockIcon.SetActive(false);
    }

    public void SetUnlockable(float price)
    {
        portrait.enabled = false;
        label.text = price.ToString();
        lockIcon.SetActive(false);
    }

    public void SetLocked()
    {
        portrait.enabled = false;
        label.text = "";
        lockIcon.SetActive(true);
    }
}
