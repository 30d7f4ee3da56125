/*
 * Shows every mermaid's saved look on start by applying the ImageDetails in
 * PlayerManager.MermaidData to her layered UI Images, and lets the player reset one mermaid. Start
 * runs the InitializeImages coroutine over all mermaids. ResetMermaid clears one mermaid's Index
 * values and reruns the same coroutine for her alone. Sprites load asynchronously from Resources.
 * Slots 8 and 9 are treated as alternatives, so only one of them stays visible. The Changed flag
 * is shared across the loop and decides whether each mermaid's reset button is shown.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class FullSizeManger : MonoBehaviour
{

    /// <summary>
    /// Element i pairs with PlayerManager.MermaidData[i], and Images[a] pairs with
    /// MermaidData[i][a]. Each mermaid needs at least ten images, because slot a+1 is read when a
    /// is 8.
    /// </summary>
    public List<MermaidComponent> Mermaids;
    /// <summary>
    /// Set while one mermaid is processed if any slot holds a chosen item, or if slot 9 does. It is
    /// read and then cleared after each mermaid.
    /// </summary>
    bool Changed = false;

    // Start is called before the first frame update
    void Start()
    {
        StartCoroutine(InitializeImages(true));
    }

    IEnumerator InitializeImages(bool allMermaids, int selectedMermaid = 0)
    {
        int startIndex;
        int endIndex;
        // With allMermaids the range is 0 to Mermaids.Count. Otherwise it is the single index
        // selectedMermaid, for example 2 to 3 for mermaid 2.
        if (allMermaids == true)
        {
            startIndex = 0;
            endIndex = Mermaids.Count;
        }
        else
        {
            startIndex = selectedMermaid;
            endIndex = selectedMermaid + 1;
        }
        for (int i = startIndex; i < endIndex; i++)
        {
            for (int a = 0; a < Mermaids[i].Images.Count; a++)
            {
                // In the full pass, if slot 9 holds a chosen item then slot 8 is hidden; otherwise
                // slot 9 is hidden. Slot 8 still goes through the branches below, which may change
                // its sprite but never its alpha.
                if (a == 8 && allMermaids == true)
                {
                    if (PlayerManager.MermaidData[i][a+1].Index > -1)
                    {
                        Changed = true;
                        Mermaids[i].Images[a].color = new Color(1, 1, 1, 0);
                    }
                    else
                    {
                        Mermaids[i].Images[a+1].color = new Color(1, 1, 1, 0);
                    }
                    
                }
                else if (a == 8 && allMermaids == false)
                {
                    // On a single-mermaid reset, slot 9 has just been set to -1, so 8 is made
                    // visible again and 9 is hidden.
                    Mermaids[i].Images[a].color = new Color(1, 1, 1, 1);
                    Mermaids[i].Images[a+1].color = new Color(1, 1, 1, 0);
                }
                // Index -1 means no item is chosen, so Default decides what shows. With 0 the
                // layer is hidden. With 1 the shared sprite numbered 0 is used. With 2 the
                // mermaid's own sprite numbered i+1 is used, for example mermaid 1, slot 3 gives
                // "Dressup/3   (2)".
                if (PlayerManager.MermaidData[i][a].Index == -1 && PlayerManager.MermaidData[i][a].Default == 0)
                {
                    Mermaids[i].Images[a].color = new Color(1, 1, 1, 0);
                }
                else if (PlayerManager.MermaidData[i][a].Index == -1 && PlayerManager.MermaidData[i][a].Default == 1)
                {
                    var rq1 = Resources.LoadAsync<Sprite>("Dressup/" + a + "   (" + 0 + ")");
                    // Yields one frame at a time until the load completes, so the sprite is
                    // assigned only once it exists and the pass spreads over several frames.
                    while (!rq1.isDone)
                        yield return null;

                    Mermaids[i].Images[a].sprite = rq1.asset as Sprite;
                }
                else if (PlayerManager.MermaidData[i][a].Index == -1 && PlayerManager.MermaidData[i][a].Default == 2)
                {
                    var rq2 = Resources.LoadAsync<Sprite>("Dressup/" + a + "   (" + (i+1) + ")");
                    while (!rq2.isDone)
                        yield return null;

                    Mermaids[i].Images[a].sprite = rq2.asset as Sprite;
                }
                else
                {
                    Changed = true;
                    // A chosen Index n loads sprite number n+1 with one space before the
                    // parenthesis: Index 4 in slot 3 gives "Dressup/3 (5)".
                    var rq3 = Resources.LoadAsync<Sprite>("Dressup/" + a + " (" + (PlayerManager.MermaidData[i][a].Index +1) + ")");
                    while (!rq3.isDone)
                        yield return null;

                    Mermaids[i].Images[a].sprite = rq3.asset as Sprite;
                }
                
                
            }

            // The reset button is the sibling named "ResetMermaid" under the mermaid's parent.
            // Changed is cleared so the next mermaid starts from false.
            Mermaids[i].transform.parent.Find("ResetMermaid").gameObject.SetActive(Changed);
            Changed = false;

            PlayerManager.finishedLoading = true;
        }


        // Only the full pass from Start ends the loading transition; a single-mermaid reset leaves
        // it alone.
        if (allMermaids == true)
        {
            yield return new WaitForSeconds(.5f);

            GameObject.FindGameObjectWithTag("Tranzitie").transform.GetChild(0).gameObject.SetActive(false);
            LoadingScript.CanLoad = false;
            BannerControl.CanShowBannerAd = true;
            BannerControl.ShowBannerAd();

            
        }
    }

   /// <summary>
   /// Sets every slot of one mermaid to Index -1, keeps each Default, then redraws that mermaid.
   /// </summary>
   public void ResetMermaid(int MermaidIndex)
    {
        for (int a = 0; a < PlayerManager.MermaidData[MermaidIndex].Count; a++)
        {
            // ImageDetails is a struct, and the list indexer returns a copy, so a whole new value
            // must be written back into the list.
            PlayerManager.ImageDetails ChangedDetails;
            ChangedDetails.Index = -1;
            ChangedDetails.Default = PlayerManager.MermaidData[MermaidIndex][a].Default;

            PlayerManager.MermaidData[MermaidIndex][a] = ChangedDetails;
        }

        // Passing false makes the a == 8 branch show slot 8 and hide slot 9, and it skips the
        // transition and banner steps.
        StartCoroutine(InitializeImages(false, MermaidIndex));
    }
}
