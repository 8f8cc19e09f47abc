using System.Linq;
using UnityEngine;
using Zenject;

/// <summary>
/// Pauses the game and offers a different unheld boon from the pool on each card. Cards left
/// without a boon are hidden.
/// </summary>
public class BoonSelectionUI : MonoBehaviour
{
    [Inject] private BoonManager _boonManager;

    [SerializeField] private BoonCard[] cards;
    [SerializeField] private Boon[] boonPool;

    public void Show()
    {
        // BoonCard sets the time scale back to 1 when a boon is picked.
        Time.timeScale = 0f;
        gameObject.SetActive(true);

        Boon[] available = boonPool.Where(b => !_boonManager.currentBoons.Contains(b)).ToArray();
        RandomPool<Boon> pool = new RandomPool<Boon>(available);

        for (int i = 0; i < cards.Length; i++)
        {
            // The pool only repeats after it runs out, so drawing no more than its size keeps the cards different.
            cards[i].Setup(i < available.Length ? pool.Draw() : null);
        }
    }
}
