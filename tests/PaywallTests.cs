/*
 * The stage paywall is exercised in two kinds of scenes: a small scene built in code around a
 * LevelLock, and the real Map and Stage1 scenes. PluginManager's test hooks make a rewarded video
 * ready or failing, an item ad ready, or a product count as paid. The clicks that follow go
 * through MiniStore buttons, and each result is read back from UnlockManager's getters,
 * PluginManager.IsAdRemovedByIAP, PlayerPrefs and the "purchase", "restore" and "alert" lines in
 * the log. Every test starts with nothing bought, because GameTest gives each one a fresh data
 * folder.
 */
using Example;
using UnityEngine;
using Xunit;

namespace Tests
{
    /// <summary>The stage paywall (LevelLock, MiniStore, UnlockManager) against the SDK stand-in.</summary>
    public class PaywallTests : GameTest
    {
        // The smallest stage scene that holds a LevelLock: a StageBase to start and the lock's parts.
        static LevelLock LockedStage(string id)
        {
            // The factory runs when Load builds "Locked". ChatBar and CameraButton are created
            // inactive, and GameObject.Find only returns active objects, so finding them later
            // shows that the lock has started the stage.
            HeadlessPlayer.RegisterScene("Locked", () =>
            {
                Kit.Camera();
                GameObject canvas = Kit.Go("Canvas");
                canvas.tag = "Canvas";
                canvas.Add<Canvas>();
                GameObject stage = Kit.Go("Stage");
                // The StageBase gets a UIMask and three plain children, and the lock is pointed at
                // this stage, its chat bar and its camera button.
                stage.Add<StageBase>().UIMask = Kit.Go("UIMask", stage.transform, 0, 0, false).transform;
                for (int i = 0; i < 3; i++) Kit.Go("child" + i, stage.transform);
                LevelLock levelLock = Kit.Go("LevelLock").Add<LevelLock>();
                levelLock.id = id;
                levelLock.stage = stage;
                levelLock.chatBar = Kit.Go("ChatBar", null, 0, 0, false);
                levelLock.btnCamera = Kit.Go("CameraButton", null, 0, 0, false);
            });
            Load("Locked");
            return Get<LevelLock>("LevelLock");
        }

        [Fact]
        public void LockedStageOpensTheStoreAndARewardedVideoUnlocksItForADay()
        {
            LockedStage(UnlockManager.Level2);
            // The lock opens the MiniStore after more than 0.9 s and within 1.4 s, on its
            // FoodButtons page, while ChatBar stays inactive.
            Wait(0.9f);
            Assert.Null(Find("MiniStore(Clone)"));
            Wait(0.5f);
            Assert.NotNull(Find("MiniStore(Clone)/Background/FoodButtons"));
            Assert.Null(Find("ChatBar"));
            UnlockStage();
            Assert.NotNull(Find("ChatBar"));
            Assert.NotNull(Find("CameraButton"));
            Assert.Null(Find("LevelLock"));
            Assert.Null(Find("MiniStore(Clone)"));
            // A watched video unlocks only the stage whose id the lock holds; Level3 stays locked.
            Assert.True(UnlockManager.instance.GetMapSceneUnlockStatus(UnlockManager.Level2));
            Assert.False(UnlockManager.instance.GetMapSceneUnlockStatus(UnlockManager.Level3));
        }

        static void OpenStore()
        {
            Click("Store");
            // The store needs about 1.5 s after the click before its buttons can be found.
            Wait(1.5f);
        }

        [Fact]
        public void UnpaidPurchasesUnlockNothingAndLeaveTheStoreOpen()
        {
            Load("Map");
            OpenStore();
            // All four products are bought without being marked paid. Each logs "not paid", no
            // unlock flag or ad removal is set, and the store stays open.
            foreach (string button in new[] { "FullVersion", "UnlockLevels", "UnlockDecorations", "NoAds" }) Click(button);
            Wait(1);
            foreach (string id in new[] { UnlockManager.full_version, UnlockManager.all_level, UnlockManager.all_content, UnlockManager.no_ads })
                Assert.True(Printed("purchase " + id + ": not paid"));
            UnlockManager unlock = UnlockManager.instance;
            Assert.False(unlock.GetUnlockFullVersion() || unlock.GetUnlockAllLevel() || unlock.GetUnlockAllContent());
            Assert.False(PluginManager.Instance.IsAdRemovedByIAP);
            Assert.NotNull(Find("MiniStore(Clone)"));
        }

        [Fact]
        public void APaidLevelsPurchaseStartsTheLockedStage()
        {
            LockedStage(UnlockManager.Level3);
            // The product is marked paid before the store opens. The click then sets only the
            // all-levels flag, closes the store and starts the locked stage, which shows ChatBar.
            PluginManager.Instance.TestMarkPaid(UnlockManager.all_level);
            Wait(1.5f);
            Click("UnlockLevels");
            Wait(2);
            Assert.True(UnlockManager.instance.GetUnlockAllLevel());
            Assert.False(UnlockManager.instance.GetUnlockFullVersion());
            Assert.Null(Find("MiniStore(Clone)"));
            Assert.NotNull(Find("ChatBar"));
            // Reopening the store and buying the same product again ends in the already-purchased
            // alert instead of a second purchase.
            CommonDef.OnShowStore();
            Wait(1);
            Click("UnlockLevels");
            Wait(1);
            Assert.True(Printed("alert: You've already purchased this item."));
        }

        [Fact]
        public void RestoreAnswersWithWhatWasBought()
        {
            Load("Map");
            OpenStore();
            // With nothing paid, Restore logs "none" and still closes the store.
            Click("Restore");
            Wait(1.5f);
            Assert.True(Printed("restore purchases: none"));
            Assert.Null(Find("MiniStore(Clone)"));
            // After two products are marked paid, Restore applies exactly those two (all content
            // and no ads) and leaves all levels locked.
            PluginManager.Instance.TestMarkPaid(UnlockManager.all_content);
            PluginManager.Instance.TestMarkPaid(UnlockManager.no_ads);
            OpenStore();
            Click("Restore");
            Wait(1);
            Assert.True(UnlockManager.instance.GetUnlockAllContent());
            Assert.True(PluginManager.Instance.IsAdRemovedByIAP);
            Assert.False(UnlockManager.instance.GetUnlockAllLevel());
        }

        [Fact]
        public void AClosedVideoUnlocksNothingAndNoNetworkIsSaid()
        {
            LockedStage(UnlockManager.Level4);
            // The rewarded video is made to fail, so watching it must not unlock Level4 or start
            // the stage.
            PluginManager.Instance.TestMakeRewardAdReady(false);
            Wait(1.5f);
            Click("WatchVideo");
            Wait(2);
            Assert.False(UnlockManager.instance.GetMapSceneUnlockStatus(UnlockManager.Level4));
            Assert.Null(Find("ChatBar"));
            // With the network flag off, a purchase stops at the network alert.
            PluginManager.netAvailable = false;
            Click("UnlockLevels");
            Wait(1);
            Assert.True(Printed("alert: Network is NOT available."));
            // OpenStore switches the MiniStore from its food page to its store page, and Close
            // then removes it.
            Click("OpenStore");
            Wait(1.5f);
            Assert.NotNull(Find("StoreButtons"));
            Assert.Null(Find("FoodButtons"));
            Click("Close");
            Wait(1.5f);
            Assert.Null(Find("MiniStore(Clone)"));
        }

        // Stage 1's fourth bandage style is a locked item.
        const string Tab = "BandageStyle4";

        [Fact]
        public void ALockedItemShowsItsLockAndStaysLockedWithoutAnAd()
        {
            Load("Stage1");
            GameObject lockImage = Find(Tab + "/lock");
            // The lock image loads its sprite by URL and has a fixed size of 62 by 76.
            Assert.Equal("Buttons/btn_lock.png", lockImage.GetComponent<DynamicAsset>().url);
            Assert.Equal(new Vector2(62, 76), lockImage.GetComponent<RectTransform>().sizeDelta);
            // No item ad is ready here, so the tap only alerts. The bandage pref keeps its default
            // of -1 and the item stays locked.
            Click(Tab);
            Wait(1);
            Assert.True(Printed("alert: Unlocking requires an internet connection"));
            Assert.Equal(-1, PlayerPrefs.GetInt("harry:_bangdageId", -1));
            Assert.True(Get<UnlockItem>(Tab).IsLocking());
        }

        [Fact]
        public void TheDayLongItemUnlockEndsAfter86400Seconds()
        {
            Load("Stage1");
            // With an item ad ready, the first tap only unlocks (the lock image goes and no style
            // is stored). The second tap selects the style, stored as the zero-based index 3.
            PluginManager.Instance.adsPlugin.TestMakeAdReady();
            Click(Tab);
            Wait(0.1f);
            Assert.Equal(-1, PlayerPrefs.GetInt("harry:_bangdageId", -1));
            Assert.Null(Find(Tab + "/lock"));
            Click(Tab);
            Assert.Equal(3, PlayerPrefs.GetInt("harry:_bangdageId"));
            // The item's pref is written as seconds on this same scale. Ten seconds inside a day
            // (now - 86390) keeps it unlocked, and ten seconds past a day (now - 86410) locks it
            // again and restores the lock image.
            long now = (long)(System.DateTime.Now - System.DateTime.MinValue).TotalSeconds;
            PlayerPrefs.SetString("item:bandage4", (now - 86390).ToString());
            Wait(0.1f);
            Assert.False(Get<UnlockItem>(Tab).IsLocking());
            PlayerPrefs.SetString("item:bandage4", (now - 86410).ToString());
            Wait(0.1f);
            Assert.True(Get<UnlockItem>(Tab).IsLocking());
            Assert.NotNull(Find(Tab + "/lock"));
        }

        [Fact]
        public void EachPurchaseOpensWhatItCovers()
        {
            UnlockManager unlock = UnlockManager.instance;
            // All levels opens every stage and the tools such as the dryer, but not the "hat"
            // item, which needs all content.
            unlock.SaveUnlockAllLevel();
            Assert.True(unlock.GetMapSceneUnlockStatus(UnlockManager.Level6) && unlock.GetToolUnlockItem("dryer"));
            Assert.False(unlock.GetUnlockItem("hat"));
            unlock.SaveUnlockAllContent();
            Assert.True(unlock.GetUnlockItem("hat"));
            Assert.False(unlock.GetUnlockFullVersion());
            // Full version is reported as soon as ads are removed by purchase, even with no
            // full-version purchase saved.
            PluginManager.Instance.IsAdRemovedByIAP = true;
            Assert.True(unlock.GetUnlockFullVersion());
            // Once every pref is cleared, saving the full version alone opens stages, items, tools
            // and the ads flag.
            PlayerPrefs.DeleteAll();
            PluginManager.Instance.IsAdRemovedByIAP = false;
            unlock.SaveUnlockFullVersion();
            Assert.True(unlock.GetMapSceneUnlockStatus(UnlockManager.Level2) && unlock.GetUnlockItem("hat") && unlock.GetToolUnlockItem("dryer") && unlock.GetUnlockAllads());
        }
    }
}
