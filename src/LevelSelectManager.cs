/*
 * Stores the chosen mermaid in PlayerManager's static state and asks it to load scene 2
 * asynchronously.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using CaptureAndSaveLib;
using UnityEngine.EventSystems;

public class LevelSelectManager : MonoBehaviour
{
    public void SelectMermaid(int MermaidIndex)
    {
        // The first pick sets LastPlayedMermaid; a later, different pick enables the rate button.
        if (PlayerManager.LastPlayedMermaid == -1)
            PlayerManager.LastPlayedMermaid = MermaidIndex;

        else if (PlayerManager.LastPlayedMermaid != MermaidIndex)
            PlayerManager.canShowRateBtn = true;

        AudioManager.instance.PlayClip("categorii");

       
        PlayerManager.SelectedMermaid = MermaidIndex;
        PlayerManager._instance.LoadScene(2, true);
    }

}
