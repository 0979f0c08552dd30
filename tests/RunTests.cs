/*
 * Checks a first session: loading spawns the saved skin with the tutorial up, closing the tutorial
 * unlocks movement, pause and lava, and a saved reload skips it.
 */
using UnityEngine;
using Xunit;

public class RunTests : GameTest
{
    [Fact]
    public void FirstPlaySpawnsSavedSkinShowsTutorialUntilItsButtonThenLogoStartsRunAndNextStartSkipsIt()
    {
        Load();
        Assert.Equal("Samurai0(Clone)", Player.name);
        Assert.True(Game.tutorial.activeSelf);
        Assert.Equal("0", Game.coinsText.text);
        Assert.False(Game.pauseButton.IsActive());

        // Movement stays off while the tutorial is still open.
        Player.SendMessage("EnablePlayerMovement");
        Assert.False(GameManager.playerMovement.enabled);

        Game.CloseTutorial();
        Assert.False(Game.tutorial.activeSelf);
        Assert.True(GameManager.playerMovement.enabled);
        Game.InitButtons();
        Assert.True(Game.pauseButton.IsActive());
        Assert.False(Game.storeButton.IsActive());
        Assert.True(MoveLava.Instance.canMove);

        PlayerData.Instance.SaveGame();
        // Reloading after the save must not show the tutorial again.
        Load();
        Assert.False(Game.tutorial.activeSelf);
        Player.SendMessage("EnablePlayerMovement");
        Assert.True(GameManager.playerMovement.enabled);
    }
}
