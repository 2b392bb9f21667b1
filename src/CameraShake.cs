using System.Collections;
using UnityEngine;

/// <summary>
/// Shakes the camera it sits on by random offsets, then puts it back where it was.
/// </summary>
public class CameraShake : MonoBehaviour
{
    public float duration = 0.25f;
    public float magnitude = 0.2f;

    private Vector3 originalPosition;

    void Start()
    {
        originalPosition = transform.position;
    }

    public void HeavyShake()
    {
        StopCoroutine("Shake");
        StartCoroutine("Shake");
    }

    IEnumerator Shake()
    {
        float elapsed = 0f;
        while (elapsed < duration)
        {
            transform.position = originalPosition + new Vector3(Random.Range(-1f, 1f), Random.Range(-1f, 1f), 0f) * magnitude;
            // Unscaled, so a shake that a pause or a lost game interrupts still ends.
            elapsed += Time.unscaledDeltaTime;
            yield return null;
        }
        transform.position = originalPosition;
    }
}
