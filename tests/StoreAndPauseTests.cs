/*
 * Exercises the power-up store and the pause flow against a save that each test seeds first. Store
 * tests open the store through a helper, drive it with clicks and purchases, and step simulated
 * time to check the fade and scroll animations. Purchase tests check coin balances, which buy
 * buttons remain interactable, and what the save file holds afterwards. The pause test steps
 * frames to check the resume countdown.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class StoreAndPauseTests : GameTest
{
    /// <summary>
    /// Seeds the save with the given coins and two boosts, loads the game, opens the store and
    /// returns its PowerUpStore component.
    /// </summary>
    static PowerUpStore OpenStore(int coins)
    {
        Save(s => { s.coins = coins; s.boostQuantity = 2; });
        Load();
        Game.LoadStore(0);
        return Game.storeObject.GetComponent<PowerUpStore>();
    }

    /// <summary>
    /// Reads the text of a description's fourth child, the line showing how many are owned.
    /// </summary>
    static string Owned(PowerUpStore store, int index)
    {
        return store.descriptions[index].transform.GetChild(3).GetComponent<Text>().text;
    }

    [Fact]
    public void ClickingAPowerUpFadesItsDescriptionInScrollsItOpenAndAClickOutsideShutsIt()
    {
        PowerUpStore store = OpenStore(0);
        store.ClickPowerUp(1);
        Assert.Equal("Owned: 2", Owned(store, 1));
        Assert.False(store.powerButtons[0].interactable);

        // The popup fades in over about 0.3 s, partial at 0.1 s, and the scroll halves then reach
        // plus and minus 350 within another 0.55 s.
        Seconds(0.1f);
        Assert.InRange(store.popUp.alpha, 0.1f, 0.9f);
        Seconds(0.2f);
        Assert.Equal(1f, store.popUp.alpha);
        Assert.True(store.descriptions[1].activeSelf);
        Seconds(0.55f);
        Assert.Equal(350f, store.upScroll.localPosition.y);
        Assert.Equal(-350f, store.downScroll.localPosition.y);
        Assert.True(store.outOfBoundButton.GetComponent<Button>().interactable);

        // A click outside reverses the animation: scrolls return to 25 and buttons re-enable
        // before the popup deactivates.
        store.ClickedOutside();
        Seconds(0.55f);
        Assert.Equal(25f, store.upScroll.localPosition.y);
        Assert.True(store.powerButtons.All(b => b.interactable));
        Seconds(0.25f);
        Assert.False(store.popUp.gameObject.activeSelf);
    }

    [Fact]
    public void BuyingPowerUpsSpendsCoinsAndSaveAndCloseWritesThemAndShowsTheMenuAgain()
    {
        PowerUpStore store = OpenStore(2000);
        store.ClickPowerUp(0);
        store.BuyActive("Magnet");
        Assert.Equal("Owned: 1", Owned(store, 0));
        store.ClickPowerUp(2);
        store.BuyPassive("Shield");
        // Magnet at 850 and Shield at 500 take 2000 down to 650, so only the Boost and Shield
        // buttons stay affordable.
        Assert.Equal(650, PlayerData.Instance.coins);
        Assert.Equal(new[] { false, true, true, false }, store.buttons.Select(b => b.interactable));

        store.SaveChanges();

        SaveFile save = ReadSave();
        Assert.Equal(650, save.coins);
        Assert.Equal(1, save.magnetQuantity);
        Assert.Equal(1, save.shieldQuantity);
        // Spending is recorded both as lifetime spent coins and as challenge progress.
        Assert.Equal(1350, save.totalSpentCoins);
        Assert.Equal(1350, save.currentType2ChallengeProgress);
        Assert.False(Game.storeTrans.activeSelf);
        Assert.False(Game.onStore);
        Assert.True(Game.storeButton.interactable);
    }

    [Fact]
    public void EachPowerUpHasItsPriceAndOnlyWhatTheCoinsCoverCanBeBought()
    {
        PowerUpStore store = OpenStore(2950);
        // Balances give the prices: Magnet 850, ExtraLife 1250, Shield 500, Boost 175. A button
        // stays interactable only while the coins cover its price.
        store.BuyActive("Magnet");
        Assert.Equal(2100, PlayerData.Instance.coins);
        store.BuyPassive("ExtraLife");
        Assert.Equal(850, PlayerData.Instance.coins);
        Assert.Equal(new[] { true, true, true, false }, store.buttons.Select(b => b.interactable));
        store.BuyPassive("Shield");
        Assert.Equal(350, PlayerData.Instance.coins);
        Assert.Equal(new[] { false, true, false, false }, store.buttons.Select(b => b.interactable));

        store.BuyActive("Boost");
        store.BuyActive("Boost");

        Assert.Equal(0, PlayerData.Instance.coins);
        Assert.Equal(3, PlayerData.Instance.activeQuantity[ActiveType.Boost]);
        Assert.False(store.buttons[1].interactable);

        store.SaveChanges();
        // With 1250 coins, reopening the store makes every button affordable, even ExtraLife.
        PlayerData.Instance.coins = 1250;
        Game.LoadStore(0);
        Assert.True(store.buttons.All(b => b.interactable));
    }

    [Fact]
    public void ChangingStoreSwitchesToTheSkinsStoreWithTheTransition()
    {
        PowerUpStore store = OpenStore(0);
        store.ChangeStore();
        Assert.True(Game.storeObject2.activeSelf);
        Assert.False(store.gameObject.activeSelf);
        Assert.True(Game.storeTrans.GetComponent<AudioSource>().isPlaying);
        Assert.Equal("ToSkins", Game.storeTrans.GetComponent<Animator>().playedState);
    }

    [Fact]
    public void PauseStopsTimeAndResumeCountsDownThreeTwoOneOnRealTimeThenPlays()
    {
        StartRun();
        Game.ShowPause();
        Assert.True(Game.pauseCanvas.activeSelf);
        Assert.False(Game.pauseButton.gameObject.activeSelf);
        Assert.Equal(0f, Time.timeScale);
        float lava = MoveLava.Instance.transform.position.y;

        // Time scale is zero here, so the countdown is stepped in frames. Each sprite lasts about
        // 50 frames, and the lava holds still until the countdown ends.
        GameManager.playerMovement.ResumeGame();
        Assert.True(Game.countDown.enabled);
        Assert.Equal("three", Game.countDown.sprite.name);
        Frames(55);
        Assert.Equal("two", Game.countDown.sprite.name);
        Frames(50);
        Assert.Equal("one", Game.countDown.sprite.name);
        Assert.Equal(lava, MoveLava.Instance.transform.position.y);
        Frames(50);

        Assert.False(Game.countDown.enabled);
        // Three ticks and a final go sound, after which time scale is back to 1 and the lava
        // climbs again.
        Assert.Equal(new[] { "countDown", "countDown", "countDown", "countDownGo" },
            SoundManager.Instance.GetComponent<AudioSource>().oneShots.Select(s => s.Key.name));
        Assert.Equal(1f, Time.timeScale);
        Assert.True(Game.pauseButton.gameObject.activeSelf);
        Frames(5);
        Assert.True(MoveLava.Instance.transform.position.y > lava);
    }
}
