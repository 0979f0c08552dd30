/*
 * Slides a pair of child walls toward x = 0 and back on a repeating timetable. Update runs a state
 * machine Open → Closing → Close → Opening and takes speeds and waits from the current wallsTime
 * entry. A grouped wall stops in Waiting after reopening instead of Open, and stays there until
 * SetStateAsOpen is called.
 */
using UnityEngine;
using System.Collections.Generic;

public class ClosingWallsController : MonoBehaviour
{
    public enum WallState
    {
        Closing, Close, Open, Opening, Waiting
    };

    private WallState state = WallState.Open;
    /// <summary>
    /// The right wall's starting x, with the left wall mirrored; its range runs from the closed
    /// threshold 2.39 to the open threshold 5.65 used in Update.
    /// </summary>
    [Range(2.39f, 5.65f)]
    public float startX = 2.39f;

    /// <summary>
    /// Reset only when the walls become fully closed or fully open; it keeps growing during
    /// Waiting, and SetStateAsOpen does not clear it.
    /// </summary>
    private float elapsedTime;
    private bool isOnGroup = false;

    /// <summary>
    /// In each entry, x is the closing speed and y the opening speed in units per second, z is the
    /// seconds to stay open before closing, and w is the seconds to stay closed before opening.
    /// </summary>
    public List<Vector4> wallsTime = new List<Vector4>();

    public AudioClip closeSound;

    private int index = 0;

    private Transform leftWall;
    private Transform rightWall;

    private void Start()
    {
        // Centring the parent on x = 0 makes the walls' world x mirror images of each other; child
        // 0 must be the right wall and child 1 the left.
        transform.position = new Vector3(0f, transform.position.y, transform.position.z);
        rightWall = transform.GetChild(0);
        leftWall = transform.GetChild(1);
        rightWall.transform.position = new Vector3(startX, transform.position.y, transform.position.z);
        leftWall.transform.position = new Vector3(-startX, transform.position.y, transform.position.z);
    }

    private void Update()
    {
        if (wallsTime.Count == 0)
            return;

        elapsedTime += Time.deltaTime;

        if (state == WallState.Open)
        {
            if (elapsedTime >= wallsTime[index].z)
            {
                state = WallState.Closing;
            }
        }

        if (state == WallState.Close)
        {
            if (elapsedTime >= wallsTime[index].w)
            {
                // The index advances before reopening, so the opening speed comes from the next
                // entry. With two entries, the walls close at entry 0's x and open at entry 1's y,
                // and after that they wrap back to entry 0.
                index++;

                if (index >= wallsTime.Count)
                    index = 0;

                state = WallState.Opening;
            }
        }

        if (state == WallState.Closing)
        {
            if (rightWall != null)
                rightWall.position -= Vector3.right * wallsTime[index].x * Time.deltaTime;

            if (leftWall != null)
                leftWall.position += Vector3.right * wallsTime[index].x * Time.deltaTime;

            float x = rightWall != null ? rightWall.position.x : Mathf.Abs(leftWall.position.x);

            if (x <= 2.39f)
            {
                state = WallState.Close;
                GetComponent<AudioSource>().PlayOneShot(closeSound);
                if (rightWall != null)
                    rightWall.position = new Vector3(2.385f, rightWall.position.y, rightWall.position.z);

                if (leftWall != null)
                    leftWall.position = new Vector3(-2.385f, leftWall.position.y, leftWall.position.z);
                // Snapping to 2.385 puts the walls just inside the threshold, and restarting the
                // clock makes w count from the moment of closure.
                elapsedTime = 0.0f;
            }
        }

        if (state == WallState.Opening)
        {
            if (rightWall != null)
                rightWall.position += Vector3.right * wallsTime[index].y * Time.deltaTime;

            if (leftWall != null)
                leftWall.position -= Vector3.right * wallsTime[index].y * Time.deltaTime;

            float x = rightWall != null ? rightWall.position.x : Mathf.Abs(leftWall.position.x);

            if (x >= 5.65f)
            {
                if (rightWall != null)
                    rightWall.position = new Vector3(5.7f, rightWall.position.y, rightWall.position.z);

                if (leftWall != null)
                    leftWall.position = new Vector3(-5.7f, leftWall.position.y, leftWall.position.z);

                state = isOnGroup ? WallState.Waiting : WallState.Open;
                elapsedTime = 0.0f;
            }
        }
    }

    public void SetOnGroup(bool group)
    {
        state = WallState.Waiting;
        isOnGroup = group;
    }

    public void SetStateAsOpen()
    {
        state = WallState.Open;
    }

    public bool IsOnWait()
    {
        if (state == WallState.Waiting)
            return true;
        return false;
    }

    public WallState GetWallState()
    {
        return state;
    }
}
