/*
 * Shows a resource's stored amount, truncated to an int, and its change as a gain or loss marker
 * with the rounded delta.
 */
using UnityEngine;
using TMPro;

public class SingularResourceDisplay : MonoBehaviour
{
    [SerializeField]
    private TMP_Text DepositDisplay;
    [SerializeField]
    private GameObject DeltaGain;
    [SerializeField]
    private GameObject DeltaLoss;
    [SerializeField]
    private TMP_Text PositiveDeltaDisplay;
    [SerializeField]
    private TMP_Text NegativeDeltaDisplay;

    public void Refresh(float _deposit, float _delta)
    {
        var intDeposit = (int)_deposit;
        DepositDisplay.text = intDeposit.ToString();
        int intDelta = (int)_delta;
        // Deltas within 0.01 of a whole number round instead of truncating, so 2.995 shows 3, not
        // 2.
        if (Mathf.Abs(_delta - Mathf.Round(_delta)) < 0.01f)
        {
            intDelta = (int)Mathf.Round(_delta);
        }

        if (Mathf.Abs(_delta) < Mathf.Epsilon)
        {
            DeltaGain.SetActive(false);
            DeltaLoss.SetActive(false);
            // With no change and nothing stored, the whole display hides itself.
            if (_deposit < Mathf.Epsilon)
            {
                gameObject.SetActive(false);
                return;
            }
            gameObject.SetActive(true);
        }
        else
        {
            gameObject.SetActive(true);

            DeltaGain.SetActive(_delta > 0);
            DeltaLoss.SetActive(_delta < 0);

            TMP_Text _text = _delta > 0 ? PositiveDeltaDisplay : NegativeDeltaDisplay;
            // A nonzero delta smaller than 1 in size, such as 0.4 or -0.4, truncates to 0 and is
            // shown as "< 1".
            _text.text = intDelta == 0 ? "< 1" : intDelta.ToString();
        }
    }
}
