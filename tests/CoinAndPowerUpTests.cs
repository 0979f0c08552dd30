/*
 * Covers coins, power-ups and the save file. Tests spawn pickups or enemies near the player, fire
 * triggers, advance frames or seconds, and read the results from the HUD, the player's Rigidbody2D
 * and PlayerData. Bounded frame loops wait for a coin to be destroyed, so a coin that never
 * arrives fails an assert instead of hanging the test.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class CoinAndPowerUpTests : GameTest
{
    static MoveCoin PickUp(Vector3 offset) { return Spawn<MoveCoin>(l => l.coinPickUp, offset); }

    static Vector3 Hud { get { return GameObject.Find("CoinPosition").transform.position; } }

    /// <summary>
    /// The player's second child is taken as the shield object.
    /// </summary>
    static GameObject Shield { get { return Player.transform.GetChild(1).gameObject; } }

    static Vector2 Velocity { get { return Player.GetComponent<Rigidbody2D>().velocity; } }

    [Fact]
    public void TouchedCoinFliesUpThenToTheHudIconAndPaysWhileTheCounterTicks()
    {
        StartRun();
        MoveCoin coin = PickUp(Vector3.right);
        float startY = coin.transform.position.y;
        Host.Trigger(Player, coin.gameObject);
        Seconds(0.7f);
        Assert.True(coin.transform.position.y > startY + 3f);

        Vector3 last = coin.transform.position;
        for (int i = 0; i < 500 && coin; i++)
        {
            last = coin.transform.position;
            Frames(1);
        }
        Assert.False(coin);
        Assert.True(Vector3.Distance(last, Hud) < 1f);
        Assert.Equal(1, PlayerData.Instance.coins);
        Assert.Equal(1, Game.runCoins);
        Assert.Equal("0", Game.coinsText.text);
        Frames(1);
        Assert.Equal(100, Game.coinsText.fontSize);
        Frames(1);
        Assert.Equal("1", Game.coinsText.text);
        Assert.Equal(62, Game.coinsText.fontSize);
    }

    [Fact]
    public void CoinTierIsAltitudeTimesMultiplierOver800PlusOneCappedAtTen()
    {
        // With multiplier 2, altitude 0 gives 0/800+1 = 1, 1200 gives 2400/800+1 = 4, and 5000
        // gives 12.5+1, capped at 10. Each color is multColors at tier minus one, and the three
        // coins pay 1+4+10 = 15.
        Save(s => s.multiplier = 2f);
        StartRun();
        var coins = new List<MoveCoin>();
        foreach (int altitude in new[] { 0, 1200, 5000 })
        {
            Game.altitudeValue = altitude;
            coins.Add(PickUp(Vector3.right));
        }
        int[] tiers = { 1, 4, 10 };
        for (int i = 0; i < 3; i++)
        {
            Assert.Equal(coins[i].multColors[tiers[i] - 1], coins[i].GetComponent<SpriteRenderer>().color);
            Host.Trigger(Player, coins[i].gameObject);
        }
        Seconds(4);
        Assert.Equal(15, Game.runCoins);
    }

    [Fact]
    public void MagnetPullsPickupCoinsInItsRangeThroughThePlayerToTheHud()
    {
        // The near coin at (1, 1) is in the magnet's range and reaches the player within 2
        // seconds; the far one at (0, 4) stays where it was spawned.
        Save(s => s.magnetQuantity = 1);
        StartRun();
        Game.UsePowerUp("Magnet");
        MoveCoin near = PickUp(new Vector3(1f, 1f, 0f));
        MoveCoin far = PickUp(new Vector3(0f, 4f, 0f));
        Vector3 farAt = far.transform.position;
        Host.Trigger(Player, near.gameObject);
        Seconds(2f);
        Assert.True(Vector3.Distance(near.transform.position, Player.transform.position) < 1.2f);

        for (int i = 0; i < 500 && near; i++)
            Frames(1);
        Assert.False(near);
        Assert.True(Game.runCoins >= 1);
        Assert.Equal(farAt, far.transform.position);
    }

    [Fact]
    public void MagnetBoostAndShieldWorkInARun()
    {
        Save(s => { s.magnetQuantity = 1; s.boostQuantity = 1; s.shieldQuantity = 1; });
        StartRun();
        // The magnet lasts 10 seconds, and the boost adds 24 to the vertical speed on top of the
        // fall. With the shield up, a hazard changes neither the velocity nor the hit count.
        Game.UsePowerUp("Magnet");
        Assert.True(Game.MagnetActivated);
        Assert.Equal(0, PlayerData.Instance.activeQuantity[ActiveType.Magnet]);
        Seconds(10.1f);
        Assert.False(Game.MagnetActivated);

        float fall = Velocity.y;
        Game.UsePowerUp("Boost");
        Assert.Equal(fall + 24f, Velocity.y, 1);
        Assert.Equal(0, PlayerData.Instance.activeQuantity[ActiveType.Boost]);
        Assert.Equal(1, PlayerData.Instance.saveFile.boostUses);

        Game.ActivateShield();
        Assert.True(Shield.activeSelf);
        Assert.False(Game.passiveButton1.gameObject.activeSelf);
        HazardMovement hazard = Spawn<HazardMovement>(l => l.hazard, Vector3.right);
        Vector2 before = Velocity;
        Host.Trigger(Player, hazard.gameObject);
        Assert.Equal(before, Velocity);
        Assert.Equal(0, PlayerData.Instance.saveFile.hittedTimes);
    }

    [Fact]
    public void PowerUpsNeedStockAndASecondMagnetOutlastsTheFirst()
    {
        Save(s => s.magnetQuantity = 2);
        StartRun();
        Vector2 before = Velocity;
        // With no boost in stock, nothing happens. A second magnet used at 6 seconds keeps the
        // effect on at 11 and off by 16, so it runs its own 10 seconds; the third use finds the
        // stock empty.
        Game.UsePowerUp("Boost");
        Assert.Equal(before, Velocity);
        Assert.Equal(0, PlayerData.Instance.saveFile.boostUses);

        Game.UsePowerUp("Magnet");
        Seconds(6f);
        Game.UsePowerUp("Magnet");
        Seconds(5f);
        Assert.True(Game.MagnetActivated);
        Seconds(5f);
        Assert.False(Game.MagnetActivated);
        Game.UsePowerUp("Magnet");
        Assert.False(Game.MagnetActivated);
    }

    [Fact]
    public void KillRewardRollGrantsAndUsesThePowerUpItLandsOn()
    {
        StartRun();
        EnemyEventManager enemy = Spawn<EnemyEventManager>(l => l.enemy[1], new Vector3(1f, 3f, 0f));
        // Each seed fixes the reward roll. Per the asserts, 0 gives nothing, 18 a magnet, 20 a
        // boost and 14 a shield; the magnet and boost are used at once, and the shield is both
        // stocked and raised.
        Random.InitState(0);
        enemy.ReleasePossibleReward();
        Assert.False(Game.MagnetActivated);

        Random.InitState(18);
        enemy.ReleasePossibleReward();
        Assert.True(Game.MagnetActivated);
        Assert.Equal(0, PlayerData.Instance.activeQuantity[ActiveType.Magnet]);

        Random.InitState(20);
        enemy.ReleasePossibleReward();
        Assert.Equal(1, PlayerData.Instance.saveFile.boostUses);
        Assert.True(Velocity.y > 20f);

        Random.InitState(14);
        enemy.ReleasePossibleReward();
        Assert.Equal(1, PlayerData.Instance.passiveQuantity[PassiveSkills.Shield]);
        Assert.True(Shield.activeSelf);
    }

    [Fact]
    public void SavedDataIsReadAtStartAndWrittenBackForTheNextStart()
    {
        // currentSkin 1 selects the Samurai1 prefab, and extraLifeQuantity fills the ExtraLife
        // passive. After SaveGame and a reload, edited values come back and untouched ones such as
        // slain enemies and bought skins are kept.
        Save(s => { s.coins = 12; s.currentSkin = 1; s.multiplier = 1.5f; s.extraLifeQuantity = 2; s.totalEnemiesSlain = 4; s.boughtSkins.Add(1); });
        Load();
        Assert.Equal("Samurai1(Clone)", Player.name);
        Assert.Equal(12, PlayerData.Instance.coins);
        Assert.Equal(1.5f, PlayerData.Instance.multiplier);
        Assert.Equal(2, PlayerData.Instance.passiveQuantity[PassiveSkills.ExtraLife]);

        PlayerData.Instance.coins = 30;
        PlayerData.Instance.activeQuantity[ActiveType.Boost] = 3;
        PlayerData.Instance.SaveGame();
        Load();
        Assert.Equal(30, PlayerData.Instance.coins);
        Assert.Equal(3, PlayerData.Instance.activeQuantity[ActiveType.Boost]);
        Assert.Equal(2, PlayerData.Instance.passiveQuantity[PassiveSkills.ExtraLife]);
        Assert.Equal(4, PlayerData.Instance.saveFile.totalEnemiesSlain);
        Assert.Equal(new List<int> { 1 }, PlayerData.Instance.saveFile.boughtSkins);
    }

    [Fact]
    public void WithoutASaveTheGameStartsFromANewSaveAndWritesIt()
    {
        // Without a save the defaults apply: the tutorial on, multiplier 1 and no coins.
        Load();
        Assert.True(PlayerData.Instance.showTuto);
        Assert.Equal(1f, PlayerData.Instance.multiplier);
        Assert.Equal(0, PlayerData.Instance.coins);

        PlayerData.Instance.SaveGame();
        Assert.True(ReadSave().showTuto);
    }
}
