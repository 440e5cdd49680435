/*
 * These xUnit tests build the example's scenes through Program.Register and Engine.Load and drive
 * them frame by frame with Engine.Step. They check what the game's scripts do to positions,
 * velocities, sprite alpha and flip, Animator bools, layers and PlayerMove's static fields. Each
 * test starts with Load, which drops the previous test's objects, coroutines and contacts. Static
 * fields that Load doesn't touch, such as PlayerMove.ajump or flip, are set by hand where a test
 * depends on them. Every frame is 0.02 s, so seconds become frame counts: 1.5 s is 75 frames and 3
 * s is 150.
 */
using UnityEngine;
using Xunit;

// One test for each thing the game does (README), in the example's scenes as the game joins them. The tests
// of one class run one at a time: the engine and PlayerMove's fields are static.
public class GameTests
{
    /// <summary>
    /// Registering again overwrites the scene entries and re-adds layer pairs to a set, so
    /// repeating it changes nothing. Clearing keys makes the next Step see no key as held before,
    /// so a key pressed by this test counts as newly down. In Stages, which has no Player, this
    /// returns null.
    /// </summary>
    static GameObject Load(string scene)
    {
        Program.Register();
        Engine.keys.Clear();
        Engine.Load(scene);
        return GameObject.Find("Player");
    }

    static void Hold(int frames, params KeyCode[] keys)
    {
        while (frames-- > 0) Engine.Step(keys);
    }

    /// <summary>
    /// This stops after 1000 frames (20 s) even if done never holds; the assert after it then fails
    /// on the state reached.
    /// </summary>
    static void Until(Func<bool> done)
    {
        for (int frames = 0; frames < 1000 && !done(); frames++) Engine.Step();
    }

    static void Put(GameObject body, float x, float y)
    {
        body.transform.position = new Vector3(x, y);
        // Zeroing the velocity keeps a moved body from carrying its fall speed into its new place.
        body.GetComponent<Rigidbody2D>().velocity = Vector3.zero;
    }

    static float X(GameObject o) => o.transform.position.x;
    static Vector2 Velocity(GameObject o) => o.GetComponent<Rigidbody2D>().velocity;
    static float Alpha(GameObject o) => o.GetComponent<SpriteRenderer>().material.color.a;
    static bool Flipped(GameObject o) => o.GetComponent<SpriteRenderer>().flipY;
    static bool Animated(GameObject o, string name) => o.GetComponent<Animator>().GetBool(name);

    // The player cools down, is put 2 units left of the target facing it, attacks, and is put back home.
    static void Attack(GameObject player, GameObject target, float home)
    {
        Hold(50);
        Put(player, X(target) - 2, target.transform.position.y);
        // PlayerMove.flip is static, so facing right is set directly rather than by walking.
        PlayerMove.flip = false;
        Hold(1, KeyCode.Q);
        // A copy made during the Q frame only becomes live in the next Step, whose physics then
        // sends its contact messages; two frames cover that.
        Hold(2);
        Put(player, home, 0.5f);
    }

    static bool Jumped(GameObject player)
    {
        Hold(1, KeyCode.UpArrow);
        // An exact compare works because Step runs physics before Update, so the velocity set in
        // Update is read before gravity changes it.
        return Velocity(player).y == 17;
    }

    [Fact]
    public void Walk()
    {
        var player = Load("Stage1");
        // The asserts fit a move of 0.14 a frame: 50 × 0.14 = 7 to the right, and one frame left
        // brings 6.86.
        Hold(50, KeyCode.RightArrow);
        Assert.Equal(7, X(player), 2);
        Assert.Equal(1, player.transform.localScale.x);
        Assert.False(PlayerMove.flip);
        Assert.True(Animated(player, "Walking"));
        Hold(2);
        Assert.False(Animated(player, "Walking"));
        Hold(1, KeyCode.LeftArrow);
        Assert.Equal(6.86, X(player), 2);
        Assert.Equal(-1, player.transform.localScale.x);
        Assert.True(PlayerMove.flip);
    }

    [Fact]
    public void JumpOnceFromTheGroundAndOnceInTheAir()
    {
        var player = Load("Stage1");
        PlayerMove.ajump = false;
        // One frame lets the player first touch the ground: it falls 0.0196 from y 0.5, and the
        // stub's Land sets it back on top.
        Hold(1);
        Assert.True(Jumped(player));
        // At 17 up and 0.981 lost per frame, the player rises for about 17 frames, so after 5 it
        // is still in the air; after 100 more it is down again.
        Hold(5);
        Assert.True(Jumped(player));
        Hold(5);
        Assert.False(Jumped(player));
        Hold(100);
        Assert.True(Jumped(player));
    }

    [Fact]
    public void AirJumpPickupHidesForThreeSeconds()
    {
        var player = Load("Stage1");
        var pickup = GameObject.Find("MJ");
        PlayerMove.ajump = false;
        Put(player, 3, 2.5f);
        Hold(1);
        Assert.True(PlayerMove.ajump);
        Assert.Equal(0, Alpha(pickup));
        Assert.Equal("Untagged", pickup.tag);
        PlayerMove.ajump = false;
        // y 20 takes the player out of the trigger, so the next Put is a fresh touch.
        Put(player, 3, 20);
        Hold(1);
        Put(player, 3, 2.5f);
        Hold(1);
        Assert.False(PlayerMove.ajump);
        // 3 s is 150 frames, so the pickup is still hidden 142 frames after it was taken and shown
        // again by frame 152.
        Hold(140);
        Assert.Equal("Untagged", pickup.tag);
        Hold(10);
        Assert.Equal("MJ", pickup.tag);
        Assert.Equal(1, Alpha(pickup));
    }

    [Fact]
    public void SpringThrowsThePlayerUp()
    {
        var player = Load("Stage1");
        Put(player, 10, 3);
        Until(() => Velocity(player).y > 0);
        Assert.Equal(55, Velocity(player).y);
    }

    [Fact]
    public void AttackPutsAPhoneBesideThePlayerForHalfASecond()
    {
        var player = Load("Stage1");
        Hold(1, KeyCode.RightArrow);
        Hold(1, KeyCode.Q);
        var phone = GameObject.Find("Phone(Clone)");
        // After one frame of RightArrow the phone sits 1 to the right. Facing left, it sits 1 to
        // the left with Program's x scale of 1.5 negated.
        Assert.Equal(X(player) + 1, X(phone), 3);
        Hold(10);
        Assert.True(Animated(player, "Attacking"));
        Hold(1, KeyCode.Q);
        Hold(5, KeyCode.LeftArrow);
        Assert.Single(Engine.objects, o => o.name == "Phone(Clone)");
        Assert.Equal(X(player) - 1, X(phone), 3);
        Assert.Equal(-1.5f, phone.transform.localScale.x);
        // Half a second is 25 frames: the phone is still there 16 frames after the first Q and
        // gone by 28 (10 + 1 + 5 + 12).
        Hold(12);
        Assert.DoesNotContain(phone, Engine.objects);
        Assert.False(Animated(player, "Attacking"));
    }

    [Fact]
    public void AttackKillsMobsAndTheChasingMobAtItsSecondHit()
    {
        var player = Load("Stage1");
        var mob = GameObject.Find("Mob");
        var hopper = GameObject.Find("AMob");
        var chaser = GameObject.Find("CMob");
        Attack(player, mob, 0);
        Assert.True(Flipped(mob));
        Assert.False(mob.GetComponent<BoxCollider2D>().enabled);
        Assert.True(Velocity(mob).y > 0);
        Attack(player, hopper, 0);
        Assert.True(Flipped(hopper));
        Attack(player, chaser, 0);
        Assert.False(Flipped(chaser));
        Assert.True(Velocity(chaser).x > 0);
        Attack(player, chaser, 0);
        Assert.True(Flipped(chaser));
        Assert.False(chaser.GetComponent<PolygonCollider2D>().enabled);
        Hold(100);
        Assert.DoesNotContain(mob, Engine.objects);
    }

    [Fact]
    public void FallingOntoAMobKillsIt()
    {
        var player = Load("Stage1");
        Hold(60);
        foreach (var name in new[] { "Mob", "AMob" })
        {
            var mob = GameObject.Find(name);
            // With both bodies 1 tall, the player's bottom starts 0.05 above the mob's top.
            // Falling 0.0196 then 0.0392, it closes that gap in the second of the three frames
            // held.
            Put(player, X(mob), mob.transform.position.y + 1.05f);
            Hold(3);
            Assert.True(Flipped(mob));
            Assert.True(Velocity(player).y > 0);
        }
        Assert.Equal(3, PlayerMove.CHP);
    }

    [Fact]
    public void MobsCostHpAndABlinkingPlayerIsSpared()
    {
        var player = Load("Stage1");
        Hold(1);
        var mob = GameObject.Find("Mob");
        // 0.9 apart is inside the 1.0 sum of the two half widths, so the player touches the mob's
        // body.
        Put(player, X(mob) - 0.9f, 0.5f);
        Hold(1);
        Assert.Equal(2, PlayerMove.CHP);
        Assert.True(Velocity(player).x < 0);
        // Layer 8 is the one Register makes pass through layer 9, so while blinking no mob contact
        // reaches the player, and 40 frames on the mob cost nothing.
        Assert.Equal(8, player.layer);
        Assert.Equal(0.25f, Alpha(player));
        Hold(1);
        Assert.Equal(1, Alpha(player));
        Put(player, X(mob), 0.5f);
        Hold(40);
        Assert.Equal(2, PlayerMove.CHP);
        Assert.Equal(8, player.layer);
        Put(player, 0, 0.5f);
        Hold(15);
        Assert.Equal(0, player.layer);
        var chaser = GameObject.Find("CMob");
        // The doubled chasing mob's body reaches 1 to each side; with the player's 0.5 that puts
        // contact at 1.5, so 1.4 overlaps.
        Put(player, X(chaser) - 1.4f, 0.5f);
        Hold(1);
        Assert.True(PlayerMove.Playerdead);
        Assert.True(Flipped(player));
        Assert.False(player.GetComponent<BoxCollider2D>().enabled);
        float x = X(player);
        Hold(10, KeyCode.RightArrow);
        Assert.Equal(x, X(player));
        Hold(45);
        Assert.Null(GameObject.Find("Player"));
    }

    [Fact]
    public void HeartsFollowHpAndRRestarts()
    {
        var player = Load("Stage1");
        var ui = GameObject.Find("UI");
        // This counts heart copies parented to this UI. After the restart, the UI is found again
        // because Load made new objects.
        int Hearts() => Engine.objects.Count(o => o.name == "Heart(Clone)" && o.transform.parent == ui.transform);
        Hold(60);
        Assert.Equal(3, Hearts());
        Assert.Equal(0, Alpha(GameObject.Find("GameOver")));
        var hopper = GameObject.Find("AMob");
        Put(player, X(hopper) - 0.9f, 0.5f);
        Hold(1);
        Assert.True(Velocity(player).x < 0);
        Assert.Equal(2, Hearts());
        Put(player, -22, 0.5f);
        Hold(1);
        Assert.True(PlayerMove.Playerdead);
        Assert.Equal(0, Hearts());
        Assert.True(Alpha(GameObject.Find("GameOver")) >= 1 && Alpha(GameObject.Find("GameOver2")) >= 1);
        // R's reload happens at the end of that same frame, so the old UI reference is looked up
        // again, and two more frames let the new scene's hearts appear.
        Hold(1, KeyCode.R);
        ui = GameObject.Find("UI");
        Hold(2);
        Assert.Equal(3, PlayerMove.CHP);
        Assert.Equal(3, Hearts());
        Assert.Equal(0, Alpha(GameObject.Find("GameOver")));
    }

    [Fact]
    public void CameraFollowsThePlayerUntilItDies()
    {
        var player = Load("Stage1");
        var camera = GameObject.Find("Main Camera").transform;
        Hold(10, KeyCode.RightArrow);
        Assert.Equal(new Vector3(X(player), player.transform.position.y, -10), camera.position);
        Put(player, -22, 0.5f);
        Hold(1);
        var kept = camera.position;
        Hold(20);
        Assert.Equal(kept, camera.position);
        Assert.NotEqual(kept.y, player.transform.position.y);
    }

    [Fact]
    public void WanderingMobTurnsEveryOneAndAHalfSeconds()
    {
        Load("Stage1");
        var mob = GameObject.Find("Mob");
        // 3 units in 75 frames is 0.04 a frame, then it walks back to -6 facing the other way.
        Hold(75);
        Assert.Equal(-3, X(mob), 1);
        Hold(75);
        Assert.Equal(-6, X(mob), 0);
        Assert.Equal(-1, mob.transform.localScale.x);
    }

    [Fact]
    public void HoppingMobHopsEveryThreeSecondsAndTowardsThePlayer()
    {
        var player = Load("Stage1");
        var hopper = GameObject.Find("AMob");
        Hold(1);
        Assert.Equal(10, Velocity(hopper).x);
        // The first hop is on the first frame; the next comes at frame 151, 3 s later, this time
        // to the left.
        Hold(149);
        Assert.Equal(0, Velocity(hopper).x);
        Hold(1);
        Assert.Equal(-10, Velocity(hopper).x);
        Hold(60);
        // This is inside the 8-wide reach (4 each side), and the hop towards the player comes two
        // frames later, well before the next timed one.
        Put(player, X(hopper) + 3, 0.5f);
        Hold(2);
        Assert.Equal(10, Velocity(hopper).x);
        Put(player, 0, 0.5f);
        Until(() => Velocity(hopper).x < 0);
        Assert.Equal(-10, Velocity(hopper).x);
    }

    [Fact]
    public void ChasingMobWalksToAndFroAndTowardsThePlayer()
    {
        var player = Load("Stage1");
        var chaser = GameObject.Find("CMob");
        Hold(75);
        // 6 units in 75 frames is 0.08 a frame, the same speed the last assert checks: 10 frames
        // give 0.8.
        Assert.Equal(26, X(chaser), 1);
        Hold(25);
        Assert.True(X(chaser) < 26);
        Assert.Equal(-2, chaser.transform.localScale.x);
        // Both 2.5 to the right and 4 to the left lie inside its reach, which is 5 wide, scaled to
        // 10, so 5 each side.
        Put(player, X(chaser) + 2.5f, 0.5f);
        float x = X(chaser);
        Hold(10);
        Assert.True(X(chaser) > x);
        Assert.Equal(2, chaser.transform.localScale.x);
        Put(player, X(chaser) - 4, 0.5f);
        x = X(chaser);
        Hold(10);
        Assert.True(X(chaser) < x);
        Assert.Equal(-2, chaser.transform.localScale.x);
        Put(player, 0, 0.5f);
        x = X(chaser);
        Hold(10);
        Assert.Equal(x + 0.8, X(chaser), 1);
    }

    [Fact]
    public void BossShotsFlyLeftAndThreeImmortalsSentBackKillTheBoss()
    {
        var player = Load("Stage2");
        int start = Engine.frame;
        // The player's phones share the name "Phone(Clone)" but are tagged "Phone", while the
        // boss's are "Danger". x > 6 keeps only copies still near the boss at x 11, skipping shots
        // that have flown left or were sent back.
        GameObject Sent(string name) => Engine.objects.Find(o => o.name == name && o.tag != "Phone" && X(o) > 6);
        Put(player, -20, 0.5f);
        Hold(2);
        var boss = GameObject.Find("Boss");
        var shot = GameObject.Find("Phone(Clone)");
        Assert.Equal("Danger", shot.tag);
        Assert.Contains(shot.transform.position.y, new[] { 1f, 3f, 5f, 7f });
        Assert.Equal(6.86, X(shot), 2);
        Attack(player, boss, -20);
        Until(() => Sent("Phone(Clone)") != null);
        Assert.Equal(start + 151, Engine.frame);
        shot = Sent("Phone(Clone)");
        Attack(player, shot, -20);
        Assert.True(X(shot) < 0);
        for (int hits = 1; hits <= 3; hits++)
        {
            Until(() => Sent("Immortal(Clone)") != null);
            // A new immortal appears near the boss every 250 frames (5 s), offset by one frame
            // from the load.
            Assert.Equal(start + 1 + 250 * hits, Engine.frame);
            var immortal = Sent("Immortal(Clone)");
            Attack(player, immortal, -20);
            Until(() => !Engine.objects.Contains(immortal));
            Assert.Equal(hits == 3, Flipped(boss));
        }
        Assert.False(boss.GetComponent<PolygonCollider2D>().enabled);
        Hold(150);
        Assert.DoesNotContain(boss, Engine.objects);
        Assert.DoesNotContain(Engine.objects, o => o.name is "Phone(Clone)" or "Immortal(Clone)");
    }

    [Fact]
    public void ExitLoadsTheStageMenu()
    {
        var player = Load("Stage1");
        Put(player, 28, 1);
        // The Exit trigger sits at 28, 1, and the reload requested on touch happens at the end of
        // the same frame.
        Hold(1);
        Assert.Equal("Stages", Application.loadedLevelName);
    }

    [Fact]
    public void StageButtonsLoadScenesTheGameHas()
    {
        Load("Stages");
        var log = new StringWriter();
        // Console output is captured from here on, so the stub's and the button's messages can be
        // searched.
        Console.SetOut(log);
        StageButton Button() => GameObject.Find("Menu").GetComponent<StageButton>();
        Button().SceneChange(3);
        Hold(1);
        Assert.Equal("Stages", Application.loadedLevelName);
        // Stage3 is not registered, so the stub's LoadScene prints its message and the menu stays.
        Assert.Contains("Scene 'Stage3' couldn't be loaded", log.ToString());
        Button().SceneChange(1);
        Hold(1);
        Assert.Equal("Stage1", Application.loadedLevelName);
        Assert.Contains("1", log.ToString().Split(Environment.NewLine));
        Load("Stages");
        Button().Goto("Stage2");
        Hold(1);
        Assert.NotNull(GameObject.Find("Boss"));
        Load("Stages");
        // No frame is needed, because the flag is set during the call.
        Button().QuitThis();
        Assert.True(Engine.quit);
    }
}
