/*
 * Draws items at random without repeats and refills from the stored array once all have been
 * drawn: with [A, B, C], three draws return each once and the fourth starts a new cycle. Only
 * Array is serialized, so List is rebuilt on first draw; an empty array makes Draw return default.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

[System.Serializable]
public class RandomPool<T>
{
    private List<T> List;
    [SerializeField] private T[] Array;
    
    public RandomPool(T[] _arr)
    {
        Array = _arr.Clone() as T[];
        List = new List<T>(_arr);
    }
   
    public T Draw()
    {
        if (Array.Length == 0)
        {
            return default;
        }
        
        if (List == null)
        {
            List = new List<T>(Array);
        }

        if (List.Count == 0)
        {
            List = new List<T>(Array);
        }

        int rng = Random.Range(0, List.Count);
        T item = List.ElementAt(rng);
        List.RemoveAt(rng);
        
        return item;
    }
}
