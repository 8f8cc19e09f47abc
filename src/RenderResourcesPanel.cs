/*
 * Forwards each deposit and delta pair to the display at the same index; _deltas and Displays must
 * be at least as long as _deposits.
 */
using UnityEngine;

public class RenderResourcesPanel : MonoBehaviour
{
    [SerializeField] private GameObject ResourcesContainer;
    [SerializeField] private SingularResourceDisplay[] Displays;
    
    public void Refresh(float[] _deposits, float[] _deltas)
    {
        for (int i = 0; i < _deposits.Length; i++)
        {
            Displays[i].Refresh(_deposits[i], _deltas[i]);
        }
    }
}
