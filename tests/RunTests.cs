using UnityEngine;
using Xunit;

public class RunTests : GameTest
{
    [Fact]
    public void FirstPlaySpawnsSavedSkinShowsTutorialAndIntroThenLogoStartRun()
    {
        Load();
        Assert.Equal("Samurai0(Clone)", Player.name);
        Assert.True(Game.tutorial.activeSelf);
        Assert.Equal("0", Game.coinsText.text);
        Assert.False(Game.pauseButton.IsActive());

        Player.SendMessage("EnablePlayerMovement");
        Assert.False(GameManager.playerMovement.enabled);

        PlayerData.Instance.showTuto = false;
        Player.SendMessage("EnablePlayerMovement");
        Game.InitButtons();
        Assert.True(GameManager.playerMovement.enabled);
        Assert.True(Game.pauseButton.IsActive());
        Assert.False(Game.storeButton.IsActive());
        Assert.True(MoveLava.Instance.canMove);
    }
}
