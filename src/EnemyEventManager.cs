/*
 * Runs a tug-of-war fight against one enemy and handles its death, rewards and coins. Engage
 * starts the newLife meter at 100. Each unpaused frame, Update drains the meter by attackSpeed /
 * 6, Tap adds to it, and the combat slider follows it. At 0, EndFight hands the loss to the
 * player; at 200, or with lives at 0 or less, a death trigger fires and the fight flag clears.
 * Objects whose name contains "Bubble" get no starting taunt, a plain Death trigger with no sound,
 * and no rewards or enemy-slain counts.
 */
using UnityEngine;
using System.Collections;

public class EnemyEventManager : MonoBehaviour
{
    /// <summary>
    /// Sent to the Animator's Life parameter at Start; a value of 0 or less also ends a fight as a
    /// defeat for this enemy.
    /// </summary>
    public int lives = 5;
    public EnemyType enemyType;

    public AudioClip[] deathSounds;

    /// <summary>
    /// Tug-of-war meter: 0 means the player loses and 200 means the enemy dies; Engage resets it to
    /// 100.
    /// </summary>
    public float newLife = 100f;
    public int attackSpeed = 2;
    private EnemyState enemyState;
    private bool onFight = false;
    public bool OnFight
    {
        get { return onFight; }
    }

    public GameObject coin;

    /// <summary>
    /// Percent chance that any reward is drawn, compared against a roll of 1 to 100.
    /// </summary>
    public float generalRewardChance;

    [System.Serializable]
    public struct KillRewardItem
    {
        public KillRewardEnum KillRewardItemName;
        public float killRewardAppearChance;
    };

    public KillRewardItem[] possibleRewards;

    public GameObject humo;
    public AudioClip rewardSFX;

    private GameObject combatSlider;
    private bool onPaused = false;

    private float randomWaitForTaunt;

    private Animator anim;
    private InputManager im;
    private SpriteRenderer sr;

    private void Start()
    {
        // The int overload of Random.Range excludes its maximum, so the taunt waits 1 or 2
        // seconds.
        randomWaitForTaunt = Random.Range(1, 3);
        if (!this.name.Contains("Bubble"))
            StartCoroutine(WaitForTaunt());
        combatSlider = GameManager.Instance.combatSlider;
        im = Camera.main.GetComponent<InputManager>();
        anim = GetComponent<Animator>();
        anim.SetInteger("Life", lives);
        sr = GetComponent<SpriteRenderer>();
    }

    private void Update()
    {
        if (onFight && !onPaused)
        {
            // The drain is per frame. With attackSpeed 2 the meter loses 1/3 each frame, so from
            // 100 with no taps it reaches 0 after 300 frames.
            newLife -= attackSpeed / 6f;
            Vector2 enemyPosition = combatSlider.GetComponent<RectTransform>().localPosition;

            // Maps newLife 0..200 onto -58..58; for example, 150 gives t = 0.75 and x = 29. Lerp
            // clamps t, so the slider stays within that range.
            enemyPosition.x = Mathf.Lerp(-58f, 58f, (newLife / 200f));

            combatSlider.GetComponent<RectTransform>().localPosition = enemyPosition;

            GameManager.Instance.combatCanvas.SetActive(true);

            if (newLife <= 0f)
            {
                EndFight();
            }
        }

        if (lives <= 0 || newLife >= 200)
        {
            // Checking and clearing onFight keeps the death trigger and sound to a single frame,
            // even though newLife stays at 200 or above.
            if (onFight)
            {
                if (!this.name.Contains("Bubble"))
                {
                    // Random.Range(0, 4) returns 0 to 3, so one of the four death triggers is
                    // always set.
                    switch (Random.Range(0, 4))
                    {
                        case 0:
                            anim.SetTrigger("Death");
                            break;
                        case 1:
                            anim.SetTrigger("Death2");
                            break;
                        case 2:
                            anim.SetTrigger("Death3");
                            break;
                        case 3:
                            anim.SetTrigger("Death4");
                            break;
                        default:
                            break;
                    }
                    // deathSounds needs at least one clip.
                    SoundManager.Instance.PlayOneShot(deathSounds[Random.Range(0, deathSounds.Length)], 1f);
                }
                else
                    anim.SetTrigger("Death");

                onFight = false;
            }
        }

        CalculateEnemyDirection();
    }

    public void CalculateEnemyDirection()
    {
        // Facing flips only once the player is past the sprite's half-width on either side; while
        // the player is over the sprite, the current facing stays. When exactly four children
        // exist, the fourth is mirrored as well.
        if (GameManager.player.gameObject.transform.position.x <= this.transform.position.x - sr.sprite.bounds.extents.x)
        {
            transform.SetScaleX(-1);
            if (this.transform.childCount == 4)
                transform.GetChild(3).SetScaleX(-1);
        }
        else if (GameManager.player.gameObject.transform.position.x >= this.transform.position.x + sr.sprite.bounds.extents.x)
        {
            transform.SetScaleX(1);
            if (this.transform.childCount == 4)
                transform.GetChild(3).SetScaleX(1);
        }
    }

    public void Tap()
    {
        if (!onFight)
            return;

        // Taps count only in OnTap, which Engage sets and EndFight replaces with Idle.
        if (enemyState == EnemyState.OnTap)
        {
            // Skin 1 against an enemy whose flags include KungFuBrocoli gives 50 per tap, so two
            // taps take the meter from 100 to 200.
            if (PlayerData.Instance.currentSkin == 1 && (enemyType & EnemyType.KungFuBrocoli) != 0)
                newLife += 50;
            else
                newLife += 20;
            GameManager.Shake.StartCoroutine("ShakeCamera");
        }
    }

    public void Engage()
    {
        // Resets the meter and centres the slider, then registers this enemy with the InputManager
        // before setting OnTap and the fight flag.
        GameManager.Instance.combatCanvas.SetActive(true);
        newLife = 100f;
        ResetCombatSlider();

        GameManager.player.GetComponent<Animator>().ResetTrigger("GetHitted");
        GameManager.player.GetComponent<Animator>().ResetTrigger("Fly");
        im.SetEnemy(this.gameObject);
        enemyState = EnemyState.OnTap;
        onFight = true;
    }

    private void DestroyEnemy()
    {
        if (GameManager.Instance.combatCanvas.activeSelf)
            GameManager.Instance.combatCanvas.SetActive(false);

        PlayerCollisions.Instance.enemyAlive = false;

        // A Bubble counts as a destroyed cage; any other enemy counts as a slain enemy of its
        // type.
        if (!this.name.Contains("Bubble"))
        {
            ChallengesCounter.Instance.DestroyedEnemy(enemyType);
            Achievements.Instance.EnemySlain();
        }
        else
            ChallengesCounter.Instance.DestroyCage();

        Object.Destroy(gameObject);
    }

    private void ReleasePlayer()
    {
        // Winning exit: a non-Bubble enemy grants a possible reward, a combo and coins. Then the
        // camera leaves combat framing, and the player is pushed up by 350 and set to fly.
        GameManager.Instance.combatCanvas.SetActive(false);
        if (!this.name.Contains("Bubble"))
        {
            ReleasePossibleReward();
            GameManager.Instance.AddCombo();
            StartCoroutine(InstantiateCoins());
        }

        SmoothCamera.combatTarget = null;

        GameManager.player.GetComponent<Animator>().ResetTrigger("EngagePosition");
        GameManager.player.GetComponent<Animator>().SetTrigger("Fly");
        GameManager.playerMovement.PushPlayer(Vector2.up * 350f, false);
        GameManager.playerMovement.SetOffFight(false);
        GetComponent<BoxCollider2D>().enabled = false;
    }

    public void LaunchCoinsOnDeath()
    {
        GameManager.Instance.AddCombo();
        StartCoroutine(InstantiateCoins());
    }

    public void ReleasePossibleReward()
    {
        if (!this.name.Contains("Bubble"))
        {
            int randomChance;
            int rewardRoll;
            int possibleReward;

            float chanceSum = 0.0f;
            bool reward = false;

            possibleReward = 0;

            // Integer Range(1, 101) gives 1 to 100, so a generalRewardChance of 25 means a 25
            // percent chance.
            randomChance = Random.Range(1, 101);

            if (randomChance <= generalRewardChance)
            {
                rewardRoll = Random.Range(1, 101);
                do
                {
                    // Cumulative walk: with chances 30, 20 and 50 and a roll of 45, entry 0 fails
                    // (45 > 30) and entry 1 passes (45 <= 50). The chances must add up to at least
                    // the roll for the walk to stop inside the array.
                    if (rewardRoll <= possibleRewards[possibleReward].killRewardAppearChance + chanceSum)
                    {
                        reward = true;
                    }
                    else
                    {
                        chanceSum += possibleRewards[possibleReward].killRewardAppearChance;
                        possibleReward++;
                    }
                } while (!reward);

                if (possibleReward <= 3)
                {
                    Debug.Log("REWARD " + possibleRewards[possibleReward].KillRewardItemName);

                    Instantiate(humo, transform.position, Quaternion.identity);
                    SoundManager.Instance.PlayOneShot(rewardSFX, 1f);

                    // Each reward adds one to its stock and is then used or activated at once.
                    switch (possibleRewards[possibleReward].KillRewardItemName)
                    {
                        case KillRewardEnum.Magnet:
                            PlayerData.Instance.activeQuantity[ActiveType.Magnet]++;
                            GameManager.Instance.UsePowerUp("Magnet");
                            break;
                        case KillRewardEnum.Boost:
                            PlayerData.Instance.activeQuantity[ActiveType.Boost]++;
                            GameManager.Instance.UsePowerUp("Boost");
                            break;
                        case KillRewardEnum.Shield:
                            PlayerData.Instance.passiveQuantity[PassiveSkills.Shield]++;
                            GameManager.Instance.ActivateShield();
                            break;
                        default:
                            break;
                    }
                }
            }
        }
    }

    public void EndFight()
    {
        // Losing exit: resets the combo, counts a lost tug-of-war, detaches input, and pushes the
        // player down by 150 with the hit animation. It then hands the enemy back to its
        // MoveEnemies component, which must be present.
        GameManager.Instance.combatCanvas.SetActive(false);
        GameManager.Instance.ResetCombo();
        GameManager.Instance.PlayerIsOnFight = false;

        ChallengesCounter.Instance.LoseTugOfWar();
        im.SetEnemy(null);
        onFight = false;
        enemyState = EnemyState.Idle;
        SmoothCamera.combatTarget = null;
        GameManager.playerMovement.SetOffFight(true);
        if (!this.name.Contains("Bubble"))
        {
            anim.SetTrigger("Attack" + Random.Range(1, 3));
        }

        GameManager.playerMovement.PushPlayer(Vector2.down * 150f, false);

        GameManager.player.GetComponent<Animator>().ResetTrigger("EngagePosition");
        GameManager.player.GetComponent<Animator>().SetTrigger("GetHitted");

        anim.SetTrigger("Idle");

        GetComponent<MoveEnemies>().enabled = true;
        transform.rotation = Quaternion.identity;
    }

    /// <summary>
    /// Spawns comboCounter coins, so the count includes the combo just added. Each lands on the
    /// upper half of a unit circle around the enemy, at 0..180 degrees.
    /// </summary>
    private IEnumerator InstantiateCoins()
    {
        for (int i = 0; i < GameManager.Instance.comboCounter; i++)
        {
            float randomAngle = Random.Range(0, 181);
            Vector3 randomPoint = new Vector3(Mathf.Cos(Mathf.Deg2Rad * randomAngle), Mathf.Sin(Mathf.Deg2Rad * randomAngle), 0);
            Instantiate(coin, transform.position + randomPoint, Quaternion.identity);
            // A wait this short still yields for at least one frame, so the coins appear at about
            // one per frame.
            yield return new WaitForSeconds(0.005f);
        }
    }

    public void RandomTauntTime()
    {
        randomWaitForTaunt = Random.Range(1, 3);
        StartCoroutine(WaitForTaunt());
    }

    private IEnumerator WaitForTaunt()
    {
        yield return new WaitForSeconds(randomWaitForTaunt);
        anim.SetTrigger("Taunt");
    }

    public EnemyState GetEnemyState()
    {
        return enemyState;
    }

    public void ResetCombatSlider()
    {
        Vector2 enemyPosition = combatSlider.GetComponent<RectTransform>().localPosition;
        enemyPosition.x = 0f;
        combatSlider.GetComponent<RectTransform>().localPosition = enemyPosition;
    }

    public void TogglePaused()
    {
        // While paused, the meter and slider freeze but the fight stays active; a second call
        // resumes it.
        onPaused = !onPaused;
    }

    public void KillEnemy()
    {
        // Plays the same random death as Update's win branch, but without the Bubble check and
        // without clearing the fight flag.
        switch (Random.Range(0, 4))
        {
            case 0:
                anim.SetTrigger("Death");
                break;
            case 1:
                anim.SetTrigger("Death2");
                break;
            case 2:
                anim.SetTrigger("Death3");
                break;
            case 3:
                anim.SetTrigger("Death4");
                break;
            default:
                break;
        }

        SoundManager.Instance.PlayOneShot(deathSounds[Random.Range(0, deathSounds.Length)], 1f);
    }
}
