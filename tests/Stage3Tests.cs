/*
 * Stage 3's tests unlock the dress shop, tap through the table chat and then pick from Kylie's
 * seven outfit bars. Pick(bar, item) opens ToolBar button bar+1, taps the item in that bar's
 * Scroll and confirms with OK. Each pick is checked on the Kylie component's assets. A dress and
 * the separates (cloth, jeans) exclude each other. When the girls leave, the picks are saved under
 * "kylie:" prefs, and Kylie.Load with UpdateKylie redraws an outfit from those prefs.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    /// <summary>Stage 3, the dress shop: the chat at the table, Kylie's seven outfit bars, the closing chat.</summary>
    public class Stage3Tests : GameTest
    {
        /// <summary>
        /// The index of a bar here is one less than its ToolBar button number.
        /// </summary>
        static readonly string[] Bars = { "Hair", "Dress", "Cloth", "Jeans", "Shoes", "Earring", "Necklace" };

        // Taps through the opening chat; its last line sends the girls into the shop and the tool bar in.
        static void ChatToTheShop()
        {
            // Twenty taps are more than the opening chat needs; the 7 s wait lets the girls move
            // and the tool bar slide in.
            for (int i = 0; i < 20; i++) Click("Chat");
            Wait(7);
        }

        static void Pick(int bar, int item)
        {
            Click("ToolBar/" + (bar + 1));
            Wait(1);
            Click(Bars[bar] + "/Scroll/" + item);
            Wait(0.6f);
            Click(Bars[bar] + "/OK");
            // Waits of 1, 0.6 and 1.2 s let the bar open, the pick show and the bar close.
            Wait(1.2f);
        }

        static void AssertShown(DynamicAsset asset, string url)
        {
            Assert.True(asset.gameObject.activeSelf);
            Assert.Equal(url, asset.url);
        }

        [Fact]
        public void SevenChoicesAreShownOnKylieAndSavedWhenTheGirlsLeaveForTheMap()
        {
            PlayerPrefs.SetInt("curStage", 3);
            Load("Map");
            Click("3");
            WaitForScene("Stage3", 8);
            Wait(1.5f);
            // Stage 3 is locked as well, so the store opens first and there is no chat until the
            // unlock.
            Assert.NotNull(Find("MiniStore(Clone)"));
            Assert.Null(Find("Chat"));
            UnlockStage();
            ChatToTheShop();
            Assert.Null(Find("Table"));
            Assert.Null(Find("Finish"));
            Assert.Equal(-4.4f, Find("ToolBar").transform.position.x, 2);
            Kylie kylie = Get<Kylie>("Kylie");

            Click("ToolBar/1");
            Wait(1);
            Assert.Equal(-4.4f, Find("Hair").transform.position.x, 2);
            // OK appears only once an item in the bar is picked.
            Assert.Null(Find("Hair/OK"));
            Click("Hair/Scroll/2");
            Wait(0.6f);
            Click("Hair/OK");
            Wait(1.2f);
            Assert.Equal(-4.4f, Find("ToolBar").transform.position.x, 2);
            Assert.NotNull(Find("ToolBar/1/Icon/Done"));
            AssertShown(kylie.hairAsset, "Stage3/hair/hair_02.png");
            // A chosen hair hides hair_q, the default hair.
            Assert.False(kylie.hair_q.activeSelf);

            Pick(1, 3);
            AssertShown(kylie.clothAsset, "Stage3/dress_top/dress_top_03.png");
            AssertShown(kylie.dresshipAsset, "Stage3/dress_hip/dress_hip_03.png");
            // The dress hides the T-shirt.
            Assert.False(kylie.Tshirt.activeSelf);
            // The list is indexed by bar number, and only bars 2 to 6 are read, so the first two
            // zeros are never used. For example, bar 3 (Jeans) gets item 4, which shows
            // cloth_hip_04.
            int[] items = { 0, 0, 1, 4, 2, 3, 1 };
            for (int bar = 2; bar < 7; bar++) Pick(bar, items[bar]);
            // The cloth pick replaces the dress chosen earlier, so the dress top goes away.
            Assert.False(kylie.clothAsset.gameObject.activeSelf);
            AssertShown(kylie.clothTshirtAsset, "Stage3/cloth_top/cloth_top_01.png");
            AssertShown(kylie.hipAsset, "Stage3/cloth_hip/cloth_hip_04.png");
            AssertShown(kylie.shoes_rAsset, "Stage3/shoes/shoes_02.png");
            AssertShown(kylie.earring_l_Asset, "Stage3/earr/earring_03.png");
            AssertShown(kylie.necklace_Asset, "Stage3/neck/necklace_01.png");
            for (int i = 1; i <= 7; i++) Assert.NotNull(Find("ToolBar/" + i + "/Icon/Done"));
            Assert.NotNull(Find("Finish"));

            Click("Finish");
            Wait(1);
            Assert.Equal("I think this outfit is cute! Done! Let's go.", Get<Text>("RedChatBar/text").text);
            WaitForScene("Map", 12);
            Wait(0.1f);
            Assert.Equal(4, Map.curStage);
            // Each key pairs with the value below. _dressId keeps 3 even though _isDress is 0,
            // because the later separates switched the outfit back.
            string[] keys = { "_hairId", "_dressId", "_clothId", "_hipId", "_shoesId", "_earringId", "_necklaceId", "_isDress" };
            int[] saved = { 2, 3, 1, 4, 2, 3, 1, 0 };
            for (int i = 0; i < keys.Length; i++) Assert.Equal(saved[i], PlayerPrefs.GetInt("kylie:" + keys[i], -1));
        }

        [Fact]
        public void ADressReplacesTheSeparatesJeansBringTheTopBackAndEveryThirdPickDrawsAReaction()
        {
            Load("Stage3");
            UnlockStage();
            ChatToTheShop();
            Kylie kylie = Get<Kylie>("Kylie");
            Animator nicki = Get<Animator>("Nicki"), janny = Get<Animator>("Janny");
            Pick(2, 2);
            Pick(3, 1);
            // Two picks leave both girls breathing. The third pick shows like or dislike on at
            // least one of them.
            Assert.True(nicki.GetCurrentAnimatorStateInfo(0).IsName("nicki_breath"));
            Assert.True(janny.GetCurrentAnimatorStateInfo(0).IsName("jenny_breath"));
            Pick(1, 4);
            Assert.True(nicki.GetCurrentAnimatorStateInfo(0).IsName("nicki_like") || nicki.GetCurrentAnimatorStateInfo(0).IsName("nicki_dislike")
                || janny.GetCurrentAnimatorStateInfo(0).IsName("jenny_like") || janny.GetCurrentAnimatorStateInfo(0).IsName("jenny_dislike"));
            // A dress hides the top, the hip and the jeans.
            AssertShown(kylie.clothAsset, "Stage3/dress_top/dress_top_04.png");
            Assert.False(kylie.clothTshirtAsset.gameObject.activeSelf);
            Assert.False(kylie.hipAsset.gameObject.activeSelf);
            Assert.False(kylie.jeans_hip.activeSelf);

            // Jeans bring the top back and hide both dress parts.
            Pick(3, 3);
            Assert.False(kylie.clothAsset.gameObject.activeSelf);
            Assert.False(kylie.dresshipAsset.gameObject.activeSelf);
            AssertShown(kylie.clothTshirtAsset, "Stage3/cloth_top/cloth_top_02.png");
            AssertShown(kylie.hipAsset, "Stage3/cloth_hip/cloth_hip_03.png");
        }

        [Fact]
        public void ReloadingASavedOutfitClearsWhatTheOtherModeShows()
        {
            Load("Stage3");
            UnlockStage();
            ChatToTheShop();
            Kylie kylie = Get<Kylie>("Kylie");
            // The stage saved the cleared outfit at its start: default hair, no dress.
            Pick(0, 2);
            Pick(1, 4);
            // Loading the saved outfit brings back the default hair and T-shirt with jeans, and
            // drops the hair and dress picked since.
            kylie.Load();
            kylie.UpdateKylie();
            Assert.True(kylie.hair_q.activeSelf);
            Assert.False(kylie.hairAsset.gameObject.activeSelf);
            Assert.False(kylie.clothAsset.gameObject.activeSelf);
            Assert.False(kylie.dresshipAsset.gameObject.activeSelf);
            Assert.True(kylie.Tshirt.activeSelf && kylie.jeans_hip.activeSelf);

            Pick(2, 2);
            // Setting a stored dress with _isDress 1 makes the reload hide the cloth picked just
            // before and show dress_top_03.
            PlayerPrefs.SetInt("kylie:_dressId", 3);
            PlayerPrefs.SetInt("kylie:_isDress", 1);
            kylie.Load();
            kylie.UpdateKylie();
            Assert.False(kylie.clothTshirtAsset.gameObject.activeSelf);
            AssertShown(kylie.clothAsset, "Stage3/dress_top/dress_top_03.png");
        }
    }
}
