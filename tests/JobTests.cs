/*
 * Plays the game's scripts through Level's helpers and Host's frames, then checks positions,
 * sorting orders, enabled flags, attached components and printed lines. Each test opens with
 * Level.Build, directly or through begin, and its LoadScene drops the objects and scheduled calls
 * left by the test before; PlayerPrefs and the frame count carry over. Host.Wait advances whole
 * 1/60 s frames, so each wait must cover the game's timed steps before the asserts read state.
 * printed captures what the scripts and stubs write to the console.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// The engine's state is static: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// The game's jobs, in the example's scenes and with its pointer, then the rules they rest on.
/// </summary>
public class JobTests
{
    private static GameObject find(string name) => GameObject.Find(name);

    private static float x(string name) => find(name).transform.position.x;

    /// <summary>
    /// Builds the scene and taps the chair, which frees the rubbish.
    /// </summary>
    private static GameObject[] begin(string scene)
    {
        // The frame runs every script's Start before the chair tap; the returned array holds all
        // the waste, found after the tap.
        Level.Build(scene);
        Host.Frame();
        Level.Tap(find("Chair"));
        return GameObject.FindGameObjectsWithTag("Waste");
    }

    private static string printed(Action play)
    {
        // The console is restored in finally, so a failing play still leaves it as it was.
        TextWriter console = Console.Out;
        StringWriter text = new StringWriter();
        Console.SetOut(text);
        try
        {
            play();
        }
        finally
        {
            Console.SetOut(console);
        }
        return text.ToString();
    }

    [Fact]
    public void ADraggedItemFollowsThePointerUntilItsDragIsGone()
    {
        // The point (-3, -6) lies clear of the bin at (0, -10) and of the other waste at y -3, so
        // the drag only moves the piece.
        GameObject waste = begin("Scene-1")[0];
        Level.DragTo(waste, new Vector3(-3, -6, 0));
        Assert.Equal((-3f, -6f), (waste.transform.position.x, waste.transform.position.y));

        // The stub removes the Drag at once, so the next drag's OnMouseDrag finds no receiver and
        // the piece stays at x -3.
        UnityEngine.Object.Destroy(waste.GetComponent<Drag>());
        Level.DragTo(waste, new Vector3(-1, -6, 0));
        Assert.Equal(-3f, waste.transform.position.x);
    }

    [Fact]
    public void TappingTheChairStraightensItAndFreesTheRubbish()
    {
        GameObject[] waste = begin("Scene-2");
        // This waits half a second, as PlayLevel does, before the chair's state is read.
        Host.Wait(0.5f);
        GameObject chair = find("Chair");
        Assert.Equal(0f, chair.transform.localRotation.eulerAngles.z);
        Assert.Equal(3, chair.GetComponent<SpriteRenderer>().sortingOrder);
        Assert.Equal(-1, find("hand").GetComponent<SpriteRenderer>().sortingOrder);
        Assert.False(chair.GetComponent<tk2dButton>().enabled);
        Assert.All(waste, w => Assert.True(w.GetComponent<Animator>().enabled && w.GetComponent<Drag>() != null));
    }

    [Fact]
    public void RubbishInTheBinGoesInAndBehindIt()
    {
        GameObject waste = begin("Scene-2")[0];
        // The dust is child 1 of the bin because front was made before it in Level.Build.
        GameObject dust = Level.Bin.transform.GetChild(1).gameObject;
        Assert.Contains("sound: click", printed(() => Level.DragTo(waste, Level.Bin.transform.position)));
        Assert.False(waste.GetComponent<BoxCollider>().enabled);
        Assert.Null(waste.GetComponent<Drag>());
        Assert.True(dust.activeSelf);
        Assert.Equal(-1, find("handDust").GetComponent<SpriteRenderer>().sortingOrder);

        // After 1.1 s the dust should be off; by 2.6 s in all, the piece should be behind the bin,
        // at the front's height, after six whole turns.
        Host.Wait(1.1f);
        Assert.False(dust.activeSelf);
        Assert.Equal(0, waste.GetComponent<SpriteRenderer>().sortingOrder);
        Host.Wait(1.5f);
        Assert.Equal(-1, waste.GetComponent<SpriteRenderer>().sortingOrder);
        Assert.Equal(find("front").transform.position.y, waste.transform.position.y);
        Assert.Equal(6 * 360f, waste.transform.localRotation.eulerAngles.z);
    }

    [Fact]
    public void APlacedRoomItemSnapsToItsMarkerAndStaysThere()
    {
        begin("Scene-5");
        // Scene-5 has 10 waste pieces, and throwing them all opens its one toy pair.
        Level.ThrowRubbish(10);
        GameObject item = find("toy#1");
        Vector3 marker = find("toy1").transform.position;
        // The drop point is 0.5 off toy1's centre, inside the 1 that two unit boxes allow, so
        // landing exactly on the centre has to come from the game's scripts.
        Level.DragTo(item, new Vector3(marker.x + 0.5f, marker.y, 0));
        Host.Wait(1.1f);

        Assert.Equal((marker.x, marker.y), (item.transform.position.x, item.transform.position.y));
        Assert.Equal(2, item.GetComponent<SpriteRenderer>().sortingOrder);
        Assert.Null(item.GetComponent<Drag>());
        Assert.Null(item.GetComponent<BoxCollider>());
        Assert.Null(find("toy1"));
        Assert.All(new[] { "item1", "item2", "item3" },
            n => Assert.True(find(n).GetComponent<tk2dButton>().enabled && find(n).GetComponent<ScaleBtnEffect>() != null));
    }

    [Fact]
    public void TappingRoomItemsStopsTheirWobbleAndTheSecondOpensTheTools()
    {
        begin("Scene-3");
        // Scene-3 has no toys, so its 10 pieces open the room items directly, each wobbling under
        // a ScaleBtnEffect tween.
        Level.ThrowRubbish(10);
        GameObject item = find("item1");
        Assert.NotNull(item.GetComponent<iTween>());

        Level.Tap(item);
        Host.Wait(3);
        Assert.Null(item.GetComponent<iTween>());
        Assert.False(item.GetComponent<tk2dButton>().enabled);
        Assert.Equal((1f, 1f), (item.transform.localScale.x, item.transform.localScale.y));
        Assert.Equal(0f, item.transform.localRotation.eulerAngles.z);
        // After one item the tool buttons are still at x 12; the second tap below is what moves
        // them to -3.95.
        Assert.Equal(12f, x("1"));

        Level.Tap(find("item2"));
        Host.Wait(3);
        Assert.Equal(-3.95f, x("3"), 3);
        Assert.Equal(-1, Level.Bin.GetComponent<SpriteRenderer>().sortingOrder);
    }

    [Fact]
    public void AToolButtonFreesItsToolAndTheSpotsItCleans()
    {
        begin("Scene-4");
        // Scene-4 has neither toys nor room items, so its 7 pieces lead straight to the tool
        // buttons.
        Level.ThrowRubbish(7);
        Level.Tap(find("1"));
        GameObject sweeper = find("sweeper");
        Assert.True(sweeper.GetComponent<Animator>().enabled);
        Assert.NotNull(sweeper.GetComponent<Drag>());
        Assert.All(find("MudWash").GetComponentsInChildren<BoxCollider>(), c => Assert.True(c.enabled));
        // Only the tapped tool's group opens; Jaal stays shut until button "2".
        Assert.All(find("Jaal").GetComponentsInChildren<BoxCollider>(), c => Assert.False(c.enabled));
        Assert.False(find("1").GetComponent<tk2dButton>().enabled);
    }

    [Fact]
    public void ScrubbingFadesASpotThatCountsOnce()
    {
        begin("Scene-4");
        Level.ThrowRubbish(7);
        Level.Tap(find("1"));
        Vector3 home = find("sweeper").transform.position;
        BoxCollider[] spots = find("MudWash").GetComponentsInChildren<BoxCollider>();
        // The sweeper stays held for the rest of the test; Scrub only moves the pointer.
        Host.Press(home.x, home.y);

        // One stroke gives one trigger entry and takes the alpha from 1 to 0.75.
        Level.Scrub(spots[0], home, 1);
        Assert.Equal(0.75f, spots[0].GetComponent<SpriteRenderer>().color.a, 4);
        Level.Scrub(spots[0], home, 20);
        Assert.False(spots[0].enabled);
        Assert.True(spots[0].GetComponent<SpriteRenderer>().color.a <= 0.05f);
        // A stroke over the faded spot finds its box off, so Host raises no trigger and the spot
        // cannot count twice.
        Host.Move(spots[0].transform.position.x, spots[0].transform.position.y);
        Host.Move(home.x, home.y);
        Level.Scrub(spots[1], home, 20);
        Level.Scrub(spots[2], home, 20);
        // Three of Scene-4's four Wash spots are done, so button "2" must still be off until the
        // fourth.
        Assert.False(find("2").GetComponent<tk2dButton>().enabled);

        Level.Scrub(spots[3], home, 20);
        Assert.True(find("2").GetComponent<tk2dButton>().enabled);
        Assert.Null(find("sweeper").GetComponent<Drag>());
    }

    [Fact]
    public void FinishingALevelUnlocksTheNextAndBringsInItsButtons()
    {
        // No Host.Frame comes first, because PlayLevel runs its own first frame.
        Level.Build("Scene-6");
        Level.PlayLevel();
        // Build set the bin's _sceneIndex to 6 + 1.
        Assert.Equal(7, PlayerPrefs.GetInt("Active_Levels"));
        Assert.True(find("MCP").GetComponent<ParticleSystem>().isPlaying);
        // y is rounded because the computed value need not be exactly 1.6 in floats.
        Assert.Equal((3.5f, 1.6f), (x("nextScene"), (float)Math.Round(find("nextScene").transform.position.y, 3)));
        Assert.All(new[] { "1", "2", "3" }, n => Assert.Equal(-1, find(n).GetComponent<SpriteRenderer>().sortingOrder));
        Assert.Equal(find("position").transform.GetChild(0).position.x, x("MORE-GAMES"), 3);
        Assert.Equal(find("position").transform.GetChild(1).position.x, x("star"), 3);
    }

    [Fact]
    public void TheStoreButtonsOpenTheStorePages()
    {
        Level.Build("Scene-6");
        // One frame lets Start run before the taps, as in begin.
        Host.Frame();
        string opened = printed(() =>
        {
            Level.Tap(find("MORE-GAMES"));
            Level.Tap(find("star"));
        });
        Assert.Contains("open: https://play.google.com/store/apps/developer?id=Example+Studio", opened);
        Assert.Contains("open: https://play.google.com/store/apps/details?id=com.example.tidyupgame&hl=en", opened);
    }

    /// <summary>
    /// Each scene plays through all its steps, up to Next, its ad and "levelSelection".
    /// </summary>
    [Theory]
    [InlineData("Scene-1", "12")]
    [InlineData("Scene-2", "4")]
    [InlineData("Scene-3", "-3.95")]
    [InlineData("Scene-4", "-3.95")]
    [InlineData("Scene-5", "4")]
    [InlineData("Scene-6", "4")]
    public void EachLevelPlaysThroughToTheLevelSelection(string scene, string toolButtonsAt)
    {
        // toolButtonsAt is the report's 0.## form of the x of button "1": 12 where it never moves
        // (Scene-1), else 4 or -3.95 by scene.
        string said = printed(() => Level.Play(scene));
        // Scene-6 gives 7.
        int next = int.Parse(scene.Substring("Scene-".Length)) + 1;
        Assert.Contains($"tool buttons at x {toolButtonsAt}, Active_Levels {next}, scene {scene}", said);
        Assert.Equal(next, PlayerPrefs.GetInt("Active_Levels"));
        Assert.Contains("ad: an interstitial would show here", said);
        Assert.Equal("levelSelection", SceneManager.GetActiveScene().name);
    }

    /// <summary>
    /// Every key of Level.Counts is used, so any scene added there is tested too.
    /// </summary>
    public static TheoryData<string> Scenes => new TheoryData<string>(Level.Counts.Keys);

    [Theory]
    [MemberData(nameof(Scenes))]
    public void EachSceneOpensItsNextStepAtItsOwnWasteCount(string scene)
    {
        GameObject[] waste = begin(scene);
        // All but the last piece are thrown, and the next step must still be shut. In Scene-4, 6
        // of 7 pieces leave button "1" at x 12, and the 7th with the 3 s wait moves it to -3.95.
        Level.ThrowRubbish(waste.Length - 1);
        Assert.False(nextStepOpen(scene));
        Level.DragTo(waste.Last(), Level.Bin.transform.position);
        Host.Wait(3);
        Assert.True(nextStepOpen(scene));
    }

    /// <summary>
    /// This is what each scene opens once its rubbish is in: Scene-1 finishes (Active_Levels 2),
    /// Scene-2 and Scene-5 free toy#1 and enable its marker, Scene-3 enables item1, and Scene-4 and
    /// Scene-6 move the tool buttons to -3.95 and 4.
    /// </summary>
    private static bool nextStepOpen(string scene) => scene switch
    {
        "Scene-1" => PlayerPrefs.GetInt("Active_Levels") == 2,
        "Scene-2" or "Scene-5" => find("toy#1").GetComponent<Drag>() != null && find("toy1").GetComponent<Acceptor>().enabled,
        "Scene-3" => find("item1").GetComponent<tk2dButton>().enabled,
        _ => Math.Abs(x("1") - (scene == "Scene-4" ? -3.95f : 4f)) < 0.01f,
    };

    [Fact]
    public void OnlyWasteCountsInTheBin()
    {
        begin("Scene-2");
        Level.ThrowRubbish(8);
        GameObject item = find("toy#2");
        // toy#2 becomes draggable once all 8 pieces are in; dropped on the bin, it must keep its
        // box and its Drag.
        Level.DragTo(item, Level.Bin.transform.position);
        Assert.True(item.GetComponent<BoxCollider>().enabled);
        Assert.NotNull(item.GetComponent<Drag>());
        // The dust from the last real throw went off during ThrowRubbish's 3 s wait, so active
        // dust here would mean the toy set it off.
        Assert.False(Level.Bin.transform.GetChild(1).gameObject.activeSelf);
    }

    [Fact]
    public void ATapOnADisabledButtonDoesNothing()
    {
        GameObject[] waste = begin("Scene-4");
        // begin's tap already turned the chair's button off, and "2" starts off, so neither tap
        // may change the Drag count (one per waste piece) or open Jaal.
        Level.Tap(find("Chair"));
        Level.Tap(find("2"));
        Assert.Equal(waste.Length, UnityEngine.Object.FindObjectsOfType<Drag>().Length);
        Assert.All(find("Jaal").GetComponentsInChildren<BoxCollider>(), c => Assert.False(c.enabled));
    }

    [Fact]
    public void ReplayingAnEarlierLevelKeepsActiveLevels()
    {
        Level.Build("Scene-1");
        // Active_Levels is raised after Build, which set it to 1; finishing Scene-1 would give 2,
        // and that must not lower it.
        PlayerPrefs.SetInt("Active_Levels", 5);
        Level.PlayLevel();
        Assert.Equal(5, PlayerPrefs.GetInt("Active_Levels"));
    }
}
