// The host's part, as the Unity player does it: registers the build's scenes, builds them in code, runs
// frames and passes typed player input to the running scene's controller. See README.md for the commands.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

public static class Example
{
    /// <summary>
    /// Seconds per host frame before scaling: Frame multiplies it by Time.timeScale, so at
    /// timeScale 0.5 a frame moves the clock 0.05.
    /// </summary>
    public const float Step = 0.1f;

    /// <summary>
    /// Find matches only active objects, so the menu's controller wins while it exists, else the
    /// race's. GetComponent&lt;MonoBehaviour&gt; takes the first script, which on the race holder
    /// is GameController, as AudioSource is no MonoBehaviour; with neither object active this
    /// throws.
    /// </summary>
    public static MonoBehaviour Controller => (GameObject.Find("MenuController") ?? GameObject.Find("GameController")).GetComponent<MonoBehaviour>();

    public static void Main()
    {
        Start();
        string line;
        while (!Engine.quit && (line = Console.ReadLine()) != null)
        {
            try
            {
                Run(line);
            }
            catch (Exception e)
            {
                // Reflection wraps a script's exception in TargetInvocationException, so the inner
                // message is printed; a command that throws runs no frames and shows nothing, and
                // the loop goes on.
                Console.WriteLine("cannot do that: " + (e.InnerException ?? e).Message);
            }
        }
    }

    // The build's scenes, the first one loaded and its first frame run.
    public static void Start()
    {
        Engine.Reset();
        Engine.AddScene("MainMenu", MainMenu);
        // Scenes 1 to 6 are all built by Level, so every level is the same track.
        for (int i = 1; i <= 6; i++)
        {
            Engine.AddScene("Level" + i, Level);
        }
        // This only marks scene 0 pending; the first Frame in Run builds it and sends Awake and
        // Start.
        Application.LoadLevel(0);
        Run(string.Empty);
    }

    // One typed command, then two frames (the screen shows a script's change a frame after it is made) or
    // the frames it waits, then what the player sees.
    public static void Run(string line)
    {
        Console.WriteLine(line == string.Empty ? string.Empty : "> " + line);
        // Repeated spaces give no empty words; an empty line gives none, so the switch takes case
        // null and only the frames run.
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        // Read before the command runs. Level's Player-tagged prefabs are out of Engine.objects,
        // so this finds only an object tagged later, such as an Instantiate copy; in the menu it
        // is null and car, face and slide throw.
        GameObject car = GameObject.FindGameObjectWithTag("Player");
        int frames = 2;
        switch (words.FirstOrDefault())
        {
            case null:
                break;
            case "esc":
                // Input.GetKeyDown sees it during the next frame only, as Frame clears the key at
                // its end.
                Engine.key = KeyCode.Escape;
                break;
            case "wait":
                // "wait 1.5" gives 1.5 / 0.1 = 15 frames; "wait 0.04" rounds to 0, so only the
                // view is shown.
                frames = (int)Math.Round(float.Parse(words[1]) / Step);
                break;
            case "online":
                // WWW reads this flag when constructed, so only requests made afterwards get no
                // error.
                Engine.online = true;
                break;
            case "touch":
                // The field is read off GameController, so this works only in a race; each touch
                // flips pressing, so touching the same control again releases it.
                RCCUIController control = ((GameObject)typeof(GameController).GetField(words[1]).GetValue(Controller)).GetComponent<RCCUIController>();
                control.pressing = !control.pressing;
                break;
            case "car":
                car.transform.position = new Vector3(float.Parse(words[1]), 0, float.Parse(words[2]));
                break;
            case "face":
                car.transform.forward = new Vector3(float.Parse(words[1]), 0, float.Parse(words[2]));
                break;
            case "slide":
                // Speed along the car's right: facing (0, 0, 1) gives right (1, 0, 0), so "slide
                // -3" sets velocity (-3, 0, 0).
                car.GetComponent<Rigidbody>().velocity = car.transform.right * float.Parse(words[1]);
                break;
            default:
                // Any other word names a public controller method, fed the following words
                // converted in order to its parameter types; extra words are ignored, too few
                // throw, an unknown name throws on null and an overloaded one throws
                // AmbiguousMatchException.
                MethodInfo method = Controller.GetType().GetMethod(words[0]);
                method.Invoke(Controller, method.GetParameters().Select((p, i) => Convert.ChangeType(words[i + 1], p.ParameterType)).ToArray());
                break;
        }
        for (int i = 0; i < frames; i++)
        {
            Engine.Frame(Step);
        }
        Show();
    }

    // The controller's active panels, its non-empty texts and its images, then the sound and, in a race,
    // the car, the camera, the finish line and the time scale.
    private static void Show()
    {
        MonoBehaviour controller = Controller;
        List<string> panels = new List<string>(), texts = new List<string>(), images = new List<string>();
        foreach (FieldInfo field in controller.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
        {
            object value = field.GetValue(controller);
            // Any value that is not an array, null included, is walked as a one-element array.
            Array items = value as Array ?? new[] { value };
            for (int i = 0; i < items.Length; i++)
            {
                object item = items.GetValue(i);
                GameObject shown = item as GameObject;
                // The scene's own UI objects (named after their field); a control shows with its set, touch or wheel.
                bool ownUI = shown != null && shown.name == field.Name + (value is Array ? "[" + i + "]" : string.Empty);
                // A control is listed only while its set is active: names ending in Don go with
                // oynamaGameObj[1], the Dokun ones with [0]. GameObjects not named after their
                // field are not listed at all.
                if (ownUI && shown.activeSelf && (shown.GetComponent<RCCUIController>() == null || ((GameController)controller).oynamaGameObj[shown.name.EndsWith("Don") ? 1 : 0].activeSelf))
                {
                    panels.Add(shown.name + Look(shown.transform));
                }
                else if (item is Text && ((Text)item).text != string.Empty && ((Text)item).gameObject.activeSelf)
                {
                    // Texts show only when non-empty and on an active object; images show always,
                    // enabled as on or off.
                    Text text = (Text)item;
                    texts.Add(text.name + " \"" + text.text + "\"" + Tint(text.color) + Look(text.transform));
                }
                else if (item is Image)
                {
                    Image image = (Image)item;
                    // fillAmount appears only below 1, such as 0.25.
                    images.Add(image.name + (image.enabled ? " on" : " off") + (image.fillAmount < 1 ? " " + image.fillAmount : string.Empty) + (image.sprite != null ? " " + image.sprite.name : string.Empty) + Tint(image.color));
                }
            }
        }
        Console.WriteLine("  active: " + string.Join(", ", panels));
        Console.WriteLine("  texts: " + string.Join(", ", texts));
        Console.WriteLine("  images: " + string.Join(", ", images));
        Console.Write("  music " + GameObject.Find("Sound").GetComponent<AudioSource>().volume + ", listener " + AudioListener.volume);
        MenuController menu = controller as MenuController;
        if (menu != null && menu.costimizeMenu.activeSelf)
        {
            // Only while the customize panel is open: the eight BTC button colors, then the
            // selected car's material color.
            Console.Write(", buttons " + string.Join(" ", Enumerable.Range(0, 8).Select(i => Rgb(GameObject.Find("BTC" + i).GetComponent<Image>().color))));
            Console.Write(", car " + MenuController.carSelectNo + " painted " + Rgb(menu.arabaColor[MenuController.carSelectNo].GetColor("_DiffuseColor")));
        }
        GameController game = controller as GameController;
        if (game != null)
        {
            CameraFollow camera = GameObject.Find("Main Camera").GetComponent<CameraFollow>();
            // The last checkpoint is the finish; on Level's track that is M (5) at z 250.
            GameObject finish = game.uzaklikNokta[game.uzaklikNokta.Length - 1];
            // effects is the AudioSource on the controller's object, apart from the Sound object's
            // music.
            Console.Write(", effects " + game.GetComponent<AudioSource>().volume + ", timeScale " + Time.timeScale);
            Console.Write("\n  car " + Place(game.playerObj.transform.position) + " facing " + Place(game.playerObj.transform.forward));
            Console.Write(", camera " + camera.distance + " back " + camera.height + " up at " + Place(camera.transform.position));
            Console.Write(", finish " + finish.tag + (finish.GetComponent<BoxCollider>().enabled ? " on" : " off") + (finish.GetComponent<BoxCollider>().isTrigger ? " trigger" : string.Empty));
        }
        Console.WriteLine();
    }

    private static string Look(Transform transform)
    {
        // The cast holds as the stub gives each GameObject a RectTransform. Tilt is the raw
        // quaternion z component, not an angle, shown only when non-zero; scale only when x is not
        // 1.
        RectTransform rect = (RectTransform)transform;
        return (rect.localScale.x != 1 ? " x" + rect.localScale.x : string.Empty) + (rect.localRotation.z != 0 ? " tilt " + rect.localRotation.z : string.Empty);
    }

    /// <summary>
    /// White is left out; alpha is never shown.
    /// </summary>
    private static string Tint(Color color) => color.Equals(Color.white) ? string.Empty : " " + Rgb(color);

    private static string Rgb(Color color) => "(" + color.r + "," + color.g + "," + color.b + ")";

    /// <summary>
    /// At most one decimal: 12.34 prints 12.3 and 5 prints 5.
    /// </summary>
    private static string Place(Vector3 v) => "(" + v.x.ToString("0.#") + ", " + v.y.ToString("0.#") + ", " + v.z.ToString("0.#") + ")";

    private static void MainMenu()
    {
        new GameObject("Sound").AddComponent<AudioSource>();
        for (int i = 0; i < 8; i++)
        {
            new GameObject("BTC" + i).AddComponent<Image>();
        }
        MenuController menu = new GameObject("MenuController").AddComponent<MenuController>();
        // Names and sizes alternate: six bolumResimleri, five carShow, and so on.
        Fill(menu, "bolumResimleri", 6, "carShow", 5, "oklar", 2, "oklar1", 2, "toplamParaText", 3, "carSelectSprite", 2, "arabaColor", 5);
        for (int i = 1; i < menu.carShow.Length; i++)
        {
            menu.carShow[i].SetActive(false);
        }
        menu.colors = new[] { Color.white, Color.green, new Color(1, 0, 0, 1), new Color(0, 0, 1, 1), new Color(1, 1, 0, 1), new Color(0, 1, 1, 1), new Color(1, 0, 1, 1), new Color(0, 0, 0, 1) };
        // These arrays hold no Unity objects, so Fill leaves them alone and only these entries are
        // set here.
        menu.carPara[3] = 5000;
        menu.carPara[4] = 9000;
        menu.bolumPara[3] = 3000;
        menu.bolumPara[4] = 6000;
        menu.bolumPara[5] = 10000;
    }

    // A straight track of six checkpoints 50 apart, the five car prefabs and the race's UI.
    private static void Level()
    {
        new GameObject("Main Camera").AddComponent<CameraFollow>();
        new GameObject("Sound").AddComponent<AudioSource>();
        GameObject[] track = new GameObject[6];
        GameObject[] cars = new GameObject[5];
        for (int i = 0; i < track.Length; i++)
        {
            track[i] = new GameObject("M (" + i + ")");
            track[i].transform.position = new Vector3(0, 0, 50 * i);
        }
        for (int i = 0; i < cars.Length; i++)
        {
            cars[i] = new GameObject("Car" + i);
            cars[i].tag = "Player";
            cars[i].AddComponent<Rigidbody>();
            // Out of Engine.objects the cars get no messages and no Find sees them, so they serve
            // as prefabs.
            Engine.objects.Remove(cars[i]);
        }
        GameObject holder = new GameObject("GameController");
        holder.AddComponent<AudioSource>();
        GameController game = holder.AddComponent<GameController>();
        game.activeCars = cars;
        game.uzaklikNokta = track;
        game.ilkUzaklik = new float[track.Length];
        game.a = new float[track.Length];
        // activeCars and uzaklikNokta are already set, so Fill keeps their items and only
        // oynamaGameObj needs a size.
        Fill(game, "oynamaGameObj", 2);
        // Fill made playerObj as a plain object; removing it keeps it out of Find and the frame
        // loop.
        Engine.objects.Remove(game.playerObj);
        // RCCUIController marks these Fill-made objects as controls, which Show lists by their
        // set.
        foreach (string control in new[] { "gasDokun", "frenDokun", "elFreniDokun", "sagDokun", "solDokun", "gasDon", "frenDon", "elFreniDon" })
        {
            ((GameObject)typeof(GameController).GetField(control).GetValue(game)).AddComponent<RCCUIController>();
        }
    }

    // The controller's empty public objects, as the inspector holds them: each named after its field,
    // arrays of the sizes given by name.
    private static void Fill(MonoBehaviour controller, params object[] sizes)
    {
        foreach (FieldInfo field in controller.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
        {
            Type type = field.FieldType.IsArray ? field.FieldType.GetElementType() : field.FieldType;
            // Fields holding no UnityEngine.Object, such as numbers and colors, and fields holding
            // scripts are skipped.
            if (!typeof(Object).IsAssignableFrom(type) || typeof(MonoBehaviour).IsAssignableFrom(type))
            {
                continue;
            }
            if (!field.FieldType.IsArray)
            {
                // A single object field is always replaced by a new one.
                field.SetValue(controller, Make(type, field.Name));
                continue;
            }
            // An unset array takes the size after its name: with ("oynamaGameObj", 2) IndexOf
            // gives 0 and sizes[1] is 2. A null array not named reads sizes[0], a string, and the
            // cast throws.
            Array items = (Array)field.GetValue(controller) ?? Array.CreateInstance(type, (int)sizes[Array.IndexOf(sizes, field.Name) + 1]);
            for (int i = 0; i < items.Length; i++)
            {
                // Only empty slots are filled, named like bolumResimleri[0], the form Show
                // matches.
                items.SetValue(items.GetValue(i) ?? Make(type, field.Name + "[" + i + "]"), i);
            }
            field.SetValue(controller, items);
        }
    }

    private static Object Make(Type type, string name)
    {
        if (type == typeof(GameObject))
        {
            return new GameObject(name);
        }
        // A component comes on a new GameObject of the same name and the component is returned;
        // sprites, materials and the like use their parameterless constructor.
        if (typeof(Component).IsAssignableFrom(type))
        {
            return new GameObject(name).AddComponent(type);
        }
        Object made = (Object)Activator.CreateInstance(type);
        made.name = name;
        return made;
    }
}
