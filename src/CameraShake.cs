/*
 * Jitters the object by up to magnitude in x and y each frame for duration seconds, then returns
 * it to where it started.
 */
using System.Collections;
using UnityEngine;

public class CameraShake : MonoBehaviour
{
    public float duration = 0.1f;
    public float magnitude = 0.05f;

    // Started by name from EnemyEventManager.Tap.
    private IEnumerator ShakeCamera()
    {
        Vector3 startPosition = transform.position;
        float elapsed = 0f;

        while (elapsed < duration)
        {
            transform.position = startPosition + new Vector3(Random.Range(-magnitude, magnitude), Random.Range(-magnitude, magnitude), 0f);
            elapsed += Time.deltaTime;
            yield return null;
        }

        // Restores the position read when the coroutine began.
        transform.position = startPosition;
    }
}
