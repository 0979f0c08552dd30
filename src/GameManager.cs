using LitJson;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.Analytics;
using UnityEngine.Advertisements;

public class GameManager : MonoBehaviour
{
    // Reference to singleton
    public static GameManager Instance;

    //Prefabs
    public GameObject tutorial;
    public GameObject[] samurais;

    //UI
    public Image comboSprite;
    public Text comboText;
    public Text altitudeText;
    public Text altitudeMultText;
    public Image[] metersImage;
    public int comboCounter = 0;
    public Text coinsText;
    public Image coinsImage;
    public int altitudeValue = 0;
    public int runCoins;

    // Camera Shake Object
    public static CameraShake Shake;

    //Player UI
    public static GameObject player;
    public static PlayerMovement playerMovement;
    public static WarningSignsController warnings;
    public Button activeButton1;
    public Button activeButton2;
    public Button passiveButton1;
    public Button passiveButton2;
    public Button storeButton;
    public Button storeButton2;
    public Button achievementsButton;
    public Button leaderboardsButton;
    public Button optionsButton;
    public Button pauseButton;
    public Button videoReviveButton;
    public Button moneyReviveButton;
    private int lastPressedReviveButton = 0;
    private int singleGameAdsViewed = 0;

    //Canvas
    public GameObject addQuestion;
    public GameObject loseCanvas;
    public GameObject storeObject;
    public GameObject storeObject2;
    public GameObject pauseCanvas;
    public Image countDown;
    public Sprite[] countDownImages;
    public Sprite[] actives;
    public Sprite[] passives;
    public GameObject combatCanvas;
    public GameObject combatSlider;
    public GameObject loadingAnim;
    public GameObject challengesBanner;
    public GameObject BombImage;

    //Store
    public GameObject storeTrans;
    public bool onStore = false;

    //Cellphone Upside Down Checker
    private bool cellphoneUpsideDown = false;

    //Boss Fight checker
    bool playerIsOnCage = false;
    bool playerIsOnFight = false;

    //Audio tracks
    public AudioClip openStore;
    public AudioClip countDownClip;
    public AudioClip countDownClipGo;

    //Audio Mixer Snapshots
    public AudioMixerSnapshot pausedSnap;
    public AudioMixerSnapshot unPausedSnap;

    //Coin updater
    private float coinUpdateTimer = 0;
    private bool coinTextUpdateInitialSetup = false;

    //Combo updater
    private float comboUpdateTimer = 0;
    private bool comboTextUpdateInitialSetup = false;
    private bool comboTextUpdatActivated = false;

    //Magnet Check
    private bool magnetActivated = false;

    // Banner Ad
    bool bannerLoaded;
    GoogleMobileAds.Api.BannerView bannerAdd;

    // AdMob Ad
    GoogleMobileAds.Api.InterstitialAd admobAd;
    bool addFailedToLoad = false;

    //Jump Pad Check
    private bool onJumpPadJump = false;

    //New Record Check
    private bool newRecordNotificationShown = false;

    //Logo Breaked Check
    public bool logoBreaked = false;

    // Admob AD flags
    bool admobadclosed;
    bool checkAdMobAd;
    float timeDiff;

    //Dictionary wutg all the text per language loaded
    public Dictionary<string, string> languageTexts = new Dictionary<string, string>();

    //UI Powerups overlay
    public GameObject samsaraHUD;
    public GameObject shieldHUD;
    public GameObject bombHUD;
    public GameObject boostHUD;

    //UI Buy Continue
    public int instantRevivePrice;
    public Button videoSkip;
    public Button videoSkip2;

    // This function set the GameManager as the Singleton of the game
    // The awake function happen before the start so the Singleton will be set before the start function
    void Awake()
    {
        Instance = this; // Singleton

        Application.targetFrameRate = 60;

        Advertisement.debugMode = true;
    }

    private void OnEnable()
    {
        runCoins = 0;
        lastPressedReviveButton = 0;
        altitudeMultText.text = "x" + PlayerData.Instance.multiplier.ToString("F1");
        SoundManager.Instance.TransitionSnapshots(pausedSnap, unPausedSnap, .5f);
        RequestBanner();

        playerIsOnCage = false;
        playerIsOnFight = false;

        singleGameAdsViewed = 0;

        GetComponent<ChallengesCounter>().enabled = true;

        player = Instantiate(samurais[PlayerData.Instance.currentSkin], new Vector3(0f, 0.9f, 1), Quaternion.identity);

        int selected = PlayerData.Instance.currentSkin;
        Analytics.CustomEvent("currentSkin", new Dictionary<string, object>
        {
          { "skin", selected }
        });

        MoveLava.Instance.canMove = false;

        Shake = GameObject.Find("Main Camera").GetComponent<CameraShake>();
        playerMovement = player.GetComponent<PlayerMovement>();
        warnings = GameObject.Find("Warning Signs").GetComponent<WarningSignsController>();

        if (SceneManager.GetActiveScene().name != "MainGame")
        {
            playerMovement.enabled = true;
        }

        coinsText.text = PlayerData.Instance.coins.ToString();

        coinTextUpdateInitialSetup = false;

        comboTextUpdateInitialSetup = false;
        comboTextUpdatActivated = false;

        onJumpPadJump = false;

        newRecordNotificationShown = false;

        logoBreaked = false;

        if (PlayerData.Instance.showTuto)
        {
            tutorial.SetActive(true);
        }
    }

    /// Check for combos and show them on UI corner left of the screen
    private void Update()
    {
        //Combos
        if (comboSprite != null)
        {
            //Activate or deactivate the combo image on the corner of the screen
            if (comboCounter >= 1)
            {
                comboSprite.enabled = true;
            }
            else
            {
                comboSprite.enabled = false;
            }

            //Altitude
            if (altitudeValue < player.transform.position.y - 1)
            {
                altitudeValue = Mathf.RoundToInt(player.transform.position.y - 1 < 0 ? 0 : player.transform.position.y - 1);
            }

            string stringDistance = Mathf.FloorToInt(altitudeValue * PlayerData.Instance.multiplier).ToString();
            if (pauseButton.IsActive())
            {
                if (stringDistance.Length <= 4)
                {
                    metersImage[0].gameObject.SetActive(true);
                    metersImage[1].gameObject.SetActive(false);
                    metersImage[2].gameObject.SetActive(false);

                    altitudeText.text = stringDistance;
                }
                else if (stringDistance.Length <= 7)
                {
                    metersImage[0].gameObject.SetActive(false);
                    metersImage[1].gameObject.SetActive(true);
                    metersImage[2].gameObject.SetActive(false);

                    altitudeText.text = stringDistance;
                }
                else
                {
                    metersImage[0].gameObject.SetActive(false);
                    metersImage[1].gameObject.SetActive(false);
                    metersImage[2].gameObject.SetActive(true);

                    altitudeText.text = stringDistance;
                }
            }

            //Coins
            if (int.Parse(coinsText.text) < PlayerData.Instance.coins)
            {
                UpdateCoinsOnText();
            }

            if (comboTextUpdatActivated)
            {
                UpdateComboUIText();
            }
        }

        //Check the device orientation
        CheckDeviceOrientation();

        if (!newRecordNotificationShown)
        {
            CheckNewAltitudeRecord();
        }

        // Check if add has been loaded during the game
        if (checkAdMobAd)
        {

            float dif = Time.time - timeDiff;
            if (dif > 3.0f)
            {
                checkAdMobAd = false;
                return;
            }
            else if (!admobAd.IsLoaded())
            {
                Debug.Log("AdMob Fail");
                checkAdMobAd = false;
                singleGameAdsViewed++;
                InstantRevive();
            }
            else
            {
                admobAd.Show();
                checkAdMobAd = false;
                singleGameAdsViewed++;
                return;
            }
        }

        //Check if the ad has been closed
        if (admobadclosed)
        {
            InstantRevive();
            admobadclosed = false;
        }
    }

    // Checks once the player has achieved a new max altitude record
    private void CheckNewAltitudeRecord()
    {
        int floorAltitude = Mathf.FloorToInt(altitudeValue * PlayerData.Instance.multiplier);

        if(PlayerData.Instance.maxAltitude != 0 && floorAltitude > PlayerData.Instance.maxAltitude)
        {
            ChallengeNotificationManager.instance.AddNotificatonToQueue("", 2);
            newRecordNotificationShown = true;
        }
    }

    // Function that update the Coins UI when the player collect them
    public void UpdateCoinsOnText()
    {
        if (!coinTextUpdateInitialSetup)
        {
            coinsText.fontSize = 100;
            coinTextUpdateInitialSetup = true;
            coinUpdateTimer = 0;
        }
        else
        {
            coinUpdateTimer += Time.deltaTime;

            if (coinUpdateTimer > 0.01f)
            {
                int newCoinValue = int.Parse(coinsText.text);
                newCoinValue += 1;

                coinsText.text = newCoinValue.ToString();
                coinsText.fontSize = 62;
                coinTextUpdateInitialSetup = false;
            }
        }
    }

    // Function that update the UI Combo overlay when the player collect combo
    public void UpdateComboUIText()
    {
        if (!comboTextUpdateInitialSetup)
        {
            comboText.fontSize = 135;
            comboTextUpdateInitialSetup = true;
            comboUpdateTimer = 0;
        }
        else
        {
            comboUpdateTimer += Time.deltaTime;

            if (comboUpdateTimer > 0.1f)
            {
                comboText.fontSize = 95;
                comboTextUpdateInitialSetup = false;
                comboTextUpdatActivated = false;
            }
        }
    }

    // When the player collect a Coin
    public void AddCombo()
    {
        ChallengesCounter.Instance.AddCombo();

        if (comboCounter <= 19)
        {
            comboCounter += 1;
        }

        comboText.text = comboCounter.ToString().PadLeft(2, '0');
        comboTextUpdatActivated = true;
    }

    // When the player collide against an obstacle
    public void ResetCombo()
    {
        comboCounter = 0;
        comboText.text = "";
    }

    public void ShowAd()
    {
        //activate the add play buttons
        videoSkip.interactable = true;
        videoSkip2.interactable = true;

        if (PlayerData.Instance.coins < instantRevivePrice)
        {
            moneyReviveButton.interactable = false;
        }
        else
        {
            moneyReviveButton.interactable = true;
        }

        if (singleGameAdsViewed == 2)
        {
            SendEndGameAnalytics();
            loseCanvas.SetActive(true);
            ChallengeNotificationManager.instance.DeactivateNotificationAnimation();
            singleGameAdsViewed = -1;
            PlayerData.Instance.SaveGame();
        }
        else if (singleGameAdsViewed == 1)
        {
            // Previosuly used Continue menu
            if (lastPressedReviveButton == 1)
            {
                videoReviveButton.interactable = false;
                moneyReviveButton.interactable = true;
            }
            if (lastPressedReviveButton == 2)
            {
                videoReviveButton.interactable = true;
                moneyReviveButton.interactable = false;
            }
            SoundManager.Instance.TransitionSnapshots(unPausedSnap, pausedSnap, .5f);
            bannerAdd.Show();
            addQuestion.SetActive(true);
        }
        else if (singleGameAdsViewed == 0)
        {
            SoundManager.Instance.TransitionSnapshots(unPausedSnap, pausedSnap, .5f);
            bannerAdd.Show();
            addQuestion.SetActive(true);
        }
    }

    void HandleShowResult(ShowResult result)
    {
        switch (result)
        {
            case ShowResult.Finished:
                Analytics.CustomEvent("videoRevive");
                InstantRevive();
                break;
            case ShowResult.Failed:
                Debug.Log("Unity Show Fail");
                if (addFailedToLoad == false)
                {
                    checkAdMobAd = true;
                    timeDiff = Time.time;
                }
                else
                {
                    singleGameAdsViewed++;
                    InstantRevive();
                }
                break;
        }
    }

    public void ShowVideo()
    {
        lastPressedReviveButton = 1;
        bannerAdd.Hide();

        ChallengesCounter.Instance.WatchVideoChallenge();
        RequestInterstitial();
        StartCoroutine(VideoLoad());

        videoReviveButton.interactable = false;
        moneyReviveButton.interactable = false;

        videoSkip.interactable = false;
        videoSkip2.interactable = false;
    }

    public void BuyInstantRevive()
    {
        lastPressedReviveButton = 2;
        if (PlayerData.Instance.coins >= instantRevivePrice)
        {
            bannerAdd.Hide();
            singleGameAdsViewed++;
            PlayerData.Instance.coins -= instantRevivePrice;
            coinsText.text = PlayerData.Instance.coins.ToString();
            Analytics.CustomEvent("coinRevive");
            InstantRevive();
        }
    }

    private void InstantRevive()
    {
        SoundManager.Instance.TransitionSnapshots(pausedSnap, unPausedSnap, .5f);
        addQuestion.SetActive(false);
        MoveLava.Instance.RestartPosition();
        playerMovement.GetComponent<Rigidbody2D>().isKinematic = true;
        player.transform.position = new Vector3(Camera.main.transform.position.x, Camera.main.transform.position.y, 1);
        RevivePlayer();
    }

    public IEnumerator VideoLoad()
    {
        float time = 0;

        if(Advertisement.isInitialized == false)
        {
            Advertisement.Initialize("YOUR_UNITY_ADS_GAME_ID");
        }

        while (Advertisement.IsReady() == false)
        {
            yield return new WaitForSeconds(0.1f);
            time += 0.1f;
            if (time > 3.0f) break; // Time out
        }

        if (Advertisement.IsReady())
        {
            Time.timeScale = 0;
            singleGameAdsViewed++;
            var options = new ShowOptions { resultCallback = HandleShowResult };
            Advertisement.Show("rewardedVideo", options);
            pauseButton.gameObject.SetActive(false);
            MoveLava.Instance.RestartPosition();
            playerMovement.GetComponent<Rigidbody2D>().isKinematic = true;
            player.transform.position = new Vector3(Camera.main.transform.position.x, Camera.main.transform.position.y, 1);
        }
        else if(addFailedToLoad == false)
        {
            Debug.Log("Unity Ready Fail");
            yield return null;
            checkAdMobAd = true;
            timeDiff = Time.time;
        }
        else{
            yield return null;

            Debug.Log("TOTAL FAIL");
            singleGameAdsViewed++;
            InstantRevive();
        }
    }

    public void VideoNotShowed()
    {
        bannerAdd.Hide();
        ChallengesCounter.Instance.EndRun();
        SendEndGameAnalytics();
        loseCanvas.SetActive(true);
        ChallengeNotificationManager.instance.DeactivateNotificationAnimation();
        PlayerData.Instance.SaveGame();
    }

    public void SendEndGameAnalytics()
    {
        SaveAltitude();
        Achievements.Instance.EndGameAchievements(altitudeValue, runCoins);
        SocialPlatforms.Instance.PostScoreToLeaderborad("YOUR_LEADERBOARD_ID_RUN_COINS", runCoins);
        SocialPlatforms.Instance.PostScoreToLeaderborad("YOUR_LEADERBOARD_ID_TOTAL_COINS", PlayerData.Instance.totalCoins);
        Analytics.CustomEvent("gameOver", new Dictionary<string, object>
      {
        { "coins", runCoins},
        { "altitude", PlayerData.Instance.altitude},
        { "block", LevelGenerator.debugString }
      });
    }

    // SAVE altitude player
    private void SaveAltitude()
    {
        int roundedAltitude = Mathf.FloorToInt(altitudeValue * PlayerData.Instance.multiplier);

        PlayerData.Instance.altitude = roundedAltitude;
        if (roundedAltitude > PlayerData.Instance.maxAltitude)
        {
            PlayerData.Instance.maxAltitude = roundedAltitude;
            SocialPlatforms.Instance.PostScoreToLeaderborad("YOUR_LEADERBOARD_ID_MAX_ALTITUDE", PlayerData.Instance.maxAltitude);
        }
    }

    public void InitButtons()
    {
        ActivateBoostUI();

        ActivateMagnetUI();

        ActivateShieldUI();

        ActivateExtralifeUI();

        coinsImage.enabled = true;

        //Deactivate Store Button
        storeButton.gameObject.SetActive(false);
        storeButton2.gameObject.SetActive(false);
        optionsButton.gameObject.SetActive(false);
        achievementsButton.gameObject.SetActive(false);
        leaderboardsButton.gameObject.SetActive(false);
        pauseButton.gameObject.SetActive(true);

        altitudeText.gameObject.SetActive(true);
        altitudeMultText.gameObject.SetActive(true);
        coinsText.gameObject.SetActive(true);
        coinsText.text = PlayerData.Instance.coins.ToString();
        coinsText.fontSize = 62;

        logoBreaked = true;
        MoveLava.Instance.canMove = true;

        GameObject.Find("MainCanvas").GetComponent<Animator>().Play("PowerUpUseAnim");

        StartCoroutine(ActiveDesTime());
    }

    private IEnumerator ActiveDesTime()
    {
        yield return new WaitForSeconds(5f);

        //Deactive powers Ui
        activeButton2.gameObject.SetActive(false);
        activeButton2.interactable = false;

        passiveButton1.gameObject.SetActive(false);
        passiveButton1.interactable = false;
    }

    //Activate the active button UI if its available
    public void ActivateBoostUI()
    {
        if (PlayerData.Instance.activeQuantity.ContainsKey(ActiveType.Boost))
        {
            if (PlayerData.Instance.activeQuantity[ActiveType.Boost] > 0)
            {
                activeButton2.gameObject.SetActive(true);
                activeButton2.interactable = true;
            }
        }
    }

    // Activate the magnet UI if its available
    public void ActivateMagnetUI()
    {
        if (PlayerData.Instance.activeQuantity.ContainsKey(ActiveType.Magnet))
        {
            if (PlayerData.Instance.activeQuantity[ActiveType.Magnet] > 0)
            {
                activeButton1.gameObject.SetActive(true);
                activeButton1.interactable = true;
            }
        }
    }

    // Activate the shield UI if its available
    public void ActivateShieldUI()
    {
        if (PlayerData.Instance.passiveQuantity.ContainsKey(PassiveSkills.Shield))
        {
            if (PlayerData.Instance.passiveQuantity[PassiveSkills.Shield] > 0)
            {
                passiveButton1.gameObject.SetActive(true);
                passiveButton1.interactable = true;
            }
        }
    }

    // Activate the extra life UI if its available
    public void ActivateExtralifeUI()
    {
        if (PlayerData.Instance.passiveQuantity.ContainsKey(PassiveSkills.ExtraLife))
        {
            if (PlayerData.Instance.passiveQuantity[PassiveSkills.ExtraLife] > 0)
            {
                passiveButton2.gameObject.SetActive(true);
                passiveButton2.interactable = true;
            }
        }
    }

    public void LoadStore(int store)
    {
        SoundManager.Instance.PlayOneShot(openStore);

        int selected = store == 0 ? 0 : 1;
        Analytics.CustomEvent("storeOpened", new Dictionary<string, object>
        {
            {"store", selected == 0 ? "powerUps" : "skins"}
        });

        HideUI();

        storeTrans.SetActive(true);
        if (store == 0)
        {
            storeObject.SetActive(true);
        }
        if (store == 1)
        {
            storeObject2.SetActive(true);
        }
    }

    public void CloseStore()
    {
        Destroy(player);
        onStore = false;

        optionsButton.interactable = false;

        player = Instantiate(samurais[PlayerData.Instance.currentSkin], new Vector3(0f, 0.9f, 1), Quaternion.identity);
        playerMovement = player.GetComponent<PlayerMovement>();

        storeTrans.SetActive(false);
        ShowUI(true);
    }

    public void ShrinkShield()
    {
        player.transform.GetChild(1).transform.localScale -= new Vector3(0.2f, 0.2f);
    }

    public void DestroyShield()
    {
        player.transform.GetChild(1).gameObject.GetComponent<Animator>().Play("ShieldBreak");
        player.transform.GetChild(1).transform.localScale = new Vector3(1.3f, 1.3f);
    }

    public void ActivateShield()
    {
        player.GetComponent<PlayerCollisions>().RegenShield();
        player.transform.GetChild(1).gameObject.SetActive(true);

        passiveButton1.gameObject.SetActive(false);
        passiveButton1.interactable = false;
    }

    // Called by the tutorial's button: ends the tutorial and lets the player move
    public void CloseTutorial()
    {
        PlayerData.Instance.showTuto = false;
        tutorial.SetActive(false);
        player.GetComponent<PlayerCollisions>().EnablePlayerMovement();
    }

    public void ShowLoseScreen()
    {
        loseCanvas.SetActive(true);
        ChallengeNotificationManager.instance.DeactivateNotificationAnimation();
    }

    public void HideUI()
    {
        //Buttons
        optionsButton.interactable = false;
        storeButton.interactable = false;
        achievementsButton.interactable = false;
        leaderboardsButton.interactable = false;

        //Disable player till the store is closed
        playerMovement.enabled = false;
    }

    public void ShowUI(bool fromStore)
    {
        //Buttons
        storeButton.interactable = true;
        achievementsButton.interactable = true;
        leaderboardsButton.interactable = true;

        if (fromStore == false)
        {
            playerMovement.enabled = true;
        }
    }

    //Save the game when the player exit it
    public void OnApplicationQuit()
    {
        if (SceneManager.GetActiveScene().name == "MainGame")
        {
            PlayerData.Instance.SaveGame();
        }
    }

    //Show the pause Canvas and Stop the game
    public void ShowPause()
    {
        //Hide the pause Button
        pauseButton.gameObject.SetActive(false);

        pauseCanvas.SetActive(true);

        storeButton.interactable = false;
        achievementsButton.interactable = false;
        leaderboardsButton.interactable = false;

        Time.timeScale = 0;
    }

    public void SetCountDown(int number)
    {
        // Avoid enter 3 times
        if (!countDown.enabled)
        {
            SoundManager.Instance.PlayOneShot(countDownClip);
            countDown.enabled = true;
            countDown.sprite = countDownImages[0];

        }
        switch (number)
        {
            case 2:
                countDown.enabled = false;
                SoundManager.Instance.PlayOneShot(countDownClipGo);
                break;
            case 1:
                if (countDown.sprite != countDownImages[2])
                {
                    countDown.sprite = countDownImages[2];
                    SoundManager.Instance.PlayOneShot(countDownClip);
                }
                break;
            case 0:
                if (countDown.sprite != countDownImages[1])
                {
                    countDown.sprite = countDownImages[1];
                    SoundManager.Instance.PlayOneShot(countDownClip);
                }
                break;
        }
    }

    //Activate back the pause button
    public void ActivatePauseButton()
    {
        pauseButton.gameObject.SetActive(true);
    }

    public void UsePowerUp(string name)
    {
        player.GetComponent<ActiveAbilities>().UseActiveAbility(name);
    }

    public void NotifyJumpPadUse()
    {
        onJumpPadJump = true;
        player.GetComponent<Animator>().SetBool("JumpPadRotate", true);

        player.GetComponent<PlayerMovement>().StartRotateSound();
    }

    public void PuaseJumpPadUseSound()
    {
        player.GetComponent<PlayerMovement>().PauseRotateSound();
    }
    public void ResumeJumPadUseSound()
    {
        player.GetComponent<PlayerMovement>().ResumeGame();
    }

    public void JumpPadJumpFinished()
    {
        player.transform.rotation = Quaternion.identity;
        onJumpPadJump = false;
        player.GetComponent<Animator>().SetBool("JumpPadRotate", false);

        //Stop sound
        player.GetComponent<PlayerMovement>().StopRotateSound();
    }

    // Function that update the device orientation checker
    private void CheckDeviceOrientation()
    {
        if (Input.acceleration.y >= .5)
        {
            cellphoneUpsideDown = true;
        }
        else
        {
            cellphoneUpsideDown = false;
        }
    }

    public void RevivePlayer()
    {
        player.transform.position = new Vector3(player.transform.position.x, Camera.main.transform.position.y - 4, player.transform.position.z);
        playerMovement.InmediateResume();
        player.GetComponent<ActiveAbilities>().UseMinBoost();
        Instance.ActivatePauseButton();
    }

    public void NotifyChallengeCompletition(string Description)
    {
        ChallengeNotificationManager.instance.AddNotificatonToQueue(Description, 1);
    }

    // Getters and Setters

    public bool CellphoneIsUpsideDown
    {
        get { return cellphoneUpsideDown; }
    }

    public bool PlayerIsOnCage
    {
        get { return playerIsOnCage; }
        set { playerIsOnCage = value; }
    }

    public bool PlayerIsOnFight
    {
        get { return playerIsOnFight; }
        set { playerIsOnFight = value; }
    }

    public bool OnJumpPadJump
    {
        get { return onJumpPadJump; }
        set { onJumpPadJump = value; }
    }

    public bool MagnetActivated
    {
        get { return magnetActivated; }
        set { magnetActivated = value; }
    }

    // Admob Functions
    private void RequestBanner()
    {
        #if UNITY_EDITOR
            string adUnitId = "YOUR_ADMOB_BANNER_AD_UNIT_ID";
        #else
            string adUnitId = "YOUR_ADMOB_BANNER_AD_UNIT_ID";
        #endif

        // Create a 320x50 banner at the bottom of the screen.
        bannerAdd = new GoogleMobileAds.Api.BannerView(adUnitId, GoogleMobileAds.Api.AdSize.Banner, GoogleMobileAds.Api.AdPosition.Bottom);

        // Create an empty ad request.
        GoogleMobileAds.Api.AdRequest request = new GoogleMobileAds.Api.AdRequest.Builder().Build();

        // Load the banner with the request.
        bannerAdd.LoadAd(request);

        bannerAdd.OnAdFailedToLoad += BannerAdd_OnAdFailedToLoad;
        bannerAdd.OnAdLoaded += BannerAdd_OnAdLoaded;

        bannerAdd.Hide();
    }
    // Called when the Banner Add has been Loaded
    private void BannerAdd_OnAdLoaded(object sender, System.EventArgs e)
    {
        Debug.Log("Banner Loaded");
    }
    // Called when the Banner has failed to load
    private void BannerAdd_OnAdFailedToLoad(object sender, GoogleMobileAds.Api.AdFailedToLoadEventArgs e)
    {
        Debug.Log("Banner Load Error: " + e.Message);
    }

    private void RequestInterstitial()
    {
        #if UNITY_EDITOR
            string adUnitId = "YOUR_ADMOB_INTERSTITIAL_AD_UNIT_ID";
        #else
            string adUnitId = "YOUR_ADMOB_INTERSTITIAL_AD_UNIT_ID";
        #endif

        admobAd = new GoogleMobileAds.Api.InterstitialAd(adUnitId);

        // Called when the ad is closed.
        admobAd.OnAdClosed += AdmobAd_OnAdClosed;
        // Called when an ad request has successfully loaded.
        admobAd.OnAdLoaded += AdmobAd_OnAdLoaded;
        // Called when an ad request failed to load.
        admobAd.OnAdFailedToLoad += AdmobAd_OnAdFailedToLoad;

        // Create an empty ad request.
        GoogleMobileAds.Api.AdRequest request = new GoogleMobileAds.Api.AdRequest.Builder().Build();
        // Load the interstitial ad with the request.
        admobAd.LoadAd(request);
    }

    private void AdmobAd_OnAdFailedToLoad(object sender, GoogleMobileAds.Api.AdFailedToLoadEventArgs e)
    {
        Debug.Log("Interstitial Failed to load: " + e.Message);
        addFailedToLoad = true;
    }

    private void AdmobAd_OnAdLoaded(object sender, System.EventArgs e)
    {
        Debug.Log("Interstitial Loaded Correctly");
    }

    private void AdmobAd_OnAdClosed(object sender, System.EventArgs e)
    {
        admobadclosed = true;
    }
}
