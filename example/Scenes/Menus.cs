/*
 * Builds the five non-stage scenes. Each is a camera plus one root object carrying the scene's
 * script, and that script's fields are filled with the children and buttons it works with. Buttons
 * are wired straight to the script's handler methods, so the script is added before any of its
 * buttons are made. Several objects start inactive or at zero scale and stay invisible until
 * something turns them on or rescales them.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Example
{
    /// <summary>The scenes outside the stages: Launch, Home, StartShow, Map and EndShow.</summary>
    public static class Menus
    {
        public static void Launch()
        {
            Kit.Camera();
            LaunchManager launch = Kit.Go("LaunchManager").Add<LaunchManager>();
            // The iOS ids, which every platform but Android keeps, are the store's product ids.
            launch.ios_full_version = UnlockManager.full_version;
            launch.ios_all_content = UnlockManager.all_content;
            launch.ios_all_level = UnlockManager.all_level;
            launch.ios_no_ads = UnlockManager.no_ads;
            launch.ios_link = "https://example.com/app";
            launch.bgVolume = 1;
        }

        public static void Home()
        {
            Kit.Camera();
            Home home = Kit.Go("Home").Add<Home>();
            Transform t = home.transform;
            home.title = Kit.Sprite("Title", t, 0, 2).transform;
            home.animKylie = Kit.Animator("Kylie", t, -2, -1.5f);
            home.animHarry = Kit.Animator("Harry", t, 2, -1.5f);
            home.psForTitle = Kit.Particles("TitleParticles", t);
            home.psForPlay = Kit.Particles("PlayParticles", t);
            home.privacyUrl = "https://example.com/privacy";
            // Play starts inactive, and the click command finds only active objects, so Play can't
            // be clicked until something turns it on.
            home.goPlay = Kit.Button("Play", t, 0, -2.5f, home.OnPlayClick, false);
            // The crossed-out speaker shows only while the sound is off.
            home.musicbutton = Kit.Go("SoundOff", t, 4.5f, 3.3f, false).Asset("UI/btn_music_off.png");
            // The volume button shares the hidden SoundOff picture's position, 4.5, 3.3, so the
            // two appear in one place.
            Kit.Button("Volume", t, 4.5f, 3.3f, home.OnVolumeClick);
            Kit.Button("Store", t, 3.5f, 3.3f, home.OnStoreClick);
            Kit.Button("RateUs", t, 2.5f, 3.3f, home.OnRateUsClick);
            Kit.Button("Privacy", t, -4.5f, -3.3f, home.OnClickPrivacy);
            // The title has no Image; adding a UIButton to its sprite makes the title itself a
            // click target for OnTitleClick.
            home.title.gameObject.Add<UIButton>().onClick.AddListener(home.OnTitleClick);
        }

        public static void StartShow()
        {
            Kit.Camera();
            StartShow show = Kit.Go("StartShow").Add<StartShow>();
            Transform t = show.transform;
            // The three story panels sit left and right at y 1.5 and centred at y −1.5, in the
            // order of the parts index.
            show.parts = new[] { Kit.Sprite("Part1", t, -3, 1.5f).transform, Kit.Sprite("Part2", t, 3, 1.5f).transform, Kit.Sprite("Part3", t, 0, -1.5f).transform };
            show.bg = Kit.Sprite("Background", t).transform;
            show.goRain = Kit.Sprite("Rain", t, 0, 0, false);
            show.goAnim = Kit.Sprite("CarAccident", t, 0, 0, false);
            show.kylieAnimator = Kit.Animator("Kylie", t, 2, -1.5f);
            show.chatBar = Kit.ChatBar("ChatBar", t, 0, 2.5f).transform;
            // Kit.ChatBar makes the bubble inactive; here it is switched on but shrunk to zero
            // scale, so it is active yet draws nothing until it is rescaled.
            show.chatBar.gameObject.SetActive(true);
            show.chatBar.localScale = Vector3.zero;
            GameObject skip = Kit.Button("Skip", t, 4.5f, -3.3f, show.OnSkipClick);
            // The skip button is likewise active at zero scale, so it is invisible until something
            // scales it up.
            skip.transform.localScale = Vector3.zero;
            show.btnSkip = skip.transform;
        }

        public static void Map()
        {
            Kit.Camera();
            Map map = Kit.Go("Map").Add<Map>();
            Transform t = map.transform;
            map.canvas = Kit.Go("Canvas", t).transform;
            map.mapParent = Kit.Go("Stages", t).transform;
            for (int i = 1; i <= 6; i++)
            {
                // The buttons are named 1 to 6 and spaced 1.5 apart from x −3.75 to 3.75. Odd
                // numbers sit at y −1 and even numbers at y 1; for example, button 4 is at (0.75,
                // 1).
                GameObject button = Kit.Sprite(i.ToString(), map.mapParent, -3.75f + 1.5f * (i - 1), (i % 2 == 0) ? 1 : -1);
                button.Asset("Map/Mapbutton/" + i + ".png");
                // button is declared inside the loop body, so each lambda captures its own object
                // and OnLevelClick receives the button that was tapped.
                button.Add<UIButton>().onClick.AddListener(() => map.OnLevelClick(button));
            }
            map.goRain = Kit.Sprite("Rain", t);
            map.psForUnlockStage = Kit.Particles("UnlockParticles", t);
            map.butterflies = new[] { Kit.Sprite("Butterfly1", t, -2, 2).transform, Kit.Sprite("Butterfly2", t, 2, 2.5f).transform };
            map.poolAnimation = Kit.Sprite("PoolAnimation", t, 3, -3);
            map.pool = Kit.Sprite("Pool", t, 3, -3);

            GameObject menu = Kit.Go("MainUI", map.canvas, -4.5f, 3.3f);
            MainUI ui = menu.Add<MainUI>();
            menu.Add<Animation>();
            ui.canvas = map.canvas;
            // SoundOff shares the Volume button's spot, (0, −2.5), and starts hidden.
            ui.musicbutton = Kit.Go("SoundOff", menu.transform, 0, -2.5f, false).transform;
            Kit.Button("Menu", menu.transform, 0, 0, ui.OnClick);
            Kit.Button("Store", menu.transform, 0, -0.5f, ui.OnStoreClick);
            Kit.Button("Home", menu.transform, 0, -1, ui.OnClickbackHome);
            Kit.Button("Like", menu.transform, 0, -1.5f, ui.OnClickLike);
            Kit.Button("RateUs", menu.transform, 0, -2, ui.OnClickRateUs);
            Kit.Button("Volume", menu.transform, 0, -2.5f, ui.OnVolumeClick);
            Kit.Button("Reset", menu.transform, 0, -3, ui.OnClickReset);

            // The reset confirmation starts inactive. Yes and No are children of its content, and
            // ui.reset links it to the menu that opens it.
            GameObject box = Kit.Go("ResetBox", map.canvas, 0, 0, false);
            ResetBox reset = box.Add<ResetBox>();
            reset.map = map;
            reset.content = Kit.Sprite("Content", box.transform).transform;
            Kit.Button("Yes", reset.content, -1, -1, reset.OnYesClick);
            Kit.Button("No", reset.content, 1, -1, reset.OnClose);
            ui.reset = reset;
        }

        public static void EndShow()
        {
            Kit.Camera();
            EndShow show = Kit.Go("EndShow").Add<EndShow>();
            Transform t = show.transform;
            // Uses the same three panel positions as StartShow but has only the panels and the
            // zero-scale skip button.
            show.parts = new[] { Kit.Sprite("Part1", t, -3, 1.5f).transform, Kit.Sprite("Part2", t, 3, 1.5f).transform, Kit.Sprite("Part3", t, 0, -1.5f).transform };
            GameObject skip = Kit.Button("Skip", t, 4.5f, -3.3f, show.OnSkipClick);
            skip.transform.localScale = Vector3.zero;
            show.btnSkip = skip.transform;
        }
    }
}
