// The start: plays the host's part that Unity plays for the game (builds the two scenes, feeds
// typed input, runs frames) on the stand-in engine in stubs/, and no more.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using EvviTro;
using TMPro;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.InputSystem;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Program
{
    /// <summary>
    /// Printed for an unknown command, a known one with the wrong number of words, a number that
    /// fails to parse, or a player number out of range.
    /// </summary>
    private const string Help = "commands: click NAME | move P X Y | distract P 0|1 | pad N X Y B | wait S | show";
    /// <summary>
    /// Field-name prefixes for AnimationSprites: Body turns "walk" into the field "walkSprites" and
    /// fills it with two sprites, for example "Player 1 walk 1" and "Player 1 walk 2".
    /// </summary>
    private static readonly string[] States = { "idle", "chase", "sleep", "walk", "distract", "distractWalk", "stuck", "distractStuck" };

    // Each player's keyboard actions, and the gamepads by number: assets and devices, kept across scenes.
    private static InputActionReference[] moves, distracts;
    /// <summary>
    /// Keyed by the number typed after "pad". A pad is made the first time its number appears and
    /// is kept, so later "pad" commands with that number move the same device, in either scene.
    /// </summary>
    private static Dictionary<int, Gamepad> pads;

    public static void Main()
    {
        // Start must come first, because Do indexes moves, distracts and pads, which Start
        // creates. The loop stops at the end of input, or before reading the next line once
        // Application.Quit has set quitRequested.
        Start();
        string line;
        while (!Application.quitRequested && (line = Console.ReadLine()) != null) Do(line);
    }

    /// <summary>Launches the game at the main menu (build index 0) and runs its first frame.</summary>
    public static void Start()
    {
        // Lets float.Parse in Do read "0.5" and lets Show print "0.50" whatever the machine's
        // locale is.
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        // One reference per player, indexed by player number minus one. They are made once here,
        // so Player hands the same references to every Game scene, and "move"/"distract" keep
        // reaching them after a reload.
        moves = new[] { new InputActionReference(), new InputActionReference() };
        distracts = new[] { new InputActionReference(), new InputActionReference() };
        pads = new Dictionary<int, Gamepad>();
        // The position in this array is the build index: Menu is 0 and Game is 1.
        SceneManager.builds = new Action[] { Menu, Game };
        Engine.Load(0);
        Engine.Frame();
    }

    public static void Do(string line)
    {
        // Empty entries are dropped, so runs of spaces don't count as words. A blank line yields
        // no words and falls through to default.
        string[] word = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        // Throws FormatException on a bad number, which the catch below turns into the help text.
        float Number(int i) => float.Parse(word[i]);
        try
        {
            switch (word.Length > 0 ? word[0] : "")
            {
                case "click" when word.Length == 2:
                    Click(word[1]);
                    break;
                case "move" when word.Length == 4:
                    // Player numbers start at 1 and are truncated. "move 1 0.5 -1" sets moves[0]
                    // to (0.5, -1), while "move 3 …" or "move 0 …" indexes outside the array and
                    // prints help.
                    moves[(int)Number(1) - 1].action.value = new Vector2(Number(2), Number(3));
                    break;
                case "distract" when word.Length == 3:
                    // Stores the float as typed. "distract 2 1" makes player 2's distract action
                    // read 1.
                    distracts[(int)Number(1) - 1].action.value = Number(2);
                    break;
                case "pad" when word.Length == 5:
                    int n = (int)Number(1);
                    // Creates the pad only on first use, then gives it the stick (X, Y) and the
                    // button value B.
                    if (!pads.ContainsKey(n)) pads[n] = new Gamepad();
                    pads[n].Use(new Vector2(Number(2), Number(3)), Number(4));
                    break;
                case "wait" when word.Length == 2:
                    Engine.Run(Number(1));
                    break;
                case "show" when word.Length == 1:
                    Show();
                    break;
                default:
                    Console.WriteLine(Help);
                    break;
            }
        }
        catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException)
        {
            Console.WriteLine(Help);
        }
    }

    /// <summary>Presses the on-screen button that calls NAME on the live object that has it; the
    /// click lands within a frame.</summary>
    private static void Click(string name)
    {
        // Searches every component of every live object in Engine.objects order and takes the
        // first MonoBehaviour with a public parameterless method named NAME. If two objects have
        // such a method, only the first is called.
        var button = Engine.objects.SelectMany(g => g.components).OfType<MonoBehaviour>()
            .Select(c => (target: c, method: c.GetType().GetMethod(name, Type.EmptyTypes))).FirstOrDefault(b => b.method != null);
        // When nothing matches, FirstOrDefault gives a default tuple whose method is null.
        if (button.method == null)
        {
            Console.WriteLine("no button calls " + name);
            return;
        }
        button.method.Invoke(button.target, null);
        // Runs one frame so the button's effects, such as a scene load, happen before the next
        // command is read.
        Engine.Frame();
    }

    private static void Show()
    {
        // Manager is made in the menu and survives scene loads through DontDestroyOnLoad, so
        // instance is set in both scenes.
        Manager manager = Manager.instance;
        Console.WriteLine($"scene {SceneManager.GetActiveScene().buildIndex}, score {manager.score}, enemies {manager.currentEnemyCount}, "
            + $"screen {Screen.width}x{Screen.height}{(Screen.fullScreen ? " fullscreen" : "")}, cursor {(Cursor.visible ? "on" : "off")}, time scale {Time.timeScale}");
        foreach (GameObject g in Engine.objects)
        {
            string line = $"  {g.name} ({g.transform.position.x:0.00}, {g.transform.position.y:0.00})";
            foreach (Component c in g.components)
            {
                // Each component adds at most one part, from the first arm that matches. A
                // renderer counts only while enabled and holding a sprite, particles only while
                // playing, and a speaker only with a clip.
                line += c switch
                {
                    SpriteRenderer r when r.enabled && r.sprite => ", sprite " + r.sprite.name,
                    TMP_Text t => ", text " + t.text,
                    CanvasGroup k => $", alpha {k.alpha:0.##}",
                    Image i => $", fill {i.fillAmount:0.##}",
                    ParticleSystem p when p.isPlaying => ", particles playing",
                    AudioSource a when a.clip => ", music " + a.clip.name,
                    _ => ""
                };
            }
            Console.WriteLine(line);
        }
    }

    // Build index 0: the main menu.
    private static void Menu()
    {
        // A later return to the menu makes a second Manager, and its Awake destroys it, keeping
        // the first one's score.
        Make("Manager").AddComponent<Manager>();
        CanvasGroup credits = Make("Credits").AddComponent<CanvasGroup>();
        CanvasGroup controls = Make("Controls").AddComponent<CanvasGroup>();
        // Each Set stores a value under the field name given and returns the same component, so
        // the calls chain.
        Make("Main Menu").AddComponent<MainMenu>().Set("creditsScreen", credits).Set("controlsScreen", controls);
        GameObject highscore = Make("Highscore");
        highscore.AddComponent<HighscoreUI>().Set("highScoreCount", highscore.AddComponent<TextMeshProUGUI>());
    }

    // Build index 1: the game, on a walkable area of 32x18 around the origin.
    private static void Game()
    {
        // Walkable x runs from -16 to 16 and y from -9 to 9. NavMeshAgent destinations are clamped
        // into this rectangle.
        NavMesh.area = new Bounds(Vector3.zero, new Vector3(32, 18));

        GameObject music = Make("Music");
        music.AddComponent<AudioSource>();
        // Clips go in MusicState order (Normal, Amalgamation, GameOver), because MusicPlayer
        // indexes music by the state's value.
        music.AddComponent<MusicPlayer>().Set("music", new[] { Clip("normal music"), Clip("amalgamation music"), Clip("game over music") });

        GameObject controller = Engine.Prefab(Make("Controller"));
        controller.AddComponent<PlayerInput>();
        controller.AddComponent<ControllerInput>();
        GameObject assigner = Make("Input Assigner");
        assigner.AddComponent<PlayerInputManager>();
        assigner.AddComponent<InputAssigner>().Set("controllerPrefab", controller);

        GameObject attract = Engine.Prefab(Make("Attract Effect"));
        attract.AddComponent<SpriteRenderer>().sprite = new Sprite { name = "attract" };
        // AgentMovement.Distract reads attractEffect from the distraction it is given and spawns a
        // copy at the woken enemy.
        GameObject shout = Engine.Prefab(Make("Distraction", "Distraction"));
        shout.AddComponent<Collider2D>().radius = 3;
        shout.AddComponent<Distraction>().Set("animRenderer", shout.AddComponent<SpriteRenderer>())
            .Set("frameRate", 0.1f).Set("animation", Sprites("shout", 4)).attractEffect = attract;

        // Players start at x = -3 and x = 3 and share one shout template. The camera is given both
        // transforms to follow.
        Transform[] players = { Player(1, -3, shout), Player(2, 3, shout) };

        // The zone is centred at (0, 5) and captures within radius 2.
        GameObject zone = Make("Capture Zone", "CaptureZone", 0, 5);
        zone.AddComponent<Collider2D>().radius = 2;
        zone.AddComponent<AudioSource>();
        zone.AddComponent<CaptureZone>().Set("scoreUp", Clip("score up")).Set("zoneFull", Clip("zone full"))
            .Set("zoneFielShine", zone.AddComponent<ParticleSystem>());

        GameObject popup = Engine.Prefab(Make("Score Popup"));
        popup.AddComponent<TextMeshProUGUI>();
        // Each enemy is tagged "Enemy", the tag PlayerMovement ends the round on. All three kinds
        // share the one score popup.
        GameObject Enemy(string name, int score)
        {
            GameObject enemy = Body(Engine.Prefab(Make(name, "Enemy")), 0.4f);
            enemy.AddComponent<NavMeshAgent>();
            enemy.AddComponent<Enemy>().Set("score", score).Set("scorePopup", popup).Set("agentMovement", enemy.AddComponent<AgentMovement>());
            return enemy;
        }
        // The three kinds are worth 1, 3 and 5 points.
        Make("Enemy Spawner").AddComponent<EnemySpawner>().Set("spawnRadius", 15f)
            .Set("enemy", Enemy("Enemy", 1)).Set("burstEnemy", Enemy("Burst Enemy", 3)).Set("bigEnemy", Enemy("Big Enemy", 5));

        GameObject blob = Body(Make("Amalgamation", "Amalgamation"), 0.5f);
        blob.AddComponent<Rigidbody2D>();
        blob.AddComponent<AudioSource>();
        blob.AddComponent<TrailRenderer>();
        AmalgamationMovement amalgamation = blob.AddComponent<AmalgamationMovement>()
            .Set("scorePopup", popup).Set("deathEffect", Engine.Prefab(Make("Death Effect")));
        // Each name is both the field set and the clip's name, so the spellings must match the
        // AmalgamationMovement fields.
        foreach (string sound in new[] { "spawn", "dissappear", "stretch", "eat", "scoreUp" }) amalgamation.Set(sound, Clip(sound));

        GameObject camera = Make("Camera");
        camera.transform.position = new Vector3(0, 0, -10);
        camera.AddComponent<Camera>();
        // The boundary matches the 32×18 walkable area.
        camera.AddComponent<FollowCamera>().Set("targets", players).Set("boundary", new Vector2(32, 18));

        GameObject over = Make("Game Over");
        over.AddComponent<CanvasGroup>();
        over.AddComponent<GameOver>().Set("scoreText", over.AddComponent<TextMeshProUGUI>());

        // Placed at y = 9, the top edge of the walkable area.
        Make("Placeholder Enemy", y: 9).AddComponent<EnemyPlaceholderScript_DeleteMe>();
    }

    private static Transform Player(int n, float x, GameObject shout)
    {
        GameObject player = Body(Make("Player " + n, "Player", x), 0.4f);
        player.AddComponent<Rigidbody2D>();
        // Player n gets moves[n - 1] and distracts[n - 1], the same references that "move n" and
        // "distract n" write to.
        player.AddComponent<InputHandler>().Set("move", moves[n - 1]).Set("distract", distracts[n - 1]);
        // Sits one unit below its player's starting x.
        GameObject bar = Make("Charging Bar " + n, x: x, y: -1);
        ChargingBar charging = bar.AddComponent<ChargingBar>();
        // ChargingBar reads this PlayerMovement's cooldown fields.
        charging.playerMovement = player.AddComponent<PlayerMovement>().Set("distraction", shout);
        charging.chargingBar = bar.AddComponent<Image>();
        return player.transform;
    }

    private static GameObject Make(string name, string tag = "Untagged", float x = 0, float y = 0)
    {
        GameObject made = new GameObject(name) { tag = tag };
        made.transform.position = new Vector3(x, y);
        return made;
    }

    // An animated body that collides: a circle collider, a SpriteRenderer and a SpriteAnimator.
    private static GameObject Body(GameObject body, float radius)
    {
        body.AddComponent<Collider2D>().radius = radius;
        body.AddComponent<SpriteRenderer>();
        // Named after the body, so each kind gets its own frames, for example "Enemy chase 1" and
        // "Enemy chase 2".
        AnimationSprites sprites = new AnimationSprites { name = body.name };
        foreach (string state in States) sprites.Set(state + "Sprites", Sprites(body.name + " " + state, 2));
        body.AddComponent<SpriteAnimator>().Set("sprites", sprites);
        return body;
    }

    // Blank placeholder art and sound, with names.
    private static Sprite[] Sprites(string name, int count)
        => Enumerable.Range(1, count).Select(i => new Sprite { name = name + " " + i }).ToArray();

    private static AudioClip Clip(string name) => new AudioClip { name = name };
}
