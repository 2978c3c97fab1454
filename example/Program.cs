// The start: does Unity's part for one level. Loads it by name, builds the objects that the scripts
// look up, and plays it through with the pointer as a player would, printing what each step shows.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;

// Plays the scene named by the first argument, else Scene-1; a name that is not a key of
// Level.Counts throws in Build before any object is made.
Level.Play(args.Length > 0 ? args[0] : "Scene-1");

/// <summary>
/// Builds a level's objects as its scene would hold them, and plays it with the pointer.
/// </summary>
public static class Level
{
    /// <summary>
    /// Per scene, what it waits for: waste, place items, room items, Wash, Jaal and Mud spots.
    /// </summary>
    public static readonly Dictionary<string, int[]> Counts = new Dictionary<string, int[]>
    {
        ["Scene-1"] = new[] { 8, 0, 0, 0, 0, 0 },
        ["Scene-2"] = new[] { 8, 17, 0, 4, 2, 2 },
        ["Scene-3"] = new[] { 10, 0, 2, 4, 4, 4 },
        ["Scene-4"] = new[] { 7, 0, 0, 4, 4, 3 },
        ["Scene-5"] = new[] { 10, 1, 3, 4, 3, 2 },
        ["Scene-6"] = new[] { 8, 0, 0, 4, 4, 4 },
    };

    /// <summary>
    /// One clip is shared by Scene_2, both clip fields of the bin and every marker's Acceptor.
    /// AudioSource prints its name, so a test can look for "sound: click".
    /// </summary>
    private static readonly AudioClip _click = new AudioClip { name = "click" };

    /// <summary>
    /// The bin is the first child of the first active "bg"; once no "bg" is active, for example
    /// after another scene has loaded, Find gives null and this throws.
    /// </summary>
    public static GameObject Bin => GameObject.Find("bg").transform.GetChild(0).gameObject;

    /// <summary>
    /// Sets what the level selection leaves behind, loads the scene and builds its objects.
    /// </summary>
    public static void Build(string scene)
    {
        // "Scene-4" gives 4, the number after the prefix, which also sets the bin's _sceneIndex
        // below.
        int level = int.Parse(scene.Substring("Scene-".Length));
        int[] counts = Counts[scene];
        // Both keys get the level being played, so a test that wants a higher Active_Levels must
        // set it after Build.
        PlayerPrefs.SetInt("Selected_Level", level);
        PlayerPrefs.SetInt("Active_Levels", level);
        // This object is made before LoadScene, which drops it from the object list. AddComponent
        // has already run its Awake, so AdsManager._adsManager still holds it afterwards.
        new GameObject("Ads").AddComponent<AdsManager>();
        // This clears the previous scene's objects and Host's scheduled calls, so everything this
        // scene needs is made after this line.
        SceneManager.LoadScene(scene);

        new GameObject("Sound").AddComponent<AudioSource>();
        GameObject controller = new GameObject("Scene");
        // The tool, chair, item and store buttons all message this controller. AddComponent runs
        // Awake before _click is set, so the clip is there only from Start on, which the first
        // Host.Frame runs.
        controller.AddComponent<Scene_2>()._click = _click;
        // "bg" sits at y -10 with no collider; "bin" is its solid child at the same point, and
        // waste is dragged there.
        GameObject bin = sprite("bin", sprite("bg", null, 0, -10, false), 0, 0, true);
        DustBin dustBin = bin.AddComponent<DustBin>();
        dustBin._click = dustBin.inDustBin = _click;
        // This is one above the level, so Scene-6 gives 7, the Active_Levels the tests expect once
        // Scene-6 is finished.
        dustBin._sceneIndex = level + 1;
        // Child order matters: front is child 0 and dust is child 1, the index the tests use to
        // find the dust.
        sprite("front", bin, 0, 0.3f, false);
        GameObject dust = sprite("dust", bin, 0, 0.6f, false);
        // The dust starts inactive; the tests expect a throw to turn it on and expect it off again
        // 1.1 s later.
        dust.AddComponent<ParticleSystem>().duration = 1;
        dust.SetActive(false);
        sprite("hand", null, -6, 3.5f, false);
        sprite("handDust", null, 0, 1.5f, false);
        sprite("MCP", null, 0, 2, false).AddComponent<ParticleSystem>();

        // Next starts at y 20 and messages the bin, not the controller; the tests expect it at
        // (3.5, 1.6) once a level is done.
        button("nextScene", 3.5f, 20, bin, "nextButtonHit", null);
        string[] tools = { "sweeperButton", "cleanerButton", "clothButton" };
        for (int i = 0; i < 3; i++)
        {
            // This makes buttons "1", "2" and "3" at x 12 and y 1.8, 0.3 and -1.2, calling
            // sweeperButton, cleanerButton and clothButton. Only "1" starts enabled. report reads
            // the x of "1" as the tool buttons' place.
            GameObject tool = button((i + 1).ToString(), 12, 1.8f - 1.5f * i, controller, tools[i], null);
            tool.AddComponent<Animator>();
            tool.GetComponent<tk2dButton>().enabled = i == 0;
        }
        // The chair is tilted 30 degrees about z; the tests expect 0 after it is tapped.
        button("Chair", -6, 2, controller, "chairReset", null).transform.localRotation = Quaternion.Euler(0, 0, 30);
        for (int i = 1; i <= counts[2]; i++)
        {
            // item1, item2 and so on are stacked at x -10 from y 0 in steps of 1.5, and start
            // disabled. Each passes its own number as the argument of arrangRomeItems.
            button("item" + i, -10, 1.5f * i - 1.5f, controller, "arrangRomeItems", i).GetComponent<tk2dButton>().enabled = false;
        }
        // Both store buttons start at y 20; the tests expect them to end at the x of the "more"
        // and "rate" markers below.
        button("MORE-GAMES", 0, 20, controller, "moreGames", null);
        button("star", 1.5f, 20, controller, "rateUs", null);
        GameObject position = new GameObject("position");
        new GameObject("more").transform.parent = position.transform;
        new GameObject("rate").transform.parent = position.transform;
        // Child 0 is "more" because it was parented first.
        position.transform.GetChild(0).position = new Vector3(0.5f, 2.5f, 0);
        position.transform.GetChild(1).position = new Vector3(2, 2.5f, 0);

        for (int i = 0; i < counts[0]; i++)
        {
            // The pieces run along y -3 from x -7 in steps of 1.5, so Scene-3's ten pieces reach x
            // 6.5. Boxes are 1 wide, so neighbours never overlap. No Drag is added here.
            GameObject waste = sprite("waste" + i, null, -7 + 1.5f * i, -3, true);
            waste.tag = "Waste";
            waste.AddComponent<Animator>().enabled = false;
        }
        GameObject placedObjects = new GameObject("placedObjects");
        for (int i = 1; i <= counts[1]; i++)
        {
            // toy#i pairs with marker toyi at the same x, -8.5 + 1.5i, so toy#1 and toy1 both sit
            // at x -7. The toy is at y -5 and the marker at y 9, and PlaceItems relies on this
            // naming.
            GameObject item = sprite("toy#" + i, null, -8.5f + 1.5f * i, -5, true);
            item.tag = "PlaceItem";
            item.AddComponent<Animator>().enabled = false;
            GameObject marker = sprite("toy" + i, placedObjects, -8.5f + 1.5f * i, 9, true);
            marker.AddComponent<Acceptor>()._acceptor = _click;
            // The marker starts disabled; the tests expect it enabled once all the waste is in the
            // bin.
            marker.GetComponent<Acceptor>().enabled = false;
        }

        GameObject equipments = new GameObject("Equipments");
        string[] cleaners = { "cloth", "cleaner", "sweeper" };
        for (int i = 0; i < 3; i++)
        {
            // The children are cloth 0, cleaner 1 and sweeper 2, at x 6, 8 and 10, y -7. Clean's
            // tool index relies on this order, pairing button "1" (sweeperButton) with child 2.
            GameObject cleaner = sprite(cleaners[i], equipments, 6 + 2 * i, -7, true);
            cleaner.AddComponent<WashScript>();
            cleaner.AddComponent<Animator>().enabled = false;
        }
        string[] groups = { "MudWash", "Jaal", "MudCloth" };
        string[] tags = { "Wash", "Jaal", "Mud" };
        for (int g = 0; g < 3; g++)
        {
            GameObject group = new GameObject(groups[g]);
            for (int i = 0; i < counts[3 + g]; i++)
            {
                // Group g's spots sit in a row at y 4 + 1.5g from x -7, so Scene-4's three Mud
                // spots are at x -7, -5.5 and -4, y 7. Rows 1.5 apart keep the groups' boxes from
                // overlapping.
                GameObject spot = sprite(tags[g] + i, group, -7 + 1.5f * i, 4 + 1.5f * g, true);
                spot.tag = tags[g];
                // Spot colliders start off, so no press or trigger finds them; the tests expect a
                // tool button to turn on its group's colliders.
                spot.GetComponent<BoxCollider>().enabled = false;
                // The shade has no collider, so GetComponentsInChildren<BoxCollider> on a group
                // yields only the spots, in child order.
                sprite(tags[g] + i + "-shade", spot, spot.transform.position.x, spot.transform.position.y, false);
            }
        }
    }

    /// <summary>
    /// Plays the level to "levelSelection": the level itself, then the store buttons where they show, then Next.
    /// </summary>
    public static void Play(string scene)
    {
        Build(scene);
        PlayLevel();
        // Only Scene-6 taps the store buttons; the tests expect them on screen at its end.
        if (scene.Equals("Scene-6"))
        {
            Tap(GameObject.Find("MORE-GAMES"));
            Tap(GameObject.Find("star"));
        }
        Tap(GameObject.Find("nextScene"));
        // If the tap has loaded another scene, the earlier objects are gone and this report lacks
        // the tool-button part.
        report("next tapped");
    }

    /// <summary>
    /// Plays the built level from the chair to the level's end, as a player would.
    /// </summary>
    public static void PlayLevel()
    {
        // The counts are keyed by the active scene's name, which LoadScene sets, so Build must
        // come first.
        int[] counts = Counts[SceneManager.GetActiveScene().name];
        // One frame with no pointer runs every enabled script's Start before the first tap.
        Host.Frame();
        report("loaded");
        GameObject chair = GameObject.Find("Chair");
        Tap(chair);
        // This waits 30 frames before the chair's rotation and sorting order are read.
        Host.Wait(0.5f);
        report($"chair tapped (z {chair.transform.localRotation.eulerAngles.z}, sortingOrder {chair.GetComponent<SpriteRenderer>().sortingOrder})");
        ThrowRubbish(counts[0]);
        // This counts pieces now at sorting order -1, the tests' sign that rubbish has gone behind
        // the bin.
        report($"rubbish thrown ({GameObject.FindGameObjectsWithTag("Waste").Count(w => w.GetComponent<SpriteRenderer>().sortingOrder == -1)} behind the bin)");
        if (counts[1] > 0)
        {
            PlaceItems();
            // A placed item whose BoxCollider has been removed counts as fixed.
            report($"room items placed ({GameObject.FindGameObjectsWithTag("PlaceItem").Count(p => p.GetComponent<BoxCollider>() == null)} fixed)");
        }
        for (int i = 1; i <= counts[2]; i++)
        {
            Tap(GameObject.Find("item" + i));
        }
        if (counts[2] > 0)
        {
            Host.Wait(3);
            report("room items tapped");
        }
        // The Wash count stands for all three groups, since each scene with Wash spots also has
        // Jaal and Mud spots. The tool index pairs each button with its tool: "1" with the sweeper
        // (child 2) and "3" with the cloth (child 0).
        if (counts[3] > 0)
        {
            Clean("1", 2, "MudWash");
            Clean("2", 1, "Jaal");
            Clean("3", 0, "MudCloth");
        }
        Host.Wait(2);
        Vector3 next = GameObject.Find("nextScene").transform.position;
        report($"level done (MCP plays {GameObject.Find("MCP").GetComponent<ParticleSystem>().isPlaying}, nextScene at {next.x:0.##} {next.y:0.##})");
    }

    /// <summary>
    /// Drags the first pieces of rubbish into the bin, then waits till the bin has dealt with them.
    /// </summary>
    public static void ThrowRubbish(int count)
    {
        // This takes active waste in creation order, and Take stops at count; a larger count takes
        // them all. Thrown pieces keep their tag and stay active, so a second call starts again
        // from waste0.
        foreach (GameObject waste in GameObject.FindGameObjectsWithTag("Waste").Take(count))
        {
            DragTo(waste, Bin.transform.position);
        }
        Host.Wait(3);
    }

    /// <summary>
    /// Drags each room item "name#n" onto its marker "namen".
    /// </summary>
    public static void PlaceItems()
    {
        foreach (GameObject item in GameObject.FindGameObjectsWithTag("PlaceItem"))
        {
            // "toy#12" splits into "toy" and "12", giving marker "toy12"; if that marker is not
            // active, Find gives null and this throws.
            string[] parts = item.name.Split('#');
            DragTo(item, GameObject.Find(parts[0] + parts[1]).transform.position);
        }
        Host.Wait(3);
    }

    /// <summary>
    /// Taps the tool button, then scrubs each spot of the group with that tool (a child of
    /// "Equipments") until it fades.
    /// </summary>
    public static void Clean(string button, int tool, string spots)
    {
        Tap(GameObject.Find(button));
        GameObject cleaner = GameObject.Find("Equipments").transform.GetChild(tool).gameObject;
        // The position is read after the tap's frame. The press there picks the tool if it is the
        // topmost enabled box at that point, and it stays held through every spot until Release.
        Vector3 home = cleaner.transform.position;
        Host.Press(home.x, home.y);
        // Spots come in child order, disabled ones included; Scrub passes over any that have
        // already faded.
        foreach (BoxCollider spot in GameObject.Find(spots).GetComponentsInChildren<BoxCollider>())
        {
            Scrub(spot, home, 20);
        }
        Host.Release();
        Host.Wait(2);
        report($"{spots} cleaned with the {cleaner.name}");
    }

    /// <summary>
    /// With a tool held at home, strokes it over the spot and back until the spot fades, at most that
    /// many strokes.
    /// </summary>
    public static void Scrub(BoxCollider spot, Vector3 home, int strokes)
    {
        // Each stroke takes two frames, one onto the spot and one back home, so the spot gets at
        // most one trigger entry per stroke. The loop ends once the spot's collider is off or the
        // strokes reach zero.
        for (; strokes > 0 && spot.enabled; strokes--)
        {
            Host.Move(spot.transform.position.x, spot.transform.position.y);
            Host.Move(home.x, home.y);
        }
    }

    /// <summary>
    /// A tap is a press frame then a release frame at the target's centre. OnMouseDown goes to the
    /// topmost enabled box there, which need not be the target when boxes overlap.
    /// </summary>
    public static void Tap(GameObject target)
    {
        Host.Press(target.transform.position.x, target.transform.position.y);
        Host.Release();
    }

    /// <summary>
    /// A drag is three frames: a press at the item, one move straight to the point, and a release.
    /// A Drag on the held object follows on the move frame, and triggers with boxes at the goal
    /// fire at that frame's end; nothing between the start and the goal is touched.
    /// </summary>
    public static void DragTo(GameObject item, Vector3 to)
    {
        Host.Press(item.transform.position.x, item.transform.position.y);
        Host.Move(to.x, to.y);
        Host.Release();
    }

    private static void report(string step)
    {
        // These are the names of enabled buttons on active objects, in creation order.
        IEnumerable<string> on = UnityEngine.Object.FindObjectsOfType<tk2dButton>().Where(b => b.enabled).Select(b => b.gameObject.name);
        // Button "1" stands for the tool buttons; when it is not found, that part of the line is
        // left out.
        GameObject tools = GameObject.Find("1");
        Console.WriteLine($"{step}: {UnityEngine.Object.FindObjectsOfType<Drag>().Length} draggable, buttons on [{string.Join(" ", on)}], " +
            (tools == null ? "" : $"tool buttons at x {tools.transform.position.x:0.##}, ") +
            $"Active_Levels {PlayerPrefs.GetInt("Active_Levels")}, scene {SceneManager.GetActiveScene().name}");
    }

    /// <summary>
    /// x and y are world coordinates even for a child. solid adds a 1 by 1 box, the size the
    /// pointer and trigger checks use.
    /// </summary>
    private static GameObject sprite(string name, GameObject parent, float x, float y, bool solid)
    {
        GameObject sprite = new GameObject(name);
        sprite.transform.parent = parent?.transform;
        sprite.transform.position = new Vector3(x, y, 0);
        sprite.AddComponent<SpriteRenderer>();
        if (solid)
        {
            sprite.AddComponent<BoxCollider>();
        }
        return sprite;
    }

    /// <summary>
    /// This makes a solid sprite whose tap sends message to target, with argument, or null where
    /// there is none.
    /// </summary>
    private static GameObject button(string name, float x, float y, GameObject target, string message, object argument)
    {
        GameObject button = sprite(name, null, x, y, true);
        tk2dButton tap = button.AddComponent<tk2dButton>();
        tap.target = target;
        tap.message = message;
        tap.argument = argument;
        return button;
    }
}
