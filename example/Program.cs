// The start: plays the engine's part on the stand-in, building the scenes and reading typed commands.
using System;
using System.Collections;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Nothing advances time except the wait command; every other command acts at once, between frames.
/// </summary>
public static class Program
{
    /// <summary>
    /// Invariant culture makes numbers parse and print with a dot, so `axis 0.5` works whatever the
    /// machine's settings. Scenes are registered before the first load because LoadScene throws for
    /// an unknown name. The loop ends at end of input, or once a script calls Application.Quit.
    /// </summary>
    public static void Main()
    {
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        Register();
        SceneManager.LoadScene("Menu");
        string line;
        while (!Application.quitRequested && (line = Console.ReadLine()) != null)
        {
            Run(line);
        }
    }

    public static void Register()
    {
        SceneManager.Register("Menu", Menu);
        SceneManager.Register("Level1", Level1);
    }

    public static void Run(string line)
    {
        string[] a = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        // The switch only picks a delegate, and the try below runs it. A missing word (a[1] past
        // the end) therefore becomes a message rather than ending the program. A blank line has no
        // words, so FirstOrDefault gives null and nothing happens. For wait, 0.5 gives 30 steps of
        // 1/60 s. 0.001 rounds to 0 and runs no frame. A negative value makes Range throw, and
        // that error is printed. call passes its fourth word as a string, or null if there is
        // none.
        Action command = a.FirstOrDefault() switch
        {
            null => () => { },
            "load" => () => SceneManager.LoadScene(a[1]),
            "axis" => () => Input.SetAxis("Horizontal", float.Parse(a[1])),
            "press" => () => Input.Press(Enum.Parse<KeyCode>(a[1])),
            "release" => () => Input.Release(Enum.Parse<KeyCode>(a[1])),
            "wait" => () => Enumerable.Range(0, (int)Math.Round(float.Parse(a[1]) * 60)).ToList().ForEach(i => Host.Step(1 / 60f)),
            "touch" => () => Contact("OnTriggerEnter2D", Find(a[1]), Find(a[2]), c => c),
            "hit" => () => Contact("OnCollisionEnter2D", Find(a[1]), Find(a[2]), c => new Collision2D { collider = c }),
            "call" => () => Find(a[1]).SendMessage(a[2], a.ElementAtOrDefault(3)),
            "set" => () => Set(Find(a[1]), a[2], a[3], a[4]),
            "show" => () => Show(Find(a[1])),
            "objects" => () => Console.WriteLine(string.Join(" ", Host.objects.Select(o => o.name))),
            _ => () => Console.WriteLine("unknown command: " + line)
        };
        // IndexOutOfRangeException here means a command had too few words. Scripts are reached
        // through reflection, which wraps what they throw in TargetInvocationException, so the
        // inner message is the script's own.
        try
        {
            command();
        }
        catch (IndexOutOfRangeException)
        {
            Console.WriteLine("missing argument: " + line);
        }
        catch (Exception e)
        {
            Console.WriteLine((e.InnerException ?? e).Message);
        }
    }

    /// <summary>
    /// Names match exactly, and with duplicates the earliest in Host.objects wins. Prefabs are not
    /// in that list, so they cannot be found. Their instances carry a suffix, such as Hook(Clone).
    /// </summary>
    public static GameObject Find(string name) => Host.objects.FirstOrDefault(o => o.name == name) ?? throw new ArgumentException("no object named " + name);

    // B enters A's trigger or hits A: each side's scripts hear of the other's collider.
    static void Contact(string message, GameObject a, GameObject b, Func<Collider2D, object> argument)
    {
        a.SendMessage(message, argument(Collider(b)));
        b.SendMessage(message, argument(Collider(a)));
    }

    static Collider2D Collider(GameObject go) => go.GetComponent<Collider2D>() ?? throw new ArgumentException(go.name + " has no Collider2D");

    // As the inspector would; vectors as x,y or x,y,z.
    static void Set(GameObject go, string component, string member, string text)
    {
        Component c = go.GetComponents<Component>().FirstOrDefault(c => c.GetType().Name == component) ?? throw new ArgumentException(go.name + " has no " + component);
        FieldInfo f = c.GetType().GetField(member);
        PropertyInfo p = c.GetType().GetProperty(member);
        Type type = f?.FieldType ?? p?.PropertyType ?? throw new ArgumentException(component + " has no " + member);
        float[] v = text.Contains(',') ? text.Split(',').Select(float.Parse).ToArray() : null;
        object value = type == typeof(Vector3) ? new Vector3(v[0], v[1], v.ElementAtOrDefault(2))
            : type == typeof(Vector2) ? new Vector2(v[0], v[1])
            : type.IsEnum ? Enum.Parse(type, text)
            : Convert.ChangeType(text, type);
        f?.SetValue(c, value);
        p?.SetValue(c, value);
    }

    /// <summary>
    /// Position is printed in world space and rotation as Euler angles in 0 to 360. Each component
    /// except the Transform lists its public fields and then its properties, inherited ones such as
    /// enabled and gameObject included.
    /// </summary>
    static void Show(GameObject go)
    {
        Transform t = go.transform;
        Console.WriteLine($"scene {SceneManager.GetActiveScene().name} time {Time.time:0.###} timeScale {Time.timeScale}");
        Console.WriteLine($"{go.name} active {go.activeSelf} position {t.position} rotation {t.rotation.eulerAngles} scale {t.localScale}");
        foreach (Component c in go.GetComponents<Component>().Where(c => c != t))
        {
            var members = c.GetType().GetFields().Select(f => f.Name + " " + Text(f.GetValue(c)))
                .Concat(c.GetType().GetProperties().Select(p => p.Name + " " + Text(p.GetValue(c))));
            Console.WriteLine(c.GetType().Name + ": " + string.Join(", ", members));
        }
    }

    /// <summary>
    /// Engine objects print their name, or null once destroyed, through the bool conversion. string
    /// is tested before IEnumerable because a string is also a sequence of chars. Collections print
    /// recursively; the title's flux graphics give [Title, Subtitle].
    /// </summary>
    static string Text(object value) => value switch
    {
        null => "null",
        UnityEngine.Object o => o ? o.name : "null",
        string s => s,
        IEnumerable e => "[" + string.Join(", ", e.Cast<object>().Select(Text)) + "]",
        _ => value.ToString()
    };

    /// <summary>
    /// The local position stays zero, so a child sits at its parent's origin. An object that is
    /// inactive, or under an inactive parent, gets no Start, Update or messages.
    /// </summary>
    static GameObject Make(string name, Transform parent = null, bool active = true)
    {
        GameObject go = new GameObject(name);
        go.transform.parent = parent;
        go.SetActive(active);
        return go;
    }

    /// <summary>
    /// Fills the scripts' fields in code, as the inspector would. VolumeSlider is the only child,
    /// and it sits under the hidden SettingsPanel. Nothing runs yet: Start and Update come with the
    /// first wait.
    /// </summary>
    static void Menu()
    {
        MenuController menu = Make("Menu").AddComponent<MenuController>();
        menu.menuCanvas = menu.gameObject.AddComponent<Canvas>();
        menu.levelSelectPanel = Make("LevelSelectPanel");
        menu.menuPanel = Make("MenuPanel");
        menu.settingsPanel = Make("SettingsPanel", active: false);
        menu.volumeSlider = Make("VolumeSlider", menu.settingsPanel.transform).AddComponent<Slider>();
        menu.volumeSlider.value = 1;
        Make("Camera").AddComponent<AudioListener>();
        menu.creditsPanel = Make("CreditsPanel");
        menu.exitPanel = Make("ExitPanel", active: false);
        menu.fadePanel = Make("FadePanel", active: false);
        menu.shakeText = Make("ShakeText");
        menu.rotatorAnim = Make("Rotator").AddComponent<Animator>();
        menu.rotator = menu.rotatorAnim.transform;
        menu.slideAnim = Make("Slide").AddComponent<Animator>();
        menu.levelSelectButton = Make("LevelSelectButton").AddComponent<Button>();
        menu.settingsButton = Make("SettingsButton").AddComponent<Button>();
        menu.creditsButton = Make("CreditsButton").AddComponent<Button>();
        menu.exitButton = Make("ExitButton").AddComponent<Button>();
        Image title = Make("Title").AddComponent<Image>();
        ColorFluxScript flux = title.gameObject.AddComponent<ColorFluxScript>();
        flux.graphics = new Graphic[] { title, Make("Subtitle").AddComponent<Image>() };
        flux.speed = 0.1f;
        flux.variation = 0.2f;
        FadeScript fade = Make("FadeIn").AddComponent<FadeScript>();
        fade.img = fade.gameObject.AddComponent<Image>();
        fade.from = new Color(0, 0, 0);
        fade.to = new Color(0, 0, 0, 0);
        fade.delay = 0.5f;
        fade.duration = 1;
    }

    /// <summary>
    /// Player holds three AudioSources, so GetComponent&lt;AudioSource&gt; would return medBGM, the
    /// first one added.
    /// </summary>
    static void Level1()
    {
        GameController gc = Make("GameController").AddComponent<GameController>();
        gc.currentLevel = "Level1";
        gc.tutorialPanel = Make("TutorialPanel");
        gc.optionsPanel = Make("OptionsPanel");
        gc.victoryPanel = Make("VictoryPanel", active: false);

        PlayerScript p = Make("Player").AddComponent<PlayerScript>();
        GameObject player = p.gameObject;
        player.AddComponent<Rigidbody2D>();
        player.AddComponent<DistanceJoint2D>().enabled = false;
        p.anim = player.AddComponent<Animator>();
        p.sprite = player.AddComponent<SpriteRenderer>();
        player.AddComponent<Collider2D>();
        p.medBGM = player.AddComponent<AudioSource>();
        p.hotBGM = player.AddComponent<AudioSource>();
        p.colBGM = player.AddComponent<AudioSource>();
        p.gameController = gc;
        p.body = Make("Body", player.transform).transform;
        p.nozzle = Make("Nozzle", player.transform).transform;
        p.firePoint = Make("FirePoint", p.nozzle).transform;
        // Set off from the body, so that the boost has a direction.
        p.firePoint.localPosition = new Vector3(0, 0.6f);
        // The grapple is made a prefab before its components are added. AddComponent still
        // attaches them, and the prefab stays out of Start, Update and Find.
        p.grapple = Host.Prefab(Make("Grapple"));
        ProjectileScript hook = p.grapple.AddComponent<ProjectileScript>();
        hook.rb = p.grapple.AddComponent<Rigidbody2D>();
        p.grapple.AddComponent<LineRenderer>();
        p.grapple.AddComponent<Collider2D>();
        p.goo = new[] { Host.Prefab(Make("Goo")) };
        ParticleFX fx = p.goo[0].AddComponent<ParticleFX>();
        fx.rb = p.goo[0].AddComponent<Rigidbody2D>();
        fx.sprite = p.goo[0].AddComponent<SpriteRenderer>();
        fx.lifeTime = 3;
        fx.torque = 10;
        p.maxVelocity = 10;
        p.medMaterial = new PhysicsMaterial2D("Medium");
        p.hotMaterial = new PhysicsMaterial2D("Hot");
        p.colMaterial = new PhysicsMaterial2D("Cold");
        p.medColor = new Color(0.2f, 0.8f, 0.2f);
        p.hotColor = new Color(1, 0.3f, 0);
        p.colColor = new Color(0.3f, 0.6f, 1);
        p.medCD = 0.5f;
        p.hotCD = 1;
        p.medJump = 300;
        p.hotJump = 400;
        p.medAccel = 2;
        p.hotAccel = 3;
        p.colAccel = 1;

        // GoalPlate is a Medium plate flagged as the victory plate. Each plate gets a Collider2D
        // so that touch and hit accept it.
        foreach ((string name, TempState type) in new[] { ("HotPlate", TempState.Hot), ("ColdPlate", TempState.Cold), ("MediumPlate", TempState.Medium), ("GoalPlate", TempState.Medium) })
        {
            PlateScript plate = Make(name).AddComponent<PlateScript>();
            plate.type = type;
            plate.victoryPlate = name == "GoalPlate";
            plate.gameObject.AddComponent<Collider2D>();
        }
        Make("DeathZone").AddComponent<DeathTrigger>().gameObject.AddComponent<Collider2D>();
        LeverScript lever = Make("Lever").AddComponent<LeverScript>();
        lever.gameObject.AddComponent<Collider2D>();
        lever.rotatedObject = Make("Door");
        lever.smoothTime = 1;
        Make("Ceiling").AddComponent<Collider2D>();
        Make("Ground").AddComponent<Collider2D>();
        WeaponScript weapon = player.AddComponent<WeaponScript>();
        weapon.firepoint = p.firePoint;
        // Cloning the finished grapple points the clone's rb at its own Rigidbody2D. Prefab then
        // takes the clone out of the scene again, and the rename gives it the name Hook rather
        // than Grapple(Clone).
        weapon.projectilePrefab = Host.Prefab(GameObject.Instantiate(p.grapple, Vector3.zero, Quaternion.identity));
        weapon.projectilePrefab.name = "Hook";
        weapon.grappleRate = 0.5f;
    }
}
