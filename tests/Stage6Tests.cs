/*
 * Plays the date stage through six table items, each used through a choice bar (flower, candle) or
 * a short sequence (juicer, CD player, chocolate box, phone photo). The chocolates and box take
 * their assets from the level5 PlayerPrefs keys at Load, so the first test seeds those keys
 * beforehand. The photo step writes KylieHarry.png under the persistent data path, which the test
 * reads back before Finish leads to EndShow.
 */
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    /// <summary>Stage 6, the date: vase, juice, candle, CD, the Stage 5 chocolates, the phone photo booth -> EndShow.</summary>
    public class Stage6Tests : GameTest
    {
        /// <summary>
        /// The done button is the bar name with Bar replaced by Done; for example, FlowerBar
        /// becomes FlowerDone.
        /// </summary>
        static void Choose(string bar, string item, string target, string choice)
        {
            Drag(item, target);
            Wait(1.2f);
            Click(bar + "/Scroll/Content/" + choice);
            Wait(0.6f);
            Click(bar.Replace("Bar", "Done"));
            Wait(1.5f);
        }

        static void PhotoBoothOpen()
        {
            Click("Shutter");
            Wait(2);
            Click("BtnSticker");
            Wait(1);
        }

        [Fact]
        public void DatePlaysThroughWithTheStageFiveChocolatesAndSavesThePhonePhoto()
        {
            int[] models = { 3, 2, 1, 0 };
            // These keys are set before Load. The asserts right after it show model 3 giving the
            // square and model 0 the circle.
            for (int i = 0; i < 4; i++) PlayerPrefs.SetInt("level5:_chooseModel" + i, models[i]);
            PlayerPrefs.SetInt("level5:_color", 2);
            PlayerPrefs.SetInt("level5:_jamIndex", 3);
            PlayerPrefs.SetInt("level5:_decoIndex", 4);
            PlayerPrefs.SetInt("level5:_decorateInBoxIndex", 2);
            PlayerPrefs.SetInt("level5:_boxIndex", 3);
            Load("Stage6");
            Assert.Equal("Stage5/chocolate/pink_square.png", Get<DynamicAsset>("Chocolate1").url);
            Assert.Equal("Stage5/chocolate/pink_circle.png", Get<DynamicAsset>("Chocolate4").url);
            Assert.Equal("Stage5/chocolate_deco/jiang_3.png", Get<DynamicAsset>("Chocolate2/Jam").url);
            Assert.Equal("Stage5/chocolate_deco/cho_deco_4.png", Get<DynamicAsset>("Chocolate3/Deco").url);
            Assert.Equal("Stage5/hezi/hezi_deco_2.png", Get<DynamicAsset>("DecorateInBox").url);
            Assert.Equal("Stage5/hezi/gaizi_3.png", Get<DynamicAsset>("Cover").url);
            Assert.Equal("Stage5/hezi/geceng_d3.png", Get<DynamicAsset>("Divider4").url);
            UnlockStage();
            Wait(6);
            Assert.Null(Find("LoadingCover"));
            // After unlocking, the loading cover is gone, Harry plays the shy breath state and the
            // tool bar is shown.
            Assert.True(Get<Animator>("Harry").GetCurrentAnimatorStateInfo(0).IsName("lv6_set_shy_breath"));
            Assert.Equal(-4.4f, Find("ToolBar").transform.position.x, 2);

            Choose("FlowerBar", "item1", "Vase", "3");
            // Scroll choices run one ahead of asset numbers: flower 3 gives flower_2, and candle 2
            // gives candle_1.
            Assert.Equal("Stage6/tool/flower_2.png", Get<DynamicAsset>("Vase").url);

            Drag("item2", "Table");
            Wait(1);
            Drag("Strawberry/2", "JuicerTop");
            Wait(3.5f);
            Drag("Press", "JuicerTop");
            Wait(1.5f);
            Transform pressed = Find("JuicerTop").transform;
            Assert.Equal(3, pressed.childCount);
            // Pressing leaves all three juicer-top children inactive.
            for (int i = 0; i < 3; i++) Assert.False(pressed.GetChild(i).gameObject.activeSelf);
            Click("JuicerButton");
            Wait(7.5f);
            Click("JuiceOk");
            Wait(1.5f);
            Drag("JuiceGlass", "KylieGlass");
            Wait(4);
            Drag("JuiceGlass", "HarryGlass");
            Wait(5);
            Color strawberry = new Color(0xf7 / 255f, 0x58 / 255f, 0x8c / 255f, 1);
            // Both glasses get the strawberry colour, and item2 is marked done with its drag
            // disabled.
            Assert.Equal(strawberry, Get<SpriteRenderer>("KylieGlass/Juice").color);
            Assert.Equal(strawberry, Get<SpriteRenderer>("HarryGlass/Juice").color);
            Assert.NotNull(Find("item2/Done"));
            Assert.False(Get<UGUIDrag>("item2").enabled);

            Choose("CandleBar", "item3", "Candle", "2");
            Assert.Equal("Stage6/tool/candle_1.png", Get<DynamicAsset>("Candle").url);
            Drag("item4", "Table");
            Wait(7);
            Drag("CD", "CDCenter");
            Wait(1);
            Click("Power");
            Wait(8);
            Assert.NotNull(Find("item4/Done"));
            // Once the CD has played, the CD player sits 7.68 left of the -4.4 tool bar position.
            Assert.Equal(-4.4f - 7.68f, Find("CDPlayer").transform.position.x, 2);

            Drag("item5", "Table");
            Wait(11);
            Click("Cover");
            Wait(1.5f);
            for (int i = 1; i <= 4; i++)
            {
                // Odd-numbered chocolates go to Kylie and even ones to Harry; the last one ends at
                // scale zero.
                Drag("Chocolate" + i, i % 2 == 1 ? "KylieMouth" : "HarryMouth");
                Wait(1.2f);
            }
            Wait(1);
            Assert.NotNull(Find("item5/Done"));
            Assert.Equal(Vector3.zero, Find("Chocolate4").transform.localScale);

            Drag("item6", "Table");
            Wait(1.5f);
            PhotoBoothOpen();
            Click("Stickers/1");
            Click("BtnHeadDress");
            Wait(1);
            Click("HeadDresses/2");
            Wait(1);
            // The texture is kept before PhotoDone is clicked. Unity's overloaded == then reports
            // it destroyed.
            Texture booth = Get<RawImage>("Screen").texture;
            Click("PhotoDone");
            Wait(1.5f);
            Assert.True(booth == null);
            byte[] png = File.ReadAllBytes(Path.Combine(Application.persistentDataPath, "KylieHarry.png"));
            // The first four bytes start the PNG signature. Bytes 16 to 24 hold the IHDR width and
            // height as big-endian 32-bit integers, which fixes the saved photo's size.
            Assert.Equal(new byte[] { 0x89, (byte)'P', (byte)'N', (byte)'G' }, png[..4]);
            Assert.Equal(new byte[] { 0, 0, 2, 88, 0, 0, 1, 244 }, png[16..24]);
            Click("Finish");
            WaitForScene("EndShow", 8);
        }

        [Fact]
        public void CdWaitsForThreeFinishedStepsInAnyOrder()
        {
            Load("Stage6");
            UnlockStage();
            Wait(6);
            // Candle comes before flower here, the reverse of the playthrough's order.
            Choose("CandleBar", "item3", "Candle", "3");
            Choose("FlowerBar", "item1", "Vase", "2");
            Drag("item4", "Table");
            Wait(8);
            // The asserts pin the CD player at -7.68, the tool bar at -4.4 and item4's drag off.
            Assert.Equal(-7.68f, Find("CDPlayer").transform.position.x, 2);
            Assert.Equal(-4.4f, Find("ToolBar").transform.position.x, 2);
            Assert.False(Get<UGUIDrag>("item4").enabled);
        }

        [Fact]
        public void PhotoCanBeSavedOnlyWithAStickerAndAHeadDressAndTheBinTakesThemAway()
        {
            Load("Stage6");
            // Show opens the phone directly and skips the earlier steps.
            Get<PhoneCamera>("Phone").Show();
            Wait(1);
            PhotoBoothOpen();
            Click("Stickers/1");
            Click("Stickers/3");
            Wait(1);
            Transform decorations = Find("Decorations").transform;
            Assert.Equal(2, decorations.childCount);
            // Two stickers alone leave PhotoDone at scale zero.
            Assert.Equal(Vector3.zero, Find("PhotoDone").transform.localScale);
            // Binning the first sticker clone leaves sticker 3 as the only decoration.
            Drag("StickerItem(Clone)", "Bin");
            Wait(1);
            Assert.Equal(1, decorations.childCount);
            Assert.Equal("Stage6/phone_pop_ups/stickers_03.png", decorations.GetChild(0).GetComponent<DynamicAsset>().url);
            Click("BtnHeadDress");
            Wait(1);
            Click("HeadDresses/3");
            Wait(1);
            // A headdress brings PhotoDone to full scale and becomes the second decoration.
            Assert.Equal(Vector3.one, Find("PhotoDone").transform.localScale);
            Assert.Equal("Stage6/phone_pop_ups/headdress_03.png", decorations.GetChild(1).GetComponent<DynamicAsset>().url);
        }
    }
}
