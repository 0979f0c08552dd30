/*
 * Tests the challenge system end to end. Each test seeds the save with a challenge number and its
 * progress, starts a run or reloads, and drives the game with pads, coins, fights, climbs, tilt or
 * store purchases. It then checks whether the banner is shown, the text on it and the progress in
 * PlayerData or in the save.
 */
using UnityEngine;
using Xunit;

public class ChallengeTests : GameTest
{
    static string Notice { get { return ChallengeNotificationManager.instance.notificationText.text; } }

    static bool Announced { get { return Game.challengesBanner.activeSelf; } }

    static int Type1Progress { get { return PlayerData.Instance.currentType1ChallengeProgress; } }

    static int Type3Progress { get { return PlayerData.Instance.currentType3ChallengeProgress; } }

    static PowerUpStore OpenStore()
    {
        Game.LoadStore(0);
        return Game.storeObject.GetComponent<PowerUpStore>();
    }

    /// <summary>
    /// Touches an enemy, taps until the fight is won, then delivers its release and death events.
    /// </summary>
    static void WinFight()
    {
        // The 30-tap cap keeps a fight that never ends from hanging the test, and the assert turns
        // that case into a failure; the 15 frames let the combo and any notice register.
        EnemyEventManager enemy = Spawn<EnemyEventManager>(l => l.enemy[1], new Vector3(1f, 0.5f, 0f));
        Host.Trigger(Player, enemy.gameObject);
        for (int taps = 0; enemy.OnFight && taps < 30; taps++)
            Tap();
        Assert.False(enemy.OnFight);
        enemy.gameObject.SendMessage("ReleasePlayer");
        enemy.gameObject.SendMessage("DestroyEnemy");
        Frames(15);
    }

    [Fact]
    public void TheLastJumpPadOfTheChallengeIsAnnouncedAndGameOverSavesTheProgress()
    {
        // Progress 4 on type-3 challenge 1 is one pad short of five, so this single trigger
        // completes it; VideoNotShowed runs game over, and the save then holds 5.
        Save(s => { s.currentType3Challenge = 1; s.currentType3ChallengeProgress = 4; });
        StartRun();
        JumpPadController pad = Spawn<JumpPadController>(l => l.jumpPad, new Vector3(0f, 0.5f, 0f));
        pad.force = 900f;

        Host.Trigger(Player, pad.gameObject);

        Assert.True(Announced);
        Assert.Equal("Use 5 jump pads", Notice);
        Game.VideoNotShowed();
        Assert.Equal(5, ReadSave().currentType3ChallengeProgress);
    }

    [Fact]
    public void NoticesWaitTheirTurnOnTheBanner()
    {
        // maxAltitude 2 lets the launch also set a record: the record notice waits while the
        // challenge notice holds the banner for 3 seconds, then shows for its own 3 seconds, and
        // then the banner closes.
        Save(s => { s.currentType3Challenge = 1; s.currentType3ChallengeProgress = 4; s.maxAltitude = 2; });
        StartRun();
        JumpPadController pad = Spawn<JumpPadController>(l => l.jumpPad, new Vector3(0f, 0.5f, 0f));
        pad.force = 900f;

        Host.Trigger(Player, pad.gameObject);
        Frames(30);

        Assert.Equal("Use 5 jump pads", Notice);
        Seconds(3f);
        Assert.True(Announced);
        Assert.Equal("New record!", Notice);
        Seconds(3f);
        Assert.False(Announced);
    }

    [Fact]
    public void DescriptionsFollowTheSystemLanguageWithChineseVariantsAndAnEnglishFallback()
    {
        // Unknown has no text of its own and falls back to English; each case reloads so the text
        // is read under the language just set.
        var cases = new[]
        {
            (SystemLanguage.French, "Joue 3 parties avec le costume vert"),
            (SystemLanguage.ChineseTraditional, "使用绿色皮肤进行3局游戏"),
            (SystemLanguage.Unknown, "Play 3 runs with the green skin")
        };
        foreach (var (language, description) in cases)
        {
            Application.systemLanguage = language;
            Save(s => s.currentType3ChallengeProgress = 2);
            Load();
            Assert.Equal(description, Notice);
        }
    }

    [Fact]
    public void AltitudeAddsToSavedProgressButOnePlayAltitudeCountsOnlyThisRun()
    {
        // 495 saved plus this climb passes 500, so the notice appears; one-run challenge 4 ignores
        // the saved 140 and follows altitudeValue, which stays too low to announce.
        Save(s => s.currentType1ChallengeProgress = 495);
        StartRun();
        Climb();
        Assert.Equal("Climb 500 meters in total", Notice);

        Save(s => { s.currentType1Challenge = 4; s.currentType1ChallengeProgress = 140; });
        StartRun();
        Climb();
        Assert.InRange(Game.altitudeValue, 5, 20);
        Assert.Equal(Game.altitudeValue, Type1Progress);
        Assert.False(Announced);
    }

    [Fact]
    public void PickingUpACoinFreezesTheNoCoinsClimb()
    {
        // Challenge 10 counts altitude only until a coin is taken; afterwards altitude rises while
        // progress stays where it was.
        Save(s => s.currentType1Challenge = 10);
        StartRun();
        Climb();
        int climbed = Type1Progress;
        Assert.Equal(Game.altitudeValue, climbed);

        Host.Trigger(Player, Spawn<MoveCoin>(l => l.coinPickUp, Vector3.zero).gameObject);
        Climb();

        Assert.True(Game.altitudeValue > climbed);
        Assert.Equal(climbed, Type1Progress);
    }

    [Fact]
    public void OnePlayCombosStartFromZeroWhileTotalCombosKeepSavedProgress()
    {
        // Challenge 8 counts combos within one run, so the saved 2 is dropped and a third win is
        // needed; challenge 2 counts in total, so 4 plus one win reaches 5.
        Save(s => { s.currentType1Challenge = 8; s.currentType1ChallengeProgress = 2; });
        StartRun();
        Climb(); // altitude is no combo: the altitude branch leaves other type-1 challenges alone
        WinFight();
        WinFight();
        Assert.False(Announced);
        WinFight();
        Assert.Equal("Get 3 combos in one run", Notice);

        Save(s => { s.currentType1Challenge = 2; s.currentType1ChallengeProgress = 4; });
        StartRun();
        WinFight();
        Assert.Equal("Get 5 combos", Notice);
        Assert.Equal(5, Type1Progress);
    }

    [Fact]
    public void UpsideDownClimbCountsFromWhereThePhoneWasTurned()
    {
        Save(s => s.currentType3Challenge = 13);
        StartRun();
        // A y of 1 counts as upside down, and two frames let the game see the tilt. Progress halts
        // while the phone is flat. When it is turned again, progress restarts from that altitude
        // instead of adding to the earlier count, and reaches 50 within ten more climbs.
        Input.acceleration = new Vector3(0f, 1f, 0f);
        Frames(2);
        Climb();
        int upsideDown = Type3Progress;
        Assert.Equal(Game.altitudeValue, upsideDown);

        Input.acceleration = Vector3.zero;
        Climb();
        Assert.Equal(upsideDown, Type3Progress);

        int turnedAgainAt = Game.altitudeValue;
        Input.acceleration = new Vector3(0f, 1f, 0f);
        Climb();
        Assert.Equal(Game.altitudeValue - turnedAgainAt, Type3Progress);
        for (int i = 0; i < 10 && !Announced; i++)
            Climb();
        Assert.Equal("Climb 50 meters with your phone upside down", Notice);
        Assert.Equal(50, Type3Progress);
    }

    [Fact]
    public void BuyChallengesCountOnlyTheirItemAndSpendingMustGoPastTheQuantity()
    {
        // The Magnet buy leaves the Boost challenge at 0. After the reload, spending counts in
        // coins: two Shields give exactly 1000, which is not more than 1000, and the Boost takes
        // it past.
        Save(s => { s.currentType2Challenge = 1; s.coins = 1200; });
        Load();
        PowerUpStore store = OpenStore();
        store.BuyActive("Magnet");
        Assert.Equal(0, PlayerData.Instance.currentType2ChallengeProgress);
        store.BuyActive("Boost");
        Assert.Equal("Buy a Boost", Notice);

        Save(s => s.coins = 1350);
        Load();
        store = OpenStore();
        store.BuyPassive("Shield");
        store.BuyPassive("Shield");
        Assert.Equal(1000, PlayerData.Instance.currentType2ChallengeProgress);
        Assert.False(Announced);
        store.BuyActive("Boost");
        Assert.Equal("Spend more than 1000 coins", Notice);
    }

    [Fact]
    public void UsingThePowerUpInARunCompletesItsUseChallenge()
    {
        Save(s => { s.currentType2Challenge = 4; s.magnetQuantity = 1; s.boostQuantity = 1; });
        StartRun();
        Game.UsePowerUp("Boost");
        Assert.False(Announced);
        Game.UsePowerUp("Magnet");
        Assert.Equal("Use a Magnet", Notice);
    }
}
