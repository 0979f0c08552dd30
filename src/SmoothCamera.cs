/*
 * Eases the camera in FixedUpdate toward one of two targets. While the static combatTarget is set,
 * it frames the midpoint between the player and that target and zooms to orthographic size 4.
 * Otherwise it follows the player's height at x 0, never below minYPosition, and zooms back to
 * 6.5. In that mode it moves vertically only when the player is on the floor or above the camera;
 * otherwise, if MoveLava allows, only x eases toward cameraXOffset.
 */
using UnityEngine;

public class SmoothCamera : MonoBehaviour
{
    public float minYPosition;
    public float cameraSpeed;
    private float realCameraSpeed;
    public static GameObject combatTarget;

    private float cameraXOffset;

    private void Start()
    {
        realCameraSpeed = cameraSpeed;
    }

    private void FixedUpdate()
    {
        if (GameManager.player && combatTarget)
        {
            Vector3 target = (GameManager.player.transform.position + combatTarget.transform.position) / 2f;
            target = new Vector3(target.x, target.y, -10f);
            // Time.deltaTime inside FixedUpdate returns the fixed step, so each step covers a
            // fixed fraction of the gap: with a step of 0.02 and cameraSpeed 5, that fraction is a
            // tenth.
            transform.position = Vector3.Lerp(transform.position, target, Time.deltaTime * cameraSpeed);
            Camera.main.orthographicSize = Mathf.Lerp(Camera.main.orthographicSize, 4f, Time.deltaTime * cameraSpeed);
        }
        else if (GameManager.player && !combatTarget)
        {
            Vector3 target = new Vector3(0f, GameManager.player.transform.position.y, -10f);
            if (target.y < minYPosition)
                target.Set(target.x, minYPosition, -10f);
            if (PlayerCollisions.Instance.isOnFloor || transform.position.y < target.y)
            {
                transform.position = Vector3.Lerp(transform.position, target, Time.deltaTime * cameraSpeed);
            }
            else if (MoveLava.Instance.canMove)
            {
                transform.position = new Vector3(Mathf.Lerp(transform.position.x, cameraXOffset, Time.deltaTime * cameraSpeed), transform.position.y, -10f);
            }

            Camera.main.orthographicSize = Mathf.Lerp(Camera.main.orthographicSize, 6.5f, Time.deltaTime * cameraSpeed);
        }
    }

    public void MoveCameraXOffset(float offset)
    {
        cameraXOffset += offset;

        // Clamped to ±0.85, so calling MoveCameraXOffset(0.5) twice gives 0.85, not 1.0.
        if (cameraXOffset < -0.85f)
            cameraXOffset = -0.85f;
        if (cameraXOffset > 0.85f)
            cameraXOffset = 0.85f;
    }

    public void SetCameraXOffset(float offset)
    {
        cameraXOffset = offset;
    }

    public void SpeedUpCam()
    {
        cameraSpeed = 12.0f;
        cameraXOffset = 0;
    }

    public void SpeedReturnToNormal()
    {
        // Restores the speed saved at Start, undoing SpeedUpCam.
        cameraSpeed = realCameraSpeed;
    }
}
