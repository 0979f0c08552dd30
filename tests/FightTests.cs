/*
 * Tests enemy encounters. An enemy is spawned beside the player with a set number of lives and
 * triggered, and taps or frames decide the fight. The release and destroy messages then finish it.
 * The tests check the combo, kill count, coins, the combat canvas, the camera target, and the
 * player's velocity and animator.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class FightTests : GameTest
{
    static readonly string[] Deaths = { "Death", "Death2", "Death3", "Death4" };

    static float SliderX { get { return Game.combatSlider.transform.localPosition.x; } }

    /// <summary>
    /// An enemy counts as dying once its animator has received any of the four death triggers.
    /// </summary>
    static bool Dying(EnemyEventManager enemy)
    {
        return enemy.GetComponent<Animator>().triggers.Any(t => Deaths.Contains(t));
    }

    static EnemyEventManager Touch(int kind, int lives)
    {
        // lives is set before the trigger because the touch acts on it: 1 ends the encounter at
        // once, and more starts a fight.
        EnemyEventManager enemy = Spawn<EnemyEventManager>(l => l.enemy[kind], new Vector3(1f, 0.5f, 0f));
        enemy.lives = lives;
        Host.Trigger(Player, enemy.gameObject);
        return enemy;
    }

    static void Finish(EnemyEventManager enemy)
    {
        // Seeding 0 makes the reward roll on death repeatable.
        Random.InitState(0);
        enemy.gameObject.SendMessage("ReleasePlayer");
        enemy.gameObject.SendMessage("DestroyEnemy");
        Frames(1);
    }

    [Fact]
    public void TapsWinTheFightAndAnimationEventsKillTheEnemyForComboAndCoins()
    {
        StartRun();
        EnemyEventManager enemy = Touch(1, 5);
        Assert.True(enemy.OnFight);
        Assert.True(Game.combatCanvas.activeSelf);
        Assert.Same(enemy.gameObject, SmoothCamera.combatTarget);

        // Five lives fall within 20 taps. The combo text pops to 135 after the kill and is back at
        // 95 four seconds later, once the coin has been paid.
        for (int i = 0; i < 20 && enemy.OnFight; i++)
            Tap();
        Assert.False(enemy.OnFight);
        Assert.True(Dying(enemy));

        Finish(enemy);
        Assert.False(enemy);
        Assert.Equal(135, Game.comboText.fontSize);
        Assert.False(Game.combatCanvas.activeSelf);
        Assert.Null(SmoothCamera.combatTarget);
        Assert.True(Player.GetComponent<Rigidbody2D>().velocity.y > 0f);
        Assert.Equal(1, Game.comboCounter);
        Assert.Equal("01", Game.comboText.text);
        Assert.Equal(1, PlayerData.Instance.saveFile.totalEnemiesSlain);
        Seconds(4);
        Assert.Equal(1, PlayerData.Instance.coins);
        Assert.Equal(95, Game.comboText.fontSize);
    }

    [Fact]
    public void TapsPushTheBarUpAndItsDrainLosesTheFightWithABlinkOfInvulnerabilityAndTheNextFightStartsLevel()
    {
        StartRun();
        EnemyEventManager enemy = Touch(1, 5);
        Tap();
        Assert.True(enemy.newLife > 100f);
        Assert.True(SliderX > 0f);

        // Left alone, the bar drains until the fight is lost with the slider at -58. The player
        // then falls and blinks at half alpha, ignoring hazards and enemies for under 0.6 seconds.
        // A new touch resets life to 100 and the slider to 0.
        for (int i = 0; i < 1000 && enemy.OnFight; i++)
            Frames(1);
        Assert.Equal(-58f, SliderX);
        Assert.False(Game.combatCanvas.activeSelf);
        Assert.False(Dying(enemy));
        Assert.True(enemy.GetComponent<MoveEnemies>().enabled);
        Assert.True(Player.GetComponent<Rigidbody2D>().velocity.y < 0f);
        Assert.Contains("GetHitted", Player.GetComponent<Animator>().triggers);
        Assert.Equal(0.5f, Player.GetComponent<SpriteRenderer>().color.a);
        foreach (string layer in new[] { "Hazard", "Enemies" })
            Assert.True(Physics2D.GetIgnoreLayerCollision(Player.layer, LayerMask.NameToLayer(layer)));

        Seconds(0.6f);
        Assert.Equal(1f, Player.GetComponent<SpriteRenderer>().color.a);
        Assert.False(Physics2D.GetIgnoreLayerCollision(Player.layer, enemy.gameObject.layer));

        Host.Trigger(Player, enemy.gameObject);
        Assert.Equal(100f, enemy.newLife);
        Assert.Equal(0f, SliderX);
        Frames(1);
        Assert.True(enemy.OnFight);
        Assert.True(Game.combatCanvas.activeSelf);
    }

    [Fact]
    public void OneLifeEnemiesAndBubblesAreTakenAtOnceAndOnlyEnemiesCount()
    {
        StartRun();
        EnemyEventManager enemy = Touch(1, 1);
        Assert.False(enemy.OnFight);
        Assert.True(Dying(enemy));
        Assert.Equal(enemy.transform.position, Player.transform.position);
        Finish(enemy);
        Assert.Equal(1, Game.comboCounter);
        Assert.Equal(1, PlayerData.Instance.saveFile.totalEnemiesSlain);

        // Kind 0 is a bubble, taken at once like a one-life enemy but added to neither combo nor
        // kill count; the three pickups still pay 3 coins.
        EnemyEventManager bubble = Touch(0, 1);
        Assert.False(bubble.OnFight);
        Assert.Equal(bubble.transform.position, Player.transform.position);
        Finish(bubble);
        Assert.False(bubble);
        Assert.Equal(1, Game.comboCounter);
        Assert.Equal(1, PlayerData.Instance.saveFile.totalEnemiesSlain);

        Finish(Touch(1, 1));
        Assert.Equal(2, Game.comboCounter);
        Seconds(4);
        Assert.Equal(3, PlayerData.Instance.coins);
    }

    [Fact]
    public void EnemyTouchedDuringJumpPadLaunchDiesWithoutStoppingThePlayer()
    {
        StartRun();
        // The pad sits below the player. During the launch a five-life enemy dies on touch and
        // counts as a combo, while the upward speed stays above 10.
        JumpPadController pad = Spawn<JumpPadController>(l => l.jumpPad, new Vector3(0f, -0.5f, 0f));
        pad.force = 900f;
        Host.Trigger(Player, pad.gameObject);
        Frames(5);
        Assert.True(Game.OnJumpPadJump);

        EnemyEventManager enemy = Touch(1, 5);
        Assert.False(enemy.OnFight);
        Assert.True(Dying(enemy));
        Assert.Equal(1, Game.comboCounter);
        Assert.True(Player.GetComponent<Rigidbody2D>().velocity.y > 10f);
    }
}
