using System;
using System.IO;
using System.Linq;
using Example;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>Each test starts a fresh headless player on its own data folder, with the example's
    /// scenes and prefabs, and fails if the game logged an exception or error.</summary>
    public abstract class GameTest : IDisposable
    {
        protected readonly string DataDir = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));

        protected GameTest()
        {
            HeadlessPlayer.Output = null;
            HeadlessPlayer.Reset(DataDir);
            Scenes.Register();
            // The game's static state outlives a scene, so it starts each test as at launch.
            CommonDef.Reset();
            CommonDef.volume = 1;
            while (!CommonDef.NeedShowRateUs()) CommonDef.PlayOneTime();
            PluginManager.netAvailable = true;
        }

        public virtual void Dispose()
        {
            Assert.Empty(HeadlessPlayer.Errors);
            if (Directory.Exists(DataDir)) Directory.Delete(DataDir, true);
        }

        protected static void Load(string scene) { HeadlessPlayer.LoadScene(scene); HeadlessPlayer.Step(); }
        protected static void Wait(float seconds) { HeadlessPlayer.Run(seconds); }
        protected static void Click(string name) { HeadlessPlayer.Click(HeadlessPlayer.Find(name)); }
        protected static void Drag(string name, string target, float hold = 0) { HeadlessPlayer.Drag(HeadlessPlayer.Find(name), HeadlessPlayer.Find(target), hold); }
        protected static GameObject Find(string name) { return GameObject.Find(name); }
        protected static T Get<T>(string name) where T : Component { return HeadlessPlayer.Find(name).GetComponent<T>(); }
        protected static bool Printed(string text) { return HeadlessPlayer.Log.Any(l => l.Contains(text)); }
        protected static string Scene { get { return HeadlessPlayer.CurrentScene; } }

        /// <summary>Gets past a stage's paywall as a player can here: in the MiniStore that LevelLock
        /// opens, a rewarded video that the test made ready is watched, which unlocks the stage for a
        /// day; LevelLock then starts it.</summary>
        protected static void UnlockStage()
        {
            PluginManager.Instance.TestMakeRewardAdReady(true);
            for (float t = 0; t < 3 && Find("WatchVideo") == null; t += HeadlessPlayer.FrameStep) HeadlessPlayer.Step();
            Wait(0.5f);
            Click("WatchVideo");
            Wait(2.5f);
        }

        /// <summary>Waits until the scene is loaded, at most maxSeconds.</summary>
        protected static void WaitForScene(string scene, float maxSeconds = 20)
        {
            for (float t = 0; t < maxSeconds && Scene != scene; t += HeadlessPlayer.FrameStep) HeadlessPlayer.Step();
            Assert.Equal(scene, Scene);
        }
    }
}
