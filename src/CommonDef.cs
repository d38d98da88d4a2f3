/*
 * Keeps static state shared across scenes (volume, previous scene, last stage and a play counter)
 * and offers helpers that spawn prefabs loaded from Resources: the loading screen for scene
 * changes, the rate prompt and two store views. Scene changes record the current scene in preScene
 * before the loading prefab takes over, and IsPassStage reads that value later. The rate prompt is
 * gated by counting PlayOneTime calls and checking NeedShowRateUs.
 */
using UnityEngine;
using System;

public class CommonDef : MonoBehaviour {
    private static float _volume = 1f;
    private static int _playedTime = 0;

    /// <summary>
    /// Starts null, and IsPassStage treats null as not Home, so it returns true until Reset or a
    /// scene change sets it.
    /// </summary>
    static public string preScene;
    private static int _lastStage = 0;
    private static string _nextScene;

    

    public static float volume
    {
        get { return _volume; }
        set { _volume = value; }
    }

    public static void Reset()
    {
        CommonDef._lastStage = 0;
        CommonDef.preScene = "Home";
    }

    /// <summary>
    /// Places the loading prefab at the main camera's x and y with z 0 and hands it the next scene
    /// name and a 2.8 second value.
    /// </summary>
    public static void OnChangeScene(string next, string cur)
    {
        preScene = cur;
        _nextScene = next;
        GameObject load = Resources.Load<GameObject>("Prefabs/loading");
        GameObject g = GameObject.Instantiate<GameObject>(load);
        g.transform.position = new Vector3(Camera.main.transform.position.x, Camera.main.transform.position.y, 0);
        g.SetActive(true);
        g.GetComponent<loading>().OnNextScene(next, 2.8f);
    }


    public static void OnChangeSceneWithLoadingPos(string next, string cur, Vector3 pos)
    {
        preScene = cur;
        _nextScene = next;
        GameObject load = Resources.Load<GameObject>("Prefabs/loading");
        GameObject g = GameObject.Instantiate<GameObject>(load);
        g.transform.position = pos;
        g.SetActive(true);
        g.GetComponent<loading>().OnNextScene(next, 2.8f);
    }

    /// <summary>
    /// Toggles between mute and full volume and returns the new state: above 0.01 counts as on, so
    /// it mutes and returns false; at 0.01 or below it sets 1 and returns true.
    /// </summary>
    public static bool OnChangeVolume()
    {
        bool isSoundOn = true;
        if (CommonDef.volume > 0.01f)
        {
            CommonDef.volume = 0;
            AudioManager.Instance.volume = 0;
            AudioManager.Instance.bgMusicVolume = 0;
            isSoundOn = false;
        }
        else
        {
            CommonDef.volume = 1;
            AudioManager.Instance.volume = 1;
            AudioManager.Instance.bgMusicVolume = 1;
        }
        return isSoundOn;
    }


    public static void OnShowRateUs(Transform parent)
    {
        GameObject load = Resources.Load<GameObject>("Prefabs/RateUs");
        GameObject g = GameObject.Instantiate<GameObject>(load);
        g.SetActive(false);
        g.transform.SetParent(parent);
        g.transform.localScale = Vector3.one;
        g.transform.position = parent.position;
        g.GetComponent<RateUs>().Show();
    }


    public static void OnShowStore(Camera cam = null)
    {
        if( cam == null)
        {
            cam = Camera.main;
        }

        GameObject load = Resources.Load<GameObject>("Prefabs/Store");
        GameObject g = GameObject.Instantiate<GameObject>(load);
        // Deactivated while the canvas camera and sibling order are set, then reactivated so its
        // OnEnable handlers run with that configuration in place.
        g.SetActive(false);
        g.transform.localScale = Vector3.one;
        g.GetComponent<Canvas>().worldCamera = cam;
        g.transform.SetAsLastSibling();
        g.SetActive(true);
    }

    public static void ShowMiniStore(string id,MiniStore.StoreType type, Canvas can = null)
    {
        GameObject load = Resources.Load<GameObject>("Prefabs/MiniStore");
        GameObject g = GameObject.Instantiate<GameObject>(load);
        g.SetActive(false);
        g.transform.localScale = Vector3.one;
        g.GetComponent<Canvas>().worldCamera = Camera.main;
        g.transform.SetAsLastSibling();
        g.GetComponent<MiniStore>().Init(type, id);
        // The main camera is set first and replaced by the given canvas's camera when one is
        // passed.
        if(can != null)
        {
            g.GetComponent<Canvas>().worldCamera = can.worldCamera;
        }
        
        g.SetActive(true);
    }

    public static void PlayRandomEffect()
    {
        string[] vo = new string[] { "VO/common/8 - Good job",
                                                            "VO/common/9 - Pretty",
                                                            "VO/common/10 - Cute",
                                                            "VO/common/13 - Great",
                                                            "VO/common/14 - Perfect",
                                                            "VO/common/15 - Cool",
                                                            "VO/common/16 - My Favorite",
                                                            "VO/common/17 - Wow"};
        // Random.Range with integer bounds excludes the upper bound, so the index runs 0 to 7 over
        // the eight clips.
        AudioManager.Instance.PlaySoundEffect(vo[UnityEngine.Random.Range(0, vo.Length)],1);
    }

    public static void SetLastStage(int stage)
    {
        CommonDef._lastStage = stage;
    }

    public static void PlayOneTime()
    {
        _playedTime ++;
    }

    public static bool NeedShowRateUs()
    {
        // Every sixth counted play returns true once and restarts the count; for example six
        // PlayOneTime calls make this true, and the next call is false.
        if(_playedTime >=6)
        {
            _playedTime = 0;
            return true;
        }
        return false;
    }

    public static int GetLastStage()
    {
        return _lastStage;
    }

    public static bool IsPassStage()
    {
        if (CommonDef.preScene != "Home")
        {
            return true;
        }
        return false;
    }

    public static string getSteamingAssetsPath()
    {
        // Builds a jar URL into the assets folder inside the Android application package.
        string path = "jar:file://" + Application.dataPath + "!/assets/";
        return path;
    }
}
