// Tests of the game, played through the level that example/ builds, with
// keys and frames as the example plays them. The engine stand-in is one static world, so the
// tests run one at a time.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test first loads the level, directly or through Retry, because the engine's world carries
/// over from the previous test.
/// </summary>
public class GameTests
{
    static GameObject Tagged(string tag) => GameObject.FindGameObjectWithTag(tag);

    static List<GameObject> All(string tag) => Engine.Live().Where(o => o.CompareTag(tag)).ToList();

    static Transform Player => Tagged("Player").transform;

    static Animator PlayerAnimator => Tagged("Player").GetComponent<Animator>();

    static int Punches() => Engine.Live().Count(o => o.GetComponent<PunchColliderContainer>() != null);

    static int Held() => UnityEngine.Object.FindObjectOfType<PlayerController>().getItemOnInventory();

    static int Wanted() => UnityEngine.Object.FindObjectOfType<ReceiptController>().whichIngredientToSearchFor();

    static Sprite Inventory() => Tagged("Inventory").GetComponent<SpriteRenderer>().sprite;

    static string Rounds() => Tagged("Rounds").GetComponent<Text>().text;

    static bool Ended() => Tagged("YouLose").GetComponent<Canvas>().enabled;

    static string Result() => Tagged("GameResult").GetComponent<Text>().text;

    /// <summary>
    /// This measures distance from the vertical axis through the origin, dropping height. The
    /// player and pot sit at y = 1, which a plain magnitude would count.
    /// </summary>
    static float Flat(Vector3 v) => new Vector3(v.x, 0, v.z).magnitude;

    // Plays empty frames until the condition holds, at most max of them.
    static bool Until(Func<bool> condition, int max)
    {
        // The condition is checked once more after the loop, so one made true by the last frame
        // still passes. Each empty line plays one frame.
        for (int i = 0; i < max && !condition(); i++)
        {
            Level.Play("");
        }
        return condition();
    }

    // Walks the player with the arrow keys until it is within reach of the target.
    static void WalkTo(Func<Vector3> target, float reach)
    {
        // Walking takes at most 300 frames. If the target is not reached it returns quietly and
        // leaves the caller's assertions to fail.
        for (int i = 0; i < 300; i++)
        {
            Vector3 d = target() - Player.position;
            if (Flat(d) < reach)
            {
                return;
            }
            // Each axis has a 0.1 dead zone: for d = (0.05, 0, 0.8) only UpArrow is held. Inside
            // the zone on both axes, an empty frame is played.
            Level.Play((d.x > 0.1f ? "RightArrow " : d.x < -0.1f ? "LeftArrow " : "") + (d.z > 0.1f ? "UpArrow" : d.z < -0.1f ? "DownArrow" : ""));
        }
    }

    static void WalkToTable() => WalkTo(() => GameObject.Find("Table").transform.position, 1f);

    static void WalkToPot() => WalkTo(() => GameObject.Find("Pot").transform.position, 1f);

    // Picks up vegetables until the player holds the wanted one; false if the game ended first.
    static bool HoldWanted()
    {
        // Each try waits up to 200 frames for a vegetable, takes the first one listed and presses
        // C on it. Twenty tries without the wanted one also give false.
        for (int i = 0; i < 20; i++)
        {
            if (!Until(() => All("Vegetable").Count > 0 || Ended(), 200) || Ended())
            {
                return false;
            }
            GameObject vegetable = All("Vegetable")[0];
            WalkTo(() => vegetable.transform.position, 0.5f);
            Level.Play("C");
            if (Held() == Wanted())
            {
                return true;
            }
        }
        return false;
    }

    // The key that the table's prompt shows, from its sprite or else its Animator trigger; null
    // while it is hidden.
    static string PromptKey()
    {
        SpriteRenderer prompt = GameObject.Find("Prompt").GetComponent<SpriteRenderer>();
        if (!prompt.enabled)
        {
            return null;
        }
        // Only the first letter is kept, so a sprite named "AButton" gives "A".
        return (prompt.sprite != null ? prompt.sprite.name : prompt.GetComponent<Animator>().trigger).Substring(0, 1);
    }

    // Presses the key that the prompt shows until it is hidden, and returns the keys pressed.
    static List<string> Solve()
    {
        List<string> pressed = new List<string>();
        // At most 10 presses, so a prompt that never hides cannot loop forever.
        for (string key = PromptKey(); key != null && pressed.Count < 10; key = PromptKey())
        {
            Level.Play(key);
            pressed.Add(key);
        }
        return pressed;
    }

    static void ProcessAtTable()
    {
        WalkToTable();
        Level.Play("C");
        Solve();
    }

    // After the result screen shows, a key held for 99 frames changes nothing; the next reloads.
    static void AKeyReloadsOnlyAfter100Frames()
    {
        GameObject player = Tagged("Player");
        // One press held for 99 frames: down only on its first frame, held on the rest.
        Level.Play("Space *99");
        Assert.Same(player, Tagged("Player"));
        // This is a fresh press. The reload runs at the end of this frame, so Player is now a new
        // object.
        Level.Play("Space");
        Assert.NotSame(player, Tagged("Player"));
    }

    // Plays from a new level with other random numbers until play returns true.
    static void Retry(Func<bool> play)
    {
        for (int seed = 1; seed <= 10; seed++)
        {
            // Load reseeds the generator with 0, so InitState must come after it. The empty frame
            // then runs every Start with the new seed.
            Engine.Load(Level.Build);
            UnityEngine.Random.InitState(seed);
            Level.Play("");
            if (play())
            {
                return;
            }
        }
        Assert.Fail("the game ended before the play every time");
    }

    [Fact]
    public void StartBuildsTheLevelAndLoadLevelBuildsItAgain()
    {
        Engine.Load(Level.Build);
        Level.Play("RightArrow *10");
        Assert.Contains("rounds 3", Level.Status());
        GameObject player = Tagged("Player");

        // LoadLevel only marks the reload; the level is rebuilt at the end of the next frame.
        Application.LoadLevel(Application.loadedLevel);
        Level.Play("");

        Assert.NotSame(player, Tagged("Player"));
        // The rebuilt player is back at its start, not where ten frames of RightArrow left the old
        // one.
        Assert.Equal(new Vector3(0, 1, -2), Player.position);
    }

    [Fact]
    public void ArrowsMoveThePlayerAtSpeedWithinThePlayableRadius()
    {
        Engine.Load(Level.Build);
        // Ten frames at speed 5, each 0.02 s, move 1 unit, so x goes from 0 to 1.
        Level.Play("RightArrow *10");
        Assert.Equal(new Vector3(1, 1, -2), Player.position);

        Vector3 before = Player.position;
        Level.Play("UpArrow RightArrow *10");
        // Two arrows held together also cover 1 unit in ten frames, so a diagonal is no faster.
        Assert.Equal(1f, Vector3.Distance(before, Player.position), 3);

        // At full speed, 200 frames would cover 20 units, yet the player stops about 7 from the
        // centre, the playable radius.
        Level.Play("DownArrow *200");
        Assert.InRange(Player.position.magnitude, 6.9f, 7.1f);
    }

    [Fact]
    public void APunchFacesTheDominantDirectionAndTurnsBackFromLeft()
    {
        Engine.Load(Level.Build);
        Level.Play("LeftArrow X *2");
        Assert.True(PlayerAnimator.GetBool("Side"));
        // Quaternion has no Equals of its own here, so this compares the four fields exactly.
        Assert.Equal(new Quaternion(0, 180, 0, 0), Player.rotation);

        Level.Play("RightArrow X *2");
        Assert.True(PlayerAnimator.GetBool("Side"));
        Assert.Equal(Quaternion.identity, Player.rotation);

        Level.Play("LeftArrow X *2");
        // A down punch after a left one clears Side and the flip.
        Level.Play("DownArrow X *2");
        Assert.True(PlayerAnimator.GetBool("Down"));
        Assert.False(PlayerAnimator.GetBool("Side"));
        Assert.Equal(Quaternion.identity, Player.rotation);
        Level.Play("UpArrow X *2");
        Assert.True(PlayerAnimator.GetBool("Up"));
    }

    [Fact]
    public void TwoLightPunchesKnockARaverBackThenKillIt()
    {
        Engine.Load(Level.Build);
        Assert.True(Until(() => All("Raver").Count > 0, 100));
        GameObject raver = All("Raver")[0];

        WalkTo(() => raver.transform.position, 0.5f);
        // X goes down on the first of the two frames. One punch copy exists, and the raver has
        // been knocked back.
        Level.Play("X *2");
        Assert.Equal("X", PlayerAnimator.trigger);
        Assert.Equal(1, Punches());
        Assert.True(raver.GetComponent<Rigidbody>().velocity.magnitude > 0.5f);
        // Within 20 frames the punch copy is gone and the raver is still alive after one hit.
        Level.Play("*20");
        Assert.Equal(0, Punches());
        Assert.Contains(raver, All("Raver"));

        WalkTo(() => raver.transform.position, 0.5f);
        Level.Play("X *2");
        // Destroy only takes effect at the end of a frame, so one more frame is played before the
        // check.
        Level.Play("");
        Assert.DoesNotContain(raver, All("Raver"));

        // A press on a frame with no physics step lands at the next step; one on a frame with two
        // steps lands once.
        Level.Play("*20");
        Engine.Frame(new[] { KeyCode.X }, new[] { KeyCode.X }, 0);
        Level.Play("*2");
        Assert.Equal(1, Punches());
        Level.Play("*20");
        Engine.Frame(new[] { KeyCode.X }, new[] { KeyCode.X }, 2);
        Level.Play("");
        Assert.Equal(1, Punches());
    }

    [Fact]
    public void AHeavyPunchDriftsByItsMoveOffsetAndALightOneStays()
    {
        Engine.Load(Level.Build);
        // drift follows the punch copy while any exists and returns its last position minus its
        // first.
        Func<Vector3> hitbox = () => UnityEngine.Object.FindObjectOfType<PunchColliderContainer>().transform.position;
        Func<Vector3> drift = () =>
        {
            Vector3 start = hitbox(), last = start;
            for (; Punches() > 0; Level.Play(""))
            {
                last = hitbox();
            }
            return last - start;
        };

        Level.Play("Z *2");
        Assert.Equal("Z", PlayerAnimator.trigger);
        // A heavy punch moves about (-0.5, 0, 0.25) over its life, within 0.1.
        Assert.True(Vector3.Distance(new Vector3(-0.5f, 0, 0.25f), drift()) < 0.1f);
        Level.Play("X *2");
        Assert.Equal(Vector3.zero, drift());
    }

    [Fact]
    public void RaversDanceWalkToThePotAndPushItUntilKilled()
    {
        Engine.Load(Level.Build);
        Assert.True(Until(() => All("Raver").Count > 0, 100));
        GameObject raver = All("Raver")[0];
        Transform pot = GameObject.Find("Pot").transform;
        Vector3 spawn = raver.transform.position;
        // The raver spawns on the ring at 6, the spawn circle radius, and is still there 45 frames
        // later.
        Assert.Equal(6f, Flat(spawn), 3);
        Level.Play("*45");
        Assert.Equal(spawn, raver.transform.position);

        // A raver that reaches the pot becomes its child, so the pot's moves carry it along.
        Assert.True(Until(() => raver.transform.parent == pot, 400));
        Vector3 start = pot.position;
        Vector3 direction = (pot.position - raver.transform.position).normalized;
        Vector3 offset = raver.transform.position - pot.position;
        Level.Play("*25");
        // 25 frames are 0.5 s. The pot has moved 0.5 along the raver-to-pot direction, about 1
        // unit per second, and the raver kept its offset.
        Assert.True(Vector3.Distance(start + direction * 0.5f, pot.position) < 0.03f);
        Assert.Equal(offset, raver.transform.position - pot.position);

        WalkTo(() => raver.transform.position, 0.5f);
        Level.Play("X *2");
        WalkTo(() => raver.transform.position, 0.5f);
        Level.Play("X");
        Level.Play("");
        // Killed on the frame before, the raver is removed on a frame with two physics steps, and
        // stops pushing once.
        Engine.Frame(new KeyCode[0], new KeyCode[0], 2);
        Level.Play("*20");
        Assert.DoesNotContain(raver, All("Raver"));
        // A body whose velocity no script sets keeps 0.9 of its speed per step. Over 20 frames
        // that leaves 0.9^20, about 0.12, of it.
        Assert.True(pot.GetComponent<Rigidbody>().velocity.magnitude < 0.2f);

        // Another raver later reaches the pot and pushes it again.
        Assert.True(Until(() => All("Raver").Any(r => r.transform.parent == pot), 800));
        start = pot.position;
        Level.Play("*25");
        Assert.True(Vector3.Distance(start, pot.position) > 0.4f);
    }

    [Fact]
    public void RaversSpawnOnAShrinkingSchedule()
    {
        Engine.Load(Level.Build);
        List<int> spawns = new List<int>();
        for (int count = 1; count <= 3; count++)
        {
            // Copies keep the template's name, and the template itself is never live, so only
            // spawned ravers are counted.
            Assert.True(Until(() => Engine.Live().Count(o => o.name == "Raver") == count, 400));
            spawns.Add(Engine.frame);
        }
        // The first raver appears on frame 51, and the gap before the third is shorter than the
        // gap before the second.
        Assert.Equal(51, spawns[0]);
        Assert.True(spawns[2] - spawns[1] < spawns[1] - spawns[0]);
    }

    [Fact]
    public void APickedUpVegetableShowsInTheInventoryAndTheNextAppearsAfterTheWait()
    {
        Engine.Load(Level.Build);
        Assert.True(Until(() => All("Vegetable").Count > 0, 60));
        // An object made during a frame gets its Start only at the top of the next one, so this
        // frame lets the new vegetable's Start run.
        Level.Play("");
        GameObject vegetable = All("Vegetable")[0];
        Ingredient ingredient = vegetable.GetComponent<Ingredient>();
        Assert.True(Flat(vegetable.transform.position) <= 6);
        // The mesh shown is the model at the vegetable's type index.
        Assert.Same(ingredient.ingridientsModels[ingredient.getTypeIng()], vegetable.GetComponent<MeshFilter>().mesh);

        WalkTo(() => vegetable.transform.position, 0.5f);
        Level.Play("C");
        Assert.Empty(All("Vegetable"));
        // The inventory shows the receipt sprite at that same index.
        Assert.Same(UnityEngine.Object.FindObjectOfType<ReceiptController>().posibleIngridients[ingredient.getTypeIng()], Inventory());

        // No new vegetable appears after 49 more frames; one appears after 51.
        Level.Play("*49");
        Assert.Empty(All("Vegetable"));
        Level.Play("*2");
        Assert.Single(All("Vegetable"));
    }

    [Fact]
    public void SpawnControlPausesVegetablesAndRunsAnimalsOnAShrinkingSchedule()
    {
        Engine.Load(Level.Build);
        Level.Play("");
        GameManager manager = UnityEngine.Object.FindObjectOfType<GameManager>();
        manager.stopVerdurasSpawning();
        Level.Play("*100");
        Assert.Empty(All("Vegetable"));
        manager.startVerdurasSpawning();
        // Once restarted, a vegetable shows within 51 frames.
        Assert.True(Until(() => All("Vegetable").Count > 0, 51));

        Func<int> animals = () => Engine.Live().Count(o => o.name == "Animal");
        // Counts the frames until one more animal exists, failing past 400.
        Func<int> framesToNextAnimal = () =>
        {
            int count = animals(), start = Engine.frame;
            Assert.True(Until(() => animals() > count, 400));
            return Engine.frame - start;
        };
        manager.startAnimalsSpawning();
        int[] first = { framesToNextAnimal(), framesToNextAnimal(), framesToNextAnimal() };
        // The last animal stands on the ring at 6, and the third gap is shorter than the second.
        Assert.Equal(6f, Flat(Engine.Live().Last(o => o.name == "Animal").transform.position), 3);
        Assert.True(first[2] < first[1]);

        manager.stopAnimalsSpawning();
        Level.Play("*400");
        // While spawning is stopped, 400 frames add no animal.
        Assert.Equal(3, animals());
        manager.startAnimalsSpawning();
        // Restarting begins the schedule again: the next two gaps equal the first two.
        Assert.Equal(first.Take(2), new[] { framesToNextAnimal(), framesToNextAnimal() });
    }

    [Fact]
    public void TheReceiptShowsTheWantedIngredientNothingHeldAndTheRoundsLeft()
    {
        Engine.Load(Level.Build);
        Level.Play("");
        ReceiptController receipt = UnityEngine.Object.FindObjectOfType<ReceiptController>();
        // Index 1 is the Recipe child's renderer, because the receipt's own renderer comes first.
        Assert.Same(receipt.posibleIngridients[Wanted()], Tagged("Receipt").GetComponentsInChildren<SpriteRenderer>()[1].sprite);
        Assert.Null(Inventory());
        // 3 is the howManyRounds set in Build.
        Assert.Equal("3", Rounds());
    }

    [Fact]
    public void TheTableChallengeKeepsTheWantedIngredientAndAWrongKeyDropsIt()
    {
        Retry(() =>
        {
            // The game can end before the wanted vegetable is held; Retry then tries the next
            // seed.
            if (!HoldWanted())
            {
                return false;
            }
            WalkToTable();
            bool mash = false, sequence = false;
            // The player uses the table up to 10 times, until both prompt kinds have shown.
            for (int i = 0; i < 10 && !(mash && sequence); i++)
            {
                Level.Play("C");
                // A mash prompt has no sprite and shows through its Animator trigger.
                bool isMash = GameObject.Find("Prompt").GetComponent<SpriteRenderer>().sprite == null;
                List<string> keys = Solve();
                if (isMash)
                {
                    mash = true;
                    // Five presses of one key, matching howManyButtonMashes.
                    Assert.Equal(new[] { keys[0], keys[0], keys[0], keys[0], keys[0] }, keys);
                }
                else
                {
                    sequence = true;
                    Assert.Equal(4, keys.Count);
                    // Four keys, with no key twice in a row.
                    Assert.DoesNotContain(keys.Zip(keys.Skip(1)), pair => pair.First == pair.Second);
                }
                // Solving either prompt leaves the wanted ingredient in hand.
                Assert.Equal(Wanted(), Held());
            }
            Assert.True(mash && sequence);

            Level.Play("C");
            // Presses A, or S if the prompt shows A, so the key is always wrong.
            Level.Play(new[] { "A", "S" }.First(k => k != PromptKey()));
            Assert.Null(PromptKey());
            // The wrong key hides the prompt and empties the hands.
            Assert.Equal(-1, Held());
            // With nothing held, C at the table shows no prompt and the inventory stays empty.
            Level.Play("C");
            Assert.Null(PromptKey());
            Assert.Null(Inventory());
            return true;
        });
    }

    [Fact]
    public void OnlyAProcessedItemThrownIntoThePotCountsARound()
    {
        Retry(() =>
        {
            if (!HoldWanted())
            {
                return false;
            }
            // Throwing the wanted item in before it is processed leaves the rounds at 3.
            WalkToPot();
            Level.Play("C");
            Assert.Equal("3", Rounds());

            int wanted = Wanted();
            // Once processed at the table and thrown in, the item counts one round, changes the
            // wanted ingredient and empties the hands.
            ProcessAtTable();
            WalkToPot();
            Level.Play("C");
            // The ravers can push the pot out first; that run is then retried.
            if (Ended())
            {
                return false;
            }
            Assert.Equal("2", Rounds());
            Assert.NotEqual(wanted, Wanted());
            Assert.Equal(-1, Held());
            return true;
        });
    }

    [Fact]
    public void TheLastRoundsThrowWinsAndAKeyAfter100FramesReloads()
    {
        Retry(() =>
        {
            // With one round, the first counted throw is the last. It is set after Retry's first
            // frame, when every Start has already run.
            UnityEngine.Object.FindObjectOfType<ReceiptController>().howManyRounds = 1;
            if (!HoldWanted())
            {
                return false;
            }
            ProcessAtTable();
            WalkToPot();
            if (Ended())
            {
                return false;
            }
            Level.Play("C");
            Assert.True(Ended());
            Assert.Equal("You eat the stew! Press a Button to respawn", Result());
            AKeyReloadsOnlyAfter100Frames();
            return true;
        });
    }

    [Fact]
    public void ThePotLeavingTheRingLosesAndAKeyAfter100FramesReloads()
    {
        Engine.Load(Level.Build);
        Level.Play("");
        // With no input, the ravers push the pot past 10, the game-over radius, within 3000
        // frames.
        Assert.True(Until(Ended, 3000));
        Assert.True(Flat(GameObject.Find("Pot").transform.position) > 10);
        Assert.StartsWith("The ravers pushed the stew out", Result());
        AKeyReloadsOnlyAfter100Frames();
    }
}
