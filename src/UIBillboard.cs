using UnityEngine;

public class UIBillboard : MonoBehaviour
{
    private Camera mainCamera;

    /// <summary>
    /// Camera.main is read once, so the camera must exist and carry the MainCamera tag before Start
    /// runs.
    /// </summary>
    private void Start()
    {
        // Cache the main camera reference for makes rotation calculations
        mainCamera = Camera.main;
    }

    // LateUpdate is called after all other Update calls
    // This ensures the UI element is positioned correctly after all movement calculations
   private void LateUpdate()
    {
        transform.LookAt(mainCamera.transform); // rotates the element to look at the camera.. this is backwards so
        // LookAt points +Z at the camera. The half turn makes the element face the same way the
        // camera looks, so text reads correctly.
        transform.Rotate(0,180,0); // rotate 180 degrees to face the camera 
    }
}
