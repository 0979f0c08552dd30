/*
 * Moves an enemy each frame according to its MovementType and bounces it sideways between objects
 * tagged RightWall and LeftWall. On a wall contact, horizontal movement flips the right vector.
 * Sine movement instead drifts a stored base position left or right and adds a wave along the up
 * axis captured at Start. Touching the Player sets this enemy's EngagePosition animator trigger.
 */
using UnityEngine;

public class MoveEnemies : MonoBehaviour
{
    public MovementType typeOfMovement;

    public float speed;
    public float frequency = 20.0f;                 // Speed of sine movement
    /// <summary>
    /// Peak sine offset in world units along the saved up axis.
    /// </summary>
    public float magnitude = 0.5f;

    private Vector3 right;
    private Vector3 down;
    private Animator anim;
    private Vector3 axis;
    private Vector3 pos;
    /// <summary>
    /// Starts false, so a Sine enemy drifts left until it meets a LeftWall.
    /// </summary>
    private bool toRight;
    private float stoppedSpeed;

    public enum MovementType
    {
        Static, Horizontally, Vertically, Sine
    };


    private void Start()
    {
        right = new Vector3(1, 0, 0);
        down = new Vector3(0, -1, 0);
        anim = GetComponent<Animator>();

        pos = transform.position;
        axis = transform.up;
    }

    private void Update()
    {
        switch (typeOfMovement)
        {
            case MovementType.Static:
                transform.position += Vector3.zero * Time.deltaTime;
                break;
            case MovementType.Vertically:
                transform.position += down * Time.deltaTime * speed;
                break;
            case MovementType.Horizontally:
                transform.position += right * Time.deltaTime * speed;
                break;
            case MovementType.Sine:
                pos += ((toRight) ? Vector3.right : Vector3.left) * Time.deltaTime * speed;
                // Rebuilt from pos each frame, so the wave never accumulates: magnitude 0.5 with
                // frequency 20 swings ±0.5 with a period of about 0.31 s.
                transform.position = pos + (axis * Mathf.Sin(Time.time * frequency) * magnitude);
                break;
            default:
                break;
        }
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.gameObject.tag == "RightWall")
        {
            right.x *= -1;
            if (typeOfMovement == MovementType.Sine)
                toRight = false;
        }

        if (collision.gameObject.tag == "LeftWall")
        {
            right.x *= -1;
            if (typeOfMovement == MovementType.Sine)
                toRight = true;
        }

        if (collision.gameObject.tag == "Player")
        {
            anim.SetTrigger("EngagePosition");
        }
    }

    /// <summary>
    /// Saves the current speed, sets it to zero, and restores it after stunTime seconds through
    /// Invoke.
    /// </summary>
    public void Stun(float stunTime)
    {
        Stop();
        Invoke("Resume", stunTime);
    }

    private void Stop()
    {
        stoppedSpeed = speed;
        speed = 0;
    }

    private void Resume()
    {
        speed = stoppedSpeed;
    }

    public void SendFront()
    {
        GetComponent<SpriteRenderer>().sortingLayerName = "Warnings";
    }
}
