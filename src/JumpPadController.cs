/*
 * Launches a player that enters this pad's trigger along the pad's local up direction, scaled by
 * force, after resetting the player's launch state and position, then records the use and plays a
 * sound.
 */
using System;
using UnityEngine;

public class JumpPadController : MonoBehaviour
{
    public float force;

    private AudioSource audioSource;
    private static System.Random rnd = new System.Random();

    private void Update()
    {
    }

    private void Start()
    {
        audioSource = GetComponent<AudioSource>();
    }

    public void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.gameObject.tag == "Player")
        {
            GameManager.playerMovement.ResetLaunchPosition();
            GameManager.playerMovement.HasbeenLaunched = false;
            GetComponent<Animator>().SetTrigger("Push");
            // The player is moved to one unit along the pad's up direction before velocity is
            // cleared and the push is applied.
            collision.gameObject.transform.position = transform.position + transform.up;
            GameManager.playerMovement.MakeVelocityZero();
            GameManager.playerMovement.PushPlayer(transform.up * force, false);
            ChallengesCounter.Instance.JumpadUsed();
            GameManager.Instance.NotifyJumpPadUse();

            if (!audioSource.isPlaying) {
                // The pitch falls in [0, 3), because NextDouble is below 1 and Next(1, 4) returns
                // 1 to 3; for example, 0.5 * 2 gives 1.0.
                audioSource.pitch = (float) rnd.NextDouble()*rnd.Next(1, 4);
                audioSource.Play();
            }
        }
    }
}
