/*
 * Keeps a rain or thunder sprite at its target's height and at z 3, with an object named thunder
 * sitting 2 units higher. RandomX hides the sprite and moves it to a random x within ±1.85. After
 * 3 to 10 seconds it shows the sprite again and plays the Thunder animation state.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class RainFollow : MonoBehaviour
{
    public Transform target;

    private void Update()
    {
        if (this.name != "thunder")
            transform.position = new Vector3(transform.position.x, target.position.y, 3f);
        else
            transform.position = new Vector3(transform.position.x, target.position.y + 2, 3f);
    }

    public void RandomX()
    {
        GetComponent<SpriteRenderer>().enabled = false;
        transform.position = new Vector3(Random.Range(-1.85f, 1.85f), target.position.y, 3f);
        StartCoroutine(WaitForRandom());
    }

    IEnumerator WaitForRandom()
    {
        yield return new WaitForSeconds(Random.Range(3f, 10f));

        GetComponent<SpriteRenderer>().enabled = true;
        GetComponent<Animator>().Play("Thunder");
    }
}
