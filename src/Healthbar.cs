using UnityEngine;
using UnityEngine.UI;

public class Healthbar : MonoBehaviour
{
    [SerializeField] private Slider slider;

    public void SetUp(int maxHealth, int health)
    {
        slider.maxValue = maxHealth;
        slider.value = health;
    }

    public void ChangeHealth(int health)
    {
        slider.value = health;
    }
}
