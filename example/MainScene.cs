// The console host, Unity's part: the Main scene built in code; typed words become input and contacts.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using TMPro;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.SceneManagement;

public class MainScene
{
    public readonly GameObject player, model, carriedSack, sack, signpost, infoPanel, gameOverPanel, trigger;
    public readonly List<GameObject> balloons = new(), strings = new();
    public readonly TextMeshProUGUI wealthText, depthText, infoText;
    public readonly CanvasGroup prompt;
    public readonly AudioSource music;

    public MainScene()
    {
        // The engine keeps its objects, started scripts, invokes, frame count, input actions and
        // scene name in static state, so it is cleared first. Without this, a second MainScene
        // (one per test) would still see the previous scene's objects.
        Engine.Reset();
        music = Make("Background Music").AddComponent<AudioSource>();
        // The theme clip is 180 s long: 180 * 1000 samples at 1000 Hz.
        music.clip = Clip("Theme", 180);
        music.Play();
        var sfx = Make("Sound Effects").AddComponent<AudioSource>();
        var canvas = Make("Canvas");
        wealthText = Text("Wealth Value", canvas);
        depthText = Text("Depth Value", canvas);
        infoPanel = Make("Info Panel", canvas, active: false);
        infoText = Text("Info Text", infoPanel);
        gameOverPanel = Make("Game Over Panel", canvas, active: false);
        prompt = Make("Continue Text", gameOverPanel).AddComponent<CanvasGroup>();
        prompt.alpha = 0;
        // Each field name given to Set must exist on the script's type. GetField returns null for
        // an unknown name, and the SetValue call then throws a NullReferenceException.
        Set(Make("Application Manager").AddComponent<ApplicationManager>(), ("continueTextGameOver", prompt));

        Box("Intro Platform", null, new(0, -0.5f, 0), 10).layer = LayerMask.NameToLayer("Platform - Intro");
        sack = Box("Sack", null, new(2, 0.5f, 0));
        signpost = Box("Signpost", null, new(-3, 1, 0), 1, 2);
        Set(signpost.AddComponent<SignpostController>(), ("infoPanel", infoPanel), ("infoText", infoText), ("info", "Every landing pops a balloon."));
        trigger = Box("PCG Trigger", null, new(0, -6, 0), 10);
        trigger.tag = "PCG_Collider";

        // The prefabs, kept under an inactive holder so that they do not run.
        var prefabs = Make("Prefabs", active: false);
        // These are created under the inactive Prefabs holder, so they are never
        // activeInHierarchy. The "ore" command can therefore only find clones placed outside it.
        var ores = new[] { "Iron", "Iron Medium", "Copper", "Copper Medium", "Gold", "Gold Medium" }.Select(name => Box(name, prefabs, Vector3.zero)).ToArray();
        Array.ForEach(ores, ore => ore.tag = "Ore");
        // There are two chunk prefabs, side -1 and side 1. Each chunk's platform sits at local
        // (side - 4, -5), so its x is -5 or -3.
        var chunks = new[] { -1, 1 }.Select(side =>
        {
            var chunk = Make(side < 0 ? "Chunk Left" : "Chunk Right", prefabs);
            Box("Platform", chunk, new(side - 4, -5, 0), 10).layer = LayerMask.NameToLayer("Platform");
            // There are eight spawn points, with x from -7 to 0 and y cycling -3, -2, -1. For
            // example, i = 4 gives (-3, -2, 0).
            var points = Enumerable.Range(0, 8).Select(i => Make("Ore Spawn Point", chunk, new(i - 7, i % 3 - 3, 0))).ToArray();
            Set(chunk.AddComponent<OreSpawner>(), ("spawnPoints", points), ("oresToSpawn", ores));
            return chunk;
        }).ToList();

        // The player is 1 wide and 2 high at y = 1, so its bottom rests on the intro platform's
        // top at y = 0.
        player = Box("Player", null, new(0, 1, 0), 1, 2);
        player.tag = "Player";
        model = Make("Model", player);
        carriedSack = Make("Carried Sack", player, new(0, 0, -0.5f), false);
        var sackRenderer = carriedSack.AddComponent<MeshRenderer>();
        sackRenderer.material = new Material { color = new Color(0.8f, 0.6f, 0.4f, 1) };
        var balloonMid = Make("Balloon Mid", player, new(0, 3, 0));
        // Three balloons are created, at x = -1, 0 and 1 with y = 4, above the mid point at (0,
        // 3).
        balloons.AddRange(Enumerable.Range(0, 3).Select(i => Make("Balloon " + (i + 1), player, new(i - 1, 4, 0))));
        // Four lines are made, one per balloon plus one for the mid point. strings[i] therefore
        // belongs to balloons[i] for i below 3, and the last one to balloonMid.
        foreach (var balloon in balloons.Append(balloonMid))
        {
            var line = Make("String", player);
            Set(line.AddComponent<DrawBalloonStrings>(), ("lineRenderer", line.AddComponent<LineRenderer>()), ("startPos", model.transform), ("endPos", balloon.transform));
            strings.Add(line);
        }
        var controller = player.AddComponent<PlayerController>();
        Set(controller, ("player_rb", player.AddComponent<Rigidbody>()), ("player_animator", model.AddComponent<Animator>()), ("playerPrefab", model),
            ("moveForce", 750f), ("angularDamping", 0.05f), ("groundRayLength", 1.1f), ("sfxPlayer", sfx),
            ("sfxList", new[] { Clip("Footstep 1"), Clip("Footstep 2") }), ("pickUpSFX", Clip("Pick Up")),
            ("wealthValueText", wealthText), ("depthValueText", depthText), ("pickableSack", sack), ("sackPrefab", carriedSack));
        // ToList hands the tracker its own list object, while the scene's balloons list still
        // holds the same GameObjects that the status line counts.
        Set(player.AddComponent<BalloonTracker>(), ("balloonMid", balloonMid), ("balloons", balloons.ToList()), ("player", controller),
            ("gameOverPanel", gameOverPanel), ("bgMusic", music), ("sfxPlayer", sfx), ("popSFX", Clip("Pop")));
        Set(player.AddComponent<WealthTracker>(), ("wealthValueText", wealthText), ("sackRenderer", sackRenderer), ("sfxPlayer", sfx),
            ("sfxList", new[] { Clip("Ore Clink") }), ("sackSizeMultiplier", 0.005f), ("sackPrefab", carriedSack));
        Set(player.AddComponent<ChunkController>(), ("chunkList", chunks));
        Set(player.AddComponent<DepthTracker>(), ("depthValueText", depthText));
    }

    /// <summary>
    /// Parses the whole line before running anything. On any bad word it returns a message and no
    /// frame runs. Otherwise it places the player, runs the frames and reports the result through
    /// Status. Keys and contacts apply to the first frame only.
    /// </summary>
    public string Play(string line)
    {
        // An empty line gives no words and runs one frame with nothing held.
        var words = new Queue<string>(line.Split(' ', StringSplitOptions.RemoveEmptyEntries));
        var held = new HashSet<string>();
        var contacts = new List<Action>();
        var position = player.transform.position;
        int frames = 1;
        while (words.TryDequeue(out var word))
        {
            // Only y, ore and wait take the next word as their argument. If none is left, the
            // argument is "" and fails the cases that need it. For all other words it is null, and
            // TryParse then simply gives false.
            var argument = word is "y" or "ore" or "wait" ? words.TryDequeue(out var next) ? next : "" : null;
            var isNumber = float.TryParse(argument, CultureInfo.InvariantCulture, out var number);
            switch (word)
            {
                case "a" or "d" or "e" or "c":
                    held.Add(word);
                    break;
                // A y followed by something that is not a number falls through to default, so "y
                // up" gives "unknown: y up".
                case "y" when isNumber:
                    position.y = number;
                    break;
                case "land":
                    // Among active boxes on either platform layer, this takes the highest whose
                    // top (centre y plus half the height) is at or below the player's y. For
                    // example, at y = 1 the intro platform's top of 0 is chosen. The PCG trigger
                    // stays on layer 0 and is never a candidate.
                    var platform = Engine.objects.Where(o => o.activeInHierarchy && (LayerMask.GetMask("Platform", "Platform - Intro") & 1 << o.layer) != 0)
                        .Select(o => (o, top: o.transform.position.y + o.GetComponent<BoxCollider>().size.y / 2))
                        .Where(p => p.top <= position.y).OrderByDescending(p => p.top).FirstOrDefault();
                    // When nothing matches, FirstOrDefault returns the default tuple, whose o is
                    // null.
                    if (platform.o == null)
                    {
                        return "no platform below";
                    }
                    // Adding the player's half height, 1, puts the player's bottom on the top: top
                    // 0 gives y = 1.
                    position.y = platform.top + player.GetComponent<BoxCollider>().size.y / 2;
                    // Only the player receives this collision, with a Collision that names the
                    // platform.
                    contacts.Add(() => player.SendMessage("OnCollisionEnter", new Collision(platform.o)));
                    break;
                case "ore" when argument != "":
                    // The match is by prefix, so "ore Copper" also finds "Copper Medium(Clone)".
                    // The first active match in creation order wins.
                    var ore = Engine.objects.FirstOrDefault(o => o.activeInHierarchy && o.CompareTag("Ore") && o.name.StartsWith(argument));
                    if (ore == null)
                    {
                        return $"no ore {argument}";
                    }
                    contacts.Add(() => Touch("OnTriggerEnter", ore));
                    break;
                case "sack" or "sign" or "pcg":
                    var touched = word == "sack" ? sack : word == "sign" ? signpost : trigger;
                    contacts.Add(() => Touch("OnTriggerEnter", touched));
                    break;
                case "leave":
                    contacts.Add(() => Touch("OnTriggerExit", signpost));
                    break;
                // The count is seconds divided by the 0.02 s frame, rounded: "wait 1" gives 50
                // frames and "wait 0.04" gives 2. A zero, negative or non-numeric wait falls to
                // default.
                case "wait" when isNumber && number > 0:
                    frames = (int)Math.Round(number / Time.deltaTime);
                    break;
                default:
                    // TrimEnd removes the trailing space left when the argument is null.
                    return $"unknown: {word} {argument}".TrimEnd();
            }
        }

        // Root objects are recorded before the frames so that Status can list what was spawned or
        // destroyed during them.
        var before = Roots().ToList();
        var scene = SceneManager.GetActiveScene().name;
        // The position is set once, before the first frame. Scripts may move the player
        // afterwards.
        player.transform.position = position;
        for (int frame = 0; frame < frames; frame++)
        {
            // When both "a" and "d" are held, "d" wins, giving 1.
            InputSystem.actions.FindAction("MoveLeftAndRight").Set(held.Contains("d") ? 1 : held.Contains("a") ? -1 : 0);
            InputSystem.actions.FindAction("PickUp").Set(held.Contains("e") ? 1 : 0);
            InputSystem.actions.FindAction("Continue").Set(held.Contains("c") ? 1 : 0);
            // Engine.Frame runs these contacts between FixedUpdate and Update. They use the held
            // keys and contacts of the current pass, and the next line empties both for later
            // frames.
            Engine.Frame(() => contacts.ForEach(contact => contact()));
            (held, contacts) = (new(), new());
            // The game-over panel's animation fades its prompt in over one second.
            if (gameOverPanel.activeInHierarchy)
            {
                // The clamp keeps the alpha at 1 once 50 frames of 0.02 s have added up.
                prompt.alpha = Mathf.Clamp(prompt.alpha + Time.deltaTime, 0, 1);
            }
        }
        return Status(before, scene);
    }

    /// <summary>
    /// Returns one line: position, this frame's force, the animator flags, facing, the depth and
    /// wealth texts, the active balloons and strings, and the sack. It then adds the sign text,
    /// spawned and removed roots, game over and any scene change.
    /// </summary>
    string Status(List<GameObject> before, string scene)
    {
        var animator = model.GetComponent<Animator>();
        // The y angle comes back in 0 to 360. Within 1 degree of 0 reads as front, above 180 as
        // right, and otherwise as left, so 300 reads right and 60 reads left.
        var facing = model.transform.rotation.eulerAngles.y;
        var status = $"pos {player.transform.position} force {player.GetComponent<Rigidbody>().GetAccumulatedForce()}" +
            $" running {animator.GetBool("isRunning")} onAir {animator.GetBool("isOnAir")}" +
            $" facing {(facing is < 1 or > 359 ? "front" : facing > 180 ? "right" : "left")}" +
            $" depth {depthText.text} wealth {wealthText.text} balloons {balloons.Count(b => b.activeSelf)} strings {strings.Count(s => s.activeSelf)}" +
            $" sack {(carriedSack.activeSelf ? "carried" : "no")}";
        if (infoPanel.activeInHierarchy)
        {
            status += $" sign \"{infoText.text}\"";
        }
        foreach (var spawned in Roots().Except(before))
        {
            status += $" +{spawned.name} {spawned.transform.position}";
        }
        // A root from before that has left Engine.objects was destroyed during the frames.
        foreach (var removed in before.Except(Engine.objects))
        {
            status += $" -{removed.name}";
        }
        if (gameOverPanel.activeSelf)
        {
            status += " GAME OVER";
        }
        var loaded = SceneManager.GetActiveScene().name;
        // The scene name is appended only when it changed during this line. Program stops reading
        // once it reads "Main Menu".
        return status + (loaded != scene ? " scene " + loaded : "");
    }

    static IEnumerable<GameObject> Roots() => Engine.objects.Where(o => o.transform.parent == null);

    /// <summary>
    /// Both sides receive the message, each with the other's collider, so scripts on either object
    /// can react. GetComponent&lt;Collider&gt; also finds a BoxCollider.
    /// </summary>
    void Touch(string message, GameObject other)
    {
        player.SendMessage(message, other.GetComponent<Collider>());
        other.SendMessage(message, player.GetComponent<Collider>());
    }

    /// <summary>
    /// Parenting with worldPositionStays false, and then setting localPosition, makes position
    /// relative to the parent. A null parent makes a root object.
    /// </summary>
    static GameObject Make(string name, GameObject parent = null, Vector3 position = default, bool active = true)
    {
        var made = new GameObject(name);
        made.transform.SetParent(parent?.transform, false);
        made.transform.localPosition = position;
        made.SetActive(active);
        return made;
    }

    /// <summary>
    /// The collider is always 1 deep. Only width and height vary.
    /// </summary>
    static GameObject Box(string name, GameObject parent, Vector3 position, float width = 1, float height = 1)
    {
        var made = Make(name, parent, position);
        made.AddComponent<BoxCollider>().size = new(width, height, 1);
        return made;
    }

    /// <summary>
    /// Each text starts as "0".
    /// </summary>
    static TextMeshProUGUI Text(string name, GameObject parent)
    {
        var text = Make(name, parent).AddComponent<TextMeshProUGUI>();
        text.text = "0";
        return text;
    }

    /// <summary>
    /// Samples are seconds * 1000 at 1000 Hz, so the clip's length equals seconds. The default of
    /// 0.02 s gives 20 samples, one frame long.
    /// </summary>
    static AudioClip Clip(string name, float seconds = 0.02f) => AudioClip.Create(name, (int)(seconds * 1000), 1, 1000, false);

    /// <summary>Sets serialized fields by name, as Unity's scene loader does.</summary>
    static void Set(object script, params (string field, object value)[] fields)
    {
        foreach (var (field, value) in fields)
        {
            // NonPublic lets private serialized fields be set as well as public ones.
            script.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(script, value);
        }
    }
}
