using UnityEngine;

public class LoadingScript : MonoBehaviour
{
    /// <summary>
    /// True while the loading screen shows: PlayerManager sets it, the scene that opens clears it.
    /// </summary>
    public static bool CanLoad = true;

    /// <summary>
    /// How far the bar moves each second, towards full at x 0.
    /// </summary>
    public float Speed = 25;

    void Update()
    {
        if (CanLoad)
        {
            // The bar's x is kept in PlayerManager, so the next scene's bar goes on from here.
            PlayerManager.LoadingBarProgression = System.Math.Min(PlayerManager.LoadingBarProgression + Speed * Time.deltaTime, 0);
            transform.localPosition = new Vector3(PlayerManager.LoadingBarProgression, transform.localPosition.y, 0);
        }
    }
}
