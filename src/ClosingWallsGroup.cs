/*
 * Spawns a vertical stack of grouped closing walls, releases them one by one, and repeats once all
 * of them have reopened. Start gives each wall a single timetable entry with zero waits, so a
 * released wall closes at once and then reopens at once. After closeDelay, LaunchWalls releases
 * the walls closingInterval apart. WaitForClose then polls every frame until every wall is Waiting
 * again, and clears the timer so the next launch comes closeDelay later.
 */
using UnityEngine;
using System.Collections.Generic;

public class ClosingWallsGroup : MonoBehaviour
{
    public GameObject wallPrefab;

    public float numberOfWalls;
    public float closeDelay;
    public float closingInterval;
    public float closingSpeed;
    public float openingSpeed;

    private float elapsedTime;

    private List<ClosingWallsController> walls;
    private bool launched;

    private void Start()
    {
        walls = new List<ClosingWallsController>();

        // numberOfWalls is a float, so 2.5 spawns three walls, because 0, 1 and 2 are all below
        // it.
        for (int i = 0; i < numberOfWalls; i++)
        {
            GameObject go = GameObject.Instantiate(wallPrefab, transform.position, transform.rotation);
            go.transform.position += Vector3.up * 2f * i;
            ClosingWallsController c = go.GetComponent<ClosingWallsController>();
            walls.Add(c);
            c.SetOnGroup(true);

            c.wallsTime.Add(new Vector4(closingSpeed, openingSpeed, 0f, 0f));

            go.transform.parent = transform;
        }
    }

    private void Update()
    {
        elapsedTime += Time.deltaTime;

        if (!launched && elapsedTime > closeDelay)
        {
            StartCoroutine("LaunchWalls");

            launched = true;
        }
    }

    private System.Collections.IEnumerator LaunchWalls()
    {
        for (int i = 0; i < walls.Count; i++)
        {
            walls[i].SetStateAsOpen();
            yield return new WaitForSeconds(closingInterval);
        }

        StartCoroutine("WaitForClose");
    }

    private System.Collections.IEnumerator WaitForClose()
    {
        int waitingWalls = 0;

        while (waitingWalls != walls.Count)
        {
            waitingWalls = 0;

            for (int i = 0; i < walls.Count; i++)
            {
                if (walls[i].IsOnWait())
                    waitingWalls++;
            }
            yield return null;
        }

        elapsedTime = 0f;

        launched = false;
    }
}
