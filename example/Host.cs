/*
 * Builds the game's four scenes out of plain objects, wires each button's click to the game's
 * scripts, and drives the simulated engine for the example program and the tests. Launch registers
 * one builder per build index in Engine.Scenes, then loads scene 0 and runs frames. Every later
 * LoadScene calls the matching builder again, so a scene is always rebuilt from nothing. Tap finds
 * an active button by name and runs its handler inside Engine.Try. Screen reports the scene, the
 * visible images, and the sounds and particles, and empties their records so the next call shows
 * only what came after.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Does the engine's part: builds the four scenes with the inspector's values, runs frames,
/// delivers taps and shows the screen.
/// </summary>
public static class Host
{
    /// <summary>
    /// Starts the game with its data files in that folder: loads scene 0 and runs three seconds.
    /// </summary>
    public static void Launch(string dataPath)
    {
        // CreateDirectory leaves an existing folder and its files alone, so relaunching on the
        // same folder keeps what the game saved there.
        Directory.CreateDirectory(dataPath);
        Application.streamingAssetsPath = dataPath;
        // Reset drops every root, even those kept by DontDestroyOnLoad, so nothing of an earlier
        // launch in this process survives; it leaves the scripts' static fields as they are.
        Engine.Reset();
        Engine.Scenes[0] = Home;
        Engine.Scenes[1] = Gallery;
        // Makeup covers categories 0 to 5 (first 0, count 6) and its Next button loads scene 3;
        // Dressup covers 6 to 14 (6 + 9 = 15) and its Done button returns to scene 1, the gallery.
        Engine.Scenes[2] = () => Editor(LevelManager.Scenes.Makeup, 0, 6, "Next", 3);
        Engine.Scenes[3] = () => Editor(LevelManager.Scenes.Dressup, 6, 9, "Done", 1);
        // The load builds scene 0 and sends Awake at once; Start only runs in the first frame of
        // Run.
        SceneManager.LoadScene(0);
        Run(3);
    }

    /// <summary>
    /// Runs that many simulated seconds of frames.
    /// </summary>
    public static void Run(float seconds)
    {
        // Rounding means a quotient a hair off a whole number still gives that number: 3 seconds
        // at 1/30 s per frame gives 90 frames.
        for (int frame = 0; frame < Math.Round(seconds / Time.deltaTime); frame++)
        {
            Engine.Frame();
        }
    }

    /// <summary>
    /// Clicks the active button of that name, or of that Parent/Name.
    /// </summary>
    public static bool Tap(string tap)
    {
        // Objects(true) skips every subtree under an inactive object, so hidden buttons can't be
        // tapped. The first match in root order wins, which is why three buttons named
        // ResetMermaid need the Parent/Name form.
        Button button = Engine.Objects(true).Select(g => g.GetComponent<Button>()).FirstOrDefault(b => b != null
            && (b.gameObject.name == tap || b.transform.parent != null && b.transform.parent.gameObject.name + "/" + b.gameObject.name == tap));
        if (button == null)
        {
            Console.WriteLine("No active button " + tap);
            return false;
        }
        // Try logs a throwing handler and returns false, so false means either no button or a
        // failed click.
        return Engine.Try(() =>
        {
            button.onClick();
            return true;
        });
    }

    /// <summary>
    /// The scene, the loading screen, the banner, each visible image, and the sounds and particle
    /// effects played since the last call.
    /// </summary>
    public static string Screen()
    {
        // Each of the four scene builders calls Tranzitie first, so an active tagged root exists
        // in every scene; child 0 is LoadingScreen.
        bool loading = GameObject.FindGameObjectWithTag("Tranzitie").transform.GetChild(0).gameObject.activeSelf;
        StringBuilder screen = new StringBuilder("Scene " + SceneManager.GetActiveScene().buildIndex + ", loading screen "
            + (loading ? "on" : "off") + ", banner " + (BannerControl.IsShowing ? "on" : "off") + "\n");
        foreach (GameObject shown in Engine.Objects(true))
        {
            Image image = shown.GetComponent<Image>();
            // Images with alpha 0 are left out, as are those inside inactive subtrees.
            if (image != null && image.color.a > 0)
            {
                Color c = image.color;
                // Opaque white is an Image's starting colour, so only tinted images print a
                // colour; InvariantCulture keeps a decimal point in any locale.
                string colour = c.r == 1 && c.g == 1 && c.b == 1 && c.a == 1 ? "" : string.Format(CultureInfo.InvariantCulture, " ({0}, {1}, {2}, {3})", c.r, c.g, c.b, c.a);
                screen.Append("  " + shown.name + ": " + (image.sprite == null ? "-" : image.sprite.name) + colour + "\n");
            }
            AudioSource audio = shown.GetComponent<AudioSource>();
            if (audio != null)
            {
                audio.Played.ForEach(clip => screen.Append("  sound " + clip.name + "\n"));
                // Clearing after printing makes each Screen call list only the sounds since the
                // last one; the particle count below is reset for the same reason.
                audio.Played.Clear();
            }
            ParticleSystem particles = shown.GetComponent<ParticleSystem>();
            if (particles != null && particles.Plays > 0)
            {
                screen.Append("  particles " + shown.name + "\n");
                particles.Plays = 0;
            }
        }
        return screen.ToString();
    }

    /// <summary>
    /// A new GameObject starts as a root; setting its parent moves it out of the roots into the
    /// parent's children.
    /// </summary>
    static GameObject Make(string name, GameObject parent)
    {
        GameObject made = new GameObject(name);
        if (parent != null)
        {
            made.transform.parent = parent.transform;
        }
        return made;
    }

    static Button Click(string name, GameObject parent, Action onClick)
    {
        Button button = Make(name, parent).AddComponent<Button>();
        button.onClick = onClick;
        return button;
    }

    /// <summary>
    /// The root tagged "Tranzitie": child 0 is the loading screen, shown as the scene opens, with its bar.
    /// </summary>
    static void Tranzitie()
    {
        GameObject root = Make("Tranzitie", null);
        root.tag = "Tranzitie";
        // LoadingBar is nested under LoadingScreen, so the root has one child and GetChild(0) is
        // the loading screen.
        Make("LoadingBar", Make("LoadingScreen", root)).AddComponent<LoadingScript>();
    }

    /// <summary>
    /// A mermaid whose images draw the categories from first up to last, and null for the others.
    /// </summary>
    static MermaidComponent Mermaid(GameObject parent, string prefix, int first, int last)
    {
        MermaidComponent mermaid = Make("Mermaid", parent).AddComponent<MermaidComponent>();
        // Exactly 15 entries, so the list index is the category number. Example: first 6, last 15
        // leaves 0 to 5 null and makes "Layer 6" to "Layer 14"; the prefix gives the gallery names
        // such as "Mermaid2 Layer 3".
        mermaid.Images = Enumerable.Range(0, 15).Select(c => c < first || c >= last ? null : Make(prefix + "Layer " + c, mermaid.gameObject).AddComponent<Image>()).ToList();
        return mermaid;
    }

    /// <summary>
    /// The item panel as LevelManager walks it: panel (Animator), ScrollRect, Animator,
    /// GridLayoutGroup, the item buttons, each with its icon.
    /// </summary>
    static List<Button> Items(GameObject panel, LevelManager level, int count)
    {
        panel.AddComponent<Animator>();
        GameObject scroll = Make("Scroll", panel);
        scroll.AddComponent<ScrollRect>();
        GameObject content = Make("Content", scroll);
        content.AddComponent<Animator>();
        GameObject grid = Make("Grid", content);
        grid.AddComponent<GridLayoutGroup>();
        return Enumerable.Range(0, count).Select(i =>
        {
            // Select passes each button its own i, so Item3's click calls
            // SecondaryButtonFunction(3).
            Button item = Click("Item" + i, grid, () => level.SecondaryButtonFunction(i));
            // The background starts transparent; the tests expect an item that is not chosen to
            // stay at alpha 0.
            item.gameObject.AddComponent<Image>().color = new Color(0, 0, 0, 0);
            Make("Item" + i + " icon", item.gameObject).AddComponent<Image>();
            return item;
        }).ToList();
    }

    static void Home()
    {
        Tranzitie();
        GameObject managers = Make("Managers", null);
        managers.AddComponent<PlayerManager>();
        managers.AddComponent<AudioSource>();
        // The tests look for the clip names "categorii" and "particule" among the sounds played.
        // The AudioSource sits on the same object, where AudioManager.Awake looks for it.
        managers.AddComponent<AudioManager>().Clips = new List<AudioClip> { new AudioClip { name = "categorii" }, new AudioClip { name = "particule" } };
        LevelManager level = Make("LevelManager", null).AddComponent<LevelManager>();
        level.CurrentScene = LevelManager.Scenes.LevelSelector;
        level.MainButtons = new List<Button>();
        level.Hide = new List<GameObject>();
        level.Mermaid = Mermaid(level.gameObject, "", 0, 15);
        GameObject panel = Make("ItemPanel", level.gameObject);
        // The home panel starts inactive and gets a single item button.
        panel.SetActive(false);
        level.SecondaryButtons = Items(panel, level, 1);
        Click("Play", null, () => level.LoadLevel(1));
    }

    static void Gallery()
    {
        Tranzitie();
        Make("Black", null).AddComponent<Image>().color = new Color(0, 0, 0, 0);
        GameObject gallery = Make("Gallery", null);
        LevelSelectManager select = gallery.AddComponent<LevelSelectManager>();
        FullSizeManger full = gallery.AddComponent<FullSizeManger>();
        full.Mermaids = new List<MermaidComponent>();
        foreach (int i in Enumerable.Range(0, 3))
        {
            // foreach gives each closure its own i, so the button Mermaid2 selects index 1: names
            // count from one, indices from zero.
            GameObject parent = Click("Mermaid" + (i + 1), null, () => select.SelectMermaid(i)).gameObject;
            full.Mermaids.Add(Mermaid(parent, parent.name + " ", 0, 15));
            Click("ResetMermaid", parent, () => full.ResetMermaid(i)).gameObject.AddComponent<Image>();
        }
    }

    /// <summary>
    /// Makeup or Dressup: count categories from first, with as many particle effects.
    /// </summary>
    static void Editor(LevelManager.Scenes scene, int first, int count, string next, int nextScene)
    {
        Tranzitie();
        ParticleManager particles = Make("ParticleManager", null).AddComponent<ParticleManager>();
        // One effect per category of the scene, indexed from 0: in Makeup, Category4's choice
        // plays Effect4.
        particles.Particles = Enumerable.Range(0, count).Select(i => Make("Effect" + i, particles.gameObject).AddComponent<ParticleSystem>()).ToList();
        LevelManager level = Make("LevelManager", null).AddComponent<LevelManager>();
        level.CurrentScene = scene;
        level.OnColor = new Color(1, 0.6f, 0.8f, 1);
        level.GlowColor = new Color(1, 0.9f, 0.3f, 1);
        level.Mermaid = Mermaid(level.gameObject, "", first, first + count);
        GameObject categories = Make("Categories", level.gameObject);
        categories.AddComponent<Animator>();
        // Category buttons keep the global category number, so Dressup has Category6 to
        // Category14.
        level.MainButtons = Enumerable.Range(first, count).Select(c =>
        {
            Button category = Click("Category" + c, categories, () => level.MainButtonFunction(c));
            category.gameObject.AddComponent<Image>();
            return category;
        }).ToList();
        GameObject panel = Make("ItemPanel", level.gameObject);
        level.SecondaryButtons = Items(panel, level, 12);
        // Hide is the list ManageBeforeSS switches off and on around a screenshot.
        level.Hide = new List<GameObject> { categories, panel };
        Click("Reset", null, level.ResetMakeup);
        Click(next, null, () => level.LoadLevel(nextScene));
    }
}
