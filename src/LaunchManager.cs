/*
 * Prepares the app at launch and then moves on to the Home scene. It fixes the frame rate at 60,
 * turns off multi-touch and copies one store's purchase ids and download link, each trimmed, into
 * UnlockManager's static fields. Start is a coroutine: after 0.12 s it enters a module and applies
 * audio settings. After 4.5 s more it registers a network-check callback that schedules the scene
 * load.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections;

public class LaunchManager : MonoBehaviour {

    [Header("Download link")]
    public string ios_link = string.Empty;
    public string gp_link = string.Empty;
    public string amazon_link = string.Empty;

    [Header("ios iap id")]
    public string ios_full_version = string.Empty;
    public string ios_all_content = string.Empty;
    public string ios_all_level = string.Empty;
    public string ios_no_ads = string.Empty;

    [Header("google play iap id")]
    public string gp_full_version = string.Empty;
    public string gp_all_content = string.Empty;
    public string gp_all_level = string.Empty;
    public string gp_no_ads = string.Empty;

    [Header("amazon iap id")]
    public string amazon_full_version = string.Empty;
    public string amazon_all_content = string.Empty;
    public string amazon_all_level = string.Empty;
    public string amazon_no_ads = string.Empty;

    [Header("Other")]
    [Range(0.1f, 1)]
    public float bgVolume = 1;

    // Use this for initialization
    IEnumerator Start () {
        Application.targetFrameRate = 60;
        Input.multiTouchEnabled = false;

        // iOS ids and link are the default; Android overwrites them below, and any other platform
        // keeps them.
        UnlockManager.full_version = ios_full_version.Trim();
        UnlockManager.all_content = ios_all_content.Trim();
        UnlockManager.all_level = ios_all_level.Trim();
        UnlockManager.no_ads = ios_no_ads.Trim();
        UnlockManager.downloadLink = ios_link.Trim();

        if (Application.platform == RuntimePlatform.Android)
        {
            // platformCode is read as a static int field of the Java object that AndroidHelper
            // returns. The value 32 selects the Google Play set, and any other value selects the
            // Amazon set.
            int platformCode = AndroidHelper.getIapManagerAndroidObject().GetStatic<int>("platformCode");
            if (platformCode == 32)
            {
                UnlockManager.full_version = gp_full_version.Trim();
                UnlockManager.all_content = gp_all_content.Trim();
                UnlockManager.all_level = gp_all_level.Trim();
                UnlockManager.no_ads = gp_no_ads.Trim();


                UnlockManager.downloadLink = gp_link.Trim();
            }
            else
            {
                UnlockManager.full_version = amazon_full_version.Trim();
                UnlockManager.all_content = amazon_all_content.Trim();
                UnlockManager.all_level = amazon_all_level.Trim();
                UnlockManager.no_ads = amazon_no_ads.Trim();

                UnlockManager.downloadLink = amazon_link.Trim();
            }
        }

        yield return new WaitForSeconds(0.12f);

        ModuleManager.Instance.EnterModule("dailycare1.0_studio", false);
        // The "audio" preference defaults to 1, so the listener is at full volume unless 0 was
        // saved, which mutes it.
        AudioListener.volume = PlayerPrefs.GetInt("audio", 1);
        AudioManager.Instance.bgMusicVolume = bgVolume;

        yield return new WaitForSeconds(4.5f);
        PluginManager.Instance.AddNetworkCheckCallBack((string msg) => {
            // Next runs 5 s after the callback fires, by which point at least 4.62 s of waits have
            // already passed since Start began.
            Invoke("Next", 5f);
            Debug.Log("=============launch========");
        });

    }

    private void Next()
    {
        SceneManager.LoadSceneAsync("Home");
    }

}
