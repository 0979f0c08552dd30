/*
 * Drives one scripted run: the intro and tutorial, a coin pickup, a fight, a hazard hit, four
 * slingshot launches, then two lava deaths, the first revived with coins and the second ending on
 * the lose screen. Each helper moves time on through MainGameScene.StepOnFloors, so floor contacts
 * are delivered between frames. Say prints each checkpoint with a "> " prefix.
 */
using System;
using System.IO;
using UnityEngine;

/// <summary>
/// Plays one run of the MainGame scene on a fresh save, doing the engine's part: it loads the scene,
/// steps frames, moves the pointer and delivers the contacts and animation events.
/// </summary>
public static class Program
{
    public static void Main(string[] args)
    {
        // A new GUID folder per run means no earlier save is read. The save.json printed at the
        // end is written there.
        Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "game-example-" + Guid.NewGuid().ToString("N"));
        // The builder has to be registered before LoadScene can find "MainGame".
        MainGameScene.Register();
        Host.LoadScene("MainGame");
        Host.Echo = true;
        Host.Step();
        GameManager gm = GameManager.Instance;
        Say("Run started: skin " + PlayerData.Instance.currentSkin + ", coins " + gm.coinsText.text + ", tutorial shown " + gm.tutorial.activeSelf);

        GameManager.player.SendMessage("EnablePlayerMovement");
        Say("Intro event during the tutorial: player movement " + (GameManager.playerMovement.enabled ? "on" : "off"));
        gm.CloseTutorial();
        Say("Tutorial closed by its button: tutorial shown " + gm.tutorial.activeSelf + ", player movement " + (GameManager.playerMovement.enabled ? "on" : "off"));
        gm.InitButtons();
        Say("Logo broken: pause button " + gm.pauseButton.IsActive() + ", store button " + gm.storeButton.IsActive() + ", lava rising " + MoveLava.Instance.canMove);
        MainGameScene.StepOnFloors(5);

        GameObject player = GameManager.player;
        foreach (GameObject coin in GameObject.FindGameObjectsWithTag("CoinPickUp"))
            Host.Trigger(player, coin);
        Run(3f);
        Say("Coins of the first block touched and paid: coins " + PlayerData.Instance.coins + ", HUD " + gm.coinsText.text);

        Fight(player);
        HitHazard(player);
        for (int i = 0; i < 4; i++)
            Launch(new Vector3(i % 2 == 0 ? 0.6f : -0.6f, -4.5f, 0f));
        Say("Blocks streamed as the player climbed, the latest: " + LevelGenerator.debugString + "; altitude " + gm.altitudeValue);
        DieInLava(player);

        gm.BuyInstantRevive();
        Run(1f);
        Say("Coin revive: revive question " + gm.addQuestion.activeSelf + ", lava rising " + MoveLava.Instance.canMove + ", coins " + PlayerData.Instance.coins);

        DieInLava(player);
        gm.VideoNotShowed();
        // One more step lets the lose screen show before it is checked.
        MainGameScene.StepOnFloors(1);
        Say("Lose screen " + gm.loseCanvas.activeSelf + "; save written: " + File.ReadAllText(Path.Combine(Application.persistentDataPath, "save.json")));
        ResultsEffects(gm.loseCanvas);
    }

    /// <summary>
    /// Lets the lose screen's meter settle, then delivers the screen's animation events.
    /// </summary>
    static void ResultsEffects(GameObject loseScreen)
    {
        RectTransform meter = loseScreen.transform.GetChild(0).GetComponent<RectTransform>();
        RectTransform score = loseScreen.transform.GetChild(1).GetComponent<RectTransform>();
        Run(1.1f);
        Say("Results meter settled at height " + meter.sizeDelta.y);
        score.gameObject.SendMessage("ShakeUI");
        // min and max start at 0, so the reported range always includes 0.
        float min = 0f, max = 0f;
        for (int i = 0; i < 30; i++)
        {
            MainGameScene.StepOnFloors(1);
            min = Math.Min(min, score.localPosition.x);
            max = Math.Max(max, score.localPosition.x);
        }
        Say("ShakeUI: the score swung between x " + min + " and " + max);
        score.gameObject.SendMessage("DisableShake");
        Run(0.2f);
        Say("DisableShake: the score rests at " + score.localPosition);
        meter.gameObject.SendMessage("ActivateOutroAnimation");
        Run(0.6f);
        Say("ActivateOutroAnimation: the meter shrank to height " + meter.sizeDelta.y);
    }

    static void Run(float seconds)
    {
        // Turns seconds into a frame count rounded to the nearest whole frame.
        MainGameScene.StepOnFloors(Mathf.RoundToInt(seconds / Host.FrameStep));
    }

    static void Say(string line)
    {
        Console.WriteLine("> " + line);
    }

    /// <summary>
    /// Presses on the player, drags by the given offset in world units and releases.
    /// </summary>
    static void Launch(Vector3 drag)
    {
        Vector3 at = GameManager.player.transform.position;
        // The press lands on the player's screen position. Five moves then each add a fifth of the
        // drag, so the last move reaches the full offset.
        Host.PointerDown(Camera.main.WorldToScreenPoint(at));
        MainGameScene.StepOnFloors(1);
        for (int i = 1; i <= 5; i++)
        {
            Host.PointerMove(Camera.main.WorldToScreenPoint(at + drag * (i / 5f)));
            MainGameScene.StepOnFloors(1);
        }
        Host.PointerUp();
        MainGameScene.StepOnFloors(1);
        // The velocity is read right after release, before one second of flight moves the player.
        Vector2 velocity = GameManager.player.GetComponent<Rigidbody2D>().velocity;
        Run(1f);
        Say("Slingshot launch at " + at + " with velocity " + (Vector3)velocity + ", now at " + GameManager.player.transform.position);
    }

    static void Fight(GameObject player)
    {
        LevelToXML level = Camera.main.GetComponent<LevelToXML>();
        // enemy[1] is the HotDog_1 template, placed 1 to the right of the player and 0.5 above.
        GameObject enemy = UnityEngine.Object.Instantiate(level.enemy[1], player.transform.position + new Vector3(1f, 0.5f, 0f), Quaternion.identity);
        MainGameScene.StepOnFloors(1);
        Host.Trigger(player, enemy);
        EnemyEventManager events = enemy.GetComponent<EnemyEventManager>();
        Say("Enemy " + events.enemyType + " engaged: fight " + events.OnFight + ", combat canvas " + GameManager.Instance.combatCanvas.activeSelf);
        int taps = 0;
        // Taps at a fixed screen point, one press and release every three frames, until the enemy
        // leaves the fight.
        while (events.OnFight)
        {
            Host.PointerDown(new Vector3(540f, 900f, 0f));
            MainGameScene.StepOnFloors(1);
            Host.PointerUp();
            MainGameScene.StepOnFloors(2);
            taps++;
        }
        enemy.SendMessage("ReleasePlayer");
        enemy.SendMessage("DestroyEnemy");
        Run(3f);
        Say("Enemy slain after " + taps + " taps: combo " + GameManager.Instance.comboCounter + ", coins " + PlayerData.Instance.coins);
    }

    static void HitHazard(GameObject player)
    {
        LevelToXML level = Camera.main.GetComponent<LevelToXML>();
        GameObject hazard = UnityEngine.Object.Instantiate(level.hazard, player.transform.position + Vector3.right, Quaternion.identity);
        MainGameScene.StepOnFloors(1);
        Host.Trigger(player, hazard);
        Say("Hazard hit: velocity " + (Vector3)player.GetComponent<Rigidbody2D>().velocity + ", combo " + GameManager.Instance.comboCounter);
        Host.Trigger(player, hazard, "Exit");
        UnityEngine.Object.Destroy(hazard);
    }

    static void DieInLava(GameObject player)
    {
        int frames = 0;
        // One counter serves both waits, so together they stop after 1000 frames. The first wait
        // ends when the collider's bottom reaches the lava's top.
        while (player.GetComponent<CircleCollider2D>().bounds.min.y > MoveLava.Instance.transform.position.y && frames++ < 1000)
            Host.Step();
        Host.Trigger(player, MoveLava.Instance.gameObject);
        while (!GameManager.Instance.addQuestion.activeSelf && frames++ < 1000)
            Host.Step();
        Say("Fell into the lava: revive question " + GameManager.Instance.addQuestion.activeSelf + " after " + frames + " frames");
    }
}
