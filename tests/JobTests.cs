/*
 * Plays the game through text commands sent to Scenes, one string at a time. It then checks which
 * objects are active, reads component fields, and matches substrings of the console text the
 * scripts print. xUnit builds a new instance for every test, so the constructor runs before each
 * one: it captures console output, starts the scenes and seeds the random generator. Game taps the
 * play button and waits 0.1 seconds, so in-game tests begin with the game scene loaded. Most tests
 * send commands through Run, query objects by name, and then assert on flags, values or ordered
 * log lines.
 */
using System.IO;
using System.Linq;
using CnControls;
using UnityEngine;
using UnityEngine.UI;
using UnityStandardAssets.Characters.FirstPerson;
using Xunit;

// The engine's state is shared, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each job of shared/JOBS.md played through the scenes example/ builds, then the rules the jobs rest on.
/// </summary>
public class JobTests
{
    /// <summary>
    /// Holds everything the scripts write to the console. Many tests assert on newline-joined runs
    /// of it, so both the wording and the order of log lines matter.
    /// </summary>
    readonly StringWriter _output = new StringWriter();

    public JobTests()
    {
        // Redirecting before Scenes.Start lets the menu's startup log lines reach _output;
        // MenuStartLogsAndInitialisesAds depends on that order.
        System.Console.SetOut(_output);
        Scenes.Start();
        // A fixed seed of 1 makes values drawn from UnityEngine.Random repeat between runs, such
        // as spawn positions, which tests still check only by range.
        Random.InitState(1);
    }

    /// <summary>
    /// Rebuilt from the writer on every read, so it includes text from earlier steps of the same
    /// test, not just the last command.
    /// </summary>
    string Output => _output.ToString();

    /// <summary>
    /// Commands run in order, and each one sees the state the previous one left, as in a tap
    /// followed by "wait 0.1".
    /// </summary>
    static void Run(params string[] lines)
    {
        foreach (var line in lines)
            Scenes.Run(line);
    }

    static GameObject Find(string name) => Scenes.Find(name);

    /// <summary>
    /// Reads activeSelf, so the object's own flag counts even when a parent is inactive; if Find
    /// gives null, this throws instead of returning false.
    /// </summary>
    static bool Active(string name) => Find(name).activeSelf;

    static T Get<T>(string name) => Find(name).GetComponent<T>();

    /// <summary>
    /// Bars report 0 to 1, for example 0.7 after 30 damage from full health.
    /// </summary>
    static float Fill(string bar) => Get<Image>(bar).fillAmount;

    static void Game() => Run("tap GameManager ButtonPush", "wait 0.1");

    [Fact]
    public void MenuStartLogsAndInitialisesAds()
    {
        // The startup log line must be followed directly by the ad initialisation line, with only
        // a newline between them.
        Assert.Contains("GoogleAnalytics StarApp: App is started\nAppodeal.initialize(YOUR_APPODEAL_APP_KEY, 135)", Output);
    }

    [Fact]
    public void ReadmeOpensAndCloses()
    {
        Run("tap GameManager ButtonReadme");
        Assert.True(Active("PanelReadme"));
        Run("tap GameManager ButtonBack");
        Assert.False(Active("PanelReadme"));
    }

    [Fact]
    public void ReadmeLanguageShowsOneText()
    {
        Run("tap GameManager ButtonRus");
        Assert.False(Active("TextEnglish"));
        Assert.True(Active("TextRus"));
        Run("tap GameManager ButtonEnglish");
        Assert.True(Active("TextEnglish"));
        Assert.False(Active("TextRus"));
    }

    [Fact]
    public void PlayShowsLoadingAndLoadsTheGame()
    {
        Run("tap GameManager ButtonPush");
        Assert.False(Active("PanelMenu"));
        Assert.True(Active("PanelLoad"));
        // Accepts 7 to 11 percent: [7-9] covers 7 to 9 and 1[01] covers 10 and 11, while the
        // anchors reject longer numbers such as 110.
        Assert.Matches(@"^Loading\.\.\. ([7-9]|1[01])%$", Get<Text>("LoadingText").text);
        Assert.Contains("Appodeal.show(16)\nAppodeal.hide(16)\nGoogleAnalytics ShowAds: Showing ads to user\nAppodeal.show(3)", Output);
        Run("wait 0.1");
        // After the wait, the menu's GameManager is gone and a Player exists, which shows the game
        // scene replaced the menu.
        Assert.Null(Find("GameManager"));
        Assert.NotNull(Find("Player"));
    }

    [Fact]
    public void HelpShowsRewardedVideo()
    {
        Run("tap GameManager ButtonHelp");
        Assert.Contains("GoogleAnalytics ShowAds: HelpUs\nAppodeal.show(128)", Output);
    }

    [Fact]
    public void RateOpensTheStorePage()
    {
        Run("tap GameManager ButtonRate");
        Assert.Contains("Application.OpenURL market://details?id=com.example.raft\nGoogleAnalytics Rate: FromMenu", Output);
    }

    [Fact]
    public void CommunityOpensItsPage()
    {
        Run("tap GameManager ButtonVK");
        Assert.Contains("GoogleAnalytics Social: VK\nApplication.OpenURL https://social.example/community", Output);
    }

    [Fact]
    public void QuitEndsTheApplication()
    {
        Run("tap GameManager ButtonQuit");
        Assert.False(Application.isPlaying);
    }

    [Fact]
    public void InventoryTogglesWithTheHud()
    {
        Game();
        Run("tap Canvas ButtonInventory");
        Assert.False(Active("PanelAll"));
        Assert.True(Active("InventoryPanel"));
        Run("tap Canvas ButtonInventory");
        Assert.True(Active("PanelAll"));
        Assert.False(Active("InventoryPanel"));
    }

    [Fact]
    public void CraftPanelSwapsWithTheLeftPanel()
    {
        Game();
        // The craft panel and the left panel swap, and the inventory opens and closes together
        // with the craft panel.
        Run("tap Canvas ButtonPanelCraft");
        Assert.True(Active("PanelCraft"));
        Assert.False(Active("PanelLeft"));
        Assert.True(Active("InventoryPanel"));
        Run("tap Canvas ButtonPanelCraft");
        Assert.False(Active("PanelCraft"));
        Assert.True(Active("PanelLeft"));
        Assert.False(Active("InventoryPanel"));
    }

    [Fact]
    public void OptionsOpenAndClose()
    {
        Game();
        Run("tap Canvas ButtonOptionsOpenClose");
        Assert.True(Active("PanelOptions"));
        Run("tap Canvas ButtonOptionsOpenClose");
        Assert.False(Active("PanelOptions"));
    }

    [Fact]
    public void SensitivitySliderFollowsAndSetsTheTouchpad()
    {
        Game();
        Assert.Equal(2.5f, Get<Slider>("LookSlider").value);
        Assert.Equal("2.5", Get<Text>("SensitivityText").text);
        // The set changes only the slider; the tap runs the change handler that copies the value
        // to the Touchpad and the label, so the set has to come first.
        Run("set LookSlider value 3", "tap Canvas SliderSensitivityChange");
        Assert.Equal(3f, Get<Touchpad>("Touchpad").Sensivity);
        // The label reads "3" rather than "3.0" because the default float formatting drops the
        // trailing zero.
        Assert.Equal("3", Get<Text>("SensitivityText").text);
    }

    [Fact]
    public void SeaSoundsMuteWhenTheToggleIsOff()
    {
        Game();
        Assert.False(Get<AudioSource>("SeaSounds").mute);
        // As with sensitivity, the toggle is changed first and the tap then runs its handler.
        Run("set SeaToggle isOn false", "tap Canvas ToggleSeaSounds");
        Assert.True(Get<AudioSource>("SeaSounds").mute);
    }

    [Fact]
    public void BackToMenuAsksThenLoadsTheMenu()
    {
        Game();
        Run("tap Canvas ButtonBackToMenu");
        Assert.True(Active("PanelBackToMenu"));
        Run("tap Canvas ButtonCancelBack");
        Assert.False(Active("PanelBackToMenu"));
        Run("tap Canvas ButtonConfirmBack");
        Assert.Contains("GoogleAnalytics ShowAds: BackMenu\nAppodeal.show(128)", Output);
        Assert.NotNull(Find("GameManager"));
    }

    [Fact]
    public void CraftedItemFollowsThePlayerUntilPlaced()
    {
        Game();
        // Craft index 1 is the Table; until it is placed it is parented to CraftPoint, so it
        // travels with the player.
        Run("tap Canvas ButtonCraft 1");
        var table = Find("Table");
        Assert.Same(Find("CraftPoint").transform, table.transform.parent);
        Assert.False(Active("PanelAll"));
        Assert.True(Active("ButtonPlace"));
        Run("move Player 3 1 0", "key Q");
        // With the player at (3, 1, 0), Q drops the table at y 0.284, the same Table height as in
        // PlacingSetsEachTagsHeightAndRotation, and at z 2, two units further along z than the
        // player.
        Assert.Equal(new Vector3(3, 0.284f, 2), table.transform.position);
        Assert.Null(table.transform.parent);
        Assert.True(Active("PanelAll"));
        Assert.True(Active("PanelLeft"));
        Assert.False(Active("ButtonPlace"));
    }

    [Fact]
    public void DeathScreenRevivesRatesAndGoesBack()
    {
        Game();
        // Switching the panel on directly reaches the death screen without draining the player's
        // health.
        Find("PanelDie").SetActive(true);
        Run("tap Canvas ButtonEndGameRevive");
        // The death screen logs the analytics line before the ad; the Player's Revive at the end
        // of StatsDrainKillAndRevive logs them in the opposite order.
        Assert.Contains("GoogleAnalytics ShowAds: Revive\nAppodeal.show(131)", Output);
        Assert.False(Active("PanelDie"));
        Run("tap Canvas ButtonRate");
        Assert.Contains("Application.OpenURL market://details?id=com.example.raft\nGoogleAnalytics Rate: DeathScreen", Output);
        Run("tap Canvas ButtonEndGameBack");
        Assert.NotNull(Find("GameManager"));
    }

    [Fact]
    public void TakingAWeaponKeepsOnlyThatOne()
    {
        Game();
        var hookSprite = Get<Image>("ButtonAction").sprite;
        Run("tap Canvas ButtonTakeWeapon 1");
        // Select(Active) maps each name to its flag; after ButtonTakeWeapon 1, only index 1, the
        // Spear, stays active.
        Assert.Equal(new[] { false, true, false, false }, new[] { "Hook", "Spear", "Axe", "Hammer" }.Select(Active));
        Assert.NotNull(Get<Image>("ButtonAction").sprite);
        Assert.NotSame(hookSprite, Get<Image>("ButtonAction").sprite);
    }

    [Fact]
    public void HookFloatsCatchesAndComesBack()
    {
        Game();
        var hook = Find("Hook");
        // The press throws the hook; a second later it has left HookPoint, turned kinematic and
        // floats between heights 0 and 0.15.
        Run("press MyButton", "wait 1");
        Assert.Null(hook.transform.parent);
        Assert.True(hook.GetComponent<Rigidbody>().isKinematic);
        Assert.InRange(hook.transform.position.y, 0, 0.15f);
        Vector3 at = hook.transform.position;
        // Puts the Wood at the floating height -0.04, one unit further along z than the hook, so
        // the hook catches it within the next 1.5 seconds.
        Find("Wood").transform.position = new Vector3(at.x, -0.04f, at.z + 1);
        Run("wait 1.5");
        Assert.Equal("Wood: 1", Get<Text>("InventoryText").text);
        // A second press recalls the hook and reattaches it exactly at HookPoint.
        Run("press MyButton");
        Assert.Same(Find("HookPoint").transform, hook.transform.parent);
        Assert.Equal(Find("HookPoint").transform.position, hook.transform.position);
    }

    [Fact]
    public void SpearHurtsTheSharkAndComesBack()
    {
        Game();
        // "show Shark" prints the shark's fields; one spear hit takes _health from 100 to 90.
        Run("tap Canvas ButtonTakeWeapon 1", "move Shark 1 0 3", "press MyButton", "wait 0.3", "show Shark");
        Assert.Contains("_health=90,", Output);
        Assert.True(Get<AudioSource>("Shark").isPlaying);
        Assert.Same(Find("SpearPoint").transform, Find("Spear").transform.parent);
        // Once back at SpearPoint, the spear's collider is off again.
        Assert.False(Get<Collider>("Spear").enabled);
    }

    [Fact]
    public void AxeChopsTheSettledItemInTheCrosshair()
    {
        Game();
        // The Chair, craft index 0, is placed and then moved to eye height 1.6, three units ahead;
        // at z 8 in AxeLeavesDriftingAndFarItems the axe leaves it alone.
        Run("tap Canvas ButtonTakeWeapon 2", "tap Canvas ButtonCraft 0", "key Q", "move Chair 0 1.6 3", "press MyButton");
        Assert.Null(Find("Chair"));
        Assert.True(Get<AudioSource>("Axe").isPlaying);
    }

    [Fact]
    public void HammerTogglesTheCraftPanel()
    {
        Game();
        Run("tap Canvas ButtonTakeWeapon 3", "press MyButton");
        Assert.True(Active("PanelCraft"));
        Run("press MyButton");
        Assert.False(Active("PanelCraft"));
    }

    [Fact]
    public void FloatingItemsScatterDriftAndAreCollectedAtTheRaft()
    {
        Game();
        // Host.objects lists the spawned objects; each run starts with five Wood clones and five
        // Plastic clones.
        var woods = Host.objects.Where(g => g.name == "Wood(Clone)").ToList();
        Assert.Equal(5, woods.Count);
        Assert.Equal(5, Host.objects.Count(g => g.name == "Plastic(Clone)"));
        // Items spawn in the far band between z 34.5 and 45.
        Assert.All(woods, w => Assert.InRange(w.transform.position.z, 34.5f, 45));
        float z = woods[1].transform.position.z;
        // Moved near the raft at z 5, this piece is collected within 2 seconds; a destroyed Unity
        // object converts to false.
        woods[0].transform.position = new Vector3(0, -0.04f, 5);
        Run("wait 2");
        Assert.False(woods[0]);
        Assert.Equal("Wood: 1", Get<Text>("InventoryText").text);
        // The other pieces drift one unit per second toward negative z, so 2 seconds take one from
        // z to z - 2, within 0.01.
        Assert.Equal(z - 2, woods[1].transform.position.z, 0.01f);
    }

    [Fact]
    public void SandDestroysAnItemThatReachesIt()
    {
        Game();
        // The bucket, craft index 9, is moved to x 30 and y -5, where it is destroyed within 3
        // seconds.
        Run("tap Canvas ButtonCraft 9", "key Q", "move wooden bucket 30 -5 0", "wait 3");
        Assert.Null(Find("wooden bucket"));
    }

    [Fact]
    public void StatsDrainKillAndRevive()
    {
        Game();
        Run("wait 2");
        // After 2 seconds health is untouched, hunger has dropped 0.01 and thirst 0.02, so thirst
        // drains twice as fast as hunger.
        Assert.Equal(new[] { 1, 0.99f, 0.98f }, new[] { Fill("BarHealth"), Fill("BarHunger"), Fill("BarThirst") });
        var stats = Get<PlayerStats>("Player");
        // The arguments are health, hunger and thirst; 30 damage moves the bar from 1 to 0.7, so
        // full health maps to 100.
        stats.ReceiveDamage(30, 0, 0);
        Assert.Equal(0.7f, Fill("BarHealth"), 0.001f);
        // The remaining 70 empties health, which shows PanelDie and disables the controller.
        stats.ReceiveDamage(70, 0, 0);
        Assert.True(Active("PanelDie"));
        Assert.False(Get<FirstPersonController>("Player").enabled);
        Run("tap Player Revive");
        Assert.Contains("Appodeal.show(128)\nGoogleAnalytics ShowAds: Revive", Output);
        Assert.False(Active("PanelDie"));
        Assert.True(Get<FirstPersonController>("Player").enabled);
        // Revive refills all three bars, not only health.
        Assert.Equal(new[] { 1f, 1f, 1f }, new[] { Fill("BarHealth"), Fill("BarHunger"), Fill("BarThirst") });
    }

    [Fact]
    public void SharkChasesAndBitesAPlayerInTheWater()
    {
        Game();
        // Under the surface, and standing at it a metre above the shark.
        foreach (var y in new[] { "-0.5", "0" })
        {
            // Reviving first clears the previous pass's death; 8 seconds gives the shark time to
            // reach x 10 and bite.
            Run("tap Player Revive", "move Player 10 " + y + " 0", "wait 8");
            Assert.Equal("Attack", Get<Animator>("Shark").state);
            Assert.True(Active("PanelDie"));
            Assert.False(Get<FirstPersonController>("Player").enabled);
        }
    }

    [Fact]
    public void SharkDropsLootDiesAndRespawns()
    {
        Game();
        Run("tap Canvas ButtonTakeWeapon 1");
        // Ten hits of 10 each take the shark's health from 100 to 0.
        for (int i = 0; i < 10; i++)
            Run("move Shark 1 0 3", "press MyButton", "wait 0.3");
        Assert.Equal("Meat: 2", Get<Text>("InventoryText").text);
        Assert.Equal("Die", Get<Animator>("Shark").state);
        Assert.False(Get<SharkMovement>("Shark").enabled);
        Assert.False(Get<Collider>("Shark").enabled);
        // While the shark is dead, the water collider and its controller are off as well.
        Assert.False(Get<Collider>("Water").enabled);
        Assert.False(Get<WaterColliderController>("Water").enabled);
        Vector3 dead = Find("Shark").transform.position;
        // Within 10 seconds the shark comes back swimming, at full health and in a different
        // place.
        Run("wait 10", "show Shark");
        Assert.Equal("Swim", Get<Animator>("Shark").state);
        Assert.True(Get<SharkMovement>("Shark").enabled);
        Assert.True(Get<Collider>("Shark").enabled && Get<Collider>("Water").enabled);
        Assert.Contains("_health=100,", Output);
        Assert.NotEqual(dead, Find("Shark").transform.position);
    }

    [Fact]
    public void PlacingSetsEachTagsHeightAndRotation()
    {
        Game();
        // The two arrays line up with craft indices 0 to 8: the expected placed height and the
        // Euler turn for each item.
        var heights = new[] { 0.575f, 0.284f, 1.023f, 1.288f, 0.825f, 0.77f, 0.44f, 4.6f, 0.06f };
        var turns = new[] { new Vector3(0, 0, 180), new Vector3(-90, 0, 0), Vector3.zero, Vector3.zero, Vector3.zero, Vector3.zero, new Vector3(-90, 0, 0), Vector3.zero, Vector3.zero };
        for (int i = 0; i < heights.Length; i++)
        {
            Run("tap Canvas ButtonCraft " + i, "key Q");
            var item = Find(Get<GameCanvas>("Canvas").craftItems[i].name).transform;
            Assert.Equal(heights[i], item.position.y, 0.001f);
            // Two axes fix a rotation completely, and Vector3 == compares within a small
            // tolerance, so float error from the Euler conversion does not fail the check.
            Assert.True(item.rotation * Vector3.up == Quaternion.Euler(turns[i]) * Vector3.up);
            Assert.True(item.rotation * Vector3.forward == Quaternion.Euler(turns[i]) * Vector3.forward);
        }
        // Bed, Cooking Station, Water Cleaner and Second Floor each show an ad a second later.
        Assert.Equal(4, Output.Split("Bed Builded").Length - 1);
        // No ad appears at placement time; each one comes only after the wait.
        Assert.DoesNotContain("Appodeal.show(131)", Output);
        Run("wait 1");
        Assert.Equal(4, Output.Split("Appodeal.show(131)").Length - 1);

        // The bucket differs from the others: it is placed at y 1.6 with physics on, so it falls
        // and settles between heights 0.5 and 0.7 within a second.
        Run("move Player 2 1 0", "tap Canvas ButtonCraft 9", "key Q");
        Assert.Equal(1.6f, Find("wooden bucket").transform.position.y, 0.001f);
        Assert.False(Get<Rigidbody>("wooden bucket").isKinematic);
        Run("wait 1");
        Assert.InRange(Find("wooden bucket").transform.position.y, 0.5f, 0.7f);
    }

    [Fact]
    public void HealClampsAndAnyEmptyBarKills()
    {
        Game();
        var stats = Get<PlayerStats>("Player");
        stats.ReceiveDamage(30, 0, 0);
        // Healing 100 after 30 damage stops at full; the later 10 damage leaves 0.9, which shows
        // health was clamped to 100 and not raised to 170.
        stats.Heal(100, 0, 0);
        stats.ReceiveDamage(10, 0, 0);
        Assert.Equal(0.9f, Fill("BarHealth"), 0.001f);
        // Emptying hunger alone, or thirst alone, kills the player; Revive runs before each pass.
        foreach (var (hunger, thirst) in new[] { (100f, 0f), (0f, 100f) })
        {
            stats.Revive();
            stats.ReceiveDamage(0, hunger, thirst);
            Assert.True(Active("PanelDie"));
        }
    }

    [Fact]
    public void SharkBitesOnlyInRangeAndWandersWhenThePlayerLeaves()
    {
        Game();
        // After 0.04 seconds the shark is still swimming and health is full, because it has not
        // reached the player yet.
        Run("move Player 10 -0.5 0", "wait 0.04");
        Assert.Equal("Swim", Get<Animator>("Shark").state);
        Assert.Equal(1, Fill("BarHealth"));
        Run("wait 5");
        Assert.Equal("Attack", Get<Animator>("Shark").state);
        // During an attack the shark holds its position.
        Vector3 held = Find("Shark").transform.position;
        Run("wait 0.1");
        Assert.Equal(held, Find("Shark").transform.position);
        // The player moves out of the water to y 1; a second later the attack flag is off and the
        // shark has moved.
        Run("move Player 0 1 0", "wait 1", "show Shark");
        Assert.Contains("_isAttack=False", Output);
        Assert.NotEqual(held, Find("Shark").transform.position);
    }

    [Fact]
    public void AxeLeavesDriftingAndFarItems()
    {
        Game();
        // The Chair eight units ahead is out of reach, and the drifting Wood three units ahead is
        // left as well; the five spawned Wood clones are still there.
        Run("tap Canvas ButtonTakeWeapon 2", "tap Canvas ButtonCraft 0", "key Q", "move Chair 0 1.6 8", "move Wood 0 1.6 3", "press MyButton");
        Assert.NotNull(Find("Chair"));
        Assert.NotNull(Find("Wood"));
        Assert.Equal(5, Host.objects.Count(g => g.name == "Wood(Clone)"));
    }

    [Fact]
    public void HookLogsTheBucketAndSpearRecallsBeforeAHit()
    {
        Game();
        // A hook thrown at the bucket prints 1 on a line of its own and stays non-kinematic,
        // unlike the floating hook in HookFloatsCatchesAndComesBack.
        Run("tap Canvas ButtonCraft 9", "key Q", "set wooden bucket name wooden bucket", "move wooden bucket 0.6 0.6 3", "press MyButton", "wait 0.5");
        Assert.Contains("\n1\n", Output);
        Assert.False(Get<Rigidbody>("Hook").isKinematic);
        // The thrown spear leaves SpearPoint; pressing again before it hits anything returns it to
        // SpearPoint and makes it kinematic again.
        Run("tap Canvas ButtonTakeWeapon 1", "press MyButton", "wait 0.1");
        Assert.Null(Find("Spear").transform.parent);
        Run("press MyButton", "wait 0.5");
        Assert.Equal(Find("SpearPoint").transform.position, Find("Spear").transform.position);
        Assert.True(Get<Rigidbody>("Spear").isKinematic);
    }

    [Fact]
    public void BorderSendsItemsBackToTheFarEdge()
    {
        Game();
        var wood = Find("Wood").transform;
        // z -44.3 is past the near border; within 0.1 seconds the item is moved back to the far
        // band, with x inside ±45.
        wood.position = new Vector3(20, -0.04f, -44.3f);
        Run("wait 0.1");
        Assert.InRange(wood.position.z, 34.5f, 45);
        Assert.InRange(wood.position.x, -45, 45);
    }

    [Fact]
    public void PickupCountsKindsApartAndLeavesPrefabs()
    {
        Game();
        var inventory = Get<UI_Inventory>("Inventory");
        var chair = Get<GameCanvas>("Canvas").craftItems[0];
        var wood = Find("Wood");
        // Picking up the prefab Chair twice counts Chair: 2 and leaves the prefab in place, while
        // the scene Wood is destroyed; the text has one line per kind.
        inventory.PickupItem(chair);
        inventory.PickupItem(wood);
        inventory.PickupItem(chair);
        Assert.Equal("Chair: 2\nWood: 1", Get<Text>("InventoryText").text);
        Assert.True(chair);
        Assert.False(wood);
    }
}
