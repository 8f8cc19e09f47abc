/*
 * Spins the object about its local up axis at Speed degrees per second, independent of frame rate.
 */
using UnityEngine;

public class SelfRotation : MonoBehaviour
{
    public float Speed;
    public void Update()
    {
        transform.Rotate(Vector3.up, Speed * Time.deltaTime);
    }
}
