/*
 * Tests the slingshot input, the camera and backdrop that follow the climb, the enemies' movement
 * paths and the closing walls' timing. Most tests call Landed to start a run and let the player
 * settle for 30 frames, then feed pointer events in screen coordinates converted from world
 * points. Enemy and wall tests spawn a prefab near the player. Some first change fields on the
 * prefab asset itself, so the copy spawned next uses those values. Checks are made on positions,
 * velocities and renderer states after a counted number of frames or seconds.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Slingshot, camera and backdrop, enemy paths and closing walls.
/// </summary>
public class MovementTests : GameTest
{
    static Rigidbody2D Body { get { return Player.GetComponent<Rigidbody2D>(); } }

    static Transform Cam { get { return Camera.main.transform; } }

    // The player's children: 0 crosshair, 2 aim line, 3 magic pad.
    static Transform Part(int child) { return Player.transform.GetChild(child); }

    /// <summary>
    /// A part counts as shown when its sprite renderer is enabled, not when its GameObject is
    /// active.
    /// </summary>
    static bool Shown(int child) { return Part(child).GetComponent<SpriteRenderer>().enabled; }

    static void Landed()
    {
        StartRun();
        Frames(30);
    }

    static void Press(Vector3 world)
    {
        Host.PointerDown(Screen(world));
        Frames(1);
    }

    static T Prefab<T>(System.Func<LevelToXML, GameObject> prefab)
    {
        // Returns a component of the prefab asset, not of a scene copy, so fields set on it carry
        // into copies spawned afterwards.
        return prefab(Camera.main.GetComponent<LevelToXML>()).GetComponent<T>();
    }

    static MoveEnemies Enemy(MoveEnemies.MovementType path)
    {
        // Uses the second enemy prefab, 4 above the player, and sets the path and a speed of 2
        // after it has spawned.
        var enemy = Spawn<MoveEnemies>(l => l.enemy[1], Vector3.up * 4f);
        enemy.typeOfMovement = path;
        enemy.speed = 2f;
        return enemy;
    }

    /// <summary>
    /// Sends a trigger from the enemy to the named scene wall, standing in for a wall contact.
    /// </summary>
    static void Hit(MoveEnemies enemy, string wall) { Host.Trigger(enemy.gameObject, GameObject.Find(wall)); }

    static float X(Transform t) { return t.position.x; }

    [Fact]
    public void SlingAimsArrowCrosshairAndLineByTheDragAndLaunchesOppositeIt()
    {
        Landed();
        Vector3 at = Player.transform.position;
        Press(at);
        Host.PointerMove(Screen(at + new Vector3(1f, -2f, 0f)));
        Frames(2);
        // A drag 1 right and 2 down aims opposite it, at atan2(2, -1), about 116.6 degrees. Travel
        // is twice the drag length, 2·√5 ≈ 4.47.
        float aim = Mathf.Atan2(2f, -1f) * Mathf.Rad2Deg, travel = 2f * (float)System.Math.Sqrt(5);
        // The crosshair sits that travel along the aim, measured from a point 0.04 left of and
        // 0.35 below the player.
        Vector3 cross = at - new Vector3(0.04f, 0.35f, 0f) + Quaternion.Euler(0f, 0f, aim) * Vector3.right * travel;
        Assert.Equal(aim, Part(2).rotation.eulerAngles.z, 0.5f);
        // The aim line's x scale maps travel 2 to 9 onto 0.25 to 1. For 4.47 that is 0.25 +
        // 0.75·2.47/7 ≈ 0.515.
        Assert.Equal(0.25f + 0.75f * (travel - 2f) / 7f, Part(2).localScale.x, 0.01f);
        Assert.True(Shown(0));
        Assert.InRange(Vector3.Distance(cross, Part(0).position), 0f, 0.05f);

        Host.PointerUp();
        Frames(1);
        // Removing one frame of gravity recovers the launch velocity. Its size must be 700 times
        // the fixed step, along (-1, 2).
        Vector2 launch = Body.velocity - Physics2D.gravity * Time.deltaTime;
        Assert.Equal(700f * Time.fixedDeltaTime, launch.magnitude, 0.01f);
        Assert.InRange((launch.normalized - new Vector2(-1f, 2f).normalized).magnitude, 0f, 0.01f);
        Assert.False(Shown(0) || Shown(2));
    }

    [Fact]
    public void PressFarFromThePlayerNeitherAimsNorLaunches()
    {
        Landed();
        // A press 4 units below the player is too far to start aiming: no crosshair, and no
        // velocity after release.
        Press(Player.transform.position + Vector3.down * 4f);
        Assert.False(Shown(0));
        Host.PointerUp();
        Frames(1);
        Assert.Equal(Vector2.zero, Body.velocity);
    }

    [Fact]
    public void TravelLimitIsTwiceTheDragBetweenTwoAndNineUnits()
    {
        // Pairs of drag and minimum rise. A 0.5 drag still climbs at least 2, while a drag of 6,
        // which would double to 12, is capped at 9. The apex may exceed the minimum by up to 0.35.
        foreach (var shot in new[] { new Vector2(0.5f, 2f), new Vector2(6f, 9f) })
        {
            Landed();
            float from = Player.transform.position.y;
            Sling(Vector3.down * shot.x);
            while (Body.velocity.y > 0f)
                Frames(1);
            Assert.InRange(Player.transform.position.y - from, shot.y, shot.y + 0.35f);
        }
    }

    [Fact]
    public void MidAirPressShowsTheMagicPadAndADragNearTheEdgePansTheCamera()
    {
        Landed();
        Sling(Vector3.down);
        // Forty frames after a small sling the player is in the air, where a press raises the
        // magic pad (child 3).
        Frames(40);
        Press(Player.transform.position);
        Assert.True(Part(3).gameObject.activeSelf);
        // Holding at screen x 100, near the left edge, for 60 frames pans the camera to about
        // -0.8.
        Host.PointerMove(new Vector3(100f, 600f, 0f));
        Frames(60);
        Assert.InRange(X(Cam), -0.85f, -0.8f);

        // Releasing hides the pad, spawns its break effect and lets the camera drift back near 0
        // within 30 frames.
        Host.PointerUp();
        Frames(1);
        Assert.False(Part(3).gameObject.activeSelf);
        Assert.NotNull(GameObject.Find("MagicPadBreak(Clone)"));
        Frames(30);
        Assert.InRange(X(Cam), -0.1f, 0f);
    }

    [Fact]
    public void CameraFollowsTheClimbButStaysWhileThePlayerFalls()
    {
        Landed();
        Sling(new Vector3(0f, -2f, 0f));
        // Steps until the player is falling and below the camera. The camera must then hold its
        // top, above 3, for 20 frames.
        while (Body.velocity.y > 0f || Player.transform.position.y > Cam.position.y)
            Frames(1);
        float top = Cam.position.y;
        Frames(20);
        Assert.True(top > 3f && Body.velocity.y < 0f);
        Assert.Equal(top, Cam.position.y);
    }

    [Fact]
    public void FightCentresAndZoomsTheCameraUntilItEnds()
    {
        Landed();
        var enemy = Spawn<EnemyEventManager>(l => l.enemy[1], new Vector3(1f, 2f, 0f));
        // Touching an enemy starts a fight. A second later the camera is at the midpoint of the
        // two at size 4. After seven more seconds the fight has ended and the size is back to 6.5.
        Host.Trigger(Player, enemy.gameObject);
        Frames(60);
        Vector3 middle = (Player.transform.position + enemy.transform.position) / 2f;
        Assert.InRange(Vector2.Distance(middle, Cam.position), 0f, 0.05f);
        Assert.Equal(4f, Camera.main.orthographicSize, 0.05f);

        Seconds(7f);
        Assert.False(enemy.OnFight);
        Assert.Equal(6.5f, Camera.main.orthographicSize, 0.05f);
    }

    [Fact]
    public void BackdropDriftsOnlyWhileAirborneAndUnheldAndRainStaysOnScreen()
    {
        Landed();
        Transform backdrop = GameObject.Find("Backdrop").transform, thunder = GameObject.Find("thunder").transform;
        // The backdrop starts level with the camera. While the player is airborne it drifts 0.05
        // down relative to the camera over 10 frames, while the rain stays at camera height and
        // the thunder 2 above it.
        Assert.Equal(Cam.position.y, backdrop.position.y);
        Sling(new Vector3(0f, -2f, 0f));
        Frames(5);
        float drift = backdrop.position.y - Cam.position.y;
        Frames(10);
        Assert.Equal(drift - 0.05f, backdrop.position.y - Cam.position.y, 0.0001f);
        Assert.Equal(Cam.position.y, GameObject.Find("rain").transform.position.y);
        Assert.Equal(Cam.position.y + 2f, thunder.position.y);

        // Holding the pointer stops the drift.
        Press(Player.transform.position);
        Frames(1);
        drift = backdrop.position.y - Cam.position.y;
        Frames(10);
        Assert.Equal(drift, backdrop.position.y - Cam.position.y, 0.0001f);

        // RandomX hides the thunder and moves it within ±1.85 of centre. Within ten seconds it
        // shows again and plays Thunder.
        thunder.gameObject.SendMessage("RandomX");
        Assert.False(thunder.GetComponent<SpriteRenderer>().enabled);
        Assert.InRange(X(thunder), -1.85f, 1.85f);
        Seconds(10f);
        Assert.True(thunder.GetComponent<SpriteRenderer>().enabled);
        Assert.Equal("Thunder", thunder.GetComponent<Animator>().playedState);
    }

    [Fact]
    public void LongDriftReplacesRainAndThunderWithABackgroundAbove()
    {
        Landed();
        Sling(new Vector3(0f, -3f, 0f));
        // A kinematic body lifted 0.02 per raw step isolates the backdrop's own timing, and the
        // rain must go after exactly 8800 steps.
        Body.isKinematic = true;
        int frames = 0;
        for (; GameObject.Find("rain") && frames < 9000; frames++)
        {
            Player.transform.position += Vector3.up * 0.02f;
            Host.Step();
        }

        Assert.Equal(8800, frames);
        // The thunder goes with the rain, and a BackgroundManager object named FONDO appears 13
        // above the camera.
        Assert.Null(GameObject.Find("thunder"));
        GameObject background = GameObject.Find("FONDO");
        Assert.Equal(Cam.position.y + 13f, background.transform.position.y, 0.001f);
        Assert.NotNull(background.GetComponent<BackgroundManager>());
    }

    [Fact]
    public void HorizontalEnemyBouncesOffTheSideWalls()
    {
        Landed();
        MoveEnemies enemy = Enemy(MoveEnemies.MovementType.Horizontally);
        float x = X(enemy.transform);
        Frames(10);
        // Speed 2 moves the enemy 0.4 in ten frames, so a frame here is 0.02 seconds. RightWall
        // sends it back to the start, and LeftWall forward again.
        Assert.Equal(x + 0.4f, X(enemy.transform), 0.001f);
        Hit(enemy, "RightWall");
        Frames(10);
        Assert.Equal(x, X(enemy.transform), 0.001f);
        Hit(enemy, "LeftWall");
        Frames(10);
        Assert.Equal(x + 0.4f, X(enemy.transform), 0.001f);
    }

    [Fact]
    public void StaticStaysVerticalSinksAndSineWeavesTurningByTheWallSide()
    {
        Landed();
        MoveEnemies still = Enemy(MoveEnemies.MovementType.Static), sinking = Enemy(MoveEnemies.MovementType.Vertically);
        MoveEnemies sine = Enemy(MoveEnemies.MovementType.Sine);
        Vector3 stillAt = still.transform.position, sinkingAt = sinking.transform.position;
        float x = X(sine.transform);
        var heights = new List<float>();
        for (int i = 0; i < 25; i++)
        {
            Frames(1);
            heights.Add(sine.transform.position.y);
        }

        // In 25 frames (half a second, 1 unit at speed 2) the static enemy stays put, the vertical
        // one sinks 1 and the sine one moves 1 left while its height spans about 1.
        Assert.Equal(stillAt, still.transform.position);
        Assert.Equal(sinkingAt.y - 1f, sinking.transform.position.y, 0.001f);
        Assert.Equal(x - 1f, X(sine.transform), 0.001f);
        Assert.InRange(heights.Max() - heights.Min(), 0.95f, 1f);
        // Two LeftWall hits still leave the enemy heading right, back to the start, so the side of
        // the wall sets the direction rather than each hit flipping it.
        Hit(sine, "LeftWall");
        Hit(sine, "LeftWall");
        Frames(25);
        Assert.Equal(x, X(sine.transform), 0.001f);
    }

    [Fact]
    public void StunStopsAnEnemyForItsTimeThenItResumesItsSpeed()
    {
        Landed();
        MoveEnemies enemy = Enemy(MoveEnemies.MovementType.Horizontally);
        // Stunned for 1 second: at 0.9 seconds it hasn't moved, and by 1.1 seconds its speed is
        // back to 2 and it has moved on.
        enemy.gameObject.SendMessage("Stun", 1f);
        float x = X(enemy.transform);
        Seconds(0.9f);
        Assert.Equal(x, X(enemy.transform));
        Seconds(0.2f);
        Assert.Equal(2f, enemy.speed);
        Assert.True(X(enemy.transform) > x);
    }

    [Fact]
    public void ClosingWallsStayOpenThenCloseHoldAndReopenByTheirTimes()
    {
        Landed();
        var prefab = Prefab<ClosingWallsController>(l => l.closingWalls);
        // startX 4 and one timing entry (5, 10, 0.5, 0.4) are set on the prefab before spawning.
        prefab.startX = 4f;
        prefab.wallsTime.Add(new Vector4(5f, 10f, 0.5f, 0.4f));
        var walls = Spawn<ClosingWallsController>(l => l.closingWalls, new Vector3(1f, 4f, 0f));
        Transform right = walls.transform.GetChild(0), left = walls.transform.GetChild(1);
        Seconds(0.4f);
        // At 0.4 seconds the controller sits at x 0 despite the spawn offset of 1, with the arms
        // at ±4.
        Assert.Equal(new Vector3(0f, 4f, -4f), new Vector3(X(walls.transform), X(right), X(left)));
        Seconds(0.5f);
        // By 0.9 seconds the arms have closed to ±2.385, with one sound played. The state is Close
        // at 1.1 seconds, and Open at 1.7 seconds with the arms at ±5.7.
        Assert.Equal(new Vector2(2.385f, -2.385f), new Vector2(X(right), X(left)));
        Assert.Single(walls.GetComponent<AudioSource>().oneShots);
        Seconds(0.2f);
        Assert.Equal(ClosingWallsController.WallState.Close, walls.GetWallState());
        Seconds(0.6f);
        Assert.Equal(ClosingWallsController.WallState.Open, walls.GetWallState());
        Assert.Equal(new Vector2(5.7f, -5.7f), new Vector2(X(right), X(left)));
    }

    [Fact]
    public void AWallsGroupWaitsOpenThenReleasesItsWallsInTurnAndAgainOnceAllAreBack()
    {
        Landed();
        var prefab = Prefab<ClosingWallsGroup>(l => l.wallsGroup);
        // Two walls, delay and interval 0.5, both speeds 10. The copies are stacked 2 apart.
        prefab.numberOfWalls = 2;
        prefab.closeDelay = prefab.closingInterval = 0.5f;
        prefab.closingSpeed = prefab.openingSpeed = 10f;
        Transform group = Spawn<Transform>(l => l.wallsGroup, Vector3.up * 4f);
        var low = group.GetChild(0).GetComponent<ClosingWallsController>();
        var high = group.GetChild(1).GetComponent<ClosingWallsController>();
        Assert.Equal(low.transform.position.y + 2f, high.transform.position.y);
        // At 0.4 seconds both walls wait, with arms at 5.65. At 0.6 seconds the low one is closing
        // while the high one waits.
        Seconds(0.4f);
        Assert.True(low.IsOnWait() && high.IsOnWait());
        Assert.Equal(5.65f, X(low.transform.GetChild(0)));
        Seconds(0.2f);
        Assert.Equal(ClosingWallsController.WallState.Closing, low.GetWallState());
        Assert.InRange(X(low.transform.GetChild(0)), 2.39f, 5.6f);
        Assert.True(high.IsOnWait());
        // At 1.25 seconds the low wall is back waiting and the high one released. At 1.75 seconds
        // both wait, with the high one's arm at 5.7. At 2.45 seconds the low one is released
        // again, starting the next round.
        Seconds(0.65f);
        Assert.True(low.IsOnWait());
        Assert.False(high.IsOnWait());
        Seconds(0.5f);
        Assert.True(low.IsOnWait() && high.IsOnWait());
        Assert.Equal(5.7f, X(high.transform.GetChild(0)));
        Seconds(0.7f);
        Assert.False(low.IsOnWait());
    }
}
