/*
 * Spawns at most one item prefab at this object's position when Drop is called, choosing it by a
 * weighted roll. Awake sums the configured probabilities once, so changes to itemProbabilities
 * after Awake do not change that total.
 */
using System.Collections.Generic;
using UnityEngine;

public class ItemDropper : MonoBehaviour
{
    [System.Serializable]
    public class ItemProb
    {
        /// <summary>
        /// Probability is between 0 and 1
        /// </summary>
        public GameObject item;
        public float probability;
    }
    public List<ItemProb> itemProbabilities;
    private float totalProbability;

    private void Awake()
    {
        totalProbability = 0;
        foreach (ItemProb prob in itemProbabilities)
        {
            totalProbability += prob.probability;
        }
    }

    public void Drop()
    {
        // Float Range includes both ends, so result lies in [0, 1]; a roll above the summed
        // probability drops nothing, e.g. weights 0.2 and 0.3 leave a 50% chance of no drop.
        var result = Random.Range(0, 1f);

        if (result > totalProbability)
        {
            return;
        }

        // The running sum grows until it covers the roll: with weights 0.2 and 0.3, a roll of 0.4
        // passes 0.2 and lands on the second item at 0.5.
        var accumulativeProbability = 0f;
        foreach (var prob in itemProbabilities)
        {
            accumulativeProbability += prob.probability;
            if (result <= accumulativeProbability)
            {
                var item = Instantiate(prob.item);
                item.transform.position = transform.position;
                break;
            }
        }
    }
}
