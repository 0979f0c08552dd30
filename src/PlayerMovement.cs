/*
 * Implements slingshot controls. Aiming starts on a press within 3.5 units of the player. The drag
 * sets a clamped travel distance shown by the crosshair and line. Release pushes the player with a
 * fixed force along the normalized direction from the drag point to the player. Each frame Update
 * also checks for falling under the lava, caps flight at the travel distance, flips facing by
 * velocity, and tracks jump-pad spins. Fight mode, invulnerability, crush pushes and pause/resume
 * are driven from outside, mostly by PlayerCollisions, GameManager and InputManager. The crosshair
 * angle comes from RotateArrow.angle.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PlayerMovement : MonoBehaviour
{
    Rigidbody2D rigidbody2D;
    public AudioClip[] slingSounds;
    GameObject crosshair;
    public Transform line;
    public float force;

    public float maxTravelDistance;
    public float minTravelDistance;
    public float magnitudeFactor;

    /// <summary>
    /// Press point in world space; Vector2.zero means no aim is in progress and blocks the release
    /// branch.
    /// </summary>
    Vector2 startPosition;
    Vector2 endPos;

    Vector2 dir;

    Animator anim;

    bool isOnFight;
    bool isMouseHolded;
    /// <summary>
    /// Launch origin for the travel cap; Vector2.zero means the cap is off.
    /// </summary>
    private Vector2 playerLaunchPosition = Vector2.zero;

    bool canDrag = true;
    bool isAlive = true;

    CircleCollider2D collider2D;
    SmoothCamera smoothCamera;

    private Vector2 resultVec;
    /// <summary>
    /// Distance allowed from playerLaunchPosition before SuddenStop; set while dragging or by
    /// SetLaunchPosition.
    /// </summary>
    private float travelDist;

    bool gamePaused;

    public GameObject magicPad;

    public GameObject MagicPadDestroyP;

    public float rotationSpeed;

    /// <summary>
    /// Set only by upward launches (or externally) and cleared after one second or by
    /// PlayerCollisions.
    /// </summary>
    bool hasbeenLaunched;
    float launchTime;

    public Transform target;

    AudioSource audioSource;

    public GameObject tutorialAnimationObj;

    /// <summary>
    /// Set when an extra life is pending, so the lava check revives instead of ending the run.
    /// </summary>
    bool gonnaRes;

    public bool HasbeenLaunched { set { hasbeenLaunched = value; } }

    public bool OnFight {  get { return isOnFight; } }

    public bool IsMouseHolded { get { return isMouseHolded; } }

    public Animator Anim { get { return anim; } }

    private void Start()
    {
        rigidbody2D = GetComponent<Rigidbody2D>();
        collider2D = GetComponent<CircleCollider2D>();
        anim = GetComponent<Animator>();
        smoothCamera = Camera.main.GetComponent<SmoothCamera>();
        crosshair = transform.GetChild(0).gameObject;
        audioSource = GetComponent<AudioSource>();

        // Clears any collision ignores left from Invulnerable.
        Physics2D.IgnoreLayerCollision(LayerMask.NameToLayer("Player"), LayerMask.NameToLayer("Hazard"), false);
        Physics2D.IgnoreLayerCollision(LayerMask.NameToLayer("Player"), LayerMask.NameToLayer("Enemies"), false);
    }

    private void Update()
    {
        if (gamePaused) return;

        //Game over when player hits lava
        if (collider2D.bounds.center.y + collider2D.bounds.extents.y < MoveLava.Instance.transform.position.y)
        {
            if(UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "BlockBuild")
            {
                UnityEngine.SceneManagement.SceneManager.LoadScene("BlockBuild");
            }
            else
            if (gonnaRes)
            {
                GameManager.player.GetComponent<ActiveAbilities>().UseMinBoost();
            }
            else if (!GameManager.Instance.addQuestion.activeSelf)
            {
                GameManager.Instance.ShowAd();
                MoveLava.Instance.canMove = false;
                anim.Play("Fly");
                GetComponent<CircleCollider2D>().enabled = false;
                rigidbody2D.isKinematic = true;
            }
        }

        if (playerLaunchPosition != Vector2.zero)
        {
            // Example: with travelDist 4, once the player is more than 4 units from the launch
            // point, speed drops to 5% and the cap is turned off.
            if (Vector2.Distance(playerLaunchPosition, transform.position) > travelDist)
            {
                SuddenStop();
            }
        }

        // Past here nothing runs after DisableAll until a resume sets isAlive again.
        if (!isAlive) return;

        if (!isOnFight)
        {
            //Flip the colider when changing walls
            if (rigidbody2D.velocity.x >= 1)
            {
                transform.SetScaleX(1);
            }
            else if (rigidbody2D.velocity.x <= -1)
            {
                transform.SetScaleX(-1);
            }
        }

        if (!canDrag) return;

        //multi-touch not supported
        if (Input.touchCount > 1) return;

        //Land behavior
        if (PlayerCollisions.Instance.isOnFloor)
        {
            // Land shows only while grounded and not rising.
            if (rigidbody2D.velocity.y <= 0)
            {
                anim.SetBool("Land", true);
            }
            else
            {
                anim.SetBool("Land", false);
            }
        }
        else
        {
            anim.SetBool("Land", false);
        }

        if (Input.GetMouseButton(0))
        {
            isMouseHolded = true;

            //Camera pan when holding ball close to the walls
            if (Input.mousePosition.x < Screen.width / 7f)
            {
                smoothCamera.MoveCameraXOffset(-0.25f);
            }
            else if (Input.mousePosition.x > Screen.width * 6f / 7f)
            {
                smoothCamera.MoveCameraXOffset(0.25f);
            }
            else
            {
                smoothCamera.SetCameraXOffset(0);
            }

            // While the player is within 3.5 units of the press point it is held still for the
            // aim.
            if (Vector2.Distance(transform.position, startPosition) <= 3.5f)
            {
                MakeVelocityZero();
            }

            endPos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
            resultVec = startPosition - endPos;
            // Example: drag length 2 with magnitudeFactor 1.5 gives 3, then clamped to the min/max
            // travel range.
            travelDist = Mathf.Clamp(resultVec.magnitude * magnitudeFactor, minTravelDistance, maxTravelDistance);
            // Same pivot offset that RotateArrow uses, pushed out along the aim angle by the
            // travel distance.
            crosshair.transform.position = transform.position - new Vector3(0.04f, 0.35f, 0) + Quaternion.Euler(0f, 0f, RotateArrow.angle) * Vector3.right * travelDist;
            // Maps the travel range linearly onto a 0.25 to 1 line scale.
            line.SetScaleX(NormalizeInRange(travelDist, minTravelDistance, maxTravelDistance, 0.25f, 1));

            // Aiming ends any jump-pad jump, so enemy contact then uses the normal branches.
            GameManager.Instance.JumpPadJumpFinished();
        }

        // The GetMouseButton block above already ran this frame with the old startPosition; the
        // new press point takes effect from the next frame.
        if (Input.GetMouseButtonDown(0))
        {

            startPosition = Camera.main.ScreenToWorldPoint(Input.mousePosition);

            // Presses farther than 3.5 units are ignored. The return also skips the rest of Update
            // for this frame.
            if (Vector2.Distance(transform.position, startPosition) > 3.5f)
            {
                startPosition = Vector2.zero;
                return;
            }

            // Airborne launches show the magic pad as a visual platform.
            if (!PlayerCollisions.Instance.isOnFloor)
            {
                magicPad.SetActive(true);
            }

            transform.rotation = Quaternion.identity;
            crosshair.GetComponent<SpriteRenderer>().enabled = true;
            line.gameObject.GetComponent<SpriteRenderer>().enabled = true;

            anim.ResetTrigger("Clash");
            anim.ResetTrigger("Attack1");
            anim.ResetTrigger("Attack2");
            anim.ResetTrigger("Attack3");
            anim.ResetTrigger("Attack4");
            anim.ResetTrigger("GetHitted");
            anim.ResetTrigger("Fly");
            anim.SetBool("JumpPosition", true);
        }

        if (Input.GetMouseButtonUp(0) && startPosition != Vector2.zero)
        {
            launchTime = Time.time;

            // Integer Random.Range excludes its maximum, so any clip index can be picked.
            SoundManager.Instance.PlayOneShot(slingSounds[Random.Range(0, slingSounds.Length)]);
            isMouseHolded = false;
            smoothCamera.SetCameraXOffset(0);
            playerLaunchPosition = transform.position;
            dir = (Vector2)transform.position - endPos;
            dir = dir.normalized;
            // Force is the same whatever the drag length; the drag only sets where SuddenStop cuts
            // the flight.
            rigidbody2D.AddForce(dir * force);

            if (dir.y > 0)
            {
                hasbeenLaunched = true;
            }
            Instantiate(MagicPadDestroyP, magicPad.transform.position, Quaternion.identity);
            magicPad.SetActive(false);
            crosshair.GetComponent<SpriteRenderer>().enabled = false;
            line.gameObject.GetComponent<SpriteRenderer>().enabled = false;
            startPosition = Vector2.zero;

            anim.SetTrigger("Fly");
            anim.SetBool("JumpPosition", false);
            PlayerCollisions.Instance.isOnFloor = false;

            smoothCamera.SetCameraXOffset(0);
        }

        if (hasbeenLaunched)
        {
            if (Time.time - launchTime >= 1f)
            {
                hasbeenLaunched = false;
            }

            // While hasbeenLaunched, with currentSkin 2, the body is stopped as soon as it stops
            // rising.
            if(rigidbody2D.velocity.y <= 0 && PlayerData.Instance.currentSkin == 2)
            {
                rigidbody2D.velocity = Vector2.zero;
            }
        }

        CheckJumpPadJumpState();
    }

    void CheckJumpPadJumpState()
    {
        if (GameManager.Instance.OnJumpPadJump)
        {
            // The jump ends when falling; while rising the player spins.
            if (rigidbody2D.velocity.y < 0)
            {
                GameManager.Instance.JumpPadJumpFinished();
            }
            else
            {
                RotatePlayer();
            }
        }
    }

    public void StartRotateSound()
    {
        if (!audioSource.isPlaying)
        {
            // The stored integer volume is scaled by 0.75; a missing key reads as 0.
            audioSource.volume = .75f * PlayerPrefs.GetInt("sfxVolume");
            audioSource.Play();
        }
    }

    public void PauseRotateSound()
    {
        if(audioSource.isPlaying)
        { 
            audioSource.Pause();
        }
    }

    public void ResumeRotateSound()
    {
        audioSource.UnPause();
    }

    public void StopRotateSound()
    {
        audioSource.Stop();
    }

    void RotatePlayer()
    {
        // Spin direction follows facing: X scale exactly 1 turns clockwise, anything else
        // counter-clockwise, rotationSpeed degrees per frame.
        if(transform.localScale.x == 1)
        { 
        transform.Rotate(new Vector3(0, 0, -rotationSpeed));
        }
        else
        {
            transform.Rotate(new Vector3(0, 0, rotationSpeed));
        }
    }

    public void SetDragability(bool drag)
    {
        canDrag = drag;
    }

    public void SetOnFight()
    {
        isOnFight = true;
        rigidbody2D.velocity = Vector2.zero;
        // Zero gravity keeps the player hanging beside the enemy during the duel.
        rigidbody2D.gravityScale = 0;
    }

    public void SetOffFight(bool defeat)
    {
        isOnFight = false;
        anim.SetBool("JumpPosition", false);
        crosshair.GetComponent<SpriteRenderer>().enabled = false;
        line.gameObject.GetComponent<SpriteRenderer>().enabled = false;
        GameManager.Instance.combatCanvas.SetActive(false);
        startPosition = Vector2.zero;
        rigidbody2D.gravityScale = 1;
        // After a defeat, dragging returns only after invulnerability ends; otherwise it returns
        // after 0.25 seconds.
        if (defeat)
        {
            StartCoroutine(Invulnerable());
        }
        else
        {
            StartCoroutine(WaitForInputRestore());
        }
    }

    IEnumerator WaitForInputRestore()
    {
        yield return new WaitForSeconds(.25f);
        SetDragability(true);
    }

    IEnumerator Invulnerable()
    {
        Physics2D.IgnoreLayerCollision(LayerMask.NameToLayer("Player"), LayerMask.NameToLayer("Hazard"), true);
        Physics2D.IgnoreLayerCollision(LayerMask.NameToLayer("Player"), LayerMask.NameToLayer("Enemies"), true);

        // Ten steps of 0.05 seconds blink the sprite: even steps at half alpha, odd at full. That
        // is about 0.5 seconds of scaled time with hazard and enemy collisions ignored.
        for (int i = 0; i < 10; i++)
        {
            if ((i & 1) == 0)
            {
                GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, 0.5f);
            }
            else
            {
                GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, 1);
            }
            yield return new WaitForSeconds(.05f);
        }
        GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, 1);

        Physics2D.IgnoreLayerCollision(LayerMask.NameToLayer("Player"), LayerMask.NameToLayer("Hazard"), false);
        Physics2D.IgnoreLayerCollision(LayerMask.NameToLayer("Player"), LayerMask.NameToLayer("Enemies"), false);

        SetDragability(true);
    }

    public void PushPlayer(Vector2 direction, bool oneHitKill)
    {
        rigidbody2D.AddForce(direction);
        // A one-hit kill hides the aim visuals and blocks further dragging.
        if (oneHitKill)
        {
            crosshair.SetActive(false);
            line.gameObject.SetActive(false);
            SetDragability(false);
        }
    }

    public void MakeVelocityZero()
    {
        rigidbody2D.velocity = Vector2.zero;
    }

    //makes the player almost completely stop
    public void SuddenStop()
    {
        // Keeps 5% of the speed and turns the travel cap off.
        rigidbody2D.velocity *= 0.05f;
        playerLaunchPosition = Vector2.zero;
    }

    public void DisableAll()
    {
        SuddenStop();
        crosshair.SetActive(false);
        line.gameObject.SetActive(false);
        // Stops Update after the travel check, so input, facing and landing freeze.
        isAlive = false;
    }

    public void ResumeGame()
    {
        StartCoroutine(WaitToResume());
    }

    public void InmediateResume()
    {
        // Resumes at once, without the countdown WaitToResume runs.
        Time.timeScale = 1;
        GetComponent<CircleCollider2D>().enabled = true;
        MoveLava.Instance.canMove = true;
        rigidbody2D.isKinematic = false;
        isAlive = true;
        gamePaused = false;
        crosshair.SetActive(true);
        line.gameObject.SetActive(true);
    }

    IEnumerator WaitToResume()
    {
        GameManager.Instance.SetCountDown(-1);
        // Uses real time and per-frame yields so the countdown runs even if timeScale is 0.
        // Countdown steps are -1 at start, 0 after one second, 1 after two, and 2 at three
        // seconds.
        float start = Time.realtimeSinceStartup;
		
		while(Time.realtimeSinceStartup < start + 3f)
		{
			switch((int)(Time.realtimeSinceStartup - start))
			{
				case 1:
					GameManager.Instance.SetCountDown(0);
					break;
				case 2:
					GameManager.Instance.SetCountDown(1);
					break;
			}
			
			yield return null;
		}

        GameManager.Instance.SetCountDown(2);
        MoveLava.Instance.canMove = true;
        rigidbody2D.isKinematic = false;
        isAlive = true;
        gamePaused = false;
        crosshair.SetActive(true);
        line.gameObject.SetActive(true);
        Camera.main.GetComponent<InputManager>().SetEnemyPause();
        GetComponent<CircleCollider2D>().enabled = true;
        GameManager.Instance.pauseButton.gameObject.SetActive(true);
        Time.timeScale = 1;
    }

    public void ResetLaunchPosition()
    {
        playerLaunchPosition = Vector2.zero;
    }

    public void SetLaunchPosition(Vector2 pos)
    {
        playerLaunchPosition = pos;
        // Externally set launches always use the maximum travel distance.
        travelDist = maxTravelDistance;
    }

    public void Disable()
    {
        gamePaused = true;
        GetComponent<Rigidbody2D>().isKinematic = true;
        this.enabled = false;
    }

    public void SetRollingVolume()
    {
        // Unlike StartRotateSound, the stored value is used without the 0.75 factor.
        audioSource.volume = PlayerPrefs.GetInt("sfxVolume");
    }


    public void DisableMagicPadAndCrosshair()
    {
        magicPad.SetActive(false);
        crosshair.GetComponent<SpriteRenderer>().enabled = false;
        line.gameObject.GetComponent<SpriteRenderer>().enabled = false;
    }

    public void GonnaUseUmarekawaru()
    {
        gonnaRes = true;
        DisableMagicPadAndCrosshair();
    }

    public void ResDone()
    {
        gonnaRes = false;
    }

    float NormalizeInRange(float x, float min, float max, float a, float b)
    {
        // Example: min 2, max 6, x 4, range 0.25 to 1 gives 0.75 × 0.5 + 0.25 = 0.625.
        return (b - a) * (x - min) / (max - min) + a;
    }
}
