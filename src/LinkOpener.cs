/*
 * Opens a URL through the platform's handler, and for null or empty input logs a warning and does
 * nothing.
 */
using UnityEngine;

public class LinkOpener : MonoBehaviour
{
    public void OpenLink(string link)
    {
        if (string.IsNullOrEmpty(link))
        {
            Debug.LogWarning("Link is null or empty.");
            return;
        }
        Application.OpenURL(link);
    }
}
