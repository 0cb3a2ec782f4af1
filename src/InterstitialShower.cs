/*
 * Keeps a single object alive across scene loads and shows an interstitial ad whenever loading of
 * the configured scene begins.
 */
using UnityEngine;

public class InterstitialShower : MonoBehaviour
{
    private static bool instanced = false;
    [DordeVel.Scene]
    [SerializeField]
    private string interstitialScene;

    void Start()
    {
        // The static flag marks that a copy already exists. Later copies destroy themselves, so
        // the listener is added only once.
        if (instanced)
        {
            Destroy(gameObject);
            return;
        }

        DordeVel.Singleton<ScenesController>.Instance.onLoadingStart.AddListener(OnScene);

        DontDestroyOnLoad(gameObject);
        instanced = true;
    }

    void OnScene(string sceneName)
    {
        // Reacts to only one scene name and ignores every other load.
        if (sceneName != interstitialScene)
        {
            return;
        }

        Debug.Log("Showing Interstitial");
        Dordevel.DordevelLocator.getPlugin().ShowInterstitial();
    }
}
