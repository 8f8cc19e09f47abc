/*
 * Fire invokes the UnityEvent at index State, which starts at 0 and is chosen with SetState; an
 * index outside Events throws.
 */
using UnityEngine;
using UnityEngine.Events;
using System.Collections.Generic;

public class SimpleStateMachine : MonoBehaviour
{
    private int State;

    [SerializeField]
    private List<UnityEvent> Events;

    public void Fire()
    {
        Events[State].Invoke();
    }

    public void SetState(int state)
    {
        State = state;
    }
}
