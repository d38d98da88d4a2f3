// Stand-in for the studio's SDK (ads, billing, sharing, alerts, the network check, analytics).
// Nothing is bought or shown here: billing answers unpaid and no ad is ever ready, unless a test's
// own call marks a product paid or makes an ad ready.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.NetworkInformation;
using Global;
using UnityEngine;

namespace Global
{
    public enum SkuType { Consumable, Nonconsumable }
    public enum AdType { Interstitial, RewardedVideo }
}

public class PluginManager : MonoBehaviour
{
    public enum PlatformCode { SAMSUNG }

    static PluginManager _instance;
    public static PluginManager Instance
    {
        get
        {
            if (_instance == null)
            {
                GameObject go = new GameObject("PluginManager");
                DontDestroyOnLoad(go);
                _instance = go.AddComponent<PluginManager>();
            }
            return _instance;
        }
    }

    /// <summary>The result of the last network check.</summary>
    public static bool netAvailable { get; set; }

    public bool IsAdRemovedByIAP { get; set; }
    public InternalSDK internalSDk { get; } = new InternalSDK();
    public AdsPlugin adsPlugin { get; } = new AdsPlugin();
    public SharePlugin sharePlugin { get; } = new SharePlugin();

    public event Action<string, int, bool> OnAdsRewardHandler;
    public event Action<AdType> OnAdsRemoveHandler;
    public event Action<string> OnPurchaseSuccessEvent;
    public event Action<string[]> OnRestoreQuerySuccessEvent;
    public event Action OnStartIapEvent, OnEndIapEvent;
    public event Action OnImageSaveFailed, OnImageSaveSuccessed;
    public Action<bool, string> OnPermissionAction;

    readonly HashSet<string> _paid = new HashSet<string>();
    bool? _rewardAdWatched;

    // ---- calls that only tests make ----

    /// <summary>Test only: the store will answer this product as bought.</summary>
    public void TestMarkPaid(string productId) { _paid.Add(productId); }

    /// <summary>Test only: one rewarded video is ready; watchedToEnd decides whether it rewards or is removed.</summary>
    public void TestMakeRewardAdReady(bool watchedToEnd) { _rewardAdWatched = watchedToEnd; }

    // ---- billing ----

    public void PurchaseById(string productId, SkuType type)
    {
        if (OnStartIapEvent != null) OnStartIapEvent();
        bool paid = _paid.Contains(productId);
        Debug.Log("purchase " + productId + ": " + (paid ? "paid" : "not paid"));
        if (OnEndIapEvent != null) OnEndIapEvent();
        if (paid && OnPurchaseSuccessEvent != null) OnPurchaseSuccessEvent(productId);
    }

    public void RestoreAllPurchases()
    {
        string[] ids = new List<string>(_paid).ToArray();
        Debug.Log("restore purchases: " + (ids.Length == 0 ? "none" : string.Join(", ", ids)));
        if (OnRestoreQuerySuccessEvent != null) OnRestoreQuerySuccessEvent(ids);
    }

    // ---- ads ----

    // A ready rewarded video plays for a second, then rewards or is removed.
    public bool ShowRewardAdOrShowCrossIfRewardNotReady()
    {
        if (_rewardAdWatched == null)
        {
            Debug.Log("rewarded video: not ready");
            return false;
        }
        Debug.Log("rewarded video: showing");
        Invoke("OnRewardAdClosed", 1f);
        return true;
    }

    void OnRewardAdClosed()
    {
        bool watched = _rewardAdWatched == true;
        _rewardAdWatched = null;
        Debug.Log("rewarded video: " + (watched ? "watched" : "closed early"));
        if (watched) { if (OnAdsRewardHandler != null) OnAdsRewardHandler("reward", 1, false); }
        else if (OnAdsRemoveHandler != null) OnAdsRemoveHandler(AdType.RewardedVideo);
    }

    // ---- device ----

    public void AddNetworkCheckCallBack(Action<string> callback)
    {
        netAvailable = NetworkInterface.GetIsNetworkAvailable();
        Debug.Log("network check: " + (netAvailable ? "available" : "not available"));
        callback(netAvailable ? "available" : "not available");
    }

    // A desktop asks nobody: permission is granted.
    public void RequestPermission()
    {
        Debug.Log("permission: granted");
        if (OnPermissionAction != null) OnPermissionAction(true, "granted");
    }

    internal void ImageSaved(bool ok)
    {
        if (ok) { if (OnImageSaveSuccessed != null) OnImageSaveSuccessed(); }
        else if (OnImageSaveFailed != null) OnImageSaveFailed();
    }

    public class InternalSDK
    {
        public void popAlertDialog(string message) { Debug.Log("alert: " + message); }
        public void rateUs() { Debug.Log("rate us: the store page would open"); }
    }

    public class AdsPlugin
    {
        bool _adReady;

        /// <summary>Test only: the next ad is ready and shows.</summary>
        public void TestMakeAdReady() { _adReady = true; }

        public bool ShowAd(int placementId)
        {
            bool shown = _adReady;
            _adReady = false;
            Debug.Log("ad " + placementId + ": " + (shown ? "showing" : "not ready"));
            return shown;
        }
    }

    public class SharePlugin
    {
        // Writes the image into a gallery folder under persistentDataPath.
        public void SaveImage(string name, byte[] bytes, int length)
        {
            string path = Path.Combine(Application.persistentDataPath, "Gallery", name + ".png");
            bool ok;
            try
            {
                Directory.CreateDirectory(Path.GetDirectoryName(path));
                using (FileStream f = File.Create(path)) f.Write(bytes, 0, length);
                ok = true;
                Debug.Log("image saved: " + path);
            }
            catch (Exception e)
            {
                ok = false;
                Debug.Log("image not saved: " + e.Message);
            }
            Instance.ImageSaved(ok);
        }

        public void ShareToFacebook(string text, string imagePath) { Debug.Log("share to Facebook: " + text + " " + imagePath); }
        public void ShareToTwitter(string text, string imagePath) { Debug.Log("share to Twitter: " + text + " " + imagePath); }
        public void ShareToEmail(string subject, string body, string imagePath) { Debug.Log("share by email: " + subject + " / " + body + " " + imagePath); }
    }
}

public class ModuleManager
{
    static ModuleManager _instance;
    public static ModuleManager Instance { get { return _instance ?? (_instance = new ModuleManager()); } }

    public void EnterModule(string module, bool isShowAd = false) { Debug.Log("module entered: " + module + (isShowAd ? " (ad slot)" : "")); }
}

public static class AndroidHelper
{
    public static AndroidJavaClass getIapManagerAndroidObject() { return new AndroidJavaClass("IapManager"); }
}
