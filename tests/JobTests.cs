/*
 * Runs the game through Host one job at a time: each test starts with NewGame for a fresh folder
 * and the scripts' statics as a new process has them, launches, taps buttons by name, and checks
 * objects, PlayerManager's data and the saved files. The Tap helper fails at once on a missing
 * button and then runs three seconds, so scene loads and routines finish before the next tap.
 * Tests that relaunch on the same folder check what the game saved there.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

// The scripts keep static state, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// One test a job of the design, through example/'s scenes and taps.
/// </summary>
public class JobTests
{
    /// <summary>
    /// Fifteen comma-separated values, the count per line that the first test checks, used as a
    /// whole line of playerData.txt.
    /// </summary>
    const string Defaults = "-1.0,-1.0,-1.1,-1.2,-1.2,-1.2,-1.2,-1.2,-1.2,-1.0,-1.0,-1.0,-1.0,-1.0,-1.2";

    /// <summary>
    /// A new data folder, and the scripts' statics as a new process has them.
    /// </summary>
    static string NewGame(params string[] playerData)
    {
        string dir = Directory.CreateTempSubdirectory().FullName;
        // With no lines given, no playerData.txt exists, so the game starts from its own data; the
        // first test checks that it then writes 3 lines.
        if (playerData.Length > 0)
        {
            File.WriteAllLines(Path.Combine(dir, "playerData.txt"), playerData);
        }
        // These statics would otherwise carry over from the last test, since Engine.Reset does not
        // touch them.
        PlayerManager.SelectedMermaid = 0;
        PlayerManager.LastPlayedMermaid = -1;
        PlayerManager.LoadingBarProgression = -145;
        LoadingScript.CanLoad = true;
        BannerControl.CanShowBannerAd = false;
        // A new interstitial is not loaded, so none shows unless a test sets Loaded itself.
        AdMob.interstitial = new InterstitialAd();
        return dir;
    }

    static void Tap(params string[] taps)
    {
        foreach (string tap in taps)
        {
            Assert.True(Host.Tap(tap), tap);
            // Three seconds let a scene load and its loading screen finish before the next tap.
            Host.Run(3);
        }
    }

    static Image Find(string name)
    {
        // GameObject.Find sees only active objects, so this throws for a hidden or missing one.
        return GameObject.Find(name).GetComponent<Image>();
    }

    static PlayerManager.ImageDetails Data(int mermaid, int category)
    {
        return PlayerManager.MermaidData[mermaid][category];
    }

    static int Scene()
    {
        return SceneManager.GetActiveScene().buildIndex;
    }

    static GameObject LoadingScreen()
    {
        return GameObject.FindGameObjectWithTag("Tranzitie").transform.GetChild(0).gameObject;
    }

    [Fact]
    public void LooksAndSettingsAreKeptBetweenLaunches()
    {
        string dir = NewGame();
        Host.Launch(dir);
        string[] lines = File.ReadAllLines(Path.Combine(dir, "playerData.txt"));
        Assert.Equal(3, lines.Length);
        Assert.All(lines, line => Assert.Equal(15, line.Split(',').Length));
        Assert.Equal(new[] { "Sound:1", "CanShowRatingsBtn:0" }, File.ReadAllLines(Path.Combine(dir, "settings.txt")));

        Tap("Play", "Mermaid1", "Category2", "Item5");
        // The line read right after shows that pausing alone saved the choice of Item5 in category
        // 2 for the first mermaid.
        Engine.Pause(true);
        Assert.StartsWith("-1.0,-1.0,5.1,", File.ReadAllLines(Path.Combine(dir, "playerData.txt"))[0]);
        Tap("Item6");
        Application.Quit();

        // The folder NewGame returns is ignored: it only resets the statics, and the same folder
        // is launched again.
        NewGame();
        Host.Launch(dir);
        Assert.Equal(6, Data(0, 2).Index);
        Assert.Equal("Dressup/2 (7)", Find("Layer 2").sprite.name);

        File.WriteAllLines(Path.Combine(dir, "settings.txt"), new[] { "Sound:0", "CanShowRatingsBtn:0" });
        NewGame();
        Host.Launch(dir);
        Tap("Play", "Mermaid1", "Category2");
        // With Sound:0 saved, PlayClip plays nothing, so even Category2's tap leaves the record
        // empty.
        Assert.Empty(GameObject.Find("Managers").GetComponent<AudioSource>().Played);
    }

    [Fact]
    public void HomeDrawsTheSelectedMermaidAndPlayOpensTheGallery()
    {
        string dir = NewGame(Defaults, "-1.0,-1.0,-1.1,-1.2,-1.2,-1.2,2.2,-1.2,-1.2,-1.0,-1.0,-1.0,-1.0,-1.0,-1.2", Defaults);
        // Set before launch, so the home scene draws the file's second line.
        PlayerManager.SelectedMermaid = 1;
        Host.Launch(dir);
        Assert.Equal(0, Find("Layer 0").color.a);
        Assert.Equal("Dressup/2   (0)", Find("Layer 2").sprite.name);
        Assert.Equal("Dressup/3   (2)", Find("Layer 3").sprite.name);
        Assert.Equal("Dressup/6 (3)", Find("Layer 6").sprite.name);
        // After three seconds the loading screen is already gone and the banner is up.
        Assert.False(LoadingScreen().activeSelf);
        Assert.True(BannerControl.IsShowing);

        Tap("Play");
        Assert.Equal(1, Scene());
    }

    [Fact]
    public void GalleryDrawsEachMermaidAndResetsOne()
    {
        string dir = NewGame(Defaults, "-1.0,-1.0,-1.1,3.2,-1.2,-1.2,-1.2,-1.2,1.2,0.1,-1.0,-1.0,-1.0,-1.0,-1.2", Defaults);
        Host.Launch(dir);
        Tap("Play");
        Assert.Equal(0, Find("Mermaid1 Layer 0").color.a);
        Assert.Equal("Dressup/2   (0)", Find("Mermaid3 Layer 2").sprite.name);
        Assert.Equal("Dressup/3   (3)", Find("Mermaid3 Layer 3").sprite.name);
        Assert.Equal("Dressup/3 (4)", Find("Mermaid2 Layer 3").sprite.name);
        Assert.Equal(0, Find("Mermaid2 Layer 8").color.a);
        Assert.Equal("Dressup/9 (1)", Find("Mermaid2 Layer 9").sprite.name);
        Assert.Equal(0, Find("Mermaid1 Layer 9").color.a);
        // Only Mermaid2's line differs from Defaults, and only her reset button is expected to
        // show.
        Transform reset = GameObject.Find("Mermaid2").transform.Find("ResetMermaid");
        Assert.True(reset.gameObject.activeSelf);
        Assert.False(GameObject.Find("Mermaid1").transform.Find("ResetMermaid").gameObject.activeSelf);

        Tap("Mermaid2/ResetMermaid");
        // Resetting clears every Index to -1 but keeps the defaults, so Layer 3 falls back to its
        // default sprite.
        Assert.All(PlayerManager.MermaidData[1], details => Assert.Equal(-1, details.Index));
        Assert.Equal(2, Data(1, 3).Default);
        Assert.Equal("Dressup/3   (2)", Find("Mermaid2 Layer 3").sprite.name);
        Assert.Equal(1, Find("Mermaid2 Layer 8").color.a);
        Assert.Equal(0, Find("Mermaid2 Layer 9").color.a);
        Assert.False(reset.gameObject.activeSelf);
    }

    /// <summary>
    /// Taps a mermaid and runs frames until her scene opens; true when the black screen came first.
    /// </summary>
    static bool BlackBeforeMakeup(string mermaid)
    {
        // Found before the tap, while the gallery is still active; frames run one at a time so the
        // black image's alpha is sampled every frame.
        Image black = Find("Black");
        bool seen = false;
        Assert.True(Host.Tap(mermaid));
        // The 300-frame cap, ten simulated seconds, ends the loop if the scene never changes.
        for (int frame = 0; frame < 300 && Scene() == 1; frame++)
        {
            Engine.Frame();
            // The flag latches, so a black frame anywhere before the load counts.
            seen |= black.color.a == 1;
        }
        Host.Run(3);
        return seen;
    }

    [Fact]
    public void PickingAMermaidOpensMakeupForHer()
    {
        string dir = NewGame();
        Host.Launch(dir);
        Tap("Play");
        // The first pick opens Makeup with no black screen and no ad.
        Assert.False(BlackBeforeMakeup("Mermaid3"));
        Assert.Equal(2, Scene());
        Assert.Equal(2, PlayerManager.SelectedMermaid);
        Assert.Equal("Makeup/3   (3)", Find("Layer 3").sprite.name);
        Assert.Equal("categorii", GameObject.Find("Managers").GetComponent<AudioSource>().Played.Single().name);
        Assert.False(PlayerManager.canShowRateBtn);

        Tap("Next", "Done");
        // Loaded is set by hand; the ad class never loads one.
        AdMob.interstitial.Loaded = true;
        Assert.True(BlackBeforeMakeup("Mermaid1"));
        Assert.True(AdMob.interstitial.Shown);
        Assert.Equal(0, PlayerManager.SelectedMermaid);
        Assert.True(PlayerManager.canShowRateBtn);
        Application.Quit();
        // The rating flag set on the second pick is saved as the second line of settings.txt when
        // the game quits.
        Assert.Equal("CanShowRatingsBtn:1", File.ReadAllLines(Path.Combine(dir, "settings.txt"))[1]);
    }

    [Fact]
    public void ACategoryOpensItsItemsWithTheChosenOneGlowing()
    {
        Host.Launch(NewGame());
        Tap("Play", "Mermaid1", "Category2", "Item4", "Category3");
        // Item4 stays unhighlighted while another category's items show; reopening Category2 makes
        // it glow.
        Assert.Equal(0, Find("Item4").color.a);
        Tap("Category2");
        Assert.Equal("Butoane/Makeup/butoane-makeup-secundare/2 (12)", Find("Item11 icon").sprite.name);
        Assert.Equal(LevelManager.instance.GlowColor, Find("Item4").color);
        Assert.Equal(0, Find("Item3").color.a);
        Assert.Equal("ChenarOn", GameObject.Find("ItemPanel").GetComponent<Animator>().State);
        Assert.Equal("ButoaneSecundareOn", GameObject.Find("Content").GetComponent<Animator>().State);

        Tap("Next", "Category11");
        Assert.Equal(LevelManager.instance.OnColor, Find("Category11").color);
        // Only the tapped category takes OnColor; the others keep full green.
        Assert.Equal(1, Find("Category6").color.g);
        Assert.Equal(100, GameObject.Find("Grid").GetComponent<GridLayoutGroup>().cellSize.x);
        Tap("Category12");
        Assert.Equal(225, GameObject.Find("Grid").GetComponent<GridLayoutGroup>().cellSize.y);
        Assert.Equal("Butoane/Dress Up/butoane-secundare-dress-up/12 (1)", Find("Item0 icon").sprite.name);
    }

    [Fact]
    public void AnItemGoesOnAndTheSameTapTakesItOff()
    {
        Host.Launch(NewGame());
        Tap("Play", "Mermaid2", "Category4", "Item3");
        Assert.Equal(15, Data(1, 4).Index);
        Assert.Equal("Makeup/4 (16)", Find("Layer 4").sprite.name);
        Assert.Equal(1, GameObject.Find("Effect4").GetComponent<ParticleSystem>().Plays);
        Assert.Equal("particule", GameObject.Find("Managers").GetComponent<AudioSource>().Played.Last().name);
        // Tapping the chosen item again takes it off: Index goes back to -1 and the layer shows
        // its default sprite.
        Tap("Item3");
        Assert.Equal(-1, Data(1, 4).Index);
        Assert.Equal("Makeup/4   (2)", Find("Layer 4").sprite.name);

        // 8 and 9 exclude each other: a choice in 9 covers 8, and 8 again takes its place.
        Tap("Next", "Category8", "Item1", "Category9", "Item0");
        Assert.Equal(0, Find("Layer 8").color.a);
        Assert.Equal("Dressup/9 (1)", Find("Layer 9").sprite.name);
        Tap("Category8");
        // Category 8's earlier choice no longer glows once category 9's choice has covered it.
        Assert.Equal(0, Find("Item1").color.a);
        Tap("Item1");
        Assert.Equal(1, Data(1, 8).Index);
        Assert.Equal(-1, Data(1, 9).Index);
        Assert.Equal(1, Find("Layer 8").color.a);
        Assert.Equal(0, Find("Layer 9").color.a);
    }

    [Fact]
    public void ResetClearsWhatTheSceneDrawsAndReloadsIt()
    {
        Host.Launch(NewGame());
        Tap("Play", "Mermaid1", "Category3", "Item2", "Next", "Category7", "Item1");
        LevelManager before = LevelManager.instance;
        Tap("Reset");
        // Reset clears only what Dressup draws: category 7 goes back to Index -1 with its default,
        // while Makeup's category 3 keeps its choice.
        Assert.Equal(new PlayerManager.ImageDetails { Index = -1, Default = 2 }, Data(0, 7));
        Assert.Equal(2, Data(0, 3).Index);
        Assert.Equal(3, Scene());
        // The scene is loaded again, so a new LevelManager replaces the old one.
        Assert.NotSame(before, LevelManager.instance);
        Assert.Equal("Dressup/7   (1)", Find("Layer 7").sprite.name);
    }

    [Fact]
    public void LoadingShowsTheMovingBarAndIgnoresASecondLoad()
    {
        Host.Launch(NewGame());
        float start = PlayerManager.LoadingBarProgression;
        Assert.True(Host.Tap("Play"));
        // One second in, the load is still running: the loading screen shows, the banner is hidden
        // and the bar has moved right from its start.
        Host.Run(1);
        Assert.True(LoadingScreen().activeSelf);
        Assert.False(BannerControl.IsShowing);
        Assert.True(GameObject.Find("LoadingBar").transform.localPosition.x > start);
        // A second load asked for during the first is ignored: four seconds later the gallery is
        // open, not scene 2.
        LevelManager.instance.LoadLevel(2);
        Host.Run(4);
        Assert.Equal(1, Scene());
    }

    [Fact]
    public void ScreenshotHidesAndShowsTheListedObjects()
    {
        Host.Launch(NewGame());
        Tap("Play", "Mermaid1");
        // Switching off the Hide list makes both objects inactive, so Find no longer sees them;
        // true brings them back.
        LevelManager.ManageBeforeSS(false);
        Assert.Null(GameObject.Find("Categories"));
        Assert.Null(GameObject.Find("ItemPanel"));
        LevelManager.ManageBeforeSS(true);
        Assert.NotNull(GameObject.Find("Categories"));
        Assert.NotNull(GameObject.Find("ItemPanel"));
    }
}
