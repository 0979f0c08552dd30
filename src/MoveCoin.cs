/*
 * Moves a coin sprite to the HUD object named "CoinPosition" and then adds its multiplier to both
 * the run's and the saved coin counts. Start works out the multiplier from altitude, tints the
 * sprite to match and plays the sound for coins that are not pickups. Update follows one of two
 * paths. In the magnet path, a "PickUp" coin near the player waits, flies to the player and then
 * to the HUD. In the other path it rolls a random drift once, rises for a short time and then
 * homes in on the HUD. Pickups start moving only after LaunchCoin, which player contact triggers.
 */
using System;
using UnityEngine;
using Random = System.Random;

public class MoveCoin : MonoBehaviour
{
    private GameObject positionHUD;

    public Color[] multColors;
    public float speed;
    public bool pickUp;
    public AudioClip coinSound;
    
    private bool move;
    private float timer;
    private int horizontalMovementDirection;
    private int randomIndex;
    private int magnetMovementStage;
    private double horizontalMovementAmplitude;

    private bool coinMovementDiceRolled;
    private bool magnetMovementActivated;
    private double variationOfArrival;
    private float magnetWaitTime;
    private float magnetWaitTimer;

    private int multiplier;
    
    private float magnetVerticalThreshold = 3.0f;
    private float magnetHorizontalThreshold = 3.0f;

    /// <summary>
    /// Static, so every coin draws from one shared generator.
    /// </summary>
    private static Random rnd = new Random();

    private void Start()
    {
        timer = 0.75f;
        coinMovementDiceRolled = false;
        positionHUD = GameObject.Find("CoinPosition");

        magnetMovementActivated = false;
        magnetWaitTimer = 0;
        
        // The cast truncates the product before the integer division. For example, altitude 1600
        // with multiplier 1 gives 1600/800+1 = 3.
        multiplier = (int) (GameManager.Instance.altitudeValue * PlayerData.Instance.multiplier) / 800 + 1;
        if (multiplier > 10)
        {
            multiplier = 10;
        }

        // multColors must hold at least multiplier entries, which means up to 10 because of the
        // clamp.
        GetComponent<SpriteRenderer>().color = multColors[multiplier - 1];
        
        if(!pickUp)
            SoundManager.Instance.PlayOneShot(coinSound, 0.15f);
    }

    private void Update()
    {
        // While the coin stays within range, magnetWaitTime is drawn again each frame, so the wait
        // ends against the latest draw in [0,1).
        if (GameManager.Instance.MagnetActivated && name.Contains("PickUp"))
        {
            Vector3 playerPos = GameManager.player.transform.position;

            if (Mathf.Abs(playerPos.x - transform.position.x) <= magnetHorizontalThreshold)
            {
                if (Mathf.Abs(playerPos.y - transform.position.y) <= magnetVerticalThreshold)
                {
                    magnetWaitTime = (float) rnd.NextDouble();
                    magnetMovementActivated = true;
                }
            }
        }
        
        if (magnetMovementActivated)
        {
            if (magnetMovementStage == 0)
            {
                magnetWaitTimer += Time.deltaTime;
                if(magnetWaitTimer >= magnetWaitTime)
                {
                    SoundManager.Instance.PlayOneShot(coinSound, 0.15f);
                    magnetMovementStage += 1;
                }
            }
            
            else if (magnetMovementStage == 1)
            {
                // During a jump-pad jump the coin moves at speed/3, five times faster than the
                // speed/15 used otherwise.
                if (GameManager.Instance.OnJumpPadJump)
                {
                    transform.position = Vector3.MoveTowards(transform.position, GameManager.player.transform.position,
                    speed / 3f * Time.deltaTime);
                }
                else
                {
                    transform.position = Vector3.MoveTowards(transform.position, GameManager.player.transform.position,
                        speed / 15f * Time.deltaTime);
                }
                if (Vector3.Distance(transform.position, GameManager.player.transform.position) < 0.1f)
                {
                    magnetMovementStage += 1;
                }
            }
            
            else if (magnetMovementStage == 2)
            {
                // At stage 2 the coin has reached the player and now flies on to the HUD point.
                transform.position = Vector3.MoveTowards(transform.position, positionHUD.transform.position,
                    speed / 3f * Time.deltaTime);
                if (Vector3.Distance(transform.position, positionHUD.transform.position) < 0.1f)
                {
                    GameManager.Instance.runCoins += multiplier;
                    PlayerData.Instance.coins += multiplier;
                    Destroy(gameObject);
                }
            }
        }
        
        else if(!coinMovementDiceRolled)
        {
            // The drift is rolled on the first frame that takes the non-magnet path.
            RollDiceOnMovement();
            coinMovementDiceRolled = true;
        }
        else if (!pickUp || (pickUp && move))
        {
            timer -= Time.deltaTime;
            if (timer > 0)
            {
                // For 0.75 s the coin moves sideways at direction times amplitude (0 to 4 units/s)
                // and rises at 5 units/s.
                transform.position += new Vector3((float) (horizontalMovementDirection * horizontalMovementAmplitude * Time.deltaTime), 5 * Time.deltaTime, 0);
            }

            else
            {
                transform.position = Vector3.MoveTowards(transform.position,  positionHUD.transform.position,
                    (float) (speed * 2f + variationOfArrival) * Time.deltaTime);
            }

            if (Vector3.Distance(transform.position, positionHUD.transform.position) < 0.1f)
            {
                GameManager.Instance.runCoins += multiplier;
                PlayerData.Instance.coins += multiplier;
                Destroy(gameObject);
            }
        }
    }

    public void OnTriggerEnter2D(Collider2D other)
    {
        // The !move check stops a coin that is already flying from being launched again.
        if (other.gameObject.tag == "Player" && !move)
        {
            // A pickup under an active magnet is left to the magnet path in Update.
            if (!name.Contains("PickUp") || (name.Contains("PickUp") && !GameManager.Instance.MagnetActivated))
            {
                 LaunchCoin();
            }
        }
    }

    public void LaunchCoin()
    {
        RollDiceOnMovement();
        ChallengesCounter.Instance.CoinPicked();
        move = true;
        SoundManager.Instance.PlayOneShot(coinSound, 0.15f);
    }

    public void RollDiceOnMovement()
    {
        // Next(0, 2) returns 0 or 1, which maps to a direction of 1 or -1.
        randomIndex = rnd.Next(0, 2);
        if (randomIndex % 2 == 0) horizontalMovementDirection = 1;
        else horizontalMovementDirection = -1;
                        
        horizontalMovementAmplitude = rnd.Next(0, 5);
        variationOfArrival = rnd.NextDouble();
    }
}
