/*
 * Runs a makeup or dress-up editing scene for PlayerManager.SelectedMermaid. On start it paints
 * her layered Images from PlayerManager.MermaidData. After that, main buttons pick a category and
 * secondary buttons pick an item inside it, and each choice is written back to MermaidData and
 * shown at once. A category index is used directly as the slot in Mermaid.Images and MermaidData.
 * A main-button click starts the ChangeSecundaryButtons coroutine, which loads the item sprites,
 * sets glow and layout, plays the enter animation and finally clears isInAnimation. That flag and
 * firstTimeEnter together decide which clicks are accepted. Category 4 stores item indexes offset
 * per mermaid, and slots 8 and 9 exclude each other.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class LevelManager : MonoBehaviour
{
    /// <summary>
    /// Tipuri de scene care sunt puse in functii in LevelManager
    /// </summary>
    public enum Scenes
    {
        Makeup,
        Dressup,
        LevelSelector
    }

    /// <summary>
    /// Set in Awake and read by the static ManageBeforeSS, so only the most recently awakened
    /// LevelManager is reached.
    /// </summary>
    public static LevelManager instance;

    [Header("Colors")]
    public Color OnColor;
    public Color GlowColor;

    [Header("Select the current scene")]

    public Scenes CurrentScene; //Currentscene
    /// <summary>
    /// Folder prefix for mermaid sprites in Resources, joined with the slot number and a
    /// parenthesised number.
    /// </summary>
    string currentSceneName; //Numele scenei curente
    /// <summary>
    /// Folder prefix for secondary button sprites in Resources. In LevelSelector it is the literal
    /// text "null".
    /// </summary>
    string currentButoaneSecundarePath; //Path-ul spre butoanele secundare

    public List<Button> MainButtons; //Lista de butoane principale 
    public List<Button> SecondaryButtons; //Lista de butoane Secundare
    public MermaidComponent Mermaid; //Sirena curenta din scena

    Animator SecondaryButtonsAnimator; //Animatia care scoate butoanele Secundare

    /// <summary>
    /// Selected category, which is also the slot in Mermaid.Images and MermaidData. It is -1 in
    /// LevelSelector.
    /// </summary>
    int currentMainButtonIndex; //Index-ul curent al butonului principal
    /// <summary>
    /// Item picked inside the category, or -1 when the current item was just deselected.
    /// </summary>
    int currentSecondaryButtonIndex; //Index-ul curent al butonului secundar

    /// <summary>
    /// True from a main-button click until ChangeSecundaryButtons finishes, so further main-button
    /// clicks are ignored meanwhile.
    /// </summary>
    bool isInAnimation = false;
    /// <summary>
    /// True until the first enter animation plays. Until then main-button clicks skip the repeat
    /// guard and the exit animation.
    /// </summary>
    bool firstTimeEnter = true;

    ScrollRect chenar;

    [Header("Gameobjects to hide before SS")]
    public List<GameObject> Hide;

    private void Awake()
    {
        instance = this;

        if (CurrentScene == Scenes.Makeup)
        {
            // Makeup starts on category 6. Dressup starts on 0, and its main buttons are reached
            // through currentMainButtonIndex - 6.
            currentMainButtonIndex = 6;
            currentSceneName = "Makeup/";
            currentButoaneSecundarePath = "Butoane/Makeup/butoane-makeup-secundare/";
        }
        else if (CurrentScene == Scenes.Dressup)
        {
            currentMainButtonIndex = 0;
            currentSceneName = "Dressup/";
            currentButoaneSecundarePath = "Butoane/Dress Up/butoane-secundare-dress-up/";
        }
        else if (CurrentScene == Scenes.LevelSelector)
        {
            currentMainButtonIndex = -1;
            currentSceneName = "Dressup/";
            currentButoaneSecundarePath = "null";
        }

        // Requires at least one secondary button. The Animator sits two parents above it, and the
        // ScrollRect sits on the Animator's parent.
        SecondaryButtonsAnimator = SecondaryButtons[0].transform.parent.parent.GetComponent<Animator>();
        chenar = SecondaryButtonsAnimator.transform.parent.GetComponent<ScrollRect>();
    }

    void Start()
    {
        StartCoroutine(InitializeScene());
        
    }

    IEnumerator InitializeScene()
    {
        //Afisam sirena in functie de Culorile ei actuale
        for (int i = 0; i < PlayerManager.MermaidData[PlayerManager.SelectedMermaid].Count; i++)
        {
            // Images may hold null entries for slots this scene does not draw. The loop still runs
            // over every MermaidData slot, so Images must be at least as long.
            if (Mermaid.Images[i] == null)
            {
                continue;
            }
            // Slots 8 and 9 are alternatives: if 9 has no chosen item it is hidden, otherwise slot
            // 8 is hidden. Both are then processed normally below.
            if (i == 9)
            {
                if(PlayerManager.MermaidData[PlayerManager.SelectedMermaid][i].Index == -1)
                {
                    Mermaid.Images[i].color = new Color(1, 1, 1, 0);
                }
                else
                {
                    Mermaid.Images[i-1].color = new Color(1, 1, 1, 0);
                }
                
            }

            // Index -1 with Default 0 hides the layer. Default 1 loads the shared sprite numbered
            // 0. Default 2 loads the sprite numbered SelectedMermaid + 1. Any chosen Index n loads
            // number n+1, for example Dressup slot 7 with Index 2 gives "Dressup/7 (3)".
            if (PlayerManager.MermaidData[PlayerManager.SelectedMermaid][i].Index == -1 && PlayerManager.MermaidData[PlayerManager.SelectedMermaid][i].Default == 0)
            {
                Mermaid.Images[i].color = new Color(1, 1, 1, 0);
            }
            else if (PlayerManager.MermaidData[PlayerManager.SelectedMermaid][i].Index == -1 && PlayerManager.MermaidData[PlayerManager.SelectedMermaid][i].Default == 1)
            {
                var rq1 = Resources.LoadAsync<Sprite>(currentSceneName + i + "   (" + 0 + ")");
                while (!rq1.isDone)
                    yield return null;

                Mermaid.Images[i].sprite = rq1.asset as Sprite;
            }

            else if (PlayerManager.MermaidData[PlayerManager.SelectedMermaid][i].Index == -1 && PlayerManager.MermaidData[PlayerManager.SelectedMermaid][i].Default == 2)
            {
                var rq2 = Resources.LoadAsync<Sprite>(currentSceneName + i + "   (" + (PlayerManager.SelectedMermaid + 1) + ")");
                while (!rq2.isDone)
                    yield return null;

                Mermaid.Images[i].sprite = rq2.asset as Sprite;
            }
            else
            {
                var rq3 = Resources.LoadAsync<Sprite>(currentSceneName + i + " (" + (PlayerManager.MermaidData[PlayerManager.SelectedMermaid][i].Index + 1) + ")");
                Debug.Log(currentSceneName + i + " (" + (PlayerManager.MermaidData[PlayerManager.SelectedMermaid][i].Index + 1) + ")");
                while (!rq3.isDone)
                    yield return null;

                Mermaid.Images[i].sprite = rq3.asset as Sprite;
            }
        }

        // Marks loading finished before the half-second wait, then removes the transition overlay
        // and allows the banner ad.
        PlayerManager.finishedLoading = true;

        yield return new WaitForSeconds(.5f);

        GameObject.FindGameObjectWithTag("Tranzitie").transform.GetChild(0).gameObject.SetActive(false);
        LoadingScript.CanLoad = false;
        BannerControl.CanShowBannerAd = true;
        BannerControl.ShowBannerAd();

        if (CurrentScene == Scenes.Dressup)
        {
            // Dress-up plays the main-button entrance from its start. After 0.8 seconds the
            // Animator is disabled, which leaves the buttons free for the color changes in
            // ManageMainButtons.
            MainButtons[0].transform.parent.GetComponent<Animator>().Play("MainButtonsAnimOn", 0, 0);

            yield return new WaitForSeconds(.8f);

            MainButtons[0].transform.parent.GetComponent<Animator>().enabled = false;
        }
    }

    /// <summary>
    /// Functie care se afla pe OnClick pe Unitate
    /// </summary>
    /// <param name="mainButtonIndex"> Index-ul butonului Principal fata de lista de the class (Bottom Down) </param>
    public void MainButtonFunction(int mainButtonIndex)
    {
        AudioManager.instance.PlayClip("categorii");

        // Clicking the current category or clicking during an animation is ignored. Before the
        // first enter animation, though, every click passes.
        if (currentMainButtonIndex == mainButtonIndex || isInAnimation)
        {
            if (firstTimeEnter == false)
            {
                return;
            }
        }
        isInAnimation = true;

        currentMainButtonIndex = mainButtonIndex;

        ManageMainButtons();

        if (firstTimeEnter == false)
        {
            // Secondary buttons are already on screen after the first entry, so they play their
            // exit animation before the new sprites are loaded.
            AnimatieButoaneSecundare(false);
        }
        
        StartCoroutine(ChangeSecundaryButtons(true));
    }

    /// <summary>
    /// Functie care se afla pe OnClick pe butoanele secundare
    /// </summary>
    /// <param name="secundaryButtonIndex"> Index-ul butonului secundar fata de lista de the class (Bottom Down) </param>
    public void SecondaryButtonFunction(int secundaryButtonIndex)
    {
        // Clicking the item that is already stored deselects it by writing -1 through ChangeArt.
        // For category 4 the stored value minus SelectedMermaid*12 is compared. When category 8 is
        // open and slot 9 holds an item, the click counts as a new pick instead, so slot 8 can
        // take over from 9.
        if ((PlayerManager.MermaidData[PlayerManager.SelectedMermaid][currentMainButtonIndex].Index == secundaryButtonIndex || (currentMainButtonIndex == 4 && PlayerManager.MermaidData[PlayerManager.SelectedMermaid][currentMainButtonIndex].Index - (PlayerManager.SelectedMermaid * 12) == secundaryButtonIndex)) && !(currentMainButtonIndex == 8 && PlayerManager.MermaidData[PlayerManager.SelectedMermaid][currentMainButtonIndex+1].Index > -1))
        {
            currentSecondaryButtonIndex = -1;
            ManageGlow(-1);
            ChangeArt();
            return;
        }

       
            AudioManager.instance.PlayClip("particule");

        if (CurrentScene == Scenes.Makeup)
        {
            // Particles get the category index in makeup. In dress-up they get the index less 6,
            // so category 8 gives 2.
            ParticleManager.SpawnParticles(currentMainButtonIndex);
        }
        else if (CurrentScene == Scenes.Dressup)
        {
            ParticleManager.SpawnParticles(currentMainButtonIndex - 6);
        }

        currentSecondaryButtonIndex = secundaryButtonIndex;

        // ChangeArt runs before ManageGlow so that, for category 8, slot 9 is already cleared when
        // the glow checks it.
        ChangeArt();
        ManageGlow(currentSecondaryButtonIndex);
    }

    /// <summary>
    /// Functie care animeaza butoanele secundare
    /// </summary>
    /// <param name="isOn"> Daca animatia este un Enter sau Exit</param>
    public void AnimatieButoaneSecundare(bool isOn)
    {
        // The frame animation ChenarOn plays only once. After that, each entry resets the first
        // child's position to zero and replays the button animation from its start.
        if (isOn == true)
        {
            if (firstTimeEnter == true)
            {
                chenar.transform.parent.GetComponent<Animator>().Play("ChenarOn", 0, 0);
                firstTimeEnter = false;
            }
            SecondaryButtonsAnimator.transform.GetChild(0).localPosition = Vector3.zero;
            SecondaryButtonsAnimator.Play("ButoaneSecundareOn", 0, 0);
        }
        else
        {
            // Stops any scroll momentum before the exit animation plays.
            chenar.StopMovement();
            SecondaryButtonsAnimator.Play("ButoaneSecundareOff", 0, 0);
        }
        
    }

    /// <summary>
    /// Functie care schimba culoarea butonului Principal care e actual Selectat
    /// </summary>
    void ManageMainButtons()
    {
        // Every main button is reset to white. Only dress-up then highlights one, at
        // currentMainButtonIndex - 6; category 9, for example, lights MainButtons[3].
        if(MainButtons.Count == 0) { return; }
        foreach (var item in MainButtons)
        {
            item.GetComponent<Image>().color = new Color(1, 1, 1, 1);
        }

        if (CurrentScene == Scenes.Dressup)
        {
            MainButtons[currentMainButtonIndex - 6].GetComponent<Image>().color = OnColor;
        }
    }

    /// <summary>
    /// Functie care schimba imaginile din butoanele secundare
    /// </summary>
    /// <param name="withAnimation"> Daca se sa dea sau nu animatia de Enter</param>
    public IEnumerator ChangeSecundaryButtons(bool withAnimation)
    {
        if (withAnimation == true)
        {
            // With animation, waits 0.15 seconds after the exit animation started before sprites
            // are replaced.
            yield return new WaitForSeconds(.15f);
        }

        for (int i = 0; i < SecondaryButtons.Count; i++)
        {
            // Button i shows sprite number i+1 of the current category, for example category 7 and
            // button 0 give the path prefix + "7 (1)". Each load is awaited in turn.
            var rq = Resources.LoadAsync<Sprite>(currentButoaneSecundarePath + currentMainButtonIndex + " (" + (i + 1) + ")");
            while (!rq.isDone)
                yield return null;

            SecondaryButtons[i].transform.GetChild(0).GetComponent<Image>().sprite = rq.asset as Sprite;
        }

        // The stored item for this category picks the glowing button. For category 4 the
        // per-mermaid offset is removed: SelectedMermaid 2 with stored 27 gives button 3. A value
        // of -1 stays -1.
        int ActivePos = PlayerManager.MermaidData[PlayerManager.SelectedMermaid][currentMainButtonIndex].Index;
        if (currentMainButtonIndex == 4 && ActivePos != -1)
        {
            ActivePos -= PlayerManager.SelectedMermaid * 12;
        }

        ManageGlow(ActivePos);

        if (CurrentScene == Scenes.Dressup)
        {
            // Categories 11 and 13 use the small 100 by 100 cells. Every other dress-up category
            // uses the tall 125 by 225 cells.
            if (currentMainButtonIndex == 11 || currentMainButtonIndex == 13)
            {
                ChangeContentSize(4);
            }
            else
            {
                ChangeContentSize(2);
            }
        }

        if (withAnimation == true)
        {
            AnimatieButoaneSecundare(true);
        }
        // isInAnimation is cleared only after this last 0.15-second wait, so main-button clicks
        // stay blocked until the whole sequence ends.
        yield return new WaitForSeconds(.15f);

        isInAnimation = false;
    }

    /// <summary>
    /// Any Size other than 2 selects the small-cell layout. The content is reached as the
    /// grandchild of the ScrollRect.
    /// </summary>
    public void ChangeContentSize(int Size)
    {
        GridLayoutGroup GridLayOut = chenar.transform.GetChild(0).GetChild(0).GetComponent<GridLayoutGroup>();

        // If the first item's inner child has been moved, for example by the category 6 offset
        // below, every inner child is put back to zero.
        if (GridLayOut.transform.GetChild(0).GetChild(0).localPosition.y != 0)
        {
            foreach (Transform item in GridLayOut.transform)
            {
                item.GetChild(0).localPosition = Vector3.zero;
            }
        }
        

        if (Size == 2)
        {
            GridLayOut.padding.right = 15;
            GridLayOut.padding.top = 75;

            // Category 6 gets different padding, and each item's inner child is lowered to y =
            // -25.
            if (currentMainButtonIndex != 6)
            {
                GridLayOut.padding.bottom = 60;
            }
            else
            {
                GridLayOut.padding.bottom = 90;
                GridLayOut.padding.top = 60;

                foreach (Transform item in GridLayOut.transform)
                {
                    item.GetChild(0).localPosition = new Vector3(0, -40 + 15, 0);
                }
            }

            GridLayOut.cellSize = new Vector2(125, 225);
            GridLayOut.spacing = new Vector2(0, 25);
            // Turning the GridLayoutGroup off and on again makes it redo its layout with the new
            // values. The small-cell branch does not do this.
            GridLayOut.enabled = false;
            GridLayOut.enabled = true;
        }
        else
        {
            GridLayOut.padding.right = 20;
            GridLayOut.padding.top = 50;
            GridLayOut.padding.bottom = 50;
            GridLayOut.cellSize = new Vector2(100, 100);
            GridLayOut.spacing = new Vector2(0, 30);
        }
    }

    /// <summary>
    /// Functia de reset al Makeup-ului si Dress Up-ului
    /// </summary>
    public void ResetMakeup()
    {
        // Every slot with a drawn image gets Index -1, and its Default is kept. The scene is then
        // reloaded so InitializeScene draws the defaults.
        for (int i = 0; i < Mermaid.Images.Count; i++)
        {
            if(Mermaid.Images[i] == null)
            {
                continue;
            }
            //Setam datele INRAM
            ChangeImgDetails(PlayerManager.SelectedMermaid, i, -1);
        }

        //Incarcam iarasi scena curenta
        if (CurrentScene == Scenes.Makeup)
        {
            // Build index 2 is reloaded for makeup and 3 for dress-up. Other scenes change the
            // data but reload nothing.
            PlayerManager._instance.LoadScene(2,true);
        }
        else if (CurrentScene == Scenes.Dressup)
        {
            PlayerManager._instance.LoadScene(3, true);
        }
    }

    /// <summary>
    /// Functia care schimba datele INRAM, le schimba de ordinul "MermaidData"
    /// </summary>
    /// <param name="MermaidIndex"> Index-ul sirenei care se schimba</param>
    /// <param name="CategoryIndex"> Index-ul categoriei principale</param>
    /// <param name="index"> Index-ul pe care il luam din lista de the class (Bottom Down) </param>
    void ChangeImgDetails(int MermaidIndex, int CategoryIndex, int index)
    {
        // ImageDetails is a struct and the list indexer returns a copy, so a fresh value is built,
        // keeping Default, and assigned back.
        PlayerManager.ImageDetails ChangedDetails;
        ChangedDetails.Index = index;
        ChangedDetails.Default = PlayerManager.MermaidData[MermaidIndex][CategoryIndex].Default;

        PlayerManager.MermaidData[MermaidIndex][CategoryIndex] = ChangedDetails;
    }

    public void ChangeArt()
    {
        Debug.Log(currentSecondaryButtonIndex);

        // Any action in category 8 clears slot 9's item, shows layer 8 and hides layer 9.
        if (currentMainButtonIndex == 8)
        {
            ChangeImgDetails(PlayerManager.SelectedMermaid, 9, -1);
            Mermaid.Images[currentMainButtonIndex].color = new Color(1, 1, 1, 1);
            Mermaid.Images[currentMainButtonIndex + 1].color = new Color(1, 1, 1, 0);
        }
        // For category 9, picking an item shows layer 9 over layer 8, and deselecting shows layer
        // 8 again. Slot 8's stored data is not changed here.
        if(currentMainButtonIndex == 9)
        {
            if(currentSecondaryButtonIndex >= 0)
            {
                Mermaid.Images[currentMainButtonIndex].color = new Color(1, 1, 1, 1);
                Mermaid.Images[currentMainButtonIndex - 1].color = new Color(1, 1, 1, 0);
            }
            else
            {
                Mermaid.Images[currentMainButtonIndex - 1].color = new Color(1, 1, 1, 1);
                Mermaid.Images[currentMainButtonIndex].color = new Color(1, 1, 1, 0);
            }
        }

        int Value;
        if (currentSecondaryButtonIndex > -1)
        {
            Value = currentSecondaryButtonIndex;  
        }
        else
        {
            Value = -1;
        }


        // Category 4 stores item indexes offset by SelectedMermaid*12: mermaid 2 picking button 3
        // stores 27, and that value then loads sprite 28.
        if(currentMainButtonIndex == 4 && Value > -1)
        {
            Value += PlayerManager.SelectedMermaid * 12;
        }
        ChangeImgDetails(PlayerManager.SelectedMermaid, currentMainButtonIndex, Value);

        // These branches follow the same Default rules as InitializeScene but load synchronously.
        // Only a chosen item resets alpha to 1, so a layer hidden by Default 0 stays hidden when
        // reset to Default 1 or 2.
        if(Value == -1 && PlayerManager.MermaidData[PlayerManager.SelectedMermaid][currentMainButtonIndex].Default == 0)
        {
            Mermaid.Images[currentMainButtonIndex].color = new Color(1, 1, 1, 0);
        }
        else if(Value == -1 && PlayerManager.MermaidData[PlayerManager.SelectedMermaid][currentMainButtonIndex].Default == 1)
        {
            Mermaid.Images[currentMainButtonIndex].sprite = Resources.Load<Sprite>(currentSceneName + currentMainButtonIndex + "   (" + 0 + ")");
        }
        else if (Value == -1 && PlayerManager.MermaidData[PlayerManager.SelectedMermaid][currentMainButtonIndex].Default == 2)
        {
            Mermaid.Images[currentMainButtonIndex].sprite = Resources.Load<Sprite>(currentSceneName + currentMainButtonIndex + "   (" + (PlayerManager.SelectedMermaid + 1) + ")");
        }
        else
        {
            Mermaid.Images[currentMainButtonIndex].sprite = Resources.Load<Sprite>(currentSceneName + currentMainButtonIndex + " (" + (Value + 1 )+ ")");
            Mermaid.Images[currentMainButtonIndex].color = new Color(1, 1, 1, 1);
        }
    }
    
    public void LoadLevel(int buildIndex)
    {
        PlayerManager._instance.LoadScene(buildIndex, true);
    }

    /// <summary>
    /// Calls SetActive(isOn) on every object in the current instance's Hide list, so false hides
    /// them and true shows them again.
    /// </summary>
    public static void ManageBeforeSS(bool isOn)
    {
        foreach (var item in instance.Hide)
        {
            item.gameObject.SetActive(isOn);
        }
    }

    /// <summary>
    /// Functie care schimba culoarea imaginii secundare selectate
    /// </summary>
    /// <param name="ActivePos">Index-ul in lista Secundary Buttons</param>
    void ManageGlow(int ActivePos)
    {
        for (int i = 0; i < SecondaryButtons.Count; i++)
        {
            // The button at ActivePos gets GlowColor and every other button is made fully
            // transparent. With -1 all of them are cleared.
            if (i == ActivePos)
            {
                SecondaryButtons[i].GetComponent<Image>().color = GlowColor;
            }
            else
            {
                SecondaryButtons[i].GetComponent<Image>().color = new Color(0,0,0,0);
            }
        }

        if (ActivePos == -1) { return; }

        // In category 8, when slot 9 holds an item, slot 8's stored pick shows no glow; otherwise
        // it keeps the glow.
        if (currentMainButtonIndex == 8 && PlayerManager.MermaidData[PlayerManager.SelectedMermaid][9].Index > -1)
        {
            SecondaryButtons[ActivePos].GetComponent<Image>().color = new Color(0, 0, 0, 0);
        }
        
        if (currentMainButtonIndex == 8 && PlayerManager.MermaidData[PlayerManager.SelectedMermaid][9].Index == -1)
        {
            SecondaryButtons[ActivePos].GetComponent<Image>().color = GlowColor;
        }
    }

}
