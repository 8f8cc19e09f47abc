/*
 * On Start, sets the Animator on this GameObject to play at the speed chosen in the Inspector.
 */
using UnityEngine;


public class AnimationSpeedSetter : MonoBehaviour
{
    private Animator m_Animator;
    [SerializeField]
    private float animationSpeed;

    void Start()
    {
        //Fetch the Animator from the GameObject
        m_Animator = gameObject.GetComponent<Animator>();
        m_Animator.speed = animationSpeed;
    }
}
