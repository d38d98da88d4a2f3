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
            HeadlessPlayer.RegisterScene("Locked", () =>
            {
                Kit.Camera();
                GameObject canvas = Kit.Go("Canvas");
                canvas.tag = "Canvas";
                canvas.Add<Canvas>();
                GameObject stage = Kit.Go("Stage");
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
            Assert.True(UnlockManager.instance.GetMapSceneUnlockStatus(UnlockManager.Level2));
            Assert.False(UnlockManager.instance.GetMapSceneUnlockStatus(UnlockManager.Level3));
        }
    }
}
