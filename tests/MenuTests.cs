/*
 * Each test drives the menu scenes through the static headless player that GameTest resets per
 * test. A test loads a scene and advances simulated time with Wait. It clicks objects found by
 * name, then checks the current scene, which objects exist, PlayerPrefs, static fields on Map,
 * CommonDef and UnlockManager, and lines the game printed to the log. GameTest disables parallel
 * test runs for the assembly, so no two tests share the player at once. Any error the game logs
 * fails the test in Dispose.
 */
using Example;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    /// <summary>Launch, Home, the intro comic, the Map and its menu, the ending comic, the rate-us dialog.</summary>
    public class MenuTests : GameTest
    {
        [Fact]
        public void LaunchSetsAudioAndWaitsForTheNetworkCheckBeforeHome()
        {
            // The stored audio choice is set before Launch loads, so the muted listener checked
            // below can only come from the launch scene reading this pref.
            PlayerPrefs.SetInt("audio", 0);
            Load("Launch");
            // The timing window is narrow: nothing about the network check is printed by 4.5 s, it
            // is printed by 9.5 s while Launch is still current, and Home follows within one more
            // second.
            Wait(4.5f);
            Assert.Equal(0, AudioListener.volume);
            Assert.False(Printed("network check"));
            Wait(5);
            Assert.True(Printed("network check"));
            Assert.Equal("Launch", Scene);
            WaitForScene("Home", 1);
            Assert.Equal("net.dorlavik.crushonbestietwo.unlockall", UnlockManager.full_version);
            Assert.Equal("https://example.com/app", UnlockManager.downloadLink);
        }

        [Fact]
        public void HomeShowsPlayAfterTheWalkInAndPlayLeadsToTheComic()
        {
            Load("Home");
            // The walk-in takes between 8 and 9 seconds: Play does not exist yet at 8 s, and by 9
            // s Kylie stands at her resting position and Play can be clicked.
            Wait(8);
            Assert.Null(Find("Play"));
            Wait(1);
            Assert.Equal(new Vector3(-2, -1.5f, 0), Find("Home/Kylie").transform.position);
            // A double tap must log "button_play" exactly once, so the second click must not start
            // a second transition.
            Click("Play");
            Click("Play");
            WaitForScene("StartShow", 8);
            Assert.Single(HeadlessPlayer.Log.FindAll(l => l.Contains("button_play")));
        }

        [Fact]
        public void HomeButtonsToggleSoundOpenPagesAndPopUps()
        {
            Load("Home");
            Click("Volume");
            Wait(1);
            Assert.Equal(0, CommonDef.volume);
            Assert.NotNull(Find("SoundOff"));
            // Title is clicked after muting, so the zero volume checked next shows that the mute
            // also holds for sound started afterwards.
            Click("Title");
            Wait(1);
            Assert.Equal(0, AudioManager.Instance.GetComponentInChildren<AudioSource>().volume);
            Click("Volume");
            Wait(1);
            Assert.Null(Find("SoundOff"));
            // The three buttons are clicked with no wait between them, and each of their results
            // must still appear: a privacy URL in the log, the MiniStore on its store page, and a
            // RateUs dialog under Home.
            Click("Privacy");
            Click("Store");
            Click("RateUs");
            Wait(1);
            Assert.True(Printed("open URL: https://example.com/privacy"));
            Assert.NotNull(Find("MiniStore(Clone)/Background/StoreButtons"));
            Assert.NotNull(Find("Home/RateUs(Clone)"));
        }

        [Fact]
        public void IntroComicAdvancesAsEachVoiceLineEnds()
        {
            foreach (string line in new[] { "comic 1-1", "comic 1-2" })
                HeadlessPlayer.RegisterAsset("VO/comic 1/" + line, () => AudioClip.Create(line, 44100 * 2, 1, 44100, false));
            Load("StartShow");
            Transform second = Find("StartShow/Part2").transform;
            Wait(1.5f);
            Assert.NotNull(AudioManager.Instance.GetMusicByPath("VO/comic 1/comic 1-1"));
            // At 1.5 s, while the first line still plays, Part2 sits 7.68 left of its resting x of
            // 3. By 3 s it has arrived, to two decimals.
            Assert.Equal(3 - 7.68f, second.position.x, 2);
            Wait(1.5f);
            Assert.Equal(3, second.position.x, 2);
            Wait(2.5f);
            Assert.NotNull(Find("StartShow/Rain"));
            Click("Skip");
            WaitForScene("Map", 4);
        }

        [Fact]
        public void MapLightsReachedStagesAndOpensOnlyThose()
        {
            // Stage2 is registered as a scene holding only a camera, so the map has a target to
            // load without the real stage.
            HeadlessPlayer.RegisterScene("Stage2", () => Kit.Camera());
            PlayerPrefs.SetInt("curStage", 2);
            Load("Map");
            Wait(4);
            // A reached stage keeps a red channel of 1, while the next, unreached one is dimmed to
            // 0.6.
            Assert.Equal(1f, Get<SpriteRenderer>("Stages/2").color.r);
            Assert.Equal(0.6f, Get<SpriteRenderer>("Stages/3").color.r);
            Assert.Null(Find("Rain"));
            // Clicking unreached stage 3 must leave the game on Map even after six seconds, while
            // stage 2 opens.
            Click("3");
            Wait(6);
            Assert.Equal("Map", Scene);
            Click("2");
            WaitForScene("Stage2", 8);
        }

        [Fact]
        public void MapRaisesProgressAfterAFinishedStageAndPlaysTheUnlockOnce()
        {
            Load("Map");
            Assert.NotNull(Find("Rain"));
            // Recording stage 1 as the last finished one and coming from Stage1 is what makes the
            // next Map load raise progress and play the unlock effect at stage 2.
            CommonDef.SetLastStage(1);
            CommonDef.preScene = "Stage1";
            Load("Map");
            Wait(4);
            Assert.Equal(2, PlayerPrefs.GetInt("curStage"));
            Assert.Null(Find("Rain"));
            ParticleSystem unlock = Get<ParticleSystem>("UnlockParticles");
            Assert.True(unlock.isPlaying);
            Assert.Equal(Find("Stages/2").transform.position, unlock.transform.position);
            unlock.Stop();
            // A second Map load with the same state must not replay the effect, which was stopped
            // by hand just before.
            Load("Map");
            Wait(4);
            Assert.False(Get<ParticleSystem>("UnlockParticles").isPlaying);
            // Unity writes PlayerPrefs on quit, so the next run starts from stage 2.
            HeadlessPlayer.Quit();
            // The player is reset over the same DataDir, so Map.curStage can only read 2 if the
            // progress written on quit was loaded back from disk.
            HeadlessPlayer.Reset(DataDir);
            Scenes.Register();
            CommonDef.preScene = "Home";
            Load("Map");
            Assert.Equal(2, Map.curStage);
        }

        [Fact]
        public void MapAsksForARatingAfterSixStagePlays()
        {
            // Five more plays leave Map without the dialog, and the sixth makes the next Map load
            // add RateUs under Canvas.
            for (int i = 0; i < 5; i++) CommonDef.PlayOneTime();
            Load("Map");
            Assert.Null(Find("RateUs(Clone)"));
            CommonDef.PlayOneTime();
            Load("Map");
            Assert.NotNull(Find("Canvas/RateUs(Clone)"));
        }

        [Fact]
        public void MapMenuButtonsAndResetWipeProgress()
        {
            PlayerPrefs.SetInt("curStage", 4);
            Load("Map");
            Click("Menu");
            // After two seconds the MainUI animation must have run to its end (normalized time 1)
            // and stopped.
            Wait(2);
            Assert.False(Find("MainUI").GetComponent<Animation>().isPlaying);
            Assert.Equal(1f, Find("MainUI").GetComponent<Animation>()["MainUI"].normalizedTime);
            Click("Like");
            Click("Volume");
            Wait(1);
            Assert.True(Printed("open URL: https://www.facebook.com/samplegamestudio"));
            Assert.NotNull(Find("MainUI/SoundOff"));
            // Reset needs the Yes confirmation. Afterwards the in-memory stage is 1, the stored
            // pref reads 0, Rain is back as on a fresh start, and the ResetBox is gone.
            Click("Reset");
            Wait(1);
            Click("Yes");
            Wait(1);
            Assert.Equal(1, Map.curStage);
            Assert.Equal(0, PlayerPrefs.GetInt("curStage"));
            Assert.NotNull(Find("Rain"));
            Assert.Null(Find("ResetBox"));
            Click("Store");
            Click("RateUs");
            Wait(1);
            Assert.NotNull(Find("MiniStore(Clone)/Background/StoreButtons"));
            Assert.NotNull(Find("Canvas/RateUs(Clone)"));
            Click("Home");
            WaitForScene("Home", 4);
        }

        [Fact]
        public void EndingComicReturnsToTheMap()
        {
            Load("EndShow");
            // EndShow returns to Map on its own within five seconds and records stage 6 as the
            // last one played.
            WaitForScene("Map", 5);
            Assert.Equal(6, CommonDef.GetLastStage());
        }

        [Fact]
        public void RateUsSavesTheRatingAndExplainsWhy()
        {
            Load("Home");
            Click("RateUs");
            Wait(1);
            // Why reveals its text and the Feedback option. Rate then stores the rated flag, logs
            // the store line and closes the dialog.
            Click("Why");
            Wait(1);
            Assert.True(Find("WhyText").activeSelf);
            Assert.NotNull(Find("Feedback"));
            Click("Rate");
            Wait(1);
            Assert.True(UnlockManager.instance.GetRateused());
            Assert.True(Printed("rate us: the store page would open"));
            Assert.Null(Find("RateUs(Clone)"));
        }
    }
}
