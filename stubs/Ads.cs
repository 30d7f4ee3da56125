// Stand-ins for the ad service (banner and interstitial) and the Capture-and-Save plug-in: outside
// code that is not rebuilt. No ad is ever loaded unless a test's own call loads it.

/// <summary>
/// Keeps whether the banner shows; CanShowBannerAd is a plain flag that the game sets.
/// </summary>
public static class BannerControl
{
    public static bool CanShowBannerAd;
    public static bool IsShowing;

    public static void ShowBannerAd()
    {
        IsShowing = true;
    }

    public static void HideBannerAd()
    {
        IsShowing = false;
    }
}

public static class AdMob
{
    public static InterstitialAd interstitial = new InterstitialAd();

    /// <summary>
    /// Shows the interstitial only when one is loaded; showing uses it up.
    /// </summary>
    public static void showInterstitialAd()
    {
        if (interstitial.IsLoaded())
        {
            interstitial.Shown = true;
            interstitial.Loaded = false;
        }
    }
}

public class InterstitialAd
{
    /// <summary>
    /// Only a test's own call sets it.
    /// </summary>
    public bool Loaded;
    public bool Shown;

    public bool IsLoaded()
    {
        return Loaded;
    }
}

namespace CaptureAndSaveLib
{
}
