/*
 * Registers scene and prefab builders with StandIn, loads scenes by running frames, and turns text
 * command lines into button clicks, scrollbar presses, trigger and collision messages, key presses
 * and context-menu calls. The constructor resets StandIn, then registers BuildMenu and BuildGame
 * as scene builders and the helper, level-button and car builders as prefabs. Run splits a line
 * into words and resolves paths through Find and Get. It then performs the command and advances
 * one frame, printing lookup, missing-argument and number errors instead of letting them escape.
 * The builders create objects with Make, set public fields directly and private ones through
 * Serialized, and wire buttons with persistent listeners so the game's components get the objects
 * and calls they expect.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using DLCSystem;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// The engine's part: builds what the Menu and Game scenes and the prefabs hold, runs the frames
/// and turns a player's commands into taps, keys, contacts and the editor's context menus.
/// </summary>
public class Host
{
    /// <summary>
    /// Registered below as a second name for BuildGame, so loading this path builds the same game
    /// scene as "Game".
    /// </summary>
    public const string DLCScenePath = "Assets/DLC/Scenes/Game.unity";

    public Host(bool development, string dataPath)
    {
        // Reset runs before the settings and registrations that follow, so those land on the reset
        // state rather than being lost to it.
        StandIn.Reset();
        StandIn.developmentBuild = development;
        StandIn.persistentDataPath = dataPath;
        // The data folder is created up front; CreateDirectory does nothing when it already
        // exists.
        System.IO.Directory.CreateDirectory(dataPath);
        StandIn.RegisterScene("Menu", BuildMenu);
        StandIn.RegisterScene("Game", BuildGame);
        StandIn.RegisterScene(DLCScenePath, BuildGame);
        StandIn.RegisterPrefab("Prefabs/Helper", BuildHelper);
        StandIn.RegisterPrefab("Prefabs/LevelButton", BuildLevelButton);
        // One prefab per CarType, under "Cars/" plus the enum name, e.g. "Cars/LoggingTruck".
        foreach (CarType type in Enum.GetValues(typeof(CarType)))
        {
            // The copy gives each lambda its own car type, so every registered prefab builds the
            // truck it is named after.
            CarType car = type;
            StandIn.RegisterPrefab("Cars/" + car, () => BuildCar(car));
        }
    }

    /// <summary>Loads the Menu scene, as the engine does with the first scene of the build.</summary>
    public void Start()
    {
        LoadScene("Menu");
    }

    public void LoadScene(string name)
    {
        // Frames are run until the load reports done, and then one further frame runs before
        // returning, so the next command sees the loaded scene after a frame of its own.
        AsyncOperation operation = SceneManager.LoadSceneAsync(name);
        while (!operation.isDone)
            StandIn.Frame();
        StandIn.Frame();
    }

    public void Quit()
    {
        StandIn.Quit();
    }

    #region Commands

    /// <summary>Runs one command line; a command naming nothing says so and changes nothing.</summary>
    public void Run(string line)
    {
        // RemoveEmptyEntries collapses runs of spaces, so "click  Canvas/Play" and "click
        // Canvas/Play" give the same words.
        string[] words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0)
            return;
        // A path may hold spaces (a Popup names itself "Map [X] "): where a command takes one path,
        // the words around the others are the path.
        string rest = string.Join(" ", words.Skip(1));
        // Example: "press CarGUI/GearBoxScrollbar 0.7" gives last = "0.7" and butLast =
        // "CarGUI/GearBoxScrollbar", since butLast drops the command word and the final word.
        string last = words[words.Length - 1];
        string butLast = string.Join(" ", words.Skip(1).Take(words.Length - 2));
        try
        {
            // A missing word shows up as an IndexOutOfRangeException from words[n], which the
            // catch below reports as a missing argument instead of crashing the loop.
            switch (words[0])
            {
                case "click": Click(rest); break;
                case "press": Press(butLast, Number(last)); break;
                case "release": Release(rest); break;
                // Key, wait, show and unknown commands return here, so no extra frame follows
                // them; the other commands break out and get one frame below.
                case "key": StandIn.PressKey(Key(words[1])); return;
                // The words after the path are rejoined with single spaces, so "type
                // TestUI/Back/Mission 3 1" sets the text to "3 1".
                case "type": Get<InputField>(words[1]).text = string.Join(" ", words.Skip(2)); break;
                case "enter": Contact(words[1], words[2], "OnTriggerEnter"); break;
                case "stay": Contact(words[1], words[2], "OnTriggerStay"); break;
                case "exit": Contact(words[1], words[2], "OnTriggerExit"); break;
                case "hit": Hit(words[1], words[2], Number(words[3])); break;
                // The path is everything between the command and the last three words, e.g. "move
                // BotCar 1 2 3" finds "BotCar" and places it at (1, 2, 3).
                case "move": Find(string.Join(" ", words.Skip(1).Take(words.Length - 4))).transform.position = new Vector3(Number(words[words.Length - 3]), Number(words[words.Length - 2]), Number(last)); break;
                case "wait": StandIn.Wait(Number(words[1])); return;
                case "menu": Menu(words[1], string.Join(" ", words.Skip(2))); break;
                case "show": Console.Write(Show()); return;
                default: Console.WriteLine("unknown command: " + words[0]); return;
            }
            // Time goes on between a player's inputs.
            StandIn.Frame();
        }
        catch (NotFoundException e)
        {
            // Lookup failures print their message and skip the frame, so the world stays as it
            // was.
            Console.WriteLine(e.Message);
        }
        catch (IndexOutOfRangeException)
        {
            Console.WriteLine("missing argument: " + line);
        }
        catch (FormatException)
        {
            Console.WriteLine("not a number: " + line);
        }
    }

    /// <summary>
    /// Parsing ignores case, so "space" and "Space" name the same KeyCode; an unknown name becomes
    /// a NotFoundException, which Run prints.
    /// </summary>
    static KeyCode Key(string name)
    {
        KeyCode key;
        if (!Enum.TryParse(name, true, out key))
            throw new NotFoundException("no key " + name);
        return key;
    }

    /// <summary>
    /// Thrown by the lookup helpers for anything a command names but the scene lacks; Run catches
    /// it and prints only its message.
    /// </summary>
    public class NotFoundException : Exception
    {
        public NotFoundException(string message) : base(message) { }
    }

    static float Number(string word)
    {
        // The invariant culture makes "0.5" parse with a dot whatever the machine's locale; text
        // that is not a number throws FormatException, reported by Run.
        return float.Parse(word, CultureInfo.InvariantCulture);
    }

    /// <summary>A GameObject.Find path, else a tag; a last segment NAME#N is the Nth child named NAME.</summary>
    public static GameObject Find(string path)
    {
        // The #N form applies only when '#' comes after the last '/', a '/' exists past the first
        // character, and the suffix is an integer. Otherwise the whole path goes to
        // GameObject.Find and then to the tag lookup.
        int hash = path.LastIndexOf('#'), slash = path.LastIndexOf('/');
        int nth;
        if (hash > slash && slash > 0 && int.TryParse(path.Substring(hash + 1), out nth))
        {
            // Example: "Canvas/Price#2" takes name "Price", finds "Canvas" recursively, and picks
            // its second direct child named "Price".
            string name = path.Substring(slash + 1, hash - slash - 1);
            // Only direct children are enumerated. ElementAtOrDefault returns null for a count
            // past the end or for N of zero or less, which becomes the NotFoundException below.
            Transform child = Find(path.Substring(0, slash)).transform.Cast<Transform>().Where(c => c.name == name).ElementAtOrDefault(nth - 1);
            if (child == null)
                throw new NotFoundException("nothing at " + path);
            return child.gameObject;
        }
        GameObject found = GameObject.Find(path);
        if (found == null)
            found = GameObject.FindGameObjectWithTag(path);
        if (found == null)
            throw new NotFoundException("nothing at " + path);
        return found;
    }

    public static T Get<T>(string path) where T : Component
    {
        // The component must sit on the found object itself; one on a child or parent does not
        // count.
        T component = Find(path).GetComponent<T>();
        if (component == null)
            throw new NotFoundException("no " + typeof(T).Name + " at " + path);
        return component;
    }

    public static void Click(string path)
    {
        Button button = Get<Button>(path);
        // An inactive or non-interactable button is reported and left alone, as a player could not
        // press it either; Run still advances its frame.
        if (!button.gameObject.activeInHierarchy || !button.interactable)
        {
            Console.WriteLine(path + " is not clickable");
            return;
        }
        try
        {
            // Exceptions from the listeners are printed with their stack trace and swallowed, so
            // one failing handler does not end the command loop.
            button.onClick.Invoke();
        }
        catch (Exception e)
        {
            Console.WriteLine(e);
        }
    }

    public static void Press(string path, float value)
    {
        Scrollbar scrollbar = Get<Scrollbar>(path);
        // The value is set before any handler runs, so OnPointerDown already reads the new
        // position.
        scrollbar.value = value;
        // Every component on the scrollbar's own object that takes pointer-down gets the call,
        // each with a fresh event that has no EventSystem.
        foreach (IPointerDownHandler handler in scrollbar.GetComponents<Component>().OfType<IPointerDownHandler>())
            handler.OnPointerDown(new PointerEventData(null));
    }

    public static void Release(string path)
    {
        // Every component on the object that handles pointer-up gets the call.
        foreach (IPointerUpHandler handler in Find(path).GetComponents<Component>().OfType<IPointerUpHandler>())
            handler.OnPointerUp(new PointerEventData(null));
    }

    public static void Contact(string a, string b, string message)
    {
        // Both sides are told, each given the other's collider. A missing collider on b throws
        // before anything is sent; a missing one on a throws only after a has had its message.
        GameObject first = Find(a), second = Find(b);
        first.SendMessage(message, Collider(second));
        second.SendMessage(message, Collider(first));
    }

    static Collider Collider(GameObject gameObject)
    {
        Collider collider = gameObject.GetComponent<Collider>();
        if (collider == null)
            throw new NotFoundException("no collider on " + gameObject.name);
        return collider;
    }

    public static void Hit(string a, string b, float speed)
    {
        GameObject first = Find(a), second = Find(b);
        // Each side gets a Collision built from the other object and a z vector, with opposite
        // signs. For example, speed 5 gives +5 to a and -5 to b.
        first.SendMessage("OnCollisionEnter", new Collision(second, new Vector3(0, 0, speed)));
        second.SendMessage("OnCollisionEnter", new Collision(first, new Vector3(0, 0, -speed)));
    }

    /// <summary>The editor's context menu: a [ContextMenu] method or a [ContextMenuItem] of a field.</summary>
    public static void Menu(string path, string item)
    {
        // Private members count, as they do in the editor's menus.
        const BindingFlags all = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
        bool ran = false;
        // Every matching item on every behaviour of the object runs, not just the first; ran
        // records whether any did.
        foreach (MonoBehaviour behaviour in Find(path).GetComponents<MonoBehaviour>())
        {
            // The walk goes up the class chain until MonoBehaviour, and DeclaredOnly lets each
            // level contribute only its own members, so an inherited menu method is found once, on
            // the class that declares it.
            for (Type type = behaviour.GetType(); type != typeof(MonoBehaviour); type = type.BaseType)
            {
                foreach (MethodInfo method in type.GetMethods(all | BindingFlags.DeclaredOnly))
                {
                    ContextMenu menu = method.GetCustomAttribute<ContextMenu>();
                    // Menu names are compared after trimming, and methods that take parameters are
                    // skipped because they are invoked with no arguments.
                    if (menu == null || menu.menuItem.Trim() != item || method.GetParameters().Length > 0)
                        continue;
                    method.Invoke(behaviour, null);
                    ran = true;
                }
                foreach (FieldInfo field in type.GetFields(all | BindingFlags.DeclaredOnly))
                {
                    ContextMenuItemAttribute menuItem = field.GetCustomAttribute<ContextMenuItemAttribute>();
                    if (menuItem == null || menuItem.name != item)
                        continue;
                    // The function named by the field's item is looked up on the class that
                    // declares the field, including its inherited members, and invoked with no
                    // arguments.
                    type.GetMethod(menuItem.function, all).Invoke(behaviour, null);
                    ran = true;
                }
            }
        }
        if (!ran)
            throw new NotFoundException("no menu item " + item + " at " + path);
    }

    /// <summary>Each active Text with its path and words.</summary>
    public static string Show()
    {
        // The truck tagged Player, if there is one, comes first with its world position.
        var screen = new System.Text.StringBuilder();
        GameObject player = GameObject.FindGameObjectWithTag("Player");
        if (player != null)
            screen.AppendLine("Player: " + player.name + " at " + player.transform.position);
        foreach (Text text in UnityEngine.Object.FindObjectsOfType<Text>())
        {
            // Disabled Texts and empty ones are left out; newlines become " / " so each Text takes
            // exactly one line of output.
            if (text.enabled && !string.IsNullOrEmpty(text.text))
                screen.AppendLine(PathOf(text.transform) + ": " + text.text.Replace("\n", " / "));
        }
        return screen.ToString();
    }

    public static string PathOf(Transform transform)
    {
        // Names are joined from the root down with '/', the form Find takes. Example: a Text
        // "Money" under "HUD" under "Canvas" prints as "Canvas/HUD/Money".
        return transform.parent == null ? transform.name : PathOf(transform.parent) + "/" + transform.name;
    }

    #endregion

    #region Building

    static GameObject Make(string name, Transform parent = null, bool active = true, string tag = null)
    {
        // Parenting keeps local values, then the tag is set, and the active flag comes last.
        // Components added by the caller therefore go onto an object that may already be inactive.
        var gameObject = new GameObject(name);
        if (parent != null)
            gameObject.transform.SetParent(parent, false);
        if (tag != null)
            gameObject.tag = tag;
        gameObject.SetActive(active);
        return gameObject;
    }

    /// <summary>A [SerializeField] private field, as the inspector sets it.</summary>
    static void Serialized(Component component, string field, object value)
    {
        // The field is looked up as a non-public instance field on the component's runtime class,
        // so it must be declared on that class itself.
        component.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(component, value);
    }

    static Text MakeText(string name, Transform parent, string words = "")
    {
        Text text = Make(name, parent).AddComponent<Text>();
        text.text = words;
        return text;
    }

    /// <summary>A button whose click makes the inspector's call, with its label as a Text child.</summary>
    static Button MakeButton(string name, Transform parent, UnityEngine.Object target = null, string method = null, object argument = null)
    {
        // The Image gives the button an image as a scene button has; the label is left to callers,
        // which add Texts where needed.
        GameObject gameObject = Make(name, parent);
        gameObject.AddComponent<Image>();
        Button button = gameObject.AddComponent<Button>();
        if (target != null)
        {
            // A null argument means a call with no parameter, so a listener with a null argument
            // cannot be made here. Buttons built without a target get no listener at all.
            if (argument == null)
                button.onClick.AddPersistentListener(target, method);
            else
                button.onClick.AddPersistentListener(target, method, argument);
        }
        return button;
    }

    static Transform Point(string name, Transform parent, float x, float y, float z)
    {
        Transform point = Make(name, parent).transform;
        // The world position is set after parenting, so x, y and z are world coordinates whatever
        // the parent's place.
        point.position = new Vector3(x, y, z);
        return point;
    }

    static T Trigger<T>(string name, Transform parent, float x, float y, float z, string tag = null) where T : Component
    {
        GameObject gameObject = Make(name, parent, true, tag);
        gameObject.transform.position = new Vector3(x, y, z);
        // The box collider is a trigger, so these objects take enter, stay and exit messages
        // rather than collisions. The requested component goes on the same object and is returned.
        gameObject.AddComponent<BoxCollider>().isTrigger = true;
        return gameObject.AddComponent<T>();
    }

    static void AddSingletons()
    {
        // Each built scene gets its own PlayerData and AudioManager objects.
        Make("PlayerData").AddComponent<PlayerData>();
        AudioManager audio = Make("AudioManager").AddComponent<AudioManager>();
        // Two separate AudioSources on one object, one assigned as soundSource and one as
        // clipSource.
        audio.soundSource = audio.gameObject.AddComponent<AudioSource>();
        audio.clipSource = audio.gameObject.AddComponent<AudioSource>();
    }

    static Loading AddLoading(Transform canvas)
    {
        Loading loading = Make("Loading", canvas).AddComponent<Loading>();
        // The back panel starts hidden; the progress slider sits under it, so it shows only
        // together with the panel.
        loading.Back = Make("Back", loading.transform, false);
        loading.Progress = Make("Progress", loading.Back.transform).AddComponent<Slider>();
        return loading;
    }

    static GameObject BuildHelper()
    {
        // A root named "Helper" with a single Text child named "Text".
        GameObject helper = Make("Helper");
        MakeText("Text", helper.transform);
        return helper;
    }

    static GameObject BuildLevelButton()
    {
        GameObject root = Make("LevelButton");
        root.AddComponent<Image>();
        Button button = root.AddComponent<Button>();
        // The root's own click goes to the LevelButton on the same root, through the method named
        // "CkickLevelButton".
        button.onClick.AddPersistentListener(root.AddComponent<LevelButton>(), "CkickLevelButton");
        MakeText("Text", root.transform);
        // Cover, Lock and ImageCar are Image children of "Mask", not of the root.
        Transform mask = Make("Mask", root.transform).transform;
        Make("Cover", mask).AddComponent<Image>();
        Make("Lock", mask).AddComponent<Image>();
        Make("ImageCar", mask).AddComponent<Image>();
        return root;
    }

    /// <summary>
    /// A truck: everything ChooseCar and BindingGUI look up; the crane and logging trucks carry the
    /// crane units, the pickup only its winch.
    /// </summary>
    static GameObject BuildCar(CarType type)
    {
        // The root carries the "Player" tag that Show and Find rely on. The RCC controller is
        // added but left disabled, with automatic gears and a top speed of 120.
        GameObject root = Make(type.ToString(), null, true, "Player");
        root.AddComponent<Rigidbody>().mass = 2500;
        root.AddComponent<BoxCollider>();
        CarView view = root.AddComponent<CarView>();
        view.type = type;
        view.view = root;
        RCCCarControllerV2 rcc = root.AddComponent<RCCCarControllerV2>();
        rcc.enabled = false;
        rcc.maxspeed = 120;
        rcc.automaticGear = true;
        Transform body = Make("Body", root.transform).transform;
        Make("Exhaust", body).AddComponent<ParticleSystem>();

        TowController tow = root.AddComponent<TowController>();
        // The joint point and its child start at the same spot, 2.5 units behind the root and 0.5
        // up. The tow tips are 0.5 to each side, 3 units behind.
        tow.jointPosition = Point("JointPosition", root.transform, 0, 0.5f, -2.5f);
        tow.jointСhildPosition = Point("JointChild", root.transform, 0, 0.5f, -2.5f);
        tow.towTipLeft = Trigger<Tow>("TowTipLeft", root.transform, -0.5f, 0.3f, -3);
        tow.towTipRight = Trigger<Tow>("TowTipRight", root.transform, 0.5f, 0.3f, -3);
        GameObject towCollider = Make("TowCollider", root.transform);
        // towCollider is a private field, so it goes in through Serialized; TowController must
        // declare it itself.
        Serialized(tow, "towCollider", towCollider.AddComponent<BoxCollider>());
        root.AddComponent<TowGear>();

        Manipulator manipulator = root.AddComponent<Manipulator>();
        manipulator.sensitivity = 1;
        manipulator.handSensitivity = 1;
        manipulator.ropeLimit = 3;
        Transform craneBase = Make("CraneBase", root.transform).transform;
        // The crane base sits 1.5 up and 1 behind the root, in local coordinates.
        craneBase.localPosition = new Vector3(0, 1.5f, -1);
        // Every type but RedPickup gets a rotating base limited to ±90, a boom limited to ±30 and
        // a hand running from 0 to 1.3.
        if (type != CarType.RedPickup)
        {
            manipulator.rotCrane = true;
            manipulator.craneRotUnit = craneBase;
            manipulator.crane3lim1 = 90;
            manipulator.crane3lim2 = -90;
            manipulator.craneUnit = Make("Boom", craneBase).transform;
            manipulator.crane1lim1 = 30;
            manipulator.crane1lim2 = -30;
            manipulator.handUnit = Make("Hand", manipulator.craneUnit).transform;
            manipulator.crane2lim1 = 1.3f;
            manipulator.crane2lim2 = 0;
        }
        // Only when a hand was set does the rope hang from it; otherwise it hangs from the crane
        // base, as on the pickup.
        Transform ropeParent = manipulator.handUnit != null ? manipulator.handUnit : craneBase;
        manipulator.ropeUnit = Make("Rope", ropeParent).transform;
        manipulator.leftRope = MakeRope("LeftRope", manipulator.ropeUnit);
        manipulator.rightRope = MakeRope("RightRope", manipulator.ropeUnit);
        // The crooks hang from the truck's root, not from the rope.
        manipulator.leftCrook = Make("LeftCrook", root.transform).transform;
        manipulator.rightCrook = Make("RightCrook", root.transform).transform;
        // Only the logging truck gets LoggingTruckModification.
        if (type == CarType.LoggingTruck)
            root.AddComponent<LoggingTruckModification>();

        Transform dirt = Make("DirtParticles", root.transform).transform;
        // Three particle objects, Dirt0 to Dirt2, all starting inactive under "DirtParticles".
        for (int i = 0; i < 3; i++)
            Make("Dirt" + i, dirt, false).AddComponent<ParticleSystem>();
        return root;
    }

    static Transform MakeRope(string name, Transform parent)
    {
        GameObject rope = Make(name, parent);
        rope.AddComponent<MeshRenderer>();
        rope.AddComponent<ConfigurableJoint>();
        // The rope's end point is placed one unit below the rope's origin.
        Make("End", rope.transform).transform.localPosition = new Vector3(0, -1, 0);
        return rope.transform;
    }

    /// <summary>The menu: level packs, garage with upgrades, the DLC pack's download, store links.</summary>
    static void BuildMenu()
    {
        // Singletons and the DLC manager come first, before the canvas and the controllers that
        // follow.
        AddSingletons();
        GameObject dlcManager = Make("DLCManager");
        dlcManager.AddComponent<DLCManager>();

        Transform canvas = Make("Canvas").transform;
        URLButton url = Make("URLButton", canvas).AddComponent<URLButton>();
        MenuController menu = Make("MenuController").AddComponent<MenuController>();

        Transform main = Make("MainMenu", canvas).transform;
        // Play opens the level packs; the other two menu buttons go to the URLButton.
        MakeButton("Play", main, menu, "OpenLevels");
        MakeButton("FreeGames", main, url, "FreeGamesBtn");
        MakeButton("RateUs", main, url, "RateUs");

        menu.levelPacks = Make("LevelPacks", canvas, false);
        GameObject levelButton = Resources.Load<GameObject>("Prefabs/LevelButton");
        var packs = new List<LevelPackMenu>();
        // Three packs are built, but only Pack0 and Pack1 start active and go into menu.packs;
        // Pack2 is opened through the DLC block below.
        for (int i = 0; i < 3; i++)
        {
            LevelPackMenu pack = Make("Pack" + i, menu.levelPacks.transform, i < 2).AddComponent<LevelPackMenu>();
            pack.packId = i;
            pack.levelButtons = new List<GameObject>();
            pack.levelButtonPrefab = levelButton;
            pack.levelButtonParent = Make("Levels", pack.transform).transform;
            // All three packs share the same level-button prefab, loaded once above, and each gets
            // one cover sprite.
            pack.levelCovers = new List<Sprite> { Resources.Load<Sprite>("Images/cover") };
            packs.Add(pack);
        }
        menu.packs = packs.Take(2).ToArray();

        // The DLC pack: its levels open from its Play button once the bundle is downloaded.
        DLCDownloader downloader = Make("DLC", menu.levelPacks.transform).AddComponent<DLCDownloader>();
        downloader.bundleName = "dlc_pack";
        // packIndex 2 matches the third pack built above.
        downloader.packIndex = 2;
        downloader.downloadButton = MakeButton("Download", downloader.transform, downloader, "DownloadFile").gameObject;
        downloader.downloadFrame = Make("DownloadFrame", downloader.transform, false);
        downloader.progressBar = Make("Progress", downloader.downloadFrame.transform).AddComponent<Slider>();
        downloader.progressText = MakeText("ProgressText", downloader.downloadFrame.transform);
        downloader.bytesText = MakeText("BytesText", downloader.transform);
        MakeButton("Cancel", downloader.downloadFrame.transform, downloader, "CancelDownload");
        // Play's listeners run in order: first Pack2 is set active, then its ShowLevels runs. Play
        // starts non-interactable.
        downloader.finishedButton = MakeButton("Play", downloader.transform, packs[2].gameObject, "SetActive", true);
        downloader.finishedButton.onClick.AddPersistentListener(packs[2], "ShowLevels");
        downloader.finishedButton.interactable = false;
        // Empty arrays and new events give the downloader non-null values where the scene would
        // hold empty lists.
        downloader.offButtons = new Button[0];
        downloader.offLvls = new Button[0];
        downloader.onDownloaded = new UnityEngine.Events.UnityEvent();
        downloader.onBundleLoaded = new UnityEngine.Events.UnityEvent();
        downloader.onError = new UnityEngine.Events.UnityEvent();
        SampleLoadScene sample = downloader.gameObject.AddComponent<SampleLoadScene>();
        Serialized(sample, "bundleName", "dlc_pack");
        // Once the bundle loads, SampleLoadScene's StartLoadScene runs; its private bundleName is
        // set to the same "dlc_pack" as the downloader's.
        downloader.onBundleLoaded.AddPersistentListener(sample, "StartLoadScene");

        GarageMenu garage = Make("Garage", canvas, false).AddComponent<GarageMenu>();
        menu.garage = garage;
        garage.GarageCars = Make("GarageCars", garage.transform).transform;
        // One CarView per CarType under GarageCars, each viewing its own object, in enum order.
        foreach (CarType type in Enum.GetValues(typeof(CarType)))
        {
            CarView car = Make(type.ToString(), garage.GarageCars).AddComponent<CarView>();
            car.type = type;
            car.view = car.gameObject;
        }
        // Left and Right both call Swype, with -1 and 1.
        MakeButton("Left", garage.transform, garage, "Swype", -1);
        MakeButton("Right", garage.transform, garage, "Swype", 1);
        garage.buyButton = MakeButton("Buy", garage.transform, garage, "ClickButtonBuy").gameObject;
        // Buy and Go both call ClickButtonBuy.
        garage.goButton = MakeButton("Go", garage.transform, garage, "ClickButtonBuy").gameObject;
        garage.buyTextObject = Make("BuyText", garage.transform);
        garage.CostText = MakeText("Cost", garage.buyTextObject.transform);
        // Money lives under a separate TopBar on the canvas; the upgrade panel below shares this
        // same Text.
        garage.MoneyText = MakeText("Money", Make("TopBar", canvas).transform);
        // The cheat button's listeners run in order, ClickButtonCheat then UpdateMoney.
        MakeButton("Cheat", garage.transform, garage, "ClickButtonCheat").onClick.AddPersistentListener(garage, "UpdateMoney");
        garage.loadingBack = Make("LoadingBack", canvas, false);

        UpgradeController upgrades = Make("Upgrades", garage.transform).AddComponent<UpgradeController>();
        garage.upgradeController = upgrades;
        upgrades.menu = menu;
        upgrades.moneyText = garage.MoneyText;
        // Each upgrade button holds two Texts, Price and Bonus, while its level Text sits on the
        // Upgrades object beside it.
        upgrades.engineButton = MakeButton("Engine", upgrades.transform, upgrades, "UpgradeEngine");
        upgrades.breaksButton = MakeButton("Brakes", upgrades.transform, upgrades, "UpgradeBreaks");
        upgrades.towButton = MakeButton("Steering", upgrades.transform, upgrades, "UpgradeSteering");
        upgrades.goldEngineText = MakeText("Price", upgrades.engineButton.transform);
        upgrades.engineUpText = MakeText("Bonus", upgrades.engineButton.transform);
        upgrades.engineLevelText = MakeText("EngineLevel", upgrades.transform);
        upgrades.goldBreaksText = MakeText("Price", upgrades.breaksButton.transform);
        upgrades.breaksUpText = MakeText("Bonus", upgrades.breaksButton.transform);
        upgrades.breaksLevelText = MakeText("BrakesLevel", upgrades.transform);
        upgrades.goldSteerText = MakeText("Price", upgrades.towButton.transform);
        upgrades.steerUpText = MakeText("Bonus", upgrades.towButton.transform);
        upgrades.steerLevelText = MakeText("SteeringLevel", upgrades.transform);

        AddLoading(canvas);
    }

    /// <summary>
    /// The game: the level's points, the car to evacuate, triggers, HUD, win and lose screens, map,
    /// tutorial and debug panel; GameManager and TaskController wired to all of them.
    /// </summary>
    static void BuildGame()
    {
        // World objects go under "World", UI under "Canvas", and the controllers stay at the root.
        AddSingletons();
        Transform world = Make("World").transform;
        Transform canvas = Make("Canvas").transform;

        GameObject cameraObject = Make("MainCamera");
        cameraObject.AddComponent<Camera>();
        cameraObject.AddComponent<RCCCarCamera>();
        cameraObject.AddComponent<RCCCamManager>();

        MissionaPoints points = Make("MissionPoints", world).AddComponent<MissionaPoints>();
        // Point n lands at (100n, 0, 50·(n mod 3)); for example, a value of 2 gives (200, 0, 100).
        foreach (PointType type in Enum.GetValues(typeof(PointType)))
            Point("Point " + (int)type, points.transform, 100 * (int)type, 0, 50 * ((int)type % 3));

        // The finish is tagged "Finish", is a trigger and runs FinishMission; it is later the
        // target arrow's target and TaskController's FiishPrefab.
        GameObject finish = Make("Finish", world, true, "Finish");
        finish.AddComponent<BoxCollider>().isTrigger = true;
        finish.AddComponent<FinishMission>();

        // The car to evacuate starts inactive, tagged "CarToEvacuate", at (100, 0, -10) and with
        // mass 1200. It is BotController's only bot and becomes career mission 0's carToEvacuate
        // at the end.
        GameObject bot = Make("BotCar", world, false, "CarToEvacuate");
        bot.transform.position = new Vector3(100, 0, -10);
        bot.AddComponent<Rigidbody>().mass = 1200;
        bot.AddComponent<BoxCollider>();
        CarEvacuation evacuation = bot.AddComponent<CarEvacuation>();
        // The hook point is in world coordinates, 0.5 up and 2 units forward along z from the
        // car's position.
        evacuation.hookPos = Point("Hook", bot.transform, 100, 0.5f, -8);
        bot.AddComponent<KostilBody>();
        BotController bots = Make("Bots", world).AddComponent<BotController>();
        bots.bots = new[] { bot };

        // Death and scenery triggers: LoseTrigger sits 20 below the origin, water at x 300 and
        // snow at x 200.
        Trigger<LoseTrigger>("LoseTrigger", world, 0, -20, 0);
        Trigger<GameOver>("Water", world, 300, -2, 0);
        Trigger<SnowTrigger>("Snow", world, 200, 0, 0);
        Checkpoint checkpoint = Trigger<Checkpoint>("Checkpoint", world, 150, 0, 0);
        Transform checkpointTarget = Trigger<PlayerCloseToTarget>("CheckpointTarget", world, 180, 0, 0).transform;
        checkpointTarget.gameObject.AddComponent<MeshRenderer>();
        // The checkpoint's target is hidden until needed and is handed to Checkpoint's private
        // newTarget.
        checkpointTarget.gameObject.SetActive(false);
        Serialized(checkpoint, "newTarget", checkpointTarget);
        SetNewTarget delivery = Make("DeliveryTarget", world).AddComponent<SetNewTarget>();
        Transform deliveryPoint = Make("DeliveryPoint", world, false).transform;
        // The delivery point is placed where the Farm mission point is and given to SetNewTarget's
        // private newTarget.
        deliveryPoint.position = points[PointType.Farm].position;
        Serialized(delivery, "newTarget", deliveryPoint);
        Transform respawns = Make("Respawns", world).transform;
        // Two respawn points, one unit up at x 0 and x 400, in that order.
        Transform[] resPoints = { Point("Respawn1", respawns, 0, 1, 0), Point("Respawn2", respawns, 400, 1, 0) };

        GameObject arrow = Make("TargetArrow", world);
        TargetArrow targetArrow = arrow.AddComponent<TargetArrow>();
        targetArrow.target = finish.transform;

        // Components first, wired below, as the scene holds them.
        GameManager game = Make("GameManager").AddComponent<GameManager>();
        // The components are created first and wired after, since later widgets need them as
        // button targets.
        TaskController task = Make("TaskController").AddComponent<TaskController>();
        MonoPull pull = Make("MonoPull").AddComponent<MonoPull>();
        Transform popups = Make("Popup", pull.transform).transform;
        // The popup template starts inactive under MonoPull/Popup with a Text child set as its
        // text.
        GameObject template = Make("PopupTemplate", popups, false);
        template.AddComponent<InGamePopup>().text = MakeText("Text", template.transform);

        game.pull = pull;
        game.botController = bots;
        game.taskController = task;
        game.resPoints = resPoints;
        // An empty cars array, not null.
        game.cars = new CarView[0];

        // HUD
        GameObject hud = Make("HUD", canvas);
        game.moneyText = MakeText("Money", hud.transform);
        game.commonGUI = Make("CommonGUI", canvas, false);
        MakeButton("Rescue", game.commonGUI.transform, game, "RescueButton");
        // The three steering buttons call SetStereringType with 1, 2 and 3.
        MakeButton("Steer1", game.commonGUI.transform, game, "SetStereringType", 1);
        MakeButton("Steer2", game.commonGUI.transform, game, "SetStereringType", 2);
        MakeButton("Steer3", game.commonGUI.transform, game, "SetStereringType", 3);
        game.commonCarGUI = Make("CarGUI", canvas, false);
        // Each On/Off pair shares one call; the On button starts hidden and the Off button shown.
        game.lowOnButton = MakeButton("LowOn", game.commonCarGUI.transform, game, "LowGear").gameObject;
        game.lowOnButton.SetActive(false);
        game.lowOffButton = MakeButton("LowOff", game.commonCarGUI.transform, game, "LowGear").gameObject;
        game.diffLockOnButton = MakeButton("DiffOn", game.commonCarGUI.transform, game, "DiffLock").gameObject;
        game.diffLockOnButton.SetActive(false);
        game.diffLockOffButton = MakeButton("DiffOff", game.commonCarGUI.transform, game, "DiffLock").gameObject;
        // The gear box button has no listener; the scrollbar beside it is what "press" moves.
        game.gearBoxButton = MakeButton("GearBox", game.commonCarGUI.transform);
        game.gearBoxScrollbar = Make("GearBoxScrollbar", game.commonCarGUI.transform).AddComponent<Scrollbar>();
        game.towCarGUI = Make("TowCarGUI", canvas);
        // Attach has no listener and starts non-interactable, with the label "ATTACH".
        game.attachCarButton = MakeButton("Attach", game.towCarGUI.transform);
        MakeText("Text", game.attachCarButton.transform, "ATTACH");
        game.attachCarButton.interactable = false;
        Button towButton = MakeButton("Tow", game.towCarGUI.transform);
        // Tow is a plain button that also carries an RCCUIDashboardButton, and that is what
        // GameManager holds.
        game.towButton = towButton.gameObject.AddComponent<RCCUIDashboardButton>();
        // WorkMode calls SwitchWorkMode with true.
        game.loggingTruckSwitchButton = MakeButton("WorkMode", game.towCarGUI.transform, game, "SwitchWorkMode", true);
        game.towGUI = Make("TowGUI", canvas);
        // Each manipulator scrollbar starts at 0.5 through MakeScrollbar.
        game.craneScollbar = MakeScrollbar("Crane", game.towGUI.transform);
        game.handScrollbar = MakeScrollbar("Hand", game.towGUI.transform);
        game.ropeScrollbar = MakeScrollbar("RopeWinch", game.towGUI.transform);
        game.craneRotScollbar = MakeScrollbar("CraneRotation", game.towGUI.transform);
        game.DirtImage = Make("DirtImage", canvas, false).AddComponent<Image>();
        game.MudAudioSource = game.gameObject.AddComponent<AudioSource>();
        game.SplashAudioSource = game.gameObject.AddComponent<AudioSource>();
        game.explosionPrefab = Make("Explosion", world, false);

        game.textManager = Make("TextManager", canvas).AddComponent<TextManager>();
        GameObject message = Make("Message", canvas, false);
        MakeText("Text", message.transform);
        // The inactive Message object goes into TextManager's private textObject.
        Serialized(game.textManager, "textObject", message);

        Transform timers = Make("Timers", canvas).transform;
        game.timer = Make("Timer", timers).AddComponent<Timer>();
        game.timer.timerObj = Make("Clock", game.timer.transform);
        game.timer.timerText = MakeText("TimerText", game.timer.transform);
        StoryTimer story = Make("StoryTimer", timers).AddComponent<StoryTimer>();
        story.timerObj = Make("Clock", story.transform);
        story.timerText = MakeText("TimerText", story.transform);
        // The StoryTimer's lists are read in pairs by index: level 3 with 90.
        story.levels = new List<int> { 3 };
        story.time = new List<float> { 90 };
        DamageController damage = Make("Damage", hud.transform).AddComponent<DamageController>();
        damage.damageText = MakeText("DamageText", damage.transform);
        // Damage has a single level entry, 0.
        damage.levels = new[] { 0 };

        // Win, lose and skip.
        WinScreen win = Make("WinScreen", canvas, false).AddComponent<WinScreen>();
        win.money = MakeText("Money", win.transform);
        win.anim = win.gameObject.AddComponent<Animator>();
        // NextLevel also carries a NextLevelButton beside its GameManager listener.
        MakeButton("NextLevel", win.transform, game, "NextLevel").gameObject.AddComponent<NextLevelButton>();
        MakeButton("Restart", win.transform, game, "Restart");
        MakeButton("Menu", win.transform, game, "Menu");
        game.winMenu = win;
        // One WinScreen serves both as the win menu and as the task completion menu.
        game.taskCompletionMenu = win;
        game.lose_screen = Make("LoseScreen", canvas, false);
        MakeButton("Restart", game.lose_screen.transform, game, "Restart");
        MakeButton("Menu", game.lose_screen.transform, game, "Menu");
        game.skipLevelPanel = Make("SkipLevelPanel", canvas, false);
        // Skip has no listener of its own; its behaviour comes from the SkipLevelButton on it.
        MakeButton("Skip", game.skipLevelPanel.transform).gameObject.AddComponent<SkipLevelButton>();
        game.lostLogMessage = Make("LostLogMessage", canvas, false);

        // Map
        GameObject map = Make("Map", canvas);
        // The popup is set to close on Awake and has its private Name set to "Map".
        Popup popup = map.AddComponent<Popup>();
        popup.closeOnAwake = true;
        Serialized(popup, "Name", "Map");
        GameObject mapBack = Make("Back", map.transform);
        MapPopup mapPopup = map.AddComponent<MapPopup>();
        mapPopup.MapCamera = Make("MapCamera", world).AddComponent<Camera>();
        mapPopup.MapCamera.transform.position = new Vector3(200, 500, 0);
        // The map camera sits 500 up over x 200. Rotating 90 degrees about x points it straight
        // down.
        mapPopup.MapCamera.transform.rotation = Quaternion.Euler(90, 0, 0);
        mapPopup.MapCamera.orthographicSize = 250;
        mapPopup.PlayerMark = Make("PlayerMark", mapBack.transform).AddComponent<RectTransform>();
        mapPopup.TargetMark = Make("TargetMark", mapBack.transform).AddComponent<RectTransform>();
        MakeButton("Close", mapBack.transform, mapPopup, "Close");
        // MapButton on the HUD opens the map, and Close in its back panel closes it.
        MakeButton("MapButton", hud.transform, mapPopup, "Show");

        // Tutorial and debug panel.
        KostylHarvestTutorial tutorial = Make("Tutorial", canvas).AddComponent<KostylHarvestTutorial>();
        // The tutorial's slides are three fixed strings; Next calls OnScreenClick.
        tutorial.tutorialText = MakeText("Text", tutorial.transform);
        tutorial.slides = new[] { "Drive with the pedals.", "Hook the car with both tow tips.", "Bring it to the finish." };
        MakeButton("Next", tutorial.transform, tutorial, "OnScreenClick");
        game.tutorialObject = tutorial.gameObject;
        TestUI testUI = Make("TestUI", canvas).AddComponent<TestUI>();
        testUI.Back = Make("Back", testUI.transform);
        testUI.TestInfo = MakeText("TestInfo", testUI.Back.transform);
        // TestInfo is hidden, and the Mission input field starts on an inactive object.
        testUI.TestInfo.gameObject.SetActive(false);
        testUI.Mission = Make("Mission", testUI.Back.transform, false).AddComponent<InputField>();

        game.LodadScreen = Make("LoadingScreen", canvas, false).AddComponent<LoadingScreen>();
        // LoadingScreen is separate from the Loading object added just below, which every built
        // scene gets.
        game.LodadScreen.slider = Make("Slider", game.LodadScreen.transform).AddComponent<Slider>();
        AddLoading(canvas);

        task.win_screen = win;
        task.lose_screen = game.lose_screen;
        task.textManager = game.textManager;
        task.gameGUI = new[] { hud };
        task.FiishPrefab = finish;
        task.targetArrow = targetArrow;
        task.damage = damage;
        task.MP = points;
        task.timer = game.timer;
        // TaskController shares the HUD, screens, finish, arrow, damage, points and timer already
        // built, and reads its missions from the "Data/missions" text resource.
        task.missions = Resources.Load<TextAsset>("Data/missions");
        // As the editor did: the career parsed from the missions data, then the car to evacuate
        // and the timer set on their missions.
        task.ParseCareerMissions();
        // ParseCareerMissions runs after missions is set and before career is indexed. The career
        // must then hold at least three missions, or these indexes throw.
        task.career[0].carToEvacuate = bot;
        task.career[2].isOnTimer = true;
        // Career mission 2 runs on a 60-unit timer.
        task.career[2].time = 60;
    }

    static ManipulatorScrollbar MakeScrollbar(string name, Transform parent)
    {
        ManipulatorScrollbar scrollbar = Make(name, parent).AddComponent<ManipulatorScrollbar>();
        // 0.5 puts each scrollbar in the middle of its 0-to-1 range.
        scrollbar.value = 0.5f;
        return scrollbar;
    }

    #endregion
}
