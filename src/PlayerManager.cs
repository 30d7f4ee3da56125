/*
 * Keeps game-wide state in static fields and, from one object kept across scenes, reads and writes
 * two text files and switches scenes. Awake sets the file paths, then reads each file, first
 * creating it with default contents if it is absent. Player progress is held in MermaidData as one
 * list of Index/Default pairs per file line, and settings as two flags. Both files are rewritten
 * when the app quits or pauses. LoadScene gates scene changes and hands async loads to a coroutine
 * that shows a transition and may show an interstitial first.
 */
using System;
using System.IO;
using System.Text;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;


public class PlayerManager : MonoBehaviour
{
    /// <summary>
    /// One entry per comma-separated field of the player file: the part before the dot is Index and
    /// the part after is Default, so "-1.2" gives Index -1 and Default 2.
    /// </summary>
    public struct ImageDetails
    {
        public int Index;
        public int Default;
    }
    public static PlayerManager _instance;

    public static bool isSoundOn;
    public static bool canShowRateBtn;
    /// <summary>
    /// Starts true; LoadScene clears it before a synchronous load.
    /// </summary>
    public static bool finishedLoading = true;

    string playerStatsFilePath;
    string settingsFilePath;

    public static int SelectedMermaid;
    /// <summary>
    /// -1 means no mermaid has been picked yet.
    /// </summary>
    public static int LastPlayedMermaid = -1;
    public static float LoadingBarProgression = -145;

    [Header("Game Links")]
    public string GameUrl;
    public string PrivacyUrl;

    void Awake()
    {
        _instance = this;
        // Later scenes call _instance, so its object stays across scene loads.
        DontDestroyOnLoad(gameObject);

        if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            playerStatsFilePath = Application.persistentDataPath + "/playerData.txt";
            settingsFilePath = Application.persistentDataPath + "/settings.txt";
        }
        else
        {
            playerStatsFilePath = Application.streamingAssetsPath + "/playerData.txt";
            settingsFilePath = Application.streamingAssetsPath + "/settings.txt";
        }

        if (!File.Exists(playerStatsFilePath))
        {
            // Three default lines are written, one per mermaid.
            CreatePlayerFile(3);
        }
        else
        {
            LoadPlayerFile();
        }

        if (!File.Exists(settingsFilePath))
        {
            CreateSettingsFile();
        }
        else
        {
            LoadSettingsFile();
        }
    }

    public static List<List<ImageDetails>> MermaidData;
    /// <summary>
    /// Writes MermaidCount identical default lines, then reloads them so MermaidData matches the
    /// new file.
    /// </summary>
    void CreatePlayerFile(int MermaidCount)
    {
        StreamWriter sw = File.CreateText(playerStatsFilePath);
        while (MermaidCount > 0)
        {
            MermaidCount--;
            // Fifteen fields per line; for example, "-1.0" parses to Index -1 and Default 0.
            sw.WriteLine("-1.0,-1.0,-1.1,-1.2,-1.2,-1.2,-1.2,-1.2,-1.2,-1.0,-1.0,-1.0,-1.0,-1.0,-1.2");
        }

        sw.Close();
        LoadPlayerFile();
    }

    void CreateSettingsFile()
    {
        StreamWriter sw = File.CreateText(settingsFilePath);
        sw.WriteLine("Sound:1");
        sw.WriteLine("CanShowRatingsBtn:0");

        sw.Close();
        LoadSettingsFile();
    }

    void LoadPlayerFile()
    {
        // Rebuilt from scratch on every load.
        MermaidData = new List<List<ImageDetails>>();
        ImageDetails i;

        StreamReader sr = new StreamReader(playerStatsFilePath, Encoding.Default);
        string[] Data = sr.ReadLine().Split(',');

        while (Data != null)
        {
            List<ImageDetails> CurrentData = new List<ImageDetails>();

            string[] MarkedImages;

            foreach (string ImagesState in Data)
            {
                // int.Parse throws on anything that is not a whole number, so each field must have
                // the form integer.integer.
                MarkedImages = ImagesState.Split('.');

                i.Index = int.Parse(MarkedImages[0]);
                i.Default = int.Parse(MarkedImages[1]);

                CurrentData.Add(i);
            }

            MermaidData.Add(CurrentData);

            // At end of file ReadLine returns null, so Split throws and the catch ends the loop.
            try
            {
                Data = sr.ReadLine().Split(',');
            }
            catch
            {
                break;
            }
        }
        sr.Close();
    }

    void LoadSettingsFile()
    {
        StreamReader sr = new StreamReader(settingsFilePath, Encoding.Default);
        // Lines are read by position, sound first and then the rate-button flag; only the text
        // after the colon counts, and only "1" means true.
        string[] Data = sr.ReadLine().Split(':');


        if (Data[1] == "1")
        {
            isSoundOn = true;
        }
        else
        {
            isSoundOn = false;
        }

        Data = sr.ReadLine().Split(':');

        if (Data[1] == "1")
        {
            canShowRateBtn = true;
        }
        else
        {
            canShowRateBtn = false;
        }

        sr.Close();
    }

    void SavePlayerFile()
    {
        StreamWriter sw = File.CreateText(playerStatsFilePath);
        string Data = string.Empty;

        foreach (List<ImageDetails> MermaidDataSet in MermaidData)
        {
            Data = string.Empty;
            foreach (ImageDetails imageData in MermaidDataSet)
            {
                Data += imageData.Index + "." + imageData.Default + ",";
            }

            // Drops the trailing comma, so a row is written back in the same form LoadPlayerFile
            // reads.
            Data = Data.Remove(Data.Length - 1);
            sw.WriteLine(Data);
        }

        sw.Close();
    }

    void SaveSettingsFile()
    {
        StreamWriter sw = File.CreateText(settingsFilePath);

        if (isSoundOn)
        {
            sw.WriteLine("Sound:1");
        }
        else
        {
            sw.WriteLine("Sound:0");
        }

        if (canShowRateBtn)
        {
            sw.WriteLine("CanShowRatingsBtn:1");
        }
        else
        {
            sw.WriteLine("CanShowRatingsBtn:0");
        }

        sw.Close();
    }

    private void OnApplicationQuit()
    {
        SavePlayerFile();
        SaveSettingsFile();
    }
    private void OnApplicationPause(bool pause)
    {
        // Only entering pause saves; resuming passes false and does nothing.
        if (pause)
        {
            SavePlayerFile();
            SaveSettingsFile();
        }
    }

    /// <summary>
    /// The call is ignored unless BannerControl.CanShowBannerAd is true; clearing it at once makes
    /// repeated calls do nothing while it stays false.
    /// </summary>
    public void LoadScene(int buildIndex, bool async)
    {
        if (!BannerControl.CanShowBannerAd)
            return;

        BannerControl.CanShowBannerAd = false;
        BannerControl.HideBannerAd();

        if (async)
        {
            StartCoroutine(LoadSceneAsync(buildIndex));
        }
        else
        {
            finishedLoading = false;
            SceneManager.LoadScene(buildIndex);
        }
    }

    IEnumerator LoadSceneAsync(int buildIndex)
    {
        GameObject.FindGameObjectWithTag("Tranzitie").transform.GetChild(0).gameObject.SetActive(true);

        LoadingScript.CanLoad = true;
        yield return new WaitForSeconds(1.5f);

        // Only a move from build index 1 to 2 goes through the interstitial; if one is loaded, the
        // object named Black is made opaque and a frame passes before the ad call.
        if (buildIndex == 2 && SceneManager.GetActiveScene().buildIndex == 1)
        {
            if (AdMob.interstitial.IsLoaded())
            {
                GameObject.Find("Black").GetComponent<Image>().color = new Color(0, 0, 0, 1);

                yield return new WaitForEndOfFrame();
            }
            AdMob.showInterstitialAd();

            yield return new WaitForEndOfFrame();
        }

        AsyncOperation sceneToBeLoaded = SceneManager.LoadSceneAsync(buildIndex);
        // Unity holds progress at 0.9 while activation is withheld, so the check below allows
        // activation once loading reaches that point.
        sceneToBeLoaded.allowSceneActivation = false;

        while (!sceneToBeLoaded.isDone)
        {
            yield return null;

            if (sceneToBeLoaded.progress == 0.9f)
            {
                sceneToBeLoaded.allowSceneActivation = true;
            }
        }
    }
}
