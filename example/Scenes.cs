/*
 * Builds the menu and game scenes in code for the stub engine and drives them from text commands.
 * Start resets the Host and makes the craft and loot templates while no scene is loaded, so they
 * stay out of Host.objects as assets that scene loads never destroy. It then registers Menu and
 * Game as the builders for scenes 0 and 1, loads scene 0 and runs one frame. The builders make
 * objects with Obj and attach components through Add, which fills fields by reflection via Set and
 * Value before LoadScene wakes the scene. Run parses one command, finds its target with Find and
 * acts on it through Host, Set or Show.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using CnControls;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityStandardAssets.Characters.FirstPerson;

/// <summary>
/// Builds the menu (0) and game (1) scenes in code, wiring the scripts' fields as a scene file does,
/// and runs the player's commands.
/// </summary>
public static class Scenes
{
    /// <summary>
    /// Templates kept for the game scene; being outside Host.objects, they are never found by Find,
    /// only their clones named with (Clone) are.
    /// </summary>
    static GameObject[] _craftItems;
    static GameObject _wood, _plastic, _meat;

    public static void Start()
    {
        // Must come first: it clears loaded, so every object made below, before LoadScene sets
        // loaded again, stays an asset outside the scene.
        Host.Reset();
        Application.bundleIdentifier = "com.example.raft";
        string[] craftNames = { "Chair", "Table", "Drawer", "Wardrobe", "Bed", "Cooking Station", "Water Cleaner", "Second Floor", "Floor", "wooden bucket" };
        // The first eight names double as their tags and the last two stay Untagged: i = 7 gives
        // Second Floor tagged Second Floor, while i = 8 gives Floor tagged Untagged. Each is a
        // solid one-unit kinematic box with a UI_Item.
        _craftItems = craftNames.Select((name, i) => Item(name, i < 8 ? name : "Untagged", 1, false)).ToArray();
        // Index 9 is wooden bucket, the only craft template flagged movable.
        _craftItems[9].GetComponent<UI_Item>().isMovable = true;
        // Loot templates are half-unit trigger boxes; Meat, below, is a bare object with no
        // UI_Item or collider.
        _wood = Item("Wood", "Untagged", 0.5f, true);
        _wood.AddComponent<ItemMove>();
        _plastic = Item("Plastic", "Untagged", 0.5f, true);
        _plastic.AddComponent<ItemMove>();
        _meat = new GameObject("Meat");
        // Both builders must be registered before LoadScene, which calls scenes[index] directly
        // and throws KeyNotFoundException for a missing index.
        Host.scenes[0] = Menu;
        Host.scenes[1] = Game;
        // Builds scene 0 and wakes it; the Frame after it runs Start and the first Update of its
        // active, enabled scripts.
        SceneManager.LoadScene(0);
        Host.Frame();
    }

    static void Menu()
    {
        var camera = Obj("Camera", tag: "MainCamera");
        camera.AddComponent<Camera>();
        camera.AddComponent<AudioSource>();
        var load = Obj("PanelLoad", active: false);
        var readme = Obj("PanelReadme", active: false);
        // These fields are set right after AddComponent and before LoadScene wakes the scene, so
        // GameManager's Awake already sees them.
        Add<GameManager>(Obj("GameManager"), "panelMenu", Obj("PanelMenu"), "panelLoad", load, "panelReadme", readme,
            "loadingText", Obj("LoadingText", load).AddComponent<Text>(),
            "textEnglish", Obj("TextEnglish", readme).AddComponent<Text>(),
            "textRus", Obj("TextRus", readme, active: false).AddComponent<Text>(),
            "loadingMaxValue", 100, "valuePerSecond", 10);
    }

    // A raft at the origin; the sea's surface at y = 0 and its floor at y = -20.
    static void Game()
    {
        // Offsets are local: the camera sits 0.6 above the player at y = 1, so at world y = 1.6.
        var player = Obj("Player", y: 1, tag: "Player");
        var camera = Obj("Camera", player, y: 0.6f, tag: "MainCamera");
        camera.AddComponent<Camera>();
        // Both points are in the camera's frame: hook at (0.6, -0.3, 0.5) and spear at (1, -0.3,
        // 0.5), to the right, below and ahead of the view.
        var hookPoint = Obj("HookPoint", camera, 0.6f, -0.3f, 0.5f);
        var spearPoint = Obj("SpearPoint", camera, 1, -0.3f, 0.5f);
        // Hook and spear fly along their right axis: turned so that it points ahead.
        hookPoint.transform.rotation = spearPoint.transform.rotation = Quaternion.Euler(new Vector3(0, -90, 0));
        // Only the hook starts active; spear, axe and hammer wait inactive.
        var hook = Weapon("Hook", hookPoint, true);
        Add<HookFly>(hook, "startPoint", hookPoint);
        hook.AddComponent<CollectHook>();
        var spear = Weapon("Spear", spearPoint, false);
        Add<SpearAttack>(spear, "startPoint", spearPoint);
        var axe = Obj("Axe", camera, active: false);
        axe.AddComponent<AxeDestroy>();
        axe.AddComponent<AudioSource>();
        var hammer = Obj("Hammer", camera, active: false);
        hammer.AddComponent<HammerCraft>();
        // Two units along the camera's local z, ahead of the view.
        var craftPoint = Obj("CraftPoint", camera, z: 2);

        // One panel object is shared: PlayerStats and GameCanvas below hold the same reference.
        var panelDie = Obj("PanelDie", active: false);
        Add<PlayerStats>(player, "barHealth", Bar("BarHealth"), "barHunger", Bar("BarHunger"), "barThirst", Bar("BarThirst"), "panelDie", panelDie);
        player.AddComponent<FirstPersonController>();
        // Kinematic, so Step never moves it; the 0.6 × 1.8 × 0.6 box spans y 0.1 to 1.9 and meets
        // the raft's top at y 0.1 without overlapping, as Overlap needs a gap strictly below the
        // summed half-sizes (1 is not < 0.9 + 0.1).
        Body(player, new Vector3(0.6f, 1.8f, 0.6f), false);

        var inventory = Obj("Inventory");
        var inventoryPanel = Obj("InventoryPanel", inventory, active: false);
        // Underscored names are private fields; Set finds them because it also searches non-public
        // ones.
        Add<UI_Inventory>(inventory, "_inventoryPanel", inventoryPanel, "_inventoryText", Obj("InventoryText", inventoryPanel).AddComponent<Text>());
        var canvas = Obj("Canvas");
        // Add returns the component, so the configured Touchpad goes straight into GameCanvas's
        // field.
        Add<GameCanvas>(canvas, "player", player, "panelBackToMenu", Obj("PanelBackToMenu", active: false), "panelAll", Obj("PanelAll"),
            "panelOptions", Obj("PanelOptions", active: false), "panelLeft", Obj("PanelLeft"), "buttonPlace", Obj("ButtonPlace", active: false),
            "panelDie", panelDie, "panelCraft", Obj("PanelCraft", active: false), "uiInventory", inventory.GetComponent<UI_Inventory>(),
            "touchPad", Add<Touchpad>(Obj("Touchpad"), "Sensivity", 2.5f), "textSensivity", Obj("SensitivityText").AddComponent<Text>(),
            "sliderLookSensivity", Obj("LookSlider").AddComponent<Slider>(), "craftItems", _craftItems, "craftPoint", craftPoint,
            "fpsCam", camera.GetComponent<Camera>(), "seaSounds", Obj("SeaSounds").AddComponent<AudioSource>(),
            "toggleSeaSounds", Obj("SeaToggle").AddComponent<Toggle>());
        // Each row becomes one element of the field's struct array: the weapon and a fresh Sprite
        // fill the struct's fields in the order GetFields lists them.
        Add<PanelWeapon>(canvas, "_imageButtonAction", Obj("ButtonAction").AddComponent<Image>(),
            "_weaponButtons", new[] { hook, spear, axe, hammer }.Select(weapon => new object[] { weapon, new Sprite() }).ToArray());
        // Rows pair each loot template with 5, filled into a struct array the same way.
        Add<GeneratorItemsMove>(Obj("Generator"), "movingItems", new[] { new object[] { _wood, 5 }, new object[] { _plastic, 5 } });

        // Twenty units out on x and z and one below the surface, inside the water box.
        var shark = Obj("Shark", x: 20, y: -1, z: 20);
        Add<SharkMovement>(shark, "_loot", new[] { new object[] { _meat, 2 } });
        shark.AddComponent<SharkStateMachine>();
        shark.AddComponent<SharkAnimationController>();
        shark.AddComponent<Animator>();
        shark.AddComponent<SharkAudioController>();
        shark.AddComponent<AudioSource>();
        // Height 4 and radius 1 act as a box of half-extents (1, 2, 1).
        Add<CapsuleCollider>(shark, "height", 4f, "radius", 1f);
        // Kinematic, so it does not fall, yet having a Rigidbody lets its solid collider raise
        // trigger messages with the water, which has none.
        Add<Rigidbody>(shark, "isKinematic", true);

        // Centred at y = -10 with height 20, the trigger box spans y -20 to 0, the sea from floor
        // to surface.
        var water = Obj("Water", y: -10, tag: "Water");
        water.AddComponent<WaterColliderController>();
        Box(water, new Vector3(200, 20, 200), true);
        // Solid with no Rigidbody, so it never moves and collides only with moving bodies.
        Box(Obj("Raft"), new Vector3(6, 0.2f, 6), false);
        // Spans z 3.0 to 3.4, just past the raft's edge at z = 3.
        Box(Obj("Stop", z: 3.2f, tag: "Stop"), new Vector3(6, 1, 0.4f), true);
        Box(Obj("Border", z: -45, tag: "Border"), new Vector3(200, 10, 1), true);
        // With height 1 its top face lies at y = -20, the sea floor.
        var sand = Obj("Sand", y: -20.5f);
        sand.AddComponent<ItemDestroyerSand>();
        Box(sand, new Vector3(200, 1, 200), false);
    }

    /// <summary>
    /// The parent is set before the position, so x, y and z are offsets in the parent's frame; an
    /// inactive object still joins the scene list while a scene loads.
    /// </summary>
    static GameObject Obj(string name, GameObject parent = null, float x = 0, float y = 0, float z = 0, string tag = "Untagged", bool active = true)
    {
        var g = new GameObject(name) { tag = tag };
        g.transform.parent = parent?.transform;
        g.transform.localPosition = new Vector3(x, y, z);
        g.SetActive(active);
        return g;
    }

    static Image Bar(string name) => Obj(name).AddComponent<Image>();

    static BoxCollider Box(GameObject g, Vector3 size, bool trigger) => Add<BoxCollider>(g, "size", size, "isTrigger", trigger);

    /// <summary>
    /// Step never moves kinematic bodies, but they still count as bodies for trigger contacts.
    /// </summary>
    static void Body(GameObject g, Vector3 size, bool trigger)
    {
        Add<Rigidbody>(g, "isKinematic", true);
        Box(g, size, trigger);
    }

    static GameObject Item(string name, string tag, float size, bool trigger)
    {
        var item = Obj(name, tag: tag);
        item.AddComponent<UI_Item>();
        Body(item, Vector3.one * size, trigger);
        return item;
    }

    // In hand: kinematic, its solid collider off until thrown.
    static GameObject Weapon(string name, GameObject point, bool active)
    {
        // Each weapon's tag is its own name, and it is parented to its firing point.
        var weapon = Obj(name, point, tag: name, active: active);
        Body(weapon, Vector3.one * 0.3f, false);
        weapon.GetComponent<Collider>().enabled = false;
        weapon.AddComponent<AudioSource>();
        return weapon;
    }

    // Sets fields, private ones too, as a scene file does; rows of values fill an array of structs.
    static T Add<T>(GameObject g, params object[] fields) where T : Component, new()
    {
        // Names and values alternate; an odd count leaves a name without a value and throws
        // IndexOutOfRangeException.
        var c = g.AddComponent<T>();
        for (int i = 0; i < fields.Length; i += 2)
            Set(c, (string)fields[i], fields[i + 1]);
        return c;
    }

    static void Set(object target, string member, object value)
    {
        // Fields of any visibility are tried first, then public properties only; a name matching
        // neither leaves property null and throws NullReferenceException.
        var field = target.GetType().GetField(member, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
        if (field != null)
            field.SetValue(target, Value(value, field.FieldType));
        else
        {
            var property = target.GetType().GetProperty(member);
            property.SetValue(target, Value(value, property.PropertyType));
        }
    }

    static object Value(object value, Type type)
    {
        // Only a jagged object array, as built by new[] { new object[] { ... } }, counts as rows;
        // any other array passes through as is.
        if (value is object[][] rows)
        {
            var array = Array.CreateInstance(type.GetElementType(), rows.Length);
            var fields = type.GetElementType().GetFields();
            for (int i = 0; i < rows.Length; i++)
            {
                // A boxed default struct: SetValue on the box changes it in place, then
                // array.SetValue copies it into slot i. A short row leaves later fields at
                // default; a long one throws.
                object entry = Activator.CreateInstance(type.GetElementType());
                for (int j = 0; j < rows[i].Length; j++)
                    fields[j].SetValue(entry, rows[i][j]);
                array.SetValue(entry, i);
            }
            return array;
        }
        // Strings from set commands convert with the invariant culture, so set Touchpad Sensivity
        // 2.5 stores the float 2.5 in any locale; strings for string members and all other values
        // pass unchanged.
        return value is string s && type != typeof(string) ? Convert.ChangeType(s, type, CultureInfo.InvariantCulture) : value;
    }

    /// <summary>A scene object by its name, or a clone of that name.</summary>
    public static GameObject Find(string name) =>
        Host.objects.FirstOrDefault(g => g.name == name) ?? Host.objects.FirstOrDefault(g => g.name == name + "(Clone)");

    /// <summary>
    /// tap NAME METHOD [INT], press BUTTON, key KEY, set NAME MEMBER VALUE, move NAME X Y Z, wait SECONDS, show NAME.
    /// </summary>
    public static void Run(string line)
    {
        // Runs of spaces count as one; an empty line or one starting with # does nothing.
        var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0 || words[0].StartsWith("#"))
            return;
        if (words[0] == "press" || words[0] == "key")
        {
            // key parses a KeyCode name and press takes a button name; either is down for exactly
            // the one frame run here.
            Host.Press(words[0] == "key" ? Enum.Parse<KeyCode>(words[1]) : words[1]);
            Host.Frame();
            return;
        }
        if (words[0] == "wait")
        {
            // Each frame advances 0.02 s; the 0.001 slack absorbs float error, so wait 0.1 runs
            // five frames, not six.
            for (float t = Number(words[1]); t > 0.001f; t -= Time.deltaTime)
                Host.Frame();
            return;
        }
        // A name may hold spaces: it is the longest run of words after the command that names an object.
        int n = words.Length;
        // Tries the longest name first and stops at one word: move Wood 0 1 2 tries Wood 0 1 2,
        // Wood 0 1 and Wood 0, then takes Wood, leaving rest = 0 1 2.
        while (n > 2 && Find(string.Join(" ", words[1..n])) == null)
            n--;
        // At one word the loop stops without checking, so a missing name is reported here with all
        // the words after the command.
        var target = Find(string.Join(" ", words[1..n])) ?? throw new ArgumentException("no object " + string.Join(" ", words[1..]));
        var rest = words[n..];
        // tap calls a public method on the first script that has one by that name, its later words
        // parsed as ints; set picks the first component with a public member of that name and
        // hands the joined rest to Set as a string; move sets the world position.
        if (words[0] == "tap")
            Host.Send(target.GetComponents<MonoBehaviour>().First(c => c.GetType().GetMethod(rest[0]) != null), rest[0],
                rest.Skip(1).Select(int.Parse).Cast<object>().ToArray());
        else if (words[0] == "set")
            Set(target.GetComponents<Component>().First(c => c.GetType().GetMember(rest[0]).Length > 0), rest[0], string.Join(" ", rest.Skip(1)));
        else if (words[0] == "move")
            target.transform.position = new Vector3(Number(rest[0]), Number(rest[1]), Number(rest[2]));
        else if (words[0] == "show")
            Show(target);
        else
            throw new ArgumentException("unknown command " + words[0]);
    }

    /// <summary>
    /// Invariant culture, so 0.5 parses the same in every locale.
    /// </summary>
    static float Number(string text) => float.Parse(text, CultureInfo.InvariantCulture);

    // As the inspector's debug view: each component's fields, private ones too.
    static void Show(GameObject g)
    {
        Console.WriteLine(g.name + " active=" + g.activeSelf + " position=" + g.transform.position);
        // Skip(1) drops the Transform, always the first component. Internal fields are hidden, and
        // auto-property backing fields print by property name: <isPlaying>k__BackingField trims
        // and splits to isPlaying. Private fields of base classes are not listed, so a disabled
        // Behaviour is flagged separately.
        foreach (var c in g.GetComponents<Component>().Skip(1))
            Console.WriteLine("  " + c.GetType().Name + (c is Behaviour b && !b.enabled ? " (disabled)" : "") + ": " + string.Join(", ", c.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).Where(f => !f.IsAssembly)
                .Select(f => f.Name.Trim('<').Split('>')[0] + "=" + Text(f.GetValue(c)))));
    }

    /// <summary>
    /// Unity objects print by name and arrays element by element, recursively; all else goes
    /// through the invariant culture.
    /// </summary>
    static string Text(object value) =>
        value is UnityEngine.Object o ? o.name : value is Array a ? "[" + string.Join(", ", a.Cast<object>().Select(Text)) + "]" : Convert.ToString(value, CultureInfo.InvariantCulture);
}
