/*
 * Lazily created singleton that keeps unlock and progress state in PlayerPrefs. Purchases are int
 * flags keyed by product id strings, which InitIapId swaps on Android based on a platform code
 * read from the Java plugin. Each purchase getter checks the full-version flag first and then its
 * own narrower flag. Per-id unlocks for map scenes, items and tools store the save time in seconds
 * since DateTime.MinValue and count as unlocked for 86400 seconds after it. Level progress and
 * counters are plain ints, each saved immediately.
 */
using System;
using UnityEngine;

public class UnlockManager
{
    private static UnlockManager m_instance;
    public static string downloadLink = string.Empty;
    public const string Level1 = "Level1";
    public const string Level2 = "Level2";
    public const string Level3 = "Level3";
    public const string Level4 = "Level4";
    public const string Level5 = "Level5";
    public const string Level6 = "Level6";
    /// <summary>
    /// Prefix for item and tool keys, while map scenes use the bare id; for example, id "bed" is
    /// stored under "item:bed".
    /// </summary>
    private string m_ItemField = "item:";

    /// <summary>
    /// Static and defaulting to 1, so it reflects saved progress only after Init has run.
    /// </summary>
    public static int currentLv = 1;
    public static UnlockManager instance {
		get {
			if (m_instance == null) {
				m_instance = new UnlockManager ();
                // InitIapId runs once, on first access, so the platform-specific ids are in place
                // before any getter on this instance reads them.
                m_instance.InitIapId();
            }			
			return m_instance; 
		}
	}

    public void Init()
    {
        // The instance getter never calls Init, so callers must call it to load the saved
        // CurrentLv.
        currentLv = PlayerPrefs.GetInt("CurrentLv", 1);
    }

    //save currentLv
    public void SaveCurrentlv()
    {
        PlayerPrefs.SetInt("CurrentLv", currentLv);
        PlayerPrefs.Save();
    }

    /// <summary>
    /// These strings serve both as store product ids and as the PlayerPrefs keys for purchase
    /// flags, so replacing them changes which saved flags are read.
    /// </summary>
    public static string full_version = "net.dorlavik.crushonbestietwo.unlockall";
    public static string all_content = "net.dorlavik.crushonbestietwo.decorations";
    public static string all_level = "net.dorlavik.crushonbestietwo.levels";
    public static string no_ads = "net.dorlavik.crushonbestietwo.noads";
    //replace iap produce id by platform
    public void InitIapId()
    {
        if (Application.platform == RuntimePlatform.Android)
        {
            AndroidJavaClass Uniplugin = AndroidHelper.getIapManagerAndroidObject();
            // One platform code selects one naming scheme, and every other code, including unknown
            // ones, falls to the default branch.
            int platformCode = Uniplugin.GetStatic<int>("platformCode");
            switch (platformCode)
            {
                case (int)PluginManager.PlatformCode.SAMSUNG:
                    {
                        full_version = "net.dorlavik.crush_on_bestie_two.unlockall";
                        all_content = "net.dorlavik.crush_on_bestie_two.decorations";
                        all_level = "net.dorlavik.crush_on_bestie_two.levels";
                        no_ads = "net.dorlavik.crush_on_bestie_two.noads";

                    }
                    break;
                default:
                    {
                        full_version = "net.dorlavik.crush_on_bestietwo.unlockall";
                        all_content = "net.dorlavik.crush_on_bestietwo.decorations";
                        all_level = "net.dorlavik.crush_on_bestietwo.levels";
                        no_ads = "net.dorlavik.crush_on_bestietwo.noads";
                    }
                    break;

            }
        }


    }

    public int GetUnlockMapLevel()
    {
        return PlayerPrefs.GetInt("UnlockMapLevel",1);
    }

    public void SetMapLevel(int value)
    {
        // Only raises the stored level; with 3 saved, SetMapLevel(2) changes nothing, and only
        // ResetMapLevel lowers it.
        if(GetUnlockMapLevel() < value)
        {
            PlayerPrefs.SetInt("UnlockMapLevel", value);
            PlayerPrefs.Save();
        }
    }

    public void ResetMapLevel()
    {
        PlayerPrefs.SetInt("UnlockMapLevel", 1);
        currentLv = 1;
        PlayerPrefs.SetInt("CurrentLv",currentLv);
        PlayerPrefs.Save();
    }

    public bool GetUnlockFullVersion()
    {      
        //Purchased full version
        if(PlayerPrefs.GetInt(full_version, 0) == 1)
        {
            return true;
        }
        //Purchased all level and no ads and all decorations
        if(PlayerPrefs.GetInt(all_content, 0) == 1&& PlayerPrefs.GetInt(all_level, 0) == 1 && PluginManager.Instance.IsAdRemovedByIAP)
        {
            return true;
        }
        // Without the full-version flag, all three of content, levels and ad removal are required,
        // and ad removal is read from PluginManager rather than the no_ads flag.
        return false;
    }

    //save full version unlocked
    public void SaveUnlockFullVersion()
    {
        PlayerPrefs.SetInt(full_version, 1);
        PlayerPrefs.Save();
    }

    public bool GetUnlockAllContent()
    {

        if (PlayerPrefs.GetInt(full_version, 0) == 1)
        {
            return true;
        }
        //Purchased all content version
        if (PlayerPrefs.GetInt(all_content, 0) == 1)
        {
            return true;
        }
        return false;
    }

    public void SaveUnlockAllContent()
    {
        PlayerPrefs.SetInt(all_content, 1);
        PlayerPrefs.Save();
    }

    public bool GetUnlockAllLevel()
    {

        if (PlayerPrefs.GetInt(full_version, 0) == 1)
        {
            return true;
        }
        //Purchased all level version
        if (PlayerPrefs.GetInt(all_level, 0) == 1)
        {
            return true;
        }
        return false;
    }

    public void SaveUnlockAllLevel()
    {
        PlayerPrefs.SetInt(all_level, 1);
        PlayerPrefs.Save();
    }

    public bool GetUnlockAllads()
    {
        if (PlayerPrefs.GetInt(full_version, 0) == 1)
        {
            return true;
        }
        if (PlayerPrefs.GetInt(no_ads, 0) == 1)
        {
            return true;
        }
        return false;
    }

    public void SaveUnlockAllAds()
    {
        PlayerPrefs.SetInt(no_ads, 1);
        PlayerPrefs.Save();
    }

    public bool GetMapSceneUnlockStatus(string id)
    {
        //check level unlock
        if (GetUnlockFullVersion())
        {
            return true;
        }
        if (GetUnlockAllLevel())
        {
            return true;
        }
        // A missing key yields "0", meaning never unlocked; a stored value that is not an integer
        // makes long.Parse throw.
        string str = PlayerPrefs.GetString(id, "0");
        // Example: saved at 1,000,000; at 1,086,400 the difference is exactly 86400, so it is
        // still unlocked, and one second later it expires. A clock set back gives a negative
        // difference, which also counts as unlocked.
        long num = long.Parse(str);
        //not unlock
        if (num == 0)
        {
            return false;
        }
       
        //24 hours unlock
        return (long)(DateTime.Now-DateTime.MinValue).TotalSeconds - num <= 86400L;       
    }

    public void SaveMapSceneUnlocked(string id)
    {
        // Uses local DateTime.Now on the same scale as the getters, so saving and checking agree
        // only while the device clock stays consistent.
        long nowTotalTime = (long)(DateTime.Now - DateTime.MinValue).TotalSeconds;
        PlayerPrefs.SetString(id, nowTotalTime.ToString());
        PlayerPrefs.Save();
    }

    public bool GetUnlockItem(string id)
    {
        //check level unlock
        if (GetUnlockFullVersion())
        {
            return true;
        }

        if (GetUnlockAllContent())
        {
            return true;
        }
        // Items also pass with all-content, while tools pass with all-level; both read the same
        // "item:" key, so SetUnlockItem unlocks an id for both checks.
        string str = PlayerPrefs.GetString(m_ItemField+id, "0");
        long num = long.Parse(str);
        //not unlock
        if (num == 0)
        {
            return false;
        }

        //24 hours unlock
        return (long)(DateTime.Now - DateTime.MinValue).TotalSeconds - num <= 86400L;
    }

    public bool GetToolUnlockItem(string id)
    {
        //check level unlock
        if (GetUnlockFullVersion())
        {
            return true;
        }

        if (GetUnlockAllLevel())
        {
            return true;
        }
        string str = PlayerPrefs.GetString(m_ItemField + id, "0");
        long num = long.Parse(str);
        //not unlock
        if (num == 0)
        {
            return false;
        }

        //24 hours unlock
        return (long)(DateTime.Now - DateTime.MinValue).TotalSeconds - num <= 86400L;
    }

    public void SetUnlockItem(string id)
    {
        long nowTotalTime = (long)(DateTime.Now - DateTime.MinValue).TotalSeconds;
        PlayerPrefs.SetString(m_ItemField + id, nowTotalTime.ToString());
        PlayerPrefs.Save();
    }

    //save rate which used the app 
    public void SaveRateused()
    {
        PlayerPrefs.SetInt("rate_us",1);
        PlayerPrefs.Save();
    }

    //game's like dislike can`t use rate us again 
    public bool GetRateused()
    {
        return PlayerPrefs.GetInt("rate_us", 0) == 1;
    }

    //must save to file every time change the value
    public void SaveLvCompleteCount()
    {
        // Reads the current count and writes it back plus one, starting from 0 when the key is
        // missing.
        PlayerPrefs.SetInt("lv_complete_count",GetLvCompleteCount()+1);
        PlayerPrefs.Save();
    }

    //must save to file every time change the value
    public void ResetLvCompleteCount()
    {
        PlayerPrefs.SetInt("lv_complete_count", 0);
        PlayerPrefs.Save();
    }

    public int GetLvCompleteCount()
    {
        return PlayerPrefs.GetInt("lv_complete_count",0);
    }

}
