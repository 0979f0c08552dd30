/*
 * Handles every trigger and collision contact the player's circle makes: enemies, boulder
 * warnings, lava, hazards, closing-wall arms, floors and walls. Enemy contact either kills the
 * enemy at once or places the player on or beside it and starts an engagement. Both paths drive
 * PlayerMovement (stop, fight mode, dragability) and the shared GameManager flags PlayerIsOnCage
 * and PlayerIsOnFight. Lava either spends an extra life or ends the run, and hazards knock the
 * player down unless a shield is armed. The shield is armed by RegenShield and uses up one charge
 * on each hazard trigger exit. isOnFloor is kept here and read by PlayerMovement for landing and
 * the magic pad.
 */
using UnityEngine;

public class PlayerCollisions : MonoBehaviour
{
    /// <summary>
    /// Set in Awake; PlayerMovement reads isOnFloor through this reference every frame.
    /// </summary>
    public static PlayerCollisions Instance;

    /// <summary>
    /// Cached as a CircleCollider2D so the floor checks can read its radius.
    /// </summary>
    Collider2D collider2D;

    public AudioClip[] sfxHazards;
    public AudioClip reviveSfx;
    PlayerMovement playerMovement;
    public GameObject lava;
    GameObject floor;

    public GameObject teleport;

    public GameObject tapTut;

    /// <summary>
    /// CheckIfEnemyAlive plays Fly only while this is false; nothing in this class assigns it.
    /// </summary>
    public bool enemyAlive = true;
    /// <summary>
    /// Makes the tap hint appear only for the first multi-life enemy this component engages.
    /// </summary>
    bool firstTapEnemy;

    [HideInInspector]
    public bool extraLifeUsed;

    /// <summary>
    /// Charges left on an armed shield; each hazard trigger exit while armed removes one.
    /// </summary>
    int shieldUses = 3;
    /// <summary>
    /// True means no shield is armed: hazards then hurt, and OnTriggerExit2D stops using charges.
    /// </summary>
    bool shieldUsed;

    [HideInInspector]
    public bool isOnFloor;

    private void Awake()
    {
        Instance = this;
        collider2D = GetComponent<CircleCollider2D>();
    }

    private void Start()
    {
        // Found by name so it can be destroyed on death, which lets the player fall freely.
        floor = GameObject.Find("InvisibleBottomFloor");
        playerMovement = GetComponent<PlayerMovement>();
        isOnFloor = true;
        // The run starts unshielded; only RegenShield arms a shield.
        shieldUsed = true;
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        // Any object with MoveEnemies stops moving on contact, whatever its tag, before the tag
        // checks below.
        if (collision.gameObject.GetComponent<MoveEnemies>() != null)
        {
            collision.gameObject.GetComponent<MoveEnemies>().enabled = false;
        }

        if (collision.gameObject.tag == "Enemy")
        {
            EnemyEventManager eveMan = collision.gameObject.GetComponent<EnemyEventManager>();

            // During a jump-pad jump, non-bubble enemies die at once (coins, kill count). A bubble
            // ends the jump and captures the player instead.
            if (GameManager.Instance.OnJumpPadJump)
            {
                if (!collision.gameObject.name.Contains("Bubble"))
                {
                    eveMan.LaunchCoinsOnDeath();
                    ChallengesCounter.Instance.Addkill(eveMan.enemyType);

                    eveMan.KillEnemy();
                }
                else
                {
                    // Bubble capture: snaps onto the bubble, sets the cage flag, enters fight mode
                    // with drag off, and lets the bubble engage.
                    GameManager.Instance.JumpPadJumpFinished();
                    playerMovement.ResetLaunchPosition();
                    isOnFloor = false;
                    GameManager.player.GetComponent<Animator>().SetTrigger("EngagePosition");
                    GameManager.player.GetComponent<Animator>().ResetTrigger("Fly");
                    playerMovement.SuddenStop();
                    transform.position = collision.gameObject.transform.position;
                    GameManager.Instance.PlayerIsOnCage = true;
                    playerMovement.SetOnFight();
                    playerMovement.SetDragability(false);
                    eveMan.Engage();
                }
            }
            else
            {

                // Normal contact: ends travel-distance tracking and cuts speed to 5% before the
                // player is placed.
                playerMovement.ResetLaunchPosition();
                isOnFloor = false;
                GameManager.player.GetComponent<Animator>().SetTrigger("EngagePosition");
                GameManager.player.GetComponent<Animator>().ResetTrigger("Fly");

                playerMovement.SuddenStop();

                // Non-bubble enemies with more than one life get a side-by-side duel. The player
                // teleports 1.5 units to one side, and the two get opposite X scales. The
                // playfield edge at ±2.4 forces the other side.
                if (!collision.gameObject.name.Contains("Bubble") && collision.gameObject.GetComponent<EnemyEventManager>().lives > 1)
                {
                    Instantiate(teleport, transform.position - Vector3.up * 0.25f, Quaternion.identity);
                    if (transform.position.x > collision.gameObject.transform.position.x)
                    {
                        transform.SetScaleX(-1);
                        collision.gameObject.transform.SetScaleX(1);

                        // Example: enemy at x=1.2 with the player to its right gives 2.7, which is
                        // past 2.4. The player goes to -0.3 instead, with both scales swapped.
                        Vector3 skewedPos = collision.gameObject.transform.position + Vector3.right * 1.5f;
                        if (skewedPos.x > 2.4)
                        {
                            skewedPos = collision.gameObject.transform.position - Vector3.right * 1.5f;
                            transform.SetScaleX(1);
                            collision.gameObject.transform.SetScaleX(-1);
                        }
                        transform.position = skewedPos;
                    }
                    else
                    {
                        transform.SetScaleX(1);
                        collision.gameObject.transform.SetScaleX(-1);

                        // Mirror of the branch above. With the enemy at x=-1.2 the left spot would
                        // be -2.7, so the player is moved to 0.3.
                        Vector3 skewedPos = collision.gameObject.transform.position - Vector3.right * 1.5f;
                        if (skewedPos.x < -2.4)
                        {
                            transform.SetScaleX(-1);
                            collision.gameObject.transform.SetScaleX(1);
                            skewedPos = collision.gameObject.transform.position + Vector3.right * 1.5f;
                        }
                        transform.position = skewedPos;
                    }

                    if (!firstTapEnemy)
                    {
                        // The hint is parented to the enemy so it moves with it.
                        GameObject tapHint = Instantiate(tapTut, collision.gameObject.transform.position, Quaternion.identity);
                        tapHint.transform.parent = collision.gameObject.transform;
                        firstTapEnemy = true;
                    }
                    SmoothCamera.combatTarget = collision.gameObject;
                }
                else
                {
                    // Single-life enemies and bubbles: the player sits right on the enemy's
                    // position.
                    transform.position = collision.gameObject.transform.position;
                    if (collision.gameObject.name.Contains("Bubble"))
                    {
                        GameManager.Instance.PlayerIsOnCage = true;
                    }
                }


                playerMovement.SetOnFight();
                playerMovement.SetDragability(false);

                // Enemies with more than one life, bubbles included, start an engagement. Only
                // non-bubble ones mark PlayerIsOnFight, since bubbles use PlayerIsOnCage.
                if (eveMan.lives > 1 && !GameManager.Instance.OnJumpPadJump)
                {
                    eveMan.Engage();

                    if (!collision.gameObject.name.Contains("Bubble"))
                    {
                        GameManager.Instance.PlayerIsOnFight = true;
                    }
                }
                else
                {
                    // Integer Random.Range excludes its maximum, so this yields 0 to 3, one value
                    // per attack trigger.
                    int anim = UnityEngine.Random.Range(0, 4);

                    switch (anim)
                    {
                        case 0:
                            GetComponent<Animator>().SetTrigger("Attack1");
                            break;
                        case 1:
                            GetComponent<Animator>().SetTrigger("Attack2");
                            break;
                        case 2:
                            GetComponent<Animator>().SetTrigger("Attack3");
                            break;
                        case 3:
                            GetComponent<Animator>().SetTrigger("Attack4");
                            break;
                    }
                    // After a one-hit kill, both cage and fight flags are cleared so no engagement
                    // state lingers.
                    eveMan.KillEnemy();
                    if (GameManager.Instance.PlayerIsOnCage)
                    {
                        GameManager.Instance.PlayerIsOnCage = false;
                    }

                    if (GameManager.Instance.PlayerIsOnFight)
                    {
                        GameManager.Instance.PlayerIsOnFight = false;
                    }
                }
            }
        }

        if (collision.gameObject.tag == "BoulderTrigger")
        {
            // The lane enum is passed as its integer value. The trigger is then destroyed so each
            // warning fires once.
            GameManager.warnings.TriggerWarnings((int)collision.gameObject.GetComponent<BoulderTriggerSide>().lane);
            Destroy(collision.gameObject);
        }

        if (collision.gameObject.tag == "Lava")
        {
            // An extra life is spent only if one is in stock and none was used yet. Fight or
            // aiming is cancelled, the stock goes down by one, and the passive button is locked.
            // GonnaUseUmarekawaru sets PlayerMovement's gonnaRes. Its lava check then calls
            // UseMinBoost instead of showing the ad.
            if (PlayerData.Instance.passiveQuantity[PassiveSkills.ExtraLife] > 0 && !extraLifeUsed)
            {
                if (playerMovement.IsMouseHolded)
                {
                    Camera.main.GetComponent<InputManager>().SetOffFight();
                }

                if (playerMovement.OnFight)
                {
                    Camera.main.GetComponent<InputManager>().SetOffFight();
                }

                ChallengesCounter.Instance.AddUse("ExtraLife");
                PlayerData.Instance.passiveQuantity[PassiveSkills.ExtraLife]--;

                GameManager.Instance.passiveButton2.interactable = false;
                GameManager.playerMovement.SetDragability(false);
                GameManager.playerMovement.GonnaUseUmarekawaru();

                SoundManager.Instance.PlayOneShot(reviveSfx);
                extraLifeUsed = true;
            }
            else
            {
                // Death: the floor is removed so nothing stops the fall, fight is exited if
                // active, and DisableAll ends input. PlayerMovement's lava check then handles game
                // over.
                ChallengesCounter.Instance.NotifyDeath();
                Destroy(floor);
                if (playerMovement.OnFight)
                {
                    Camera.main.GetComponent<InputManager>().SetOffFight();
                    this.enabled = false;
                }

                GameManager.playerMovement.DisableAll();
            }

        }

        // Hazards hurt only while no shield is armed. Velocity is zeroed first, so the 350-unit
        // downward push is not added to the previous motion.
        if (collision.gameObject.tag == "Hazard" && shieldUsed == true)
        {
            if (playerMovement.IsMouseHolded)
            {
                Camera.main.GetComponent<InputManager>().SetOffFight();
            }

            if (playerMovement.OnFight)
            {
                Camera.main.GetComponent<InputManager>().SetOffFight();
            }

            Achievements.Instance.Hitted();

            playerMovement.ResetLaunchPosition();
            GameManager.Instance.ResetCombo();
            playerMovement.MakeVelocityZero();
            playerMovement.HasbeenLaunched = false;
            playerMovement.PushPlayer(Vector2.down * 350, false);
            GameManager.player.GetComponent<Animator>().SetTrigger("GetHitted");

            // Sound is chosen by name: "Hazard" plays clip 0 and "Boulder" plays clip 1. A name
            // containing both plays both.
            if (collision.gameObject.name.Contains("Hazard"))
            {
                SoundManager.Instance.PlayOneShot(sfxHazards[0]);
                ChallengesCounter.Instance.TouchedHazzard(collision.gameObject.GetInstanceID());
            }

            if (collision.gameObject.name.Contains("Boulder"))
            {
                SoundManager.Instance.PlayOneShot(sfxHazards[1]);
            }
        }
    }

    private void OnTriggerExit2D(Collider2D collision)
    {
        // Armed-shield path: charges are used on exit, not on entry. Example: after RegenShield,
        // three exits take 3→2→1→0. At 0 the shield is destroyed, one Shield passive is consumed,
        // and shieldUsed makes hazards harmful again.
        if (collision.gameObject.tag == "Hazard" && PlayerData.Instance.passiveQuantity[PassiveSkills.Shield] > 0 && shieldUsed == false)
        {
            shieldUses--;
            GameManager.Instance.ShrinkShield();
            if (shieldUses <= 0)
            {
                ChallengesCounter.Instance.AddUse("Shield");
                GameManager.Instance.DestroyShield();
                PlayerData.Instance.passiveQuantity[PassiveSkills.Shield]--;
                shieldUsed = true;
            }
        }

        // Clears the per-arm flags that OnTriggerStay2D sets, so a crush needs both arms touching
        // at the same time.
        if (collision.gameObject.tag == "ClosingWallsArm")
        {
            if (collision.gameObject.name == "Right")
            {
                rightArm = false;
            }

            if (collision.gameObject.name == "Left")
            {
                leftArm = false;
            }
        }
    }

    bool leftArm;
    bool rightArm;

    public void OnTriggerStay2D(Collider2D collision)
    {
        if (collision.gameObject.tag == "ClosingWallsArm")
        {
            if (collision.gameObject.name == "Right")
            {
                rightArm = true;
            }

            if (collision.gameObject.name == "Left")
            {
                leftArm = true;
            }

            // Both arms touching means a crush. A 1500 downward push with oneHitKill turns
            // dragging off, and the bamboo death is counted. This repeats on every physics step
            // while both stay in contact.
            if (rightArm && leftArm)
            {
                playerMovement.HasbeenLaunched = false;
                playerMovement.PushPlayer(Vector2.down * 1500, true);

                ChallengesCounter.Instance.DeathByBamboo();
            }
        }
    }

    private void OnCollisionEnter2D(Collision2D collision)
    {
        if (collision.gameObject.tag == "NormalFloor" || collision.gameObject.tag == "ClosingWallsArm")
        {
            // Counts as floor only if the other object's pivot is below the bottom of the circle.
            // Example: player at y=2 with radius 0.5 needs the floor pivot below 1.5. The radius
            // is the collider's own value, unscaled.
            if (collision.transform.position.y < transform.position.y - (collider2D as CircleCollider2D).radius)
            {
                isOnFloor = true;
            }
        }

        if (collision.gameObject.tag == "RightWall" || collision.gameObject.tag == "LeftWall")
        {
            ChallengesCounter.Instance.HittedAWall();
        }

        // Any solid contact clears a pending GetHitted trigger and undoes the jump-pad spin from
        // RotatePlayer.
        GetComponent<Animator>().ResetTrigger("GetHitted");
        transform.rotation = Quaternion.identity;
    }

    private void OnCollisionExit2D(Collision2D collision)
    {
        if (collision.gameObject.tag == "NormalFloor" || collision.gameObject.tag == "ClosingWallsArm")
        {
            // Leaving any one floor clears the flag; OnCollisionStay2D sets it again next step if
            // another floor is still touching.
            isOnFloor = false;
        }
    }

    public void OnCollisionStay2D(Collision2D collision)
    {
        if (collision.gameObject.tag == "NormalFloor" || collision.gameObject.tag == "ClosingWallsArm")
        {
            if (collision.transform.position.y < transform.position.y - (collider2D as CircleCollider2D).radius)
            {
                isOnFloor = true;
            }
        }
    }

    public void CheckIfEnemyAlive()
    {
        if (!enemyAlive)
        {
            // Only fires when enemyAlive is false.
            GetComponent<Animator>().SetTrigger("Fly");
        }
    }

    public void RegenShield()
    {
        // Arms a fresh shield with 3 charges; the hazard branches key off shieldUsed.
        shieldUsed = false;
        shieldUses = 3;
    }

    public void EnablePlayerMovement()
    {
        // Movement is re-enabled only outside the tutorial and the store.
        if (!PlayerData.Instance.showTuto && !GameManager.Instance.onStore)
        {
            GameManager.playerMovement.enabled = true;
            GameManager.Instance.optionsButton.interactable = true;
        }
    }
}
