/*
 * Pulses a TMP text's alpha along a sine wave driven by Time.time, keeping the text's starting
 * RGB.
 */
using TMPro;
using UnityEngine;
using UnityEngine.Serialization;

public class TextAlphaSineWave : MonoBehaviour
{
    public float amplitude = 1f;
    public float frequency = 1f;
    public float alphaOffset = 0.5f;
    public float phaseShift ;

    private TMP_Text textMesh;
    private Color32 originalColor;

    void Start()
    {
        textMesh = GetComponent<TMP_Text>();

        if (textMesh == null)
        {
            Debug.LogError("TextAlphaSineWave: No TMP_Text component found on this GameObject.");
            enabled = false;
            return;
        }

        // Only RGB is kept from here; alpha is rebuilt every frame.
        originalColor = textMesh.color;
    }

    void Update()
    {
        // With the defaults the raw value swings from -0.5 to 1.5, so after clamping the text is
        // fully clear for a third and fully opaque for a third of each one-second cycle.
        var currentAlpha = alphaOffset + amplitude * Mathf.Sin(2 * Mathf.PI * frequency * Time.time + phaseShift);

        currentAlpha = Mathf.Clamp01(currentAlpha);

        var newColor = new Color32(originalColor.r, originalColor.g, originalColor.b, (byte)(currentAlpha * 255));

        textMesh.color = newColor;

        textMesh.ForceMeshUpdate();
    }

    /// <summary>
    /// In play mode, draws a line from last frame's alpha value to this frame's, plotted as heights
    /// above the object.
    /// </summary>
    void OnDrawGizmosSelected()
    {
        if (!Application.isPlaying || textMesh == null) return;
        Gizmos.color = Color.green;
        var startY = alphaOffset + amplitude * Mathf.Sin(2 * Mathf.PI * frequency * (Time.time - Time.deltaTime) + phaseShift);
        var endY = alphaOffset + amplitude * Mathf.Sin(2 * Mathf.PI * frequency * Time.time + phaseShift);
        Vector3 start = transform.position + Vector3.left * 0.5f;
        Vector3 end = transform.position + Vector3.right * 0.5f;

        Gizmos.DrawLine(start + Vector3.up * startY, end + Vector3.up * endY);
    }
}
