using UnityEngine;

/// <summary>
/// Has no behaviour of its own. The Unity message methods are empty.
/// </summary>
public class Paywall : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
