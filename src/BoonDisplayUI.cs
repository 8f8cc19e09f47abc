/*
 * Shows one icon per boon in the injected BoonManager's currentBoons, rebuilding the row at Start
 * and again on every scene load. For each boon it creates a background object with the BoonBG
 * sprite and an icon child holding the boon's sprite. The icon takes the element color, or white
 * when there is no element, and the background copies that tint. Only the icon Images are tracked,
 * so clearing destroys each icon's parent, which removes both objects.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;  // Add this for scene management
using Zenject;

public class BoonDisplayUI : MonoBehaviour
{
    public Transform boonContainer; // Parent panel for boon images
    public GameObject boonImagePrefab; // Prefab for an individual boon image

    private BoonManager _boonManager;

    /// <summary>
    /// Icon Images from the last rebuild; each one's parent is its background object, which
    /// ClearBoonImages destroys.
    /// </summary>
    private List<Image> _currentBoonImages = new List<Image>();

    [SerializeField]
    private Sprite BoonBG;

    [Inject]
    public void Construct(BoonManager boonManager)
    {
        _boonManager = boonManager;
        Debug.Log("BoonManager injected into BoonDisplayUI.");
    }

    // Called to update the display
    private void Start()
    {
        UpdateBoonDisplay();
        // Subscribe to scene load events
        SceneManager.sceneLoaded += OnSceneLoaded;

    }
    /// <summary>
    /// sceneLoaded is a static event, so the handler must be removed here, or later loads would
    /// still call into this destroyed component.
    /// </summary>
    void OnDestroy()
    {
        SceneManager.sceneLoaded -= OnSceneLoaded;
    }

    void OnSceneLoaded(Scene scene, LoadSceneMode mode)
    {
        UpdateBoonDisplay();
    }

    public void UpdateBoonDisplay()
    {
        // Clear existing images
        ClearBoonImages();

        foreach (Boon boon in _boonManager.currentBoons)
        {

            GameObject boonBG = new GameObject("BoonBG");
            Image Background = boonBG.AddComponent<Image>();
            // Passing false keeps the new object's local position, rotation and scale instead of
            // keeping its world values under the container.
            boonBG.transform.SetParent(boonContainer, false);

            // Instantiate a new boon image
            GameObject boonImage = new GameObject("BoonImage");
            Image boonImageComponent = boonImage.AddComponent<Image>();
            boonImage.transform.SetParent(boonBG.transform, false);


            if (boonImageComponent != null)
            {
                // Set the sprite and color
                boonImageComponent.sprite = boon.icon;
                Background.sprite = BoonBG;
                if (boon.element != null)
                {
                    boonImageComponent.color = boon.element.elementColor;
                }
                else
                {
                    boonImageComponent.color = Color.white; // Default color if no element
                }
                // The background uses the icon's final tint, so elementless boons get a white
                // background too.
                Background.color = boonImageComponent.color;
                _currentBoonImages.Add(boonImageComponent);
            }
            else
            {
                Debug.LogError("BoonImage prefab does not have an Image component!");
            }
        }
    }

    // Clears all boon images
    private void ClearBoonImages()
    {
        foreach (var image in _currentBoonImages)
        {
            // Destroying the parent background also removes its icon child, so no separate Destroy
            // is needed for the icon.
            Destroy(image.transform.parent.gameObject);
        }
        _currentBoonImages.Clear();
    }
}
