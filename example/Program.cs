// The start: the host's part. It builds the game's scenes in code, as the editor would hold them, reads
// lines of keys ("RightArrow+UpArrow 10", "- 5") or menu clicks ("click SceneChange 1") from standard
// input, and prints the scene after each line.
using UnityEngine;

public static class Program
{
    /// <summary>
    /// Register makes layer 8 and this layer skip each other in Physics2D.Simulate, so no contact
    /// messages pass between a mob and an object on layer 8.
    /// </summary>
    const int MobLayer = 9;
    /// <summary>
    /// Used as gravityScale: with the stub's 0.02 s frame, a body loses 9.81 × 5 × 0.02 = 0.981 of
    /// upward speed each frame.
    /// </summary>
    const float Gravity = 5;

    public static void Main()
    {
        // Register has to come first, because Load runs the scene's builder from Engine.scenes and
        // an unregistered name throws.
        Register();
        Engine.Load("Stages");
        Print();
        for (string line; !Engine.quit && (line = Console.ReadLine()) != null;)
        {
            // Extra spaces give no empty words. An empty line gives no words at all, so words[0]
            // throws and the usage message is printed.
            var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            try
            {
                if (words[0] == "click") Click(words[1], words.Skip(2).ToArray());
                else
                {
                    // "-" holds no keys, and "RightArrow+UpArrow" holds both for every frame of
                    // the line. A name that KeyCode lacks makes Enum.Parse throw.
                    var keys = words[0] == "-" ? [] : words[0].Split('+').Select(Enum.Parse<KeyCode>).ToArray();
                    for (int n = int.Parse(words[1]); n > 0; n--) Engine.Step(keys);
                }
            }
            catch (Exception)
            {
                // This catches bad input and a failed Click alike. Frames that already ran stay
                // run, but the scene is not printed for this line.
                Console.WriteLine($"can't read '{line}': KEYS FRAMES or click METHOD [ARG]");
                continue;
            }
            Print();
        }
    }

    // A UI button of the menu calls its StageButton's method; the frame then runs.
    static void Click(string method, string[] args)
    {
        // This finds the first object with a StageButton, which only the Stages scene has. In a
        // stage, First throws and Main reports the line.
        var button = Engine.objects.Select(o => o.GetComponent<StageButton>()).First(b => b != null);
        // GetMethod with only a name finds public methods with the exact case. An unknown name
        // gives null, and the Invoke below then throws.
        var call = typeof(StageButton).GetMethod(method);
        // Each text argument is converted to its parameter's type by position, so "click
        // SceneChange 1" turns "1" into that parameter's type, such as the int 1. Missing
        // arguments throw, and extra ones are ignored.
        call.Invoke(button, call.GetParameters().Select((p, i) => Convert.ChangeType(args[i], p.ParameterType)).ToArray());
        // A scene the button asks SceneManager for is loaded at the end of this frame, so Print
        // already shows it.
        Engine.Step();
    }

    static void Print()
    {
        Console.WriteLine($"{Application.loadedLevelName} t={Time.time:F2} CHP={PlayerMove.CHP}");
        foreach (var o in Engine.objects)
        {
            var line = $"  {o.name} [{o.tag}] {o.transform.position}";
            if (o.GetComponent<Rigidbody2D>() is { } rb) line += $" v{rb.velocity}";
            if (o.GetComponent<SpriteRenderer>() is { } sprite) line += $" alpha {sprite.material.color.a}" + (sprite.flipY ? " flipY" : "");
            if (o.GetComponent<Animator>() is { } animator) line += string.Concat(animator.bools.Where(b => b.Value).Select(b => " " + b.Key));
            if (o.layer != 0) line += $" layer {o.layer}";
            Console.WriteLine(line);
        }
    }

    // The game's scenes, as its build settings list them.
    public static void Register()
    {
        Physics2D.IgnoreLayerCollision(8, MobLayer);
        Engine.scenes["Stages"] = () => new GameObject("Menu").AddComponent<StageButton>();
        Engine.scenes["Stage1"] = () =>
        {
            Stage(0);
            Make("Platform", "Ground", 6, 3, 4, 1);
            Mob<BoxCollider2D>("Mob", -6, 0.5f, 3).AddComponent<WanderingMob>();
            var amob = Mob<BoxCollider2D>("AMob", -14, 0.5f, 8);
            amob.AddComponent<AttackMob>().rb = amob.GetComponent<Rigidbody2D>();
            var cmob = Mob<PolygonCollider2D>("CMob", 20, 1, 5);
            // The scale doubles both colliders in the stub's overlap test: the body becomes 2 by
            // 2, and the reach becomes 10 by 2.
            cmob.transform.localScale = new Vector3(2, 2, 2);
            cmob.AddComponent<ChasingMob>();
            Make("Spring", "Spring", 10, 0.25f, 1, 0.5f).AddComponent<Spring>();
            Make("MJ", "MJ", 3, 2.5f, 1, 1, true).AddComponent<MJ>();
            Make("Spikes", "Danger", -22, 0.25f, 2, 0.5f, true);
            Make("Exit", "Exit", 28, 1, 1, 2, true);
        };
        Engine.scenes["Stage2"] = () =>
        {
            Stage(-5);
            // A width of 0 keeps Make from adding a box, so the boss's only collider is the 2 by 8
            // polygon below.
            var boss = Make("Boss", "Untagged", 11, 4, 0, 0);
            boss.AddComponent<PolygonCollider2D>().size = new Vector2(2, 8);
            var shots = boss.AddComponent<Boss>();
            shots.Phone = Make("Phone", "Danger", 0, 0, 1, 1, true, true);
            shots.Phone.AddComponent<BossW>();
            shots.Immortal = Make("Immortal", "Untagged", 0, 0, 1, 1, true, true);
            shots.Immortal.AddComponent<BossW>();
            Make("DZ", "Untagged", -14, 4, 1, 12, true);
        };
    }

    // What every stage has: the ground, the player, the camera and the UI.
    static void Stage(float playerX)
    {
        // Centred at y -1 with a height of 2, the ground's top is at y 0, where a player 1 tall at
        // y 0.5 stands.
        Make("Ground", "Ground", 0, -1, 60, 2);
        var player = Make("Player", "Player", playerX, 0.5f, 1, 1);
        var move = player.AddComponent<PlayerMove>();
        move.rb = player.AddComponent<Rigidbody2D>();
        move.rb.gravityScale = Gravity;
        player.AddComponent<Animator>();
        move.Phone = Make("Phone", "Phone", 0, 0, 1, 1, true, true);
        move.Phone.transform.localScale = new Vector3(1.5f, 3, 1);
        move.Phone.AddComponent<Phone>();
        new GameObject("Main Camera").AddComponent<CamMove>().transform.position = new Vector3(playerX, 0.5f, -10);
        var ui = new GameObject("UI").AddComponent<UIControls>();
        ui.h = Make("Heart", "Untagged", 0, 0, 0, 0, prefab: true);
        ui.gologo = Make("GameOver", "Untagged", 0, 4, 0, 0);
        ui.gologo2 = Make("GameOver2", "Untagged", 0, 2, 0, 0);
    }

    // An object with its art (a sprite with no image) and, where it has a size, a box collider.
    static GameObject Make(string name, string tag, float x, float y, float width, float height, bool trigger = false, bool prefab = false)
    {
        var o = new GameObject(name, prefab) { tag = tag };
        o.transform.position = new Vector3(x, y, 0);
        o.AddComponent<SpriteRenderer>();
        // A width of 0 adds no box; Mob and the boss add their own colliders instead.
        if (width > 0)
        {
            var box = o.AddComponent<BoxCollider2D>();
            box.size = new Vector2(width, height);
            box.isTrigger = trigger;
        }
        return o;
    }

    // A mob: its body, and a larger trigger for its reach.
    static GameObject Mob<TBody>(string tag, float x, float y, float reach) where TBody : Collider2D, new()
    {
        var mob = Make(tag, tag, x, y, 0, 0);
        mob.layer = MobLayer;
        // The body is added before the reach box, so GetComponent<BoxCollider2D> on a box-bodied
        // mob finds the body, not the reach.
        mob.AddComponent<TBody>();
        var reachBox = mob.AddComponent<BoxCollider2D>();
        reachBox.size = new Vector2(reach, 1);
        reachBox.isTrigger = true;
        mob.AddComponent<Rigidbody2D>().gravityScale = Gravity;
        return mob;
    }
}
