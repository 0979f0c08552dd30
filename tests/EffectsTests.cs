/*
 * Checks presentation effects: the lose-screen meter and shake, leaderboard posting, sound volume
 * and pitch, the mixer snapshot, the tutorial animator, the broken pad left by a launch, the
 * record notice and the camera shake in a fight. Many effects are started by SendMessage with
 * their event names and measured after a set number of frames or seconds.
 */
using System;
using GooglePlayGames.BasicApi;
using GooglePlayGames.Native;
using UnityEngine;
using Xunit;

public class EffectsTests : GameTest
{
    static AudioSource Sfx { get { return SoundManager.Instance.GetComponent<AudioSource>(); } }

    /// <summary>
    /// Opens the lose screen at game over and gives the effect on its given element.
    /// </summary>
    static T LoseScreenElement<T>(int child) where T : MonoBehaviour
    {
        // StartRun then VideoNotShowed reaches game over and opens the lose canvas; the child
        // index picks the element.
        StartRun();
        Game.VideoNotShowed();
        return Game.loseCanvas.transform.GetChild(child).GetComponent<T>();
    }

    [Fact]
    public void LoseScreenMeterGrowsPastItsHeightSettlesAndShrinksOnTheOutroEvent()
    {
        RectTransform rect = LoseScreenElement<ResultsMeterInOutEffect>(0).GetComponent<RectTransform>();

        // The meter overshoots to about 120 by 0.8 seconds, settles at 100 by 1.1 seconds, and the
        // outro takes it to 0 within 0.55 seconds.
        Seconds(0.8f);
        Assert.InRange(rect.sizeDelta.y, 119f, 120.001f);
        Seconds(0.3f);
        Assert.Equal(100f, rect.sizeDelta.y);

        rect.gameObject.SendMessage("ActivateOutroAnimation");
        Seconds(0.25f);
        Assert.InRange(rect.sizeDelta.y, 1f, 99f);
        Seconds(0.3f);
        Assert.Equal(0f, rect.sizeDelta.y);
    }

    [Fact]
    public void LoseScreenShakeSwingsBothWaysUntilDisabledThenRestoresThePosition()
    {
        RectTransform rect = LoseScreenElement<ResultsScreenShake>(1).GetComponent<RectTransform>();
        Vector3 start = rect.localPosition;
        Frames(1);

        // Each 25-frame window must reach 8 units on both sides of the start, and ten frames after
        // DisableShake the element is back at the start.
        rect.gameObject.SendMessage("ShakeUI");
        for (int cycle = 0; cycle < 2; cycle++)
        {
            float min = start.x, max = start.x;
            for (int frame = 0; frame < 25; frame++)
            {
                Frames(1);
                min = Math.Min(min, rect.localPosition.x);
                max = Math.Max(max, rect.localPosition.x);
            }
            Assert.Equal(start.x + 8f, max, 3);
            Assert.Equal(start.x - 8f, min, 3);
        }

        rect.gameObject.SendMessage("DisableShake");
        Frames(10);
        Assert.Equal(start, rect.localPosition);
    }

    [Fact]
    public void ScoresGoToTheDummyClientInTheEditorAndToTheNativeClientOnADevice()
    {
        // isEditor chooses the client, the dummy in the editor and the native one otherwise;
        // either client receives totalCoins under the total-coins leaderboard id.
        Application.isEditor = true;
        Save(s => s.totalCoins = 40);
        StartRun();
        Game.VideoNotShowed();
        Assert.Equal(40, Assert.IsType<DummyClient>(SocialPlatforms.Instance.Client).Scores["YOUR_LEADERBOARD_ID_TOTAL_COINS"]);

        Application.isEditor = false;
        StartRun();
        Game.VideoNotShowed();
        Assert.Equal(40, Assert.IsType<NativeClient>(SocialPlatforms.Instance.Client).Scores["YOUR_LEADERBOARD_ID_TOTAL_COINS"]);
    }

    [Fact]
    public void OneShotsPlayAtTheSavedEffectsVolume()
    {
        Save(s => s.sfxVolume = 0.5f);
        StartRun();
        Sling(new Vector3(0f, -4.5f, 0f));
        Assert.Contains(Sfx.oneShots, s => s.Key.name.StartsWith("sling") && s.Value == 0.5f);
    }

    [Fact]
    public void DeathMovesTheMixerToThePausedSnapshotAndReviveBackToUnpaused()
    {
        Save(s => s.coins = 10);
        StartRun();
        Assert.Equal("Unpaused", UnityEngine.Audio.AudioMixerSnapshot.current.name);
        // Death moves the mixer to Paused; buying an instant revive, with 10 coins in the save,
        // brings it back to Unpaused.
        Die();

        Assert.Equal("Paused", UnityEngine.Audio.AudioMixerSnapshot.current.name);
        Game.BuyInstantRevive();
        Assert.Equal("Unpaused", UnityEngine.Audio.AudioMixerSnapshot.current.name);
    }

    [Fact]
    public void JumpPadPlaysAtARandomPitchAndTheSpinSoundRunsUntilTheJumpEnds()
    {
        PlayerPrefs.SetInt("sfxVolume", 1);
        StartRun();
        JumpPadController pad = Spawn<JumpPadController>(l => l.jumpPad, new Vector3(0f, 0.5f, 0f));
        pad.force = 900f;
        AudioSource padSound = pad.GetComponent<AudioSource>();
        AudioSource spin = Player.GetComponent<AudioSource>();

        Host.Trigger(Player, pad.gameObject);
        // The pitch is random, so it is only checked to lie between 0 and 3 and to differ from 1.
        // The player's spin sound plays at 0.75 until OnJumpPadJump clears, within 200 frames.
        Assert.True(padSound.isPlaying);
        Assert.InRange(padSound.pitch, 0f, 3f);
        Assert.NotEqual(1f, padSound.pitch);
        Assert.True(spin.isPlaying);
        Assert.Equal(0.75f, spin.volume, 4);

        for (int i = 0; i < 200 && Game.OnJumpPadJump; i++)
            Frames(1);
        Assert.False(spin.isPlaying);
    }

    [Fact]
    public void TutorialAnimationTogglesOnItsEvents()
    {
        Load();
        Animator animator = Game.tutorial.GetComponent<Animator>();
        Game.tutorial.SendMessage("ActivateAnimation");
        Assert.True(animator.GetBool("canAnimate"));
        Game.tutorial.SendMessage("DeactivateAnimation");
        Assert.False(animator.GetBool("canAnimate"));
    }

    [Fact]
    public void TheBrokenMagicPadLeftByALaunchRemovesItselfOnItsDestroyEvent()
    {
        StartRun();
        Sling(new Vector3(0f, -4.5f, 0f));
        GameObject broken = GameObject.Find("MagicPadBreak(Clone)");
        Assert.NotNull(broken);

        broken.SendMessage("Destroy");
        Frames(1);
        // broken == null holds once the object is destroyed, so the Destroy event must remove the
        // object within one frame.
        Assert.True(broken == null);
    }

    [Fact]
    public void PassingTheSavedRecordShowsTheNewRecordNoticeOnceAndAFirstPlayShowsNone()
    {
        StartRun();
        Climb();
        // With no saved record the first play shows no notice; with maxAltitude 3, passing it
        // shows one, and climbing again after its 3 seconds does not show it a second time.
        Assert.False(Game.challengesBanner.activeSelf);

        Save(s => s.maxAltitude = 3);
        StartRun();
        Climb();
        Assert.True(Game.challengesBanner.activeSelf);
        Assert.Equal("New record!", ChallengeNotificationManager.instance.notificationText.text);
        Seconds(3f);
        Climb();
        Assert.False(Game.challengesBanner.activeSelf);
    }

    [Fact]
    public void TappingInAFightShakesTheCameraAndItEndsWhereItWas()
    {
        StartRun();
        EnemyEventManager enemy = Spawn<EnemyEventManager>(l => l.enemy[1], new Vector3(1f, 0.5f, 0f));
        Host.Trigger(Player, enemy.gameObject);
        Frames(100);
        Transform camera = Camera.main.transform;
        Vector3 before = camera.position;

        // 540, 960 is the centre of the 1080 by 1920 screen. The 100 frames before let the camera
        // settle on the fight; a tap moves it by less than 0.1, and it returns to within 0.001
        // after six frames.
        Host.PointerDown(new Vector3(540f, 960f, 0f));
        Frames(1);
        Host.PointerUp();
        Assert.NotEqual(before, camera.position);
        Assert.True(Vector3.Distance(before, camera.position) < 0.1f);
        Frames(6);
        Assert.True(Vector3.Distance(before, camera.position) < 0.001f);
    }
}
