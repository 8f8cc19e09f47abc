/*
 * Launches this object along its forward axis at Velocity once and destroys it after Lifetime
 * seconds. Entering a trigger tagged Wall can stop it and pin it to the wall surface, and can
 * disable its collider so it stays stuck without further contacts.
 */
using UnityEngine;

public class Projectile : MonoBehaviour
{
    [SerializeField] private float Velocity;
    [SerializeField] private float Lifetime;
    [SerializeField] private bool DeactivateOnStuck;
    [SerializeField] private bool StopOnCollision = true;
    /// <summary>
    /// Only a wall within this distance straight ahead of the projectile can pin it.
    /// </summary>
    float RaycastDist = 1f;
    
    Rigidbody rb;

    // Start is called before the first frame update
    void Start()
    {
        rb = GetComponent<Rigidbody>();
        rb.linearVelocity = Velocity * transform.forward;
        
        // The string must match DestroySelf's name; the timer runs whether or not the projectile
        // has stuck.
        Invoke("DestroySelf" , Lifetime);
    }

    private void OnTriggerEnter(Collider other)
    {
        Debug.Log(gameObject.name + " collided with " + other.gameObject.name);
        
        if (other.gameObject.CompareTag("Wall") && StopOnCollision)
        {
            // The ray must hit the same collider that was entered, so a wall that is not straight
            // ahead within RaycastDist leaves the projectile moving.
            if (Physics.Raycast(transform.position, transform.forward, out RaycastHit hit, RaycastDist) && hit.collider == other)
            {
                rb.linearVelocity = Vector3.zero;
                transform.position = hit.point;
                
                if (DeactivateOnStuck && TryGetComponent<Collider>(out var col))
                {
                    col.enabled = false;
                }
            }
        }
    }

    private void DestroySelf()
    {
        Destroy(gameObject);
    }
}
