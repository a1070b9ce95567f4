// The host's part, which the Unity engine and the game's scene do in the real game: builds the
// level in code, plays the frames that standard input names and prints what the screen shows.
// Art is blank: sprites and meshes are only names.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Main feeds Engine the input lines. Build is the level factory that Engine calls on each load.
/// Status reads the objects back by tag and name, so the tags and names set in Build must match
/// what Status and the scripts look up.
/// </summary>
public static class Level
{
    // Lined up with Ingredient's meshes and ReceiptController's sprites and ids.
    static readonly string[] Ingredients = { "Tomato", "Carrot", "Onion", "Potato" };

    /// <summary>
    /// Load builds the level once before any input. Each line then plays its frames and prints one
    /// status line, until ReadLine gives null at the end of input. A line with an unknown key plays
    /// no frame but still prints the unchanged status.
    /// </summary>
    public static void Main()
    {
        Engine.Load(Build);
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            Play(line);
            Console.WriteLine(Status());
        }
    }

    /// <summary>
    /// Builds the level: every script on its object, with the tags and names that the scripts look
    /// up, and the prefabs that they instantiate.
    /// </summary>
    public static void Build()
    {
        // New Sprite objects are made on every load, so a reload leaves the old ones behind and
        // only the current level's arrays hold the live ones.
        Sprite[] sprites = Ingredients.Select(n => new Sprite { name = n }).ToArray();

        // Templates stay out of Engine's object list, so they are never updated, never touch
        // anything and never show in Status; only their Instantiate copies do. The punch has a
        // trigger sphere and a body, so it gets trigger messages with any sphere it overlaps.
        GameObject punch = Place(Engine.Template("Punch"), "Untagged", Vector3.zero, 0.5f, true, true);
        punch.AddComponent<PunchColliderContainer>();

        // A solid sphere with a body: it gets collision messages with other solid spheres and
        // trigger messages with trigger ones.
        GameObject raver = Place(Engine.Template("Raver"), "Raver", Vector3.zero, 0.5f, false, true);
        raver.AddComponent<Raver>();

        // No Rigidbody, so a vegetable only takes part in contacts with objects that have one,
        // such as the player or a raver.
        GameObject vegetable = Place(Engine.Template("Vegetable"), "Vegetable", Vector3.zero, 0.5f, false, false);
        vegetable.AddComponent<MeshFilter>();
        vegetable.AddComponent<Ingredient>().ingridientsModels = Ingredients.Select(n => new Mesh { name = n }).ToArray();

        // The animal template is bare: no tag, collider, body or script, so its copies only stand
        // where they are put and can be found by name.
        GameObject animal = Engine.Template("Animal");

        GameObject receipt = Place(new GameObject("Receipt"), "Receipt", Vector3.zero);
        receipt.AddComponent<SpriteRenderer>().sprite = new Sprite { name = "Receipt" };
        ReceiptController receiptController = receipt.AddComponent<ReceiptController>();
        receiptController.posibleIngridients = sprites;
        receiptController.ingridientsId = new[] { 0, 1, 2, 3 };
        receiptController.howManyRounds = 3;
        // The Recipe child's renderer comes second in the Receipt's GetComponentsInChildren, after
        // the Receipt's own, which is why Status reads index 1.
        Child(new GameObject("Recipe"), receipt).AddComponent<SpriteRenderer>();

        Place(new GameObject("Inventory"), "Inventory", Vector3.zero).AddComponent<SpriteRenderer>();
        Place(new GameObject("Rounds"), "Rounds", Vector3.zero).AddComponent<Text>();
        GameObject youLose = Place(new GameObject("YouLose"), "YouLose", Vector3.zero);
        youLose.AddComponent<Canvas>();
        // GameResult starts with the losing text and sits under YouLose. Status prints it only
        // while YouLose's Canvas is enabled.
        GameObject result = Child(Place(new GameObject("GameResult"), "GameResult", Vector3.zero), youLose);
        result.AddComponent<Text>().text = "The ravers pushed the stew out of the ring! Press a Button to respawn";

        // The controller's trigger sphere of radius 10 sits on the pot's starting place, so the
        // pot and other bodies within reach of it get trigger messages with it.
        GameObject controller = Place(new GameObject("GameController"), "GameController", new Vector3(0, 1, 0), 10, true, false);
        GameManager manager = controller.AddComponent<GameManager>();
        manager.receta = receipt;
        // These settings fix the spawn timing and the ring sizes that the tests check, such as
        // spawns 6 units from the centre.
        manager.waitToSpawnFrames = 250;
        manager.respawnFramesDecrease = 5;
        manager.floorRespawnFrames = 500;
        manager.startingRaverRespawnFrames = 1500;
        manager.verduraRespawnFrames = 250;
        manager.startingAnimalRespawnFrames = 1500;
        manager.raver = raver;
        manager.animal = animal;
        manager.vegetable = vegetable;
        manager.spawnCircleRadius = 6;
        manager.gameOverRadius = 10;

        // The player starts 2 units south of the pot, with a trigger sphere and a body.
        GameObject player = Place(new GameObject("Player"), "Player", new Vector3(0, 1, -2), 0.5f, true, true);
        player.AddComponent<Animator>();
        PlayerController playerController = player.AddComponent<PlayerController>();
        playerController.speed = 5;
        playerController.playableRadius = 7;
        // This is the punch template's Rigidbody, which is not in the level; only copies of it
        // are.
        playerController.PCC = punch.GetComponent<Rigidbody>();

        GameObject pot = Place(new GameObject("Pot"), "Pot", new Vector3(0, 1, 0), 0.75f, false, true);
        pot.AddComponent<PotController>();

        // The table has a trigger but no body, so it only hears from bodies such as the player's.
        GameObject table = Place(new GameObject("Table"), "Untagged", new Vector3(5.5f, 1, 5.5f), 0.75f, true, false);
        TableActionEvents events = table.AddComponent<TableActionEvents>();
        events.howManyButtonMashes = 5;
        events.AButton = new Sprite { name = "AButton" };
        events.SButton = new Sprite { name = "SButton" };
        events.DButton = new Sprite { name = "DButton" };
        events.FButton = new Sprite { name = "FButton" };
        GameObject prompt = Child(new GameObject("Prompt"), table);
        // Both prompt parts start disabled, so Status shows no prompt until a script enables the
        // renderer.
        prompt.AddComponent<Animator>().enabled = false;
        prompt.AddComponent<SpriteRenderer>().enabled = false;
    }

    /// <summary>
    /// Tags and places the object. A positive radius adds a sphere collider, and body adds a
    /// Rigidbody. With radius 0 no collider is added, whatever trigger says.
    /// </summary>
    static GameObject Place(GameObject o, string tag, Vector3 position, float radius = 0, bool trigger = false, bool body = false)
    {
        o.tag = tag;
        o.transform.position = position;
        if (radius > 0)
        {
            Collider collider = o.AddComponent<Collider>();
            collider.radius = radius;
            collider.isTrigger = trigger;
        }
        if (body)
        {
            o.AddComponent<Rigidbody>();
        }
        return o;
    }

    /// <summary>
    /// Setting parent keeps the child's world position; only its offset from the parent is worked
    /// out.
    /// </summary>
    static GameObject Child(GameObject child, GameObject parent)
    {
        child.transform.parent = parent.transform;
        return child;
    }

    /// <summary>
    /// Plays one input line: KeyCode names held together, optionally "*N" to hold them for N
    /// frames. The keys go down on the first frame and are released after the last.
    /// </summary>
    public static void Play(string line)
    {
        List<KeyCode> keys = new List<KeyCode>();
        // With no *N word one frame is played. The last *N word wins, and *0 or a negative count
        // plays none.
        int frames = 1;
        foreach (string word in line.Split(' ', StringSplitOptions.RemoveEmptyEntries))
        {
            if (word.StartsWith("*") && int.TryParse(word.Substring(1), out int count))
            {
                frames = count;
            }
            else if (Enum.TryParse(word, out KeyCode key) && Enum.IsDefined(key))
            {
                // Only a name that KeyCode defines gets here. IsDefined turns away numbers such as
                // "99", which Enum.TryParse alone would accept.
                keys.Add(key);
            }
            else
            {
                // The whole line is dropped: no frame is played, even for keys read before the bad
                // word.
                Console.WriteLine("Unknown key: " + word);
                return;
            }
        }
        for (int i = 0; i < frames; i++)
        {
            // Example: "UpArrow RightArrow *10" plays ten frames with both keys held, and both
            // count as pressed only on the first frame; later frames pass an empty down list.
            Engine.Frame(keys, i == 0 ? keys : new List<KeyCode>());
        }
    }

    /// <summary>
    /// One line of what the screen shows.
    /// </summary>
    public static string Status()
    {
        // Every lookup is among live objects by tag or name. If Build did not make one of them,
        // the lookup gives null and the member access throws.
        Transform player = GameObject.FindGameObjectWithTag("Player").transform;
        // The player is shown as flipped whenever its rotation differs field by field from
        // identity.
        List<string> parts = new List<string>
        {
            "frame " + Engine.frame,
            "player " + player.position + (player.rotation.Equals(Quaternion.identity) ? "" : " flipped"),
            "pot " + GameObject.Find("Pot").transform.position,
            "ravers " + Positions(o => o.CompareTag("Raver")),
            "vegetables " + Positions(o => o.CompareTag("Vegetable")),
            "punches " + Positions(o => o.GetComponent<PunchColliderContainer>() != null),
            "wanted " + Name(GameObject.FindGameObjectWithTag("Receipt").GetComponentsInChildren<SpriteRenderer>()[1].sprite),
            "held " + Name(GameObject.FindGameObjectWithTag("Inventory").GetComponent<SpriteRenderer>().sprite),
            "rounds " + GameObject.FindGameObjectWithTag("Rounds").GetComponent<Text>().text,
        };
        SpriteRenderer prompt = GameObject.Find("Prompt").GetComponent<SpriteRenderer>();
        if (prompt.enabled)
        {
            // A prompt with no sprite is shown by its Animator's last trigger name instead.
            parts.Add("prompt " + (prompt.sprite != null ? prompt.sprite.name : prompt.GetComponent<Animator>().trigger));
        }
        if (GameObject.FindGameObjectWithTag("YouLose").GetComponent<Canvas>().enabled)
        {
            parts.Add("result " + GameObject.FindGameObjectWithTag("GameResult").GetComponent<Text>().text);
        }
        return string.Join(" | ", parts);
    }

    static string Positions(Func<GameObject, bool> shown)
    {
        // Objects are listed in live-object order; templates and objects destroyed during the
        // frame are left out.
        return string.Join(" ", Engine.Live().Where(shown).Select(o => o.transform.position.ToString()));
    }

    static string Name(Sprite sprite)
    {
        // An empty slot shows as "-".
        return sprite != null ? sprite.name : "-";
    }
}
