/*
 * Tests the rising lava and the revive flow that follows a death, each test starting from the
 * fresh scene and save folder the GameTest base sets up. Tests drive the game through base
 * helpers. StartRun begins a run. Die pushes the player into the lava until the revive question or
 * the lose screen opens. Revived then waits for the question to close and checks that play
 * resumed. The revive choices are called directly through the game's own methods, with the ads
 * switched by static simulate flags, and after a run ends the save file and the posted scores are
 * read back.
 */
using System.IO;
using GooglePlayGames.Native;
using UnityEngine;
using UnityEngine.Advertisements;
using Xunit;

public class LavaTests : GameTest
{
    /// <summary>
    /// Shortcut to the one lava object, reached through the static MoveLava.Instance.
    /// </summary>
    static Transform Lava { get { return MoveLava.Instance.transform; } }

    static Rigidbody2D Body { get { return Player.GetComponent<Rigidbody2D>(); } }

    /// <summary>
    /// Waits up to 1000 frames for the revive question to close, then checks the state every revive
    /// path must end in: time scale back at 1 (the video path sets it to 0), the lava allowed to
    /// move again and the player moving upward.
    /// </summary>
    static void Revived()
    {
        for (int i = 0; i < 1000 && Game.addQuestion.activeSelf; i++)
            Frames(1);
        Assert.False(Game.addQuestion.activeSelf);
        Assert.Equal(1f, Time.timeScale);
        Assert.True(MoveLava.Instance.canMove);
        Assert.True(Body.velocity.y > 0f);
    }

    [Fact]
    public void LavaRisesAndIsPulledUpBehindTheClimbingCamera()
    {
        StartRun();
        float start = Lava.position.y;
        // One second of frames raises the lava by 0.6, checked to two decimal places.
        Seconds(1);
        Assert.Equal(start + 0.6f, Lava.position.y, 2);

        // Three climbs take about four seconds, which at 0.6 a second would raise the lava only
        // about 2.4. Ending above 10 and at most 8 under the camera shows the lava is pulled up
        // behind the camera.
        for (int i = 0; i < 3; i++)
        {
            Sling(new Vector3(0.5f, -4f, 0f));
            Seconds(1);
        }
        Assert.True(Lava.position.y > 10f);
        Assert.True(Camera.main.transform.position.y - Lava.position.y <= 8f);
    }

    [Fact]
    public void TouchingLavaKillsAndFallingUnderItAsksToRevive()
    {
        StartRun();
        // Contact alone removes the invisible bottom floor so the player can fall, but it opens no
        // question. Only Die, which keeps stepping until the player is under the lava, reaches it.
        TouchLava();
        Frames(1);
        Assert.Null(GameObject.Find("InvisibleBottomFloor"));
        Assert.False(Game.addQuestion.activeSelf);

        Die();
        // While the question shows, the player is frozen: the lava stops, the collider is off and
        // the body is kinematic.
        Assert.True(Game.addQuestion.activeSelf);
        Assert.False(MoveLava.Instance.canMove);
        Assert.False(Player.GetComponent<CircleCollider2D>().enabled);
        Assert.True(Body.isKinematic);
    }

    [Fact]
    public void ExtraLifeLiftsPlayerOutOfLavaOnceAndGivesDragBack()
    {
        // Two saved extra lives. Touching the lava spends one at once (2 to 1) and disables the
        // second passive button, so only one is used per run.
        Save(s => s.extraLifeQuantity = 2);
        StartRun();
        TouchLava();
        Assert.Equal(1, PlayerData.Instance.passiveQuantity[PassiveSkills.ExtraLife]);
        Assert.False(Game.passiveButton2.interactable);

        Seconds(2);
        Assert.False(Game.addQuestion.activeSelf);
        Assert.True(Player.GetComponent<CircleCollider2D>().bounds.min.y > Lava.position.y);
        // Dragging 2 units right must launch the player left faster than 5 a second, so the sling
        // works again after the lift.
        Sling(Vector3.right * 2f);
        Assert.True(Body.velocity.x < -5f);

        // A second death in the same run leaves the remaining life unspent (still 1) and opens the
        // question instead.
        Die();
        Assert.True(Game.addQuestion.activeSelf);
        Assert.Equal(1, PlayerData.Instance.passiveQuantity[PassiveSkills.ExtraLife]);
    }

    [Fact]
    public void CoinReviveSpendsPriceAndLiftsPlayerAboveRestartedLava()
    {
        // Five coins is exactly the price, leaving 0. The next test shows that 4 coins disable the
        // button.
        Save(s => s.coins = 5);
        StartRun();
        Die();
        Assert.True(Game.moneyReviveButton.interactable);

        Game.BuyInstantRevive();
        Assert.Equal(0, PlayerData.Instance.coins);
        Assert.Equal("0", Game.coinsText.text);
        float cameraY = Camera.main.transform.position.y;
        // The revive places the player 4 and the lava 7 below the camera. For example, a camera at
        // 20 gives the player 16 and the lava 13.
        Assert.Equal(cameraY - 4f, Player.transform.position.y, 2);
        Assert.Equal(cameraY - 7f, Lava.position.y, 2);
        Assert.True(Player.GetComponent<CircleCollider2D>().enabled);
        Revived();
    }

    [Fact]
    public void TooFewCoinsDisableCoinReviveAndBuyingDoesNothing()
    {
        Save(s => s.coins = 4);
        StartRun();
        Die();
        Assert.False(Game.moneyReviveButton.interactable);

        // Called directly, bypassing the disabled button, the purchase must still do nothing: the
        // question stays open and the 4 coins stay.
        Game.BuyInstantRevive();
        Frames(5);
        Assert.True(Game.addQuestion.activeSelf);
        Assert.Equal(4, PlayerData.Instance.coins);
    }

    [Fact]
    public void VideoRevivePausesForTheRewardedVideoThenRevives()
    {
        StartRun();
        Die();
        // While the rewarded video plays, time is paused and all three choices are disabled. The
        // log line is how the ad call is seen.
        Game.ShowVideo();
        Assert.Equal(0f, Time.timeScale);
        Assert.False(Game.videoReviveButton.interactable);
        Assert.False(Game.moneyReviveButton.interactable);
        Assert.False(Game.videoSkip.interactable);
        Assert.Contains("Ad: video rewardedVideo shown", Host.Log);
        Revived();
    }

    [Fact]
    public void VideoNotReadyShowsInterstitialAndFailedInterstitialRevivesAnyway()
    {
        StartRun();
        Die();
        // With the rewarded video not ready, ShowVideo falls back to an interstitial and still
        // revives.
        Advertisement.simulateNotReady = true;
        Game.ShowVideo();
        Revived();
        Assert.Contains("Ad: interstitial shown", Host.Log);

        // The video choice counts as used even though an interstitial played, so the next death
        // offers only coins.
        Die();
        Assert.False(Game.videoReviveButton.interactable);
        Assert.True(Game.moneyReviveButton.interactable);
        // Clearing the log scopes the final check to this second call alone.
        Host.Log.Clear();
        GoogleMobileAds.Api.InterstitialAd.simulateLoadFailure = true;
        Game.ShowVideo();
        Revived();
        Assert.DoesNotContain("Ad: interstitial shown", Host.Log);
    }

    [Fact]
    public void VideoNotReadyWithTheInterstitialStillLoadingRevivesOnce()
    {
        StartRun();
        Die();
        Advertisement.simulateNotReady = true;
        // An interstitial that never finishes loading still gives one revive. The extra three
        // seconds let any late callback run, and the next death must open a normal question with
        // the video choice spent.
        GoogleMobileAds.Api.InterstitialAd.simulateLoadPending = true;
        Game.ShowVideo();
        Revived();
        Seconds(3);

        Die();
        Assert.True(Game.addQuestion.activeSelf);
        Assert.False(Game.videoReviveButton.interactable);
        Assert.True(Game.moneyReviveButton.interactable);
    }

    [Fact]
    public void DecliningReviveShowsLoseScreenSavesTotalsAndPostsScores()
    {
        StartRun();
        Sling(new Vector3(0.5f, -4f, 0f));
        // One coin and a climb give known totals: 1 coin and an altitude above 3.
        MoveCoin coin = Spawn<MoveCoin>(l => l.coinPickUp, Vector3.right);
        Host.Trigger(Player, coin.gameObject);
        Seconds(3);
        int altitude = Game.altitudeValue;
        Assert.True(altitude > 3);
        Die();

        // Declining is the path that ends the run: lose screen, one session and this run's coins
        // and altitude saved, and three scores posted.
        Game.VideoNotShowed();
        Assert.True(Game.loseCanvas.activeSelf);
        SaveFile save = ReadSave();
        Assert.Equal(1, save.totalPlaySessions);
        Assert.Equal(1, save.totalCoins);
        Assert.Equal(altitude, save.totalAltitude);
        Assert.Equal(altitude, save.maxAltitude);
        var scores = ((NativeClient)SocialPlatforms.Instance.Client).Scores;
        Assert.Equal(1, scores["YOUR_LEADERBOARD_ID_RUN_COINS"]);
        Assert.Equal(1, scores["YOUR_LEADERBOARD_ID_TOTAL_COINS"]);
        Assert.Equal(altitude, scores["YOUR_LEADERBOARD_ID_MAX_ALTITUDE"]);
    }

    [Fact]
    public void UsedChoiceIsDisabledOnSecondDeathAndDeathAfterBothEndsTheRun()
    {
        // A saved max altitude of 1000 is above what this run reaches, so it must stay 1000 and no
        // max altitude score is posted.
        Save(s => { s.coins = 5; s.maxAltitude = 1000; });
        StartRun();
        Die();
        Game.BuyInstantRevive();
        Revived();

        // After the coin revive only the video is offered. Once both choices are used, the third
        // death skips the question.
        Die();
        Assert.True(Game.addQuestion.activeSelf);
        Assert.True(Game.videoReviveButton.interactable);
        Assert.False(Game.moneyReviveButton.interactable);
        Game.ShowVideo();
        Revived();

        Die();
        Assert.False(Game.addQuestion.activeSelf);
        Assert.True(Game.loseCanvas.activeSelf);
        SaveFile save = ReadSave();
        Assert.Equal(1, save.totalPlaySessions);
        Assert.Equal(1000, save.maxAltitude);
        var scores = ((NativeClient)SocialPlatforms.Instance.Client).Scores;
        Assert.False(scores.ContainsKey("YOUR_LEADERBOARD_ID_MAX_ALTITUDE"));
    }
}
