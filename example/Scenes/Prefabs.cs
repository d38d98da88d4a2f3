/*
 * Builds the prefabs that scripts load by path from Resources/Prefabs. Each method returns a fresh
 * root object with its script added and that script's fields pointed at newly made children and
 * buttons. MiniStore takes a flag so that one builder can serve two registered paths.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Example
{
    /// <summary>The prefabs the scripts load from Resources/Prefabs.</summary>
    public static class Prefabs
    {
        public static Object Loading()
        {
            GameObject go = Kit.Sprite("loading");
            go.Add<loading>();
            return go;
        }

        public static Object RateUs()
        {
            GameObject go = Kit.Go("RateUs");
            RateUs rate = go.Add<RateUs>();
            rate.content = Kit.Sprite("Content", go.transform).transform;
            Transform c = rate.content;
            // The two texts are indexed 0 and 1; only the question at index 0 starts active.
            rate.text = new[] { Text("AskText", c, "Do you like the game? Please rate us!", true), Text("WhyText", c, "Tell us why, so we can make it better.", false) };
            // Why and Feedback share the spot (−1, −1); Why starts shown and Feedback hidden, and
            // a click on Feedback simply calls Close.
            rate.btn = new[] { Kit.Button("Why", c, -1, -1, rate.OnWhyClick), Kit.Button("Feedback", c, -1, -1, rate.Close, false) };
            Kit.Button("Rate", c, 1, -1, rate.OnClickRateUs);
            Kit.Button("Close", c, 2, 1.5f, rate.Close);
            return go;
        }

        static GameObject Text(string name, Transform parent, string text, bool active)
        {
            // Every text sits 0.5 above its parent's centre, so the two RateUs texts occupy one
            // spot.
            GameObject go = Kit.Go(name, parent, 0, 0.5f, active);
            go.Add<Text>().text = text;
            return go;
        }

        /// <summary>The pop-up store: one group of buttons per MiniStore.StoreType, shown by Init.</summary>
        public static GameObject MiniStore(bool showStore)
        {
            GameObject go = Kit.Go("MiniStore");
            go.Add<Canvas>();
            MiniStore store = go.Add<MiniStore>();
            store.bg = Kit.Sprite("Background", go.transform).transform;
            Transform bg = store.bg;
            GameObject food = Kit.Go("FoodButtons", bg, 0, 0, false);
            Kit.Button("UnlockLevels", food.transform, -1.5f, 0, store.OnClickGetFood);
            Kit.Button("FullVersion", food.transform, 0, 0, store.OnClickGetFullVersion);
            Kit.Button("WatchVideo", food.transform, 1.5f, 0, store.OnClickVideo);
            Kit.Button("OpenStore", food.transform, 0, -1.5f, store.OnClickStore);
            GameObject item = Kit.Go("ItemButtons", bg, 0, 0, false);
            Kit.Button("UnlockDecorations", item.transform, -1.5f, 0, store.OnClickGetDecorate);
            Kit.Button("FullVersion", item.transform, 0, 0, store.OnClickGetFullVersion);
            Kit.Button("WatchVideo", item.transform, 1.5f, 0, store.OnClickVideo);
            Kit.Button("OpenStore", item.transform, 0, -1.5f, store.OnClickStore);
            // showStore only decides whether StoreButtons starts active. Scenes passes true for
            // Prefabs/Store and false for Prefabs/MiniStore, and the other three groups always
            // start hidden.
            GameObject all = Kit.Go("StoreButtons", bg, 0, 0, showStore);
            Kit.Button("FullVersion", all.transform, 0, 1, store.OnClickGetFullVersion);
            Kit.Button("UnlockLevels", all.transform, -1.5f, 0, store.OnClickGetFood);
            Kit.Button("UnlockDecorations", all.transform, 1.5f, 0, store.OnClickGetDecorate);
            Kit.Button("NoAds", all.transform, -1.5f, -1, store.OnClickGetNoAds);
            Kit.Button("Restore", all.transform, 1.5f, -1, store.OnClickRestore);
            GameObject noads = Kit.Go("NoAdsButtons", bg, 0, 0, false);
            Kit.Button("NoAds", noads.transform, 0, 0, store.OnClickGetNoAds);
            Kit.Button("FullVersion", noads.transform, 0, -1, store.OnClickGetFullVersion);
            // goButton lists the groups in the order food, item, all, noads; this is the order
            // Init sees when it picks a group for a StoreType.
            store.goButton = new[] { food, item, all, noads };
            Kit.Button("Close", bg, 2.5f, 2, store.closeClick);
            return go;
        }

        public static Object PhotoPopUp()
        {
            GameObject go = Kit.Go("PhotoPopUp");
            go.Add<Canvas>();
            PhotoPopUp popup = go.Add<PhotoPopUp>();
            popup.bg = Kit.Sprite("Background", go.transform).transform;
            // The photo is a RawImage, so it can show a texture directly. The share buttons sit in
            // a row below it, 1 apart from x −1.5 to 1.5, with Close at the top right.
            popup.img = Kit.Go("Photo", popup.bg).Add<RawImage>();
            Kit.Button("Save", popup.bg, -1.5f, -2, popup.OnClickSave);
            Kit.Button("Facebook", popup.bg, -0.5f, -2, popup.OnClickFB);
            Kit.Button("Twitter", popup.bg, 0.5f, -2, popup.OnClickTwitter);
            Kit.Button("Email", popup.bg, 1.5f, -2, popup.OnClickEmail);
            Kit.Button("Close", popup.bg, 2.5f, 2, popup.OnClickClose);
            return go;
        }
    }
}
