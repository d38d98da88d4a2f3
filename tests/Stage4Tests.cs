/*
 * Plays the grooming stage with simulated drags, clicks and timed waits, then checks scene
 * objects, asset urls and saved PlayerPrefs. The waits must let each animation finish before the
 * next input or assert runs. Unlock, PopSpot and Dress wrap the input sequences the tests repeat.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    /// <summary>Stage 4 (grooming): dryer, razor foam and shave, acne, then cloth, jeans and shoes.</summary>
    public class Stage4Tests : GameTest
    {
        /// <summary>
        /// The eight-second wait lets the unlock play out before any tool input.
        /// </summary>
        static void Unlock()
        {
            Load("Stage4");
            UnlockStage();
            Wait(8);
        }

        /// <summary>
        /// Clicks the AcneView that the drag opens, which pops spot i.
        /// </summary>
        static void PopSpot(int i)
        {
            Drag("Tools/6", "Face/" + i);
            Wait(1);
            Click("AcneView");
            Wait(2);
        }

        /// <summary>
        /// A null item picks nothing, so the part keeps whatever the bar put on by itself.
        /// </summary>
        static void Dress(string tool, string part, string item, string back)
        {
            Drag(tool, part);
            Wait(1.5f);
            if (item != null) Click(item);
            Wait(1);
            Click(back);
            Wait(1);
        }

        [Fact]
        public void GroomedAndDressedHarryIsSavedAndTheMapReachesStageFive()
        {
            Load("Stage4");
            Wait(1.5f);
            Assert.Null(Find("Chat"));
            UnlockStage();
            Wait(8);
            Drag("Tools/1", "Hair");
            Wait(1);
            Click("Hairs/3");
            Wait(1);
            // After 3.2 seconds of drying, the hair tool gets its tick and the dried hair uses
            // style 3.
            Drag("HairDryer", "Hair", 3.2f);
            Wait(1);
            Assert.NotNull(Find("Tools/1/Tick"));
            Assert.Equal("Stage2/tools/hair_3_1.png", Get<DynamicAsset>("HairDry").url);

            PaintCompleteChecker foam = Get<PaintCompleteChecker>("Face/Foam"), shave = Get<PaintCompleteChecker>("Face/Shave");
            // A short foam drag leaves progress between 0.1 and 0.85, and FoamBar mirrors it. A
            // long drag passes 0.9 and turns the same painter to erasing, which the shave pass
            // then uses.
            Drag("Tools/5", "Face", 0.4f);
            Assert.InRange(foam.Progress, 0.1f, 0.85f);
            Assert.Equal(foam.Progress, Get<Slider>("FoamBar").value);
            Assert.False(Get<RenderTexturePainter>("Face/Foam").isErase);
            Drag("Tools/5", "Face", 3);
            Assert.True(foam.Progress >= 0.9f);
            Assert.True(Get<RenderTexturePainter>("Face/Foam").isErase);
            Assert.Equal(0, shave.Progress);
            Assert.Null(Find("Tools/5/Tick"));
            Wait(0.5f);
            Drag("Tools/5", "Face", 3);
            Assert.True(shave.Progress >= 0.9f);
            Wait(1);
            Assert.NotNull(Find("Tools/5/Tick"));

            // Each spot is popped, then dragged again with 4.5-second waits before spot 3 is
            // checked gone.
            for (int i = 0; i < 4; i++) PopSpot(i);
            for (int i = 0; i < 4; i++)
            {
                Drag("Tools/6", "Face/" + i);
                Wait(4.5f);
            }
            Assert.Null(Find("Face/3"));
            Wait(3);
            Assert.NotNull(Find("Tools/6/Tick"));
            Assert.Equal(Vector3.one, Find("Background").transform.localScale);

            Dress("Tools/2", "Body", "Cloths/4", "ClothBack");
            Dress("Tools/3", "Legs", "Jeans/2", "JeansBack");
            Dress("Tools/4", "Feet", "Shoes/5", "ShoesBack");
            Click("Finish");
            WaitForScene("Map", 6);
            Wait(1);
            Assert.Equal(5, Map.curStage);
            // The saved ids follow the clicks above: Hairs/3, Cloths/4, Jeans/2 and Shoes/5.
            Assert.Equal(new[] { 3, 4, 2, 5 }, new[] { "_hairId", "_clothId", "_jeanId", "_shoesId" }.Select(k => PlayerPrefs.GetInt("harry:" + k)));
        }

        [Fact]
        public void DressToolsWaitForTheGroomingAndAPoppedSpotIsNotPoppedAgain()
        {
            Unlock();
            Drag("Tools/2", "Body");
            Wait(1);
            // The cloth bar stays 7.68 left of the -4.4 x that shown bars reach, and the pajamas
            // stay on.
            Assert.Equal(-4.4f - 7.68f, Find("ClothBar").transform.position.x, 2);
            Assert.Equal("Stage4/pajamas_body.png", Get<DynamicAsset>("ClothBody").url);
            PopSpot(0);
            // A second drag on popped spot 0 opens no AcneView, and its state reads 1.
            Drag("Tools/6", "Face/0");
            Wait(1);
            Assert.Null(Find("AcneView"));
            Assert.Equal(1, Get<Stage4>("Stage4").checkAcneState(0));
            Drag("Tools/6", "Face/1");
            Wait(1);
            Assert.NotNull(Find("AcneView"));
            Assert.Null(Find("AloeVera"));
        }

        [Fact]
        public void EachDressBarPutsOnItsDefaultOnceAndFinishAlsoNeedsTheGrooming()
        {
            Unlock();
            // ActiveScrollBar opens the dress bars without any grooming.
            Get<Stage4>("Stage4").ActiveScrollBar();
            Wait(2);
            Drag("Tools/2", "Body");
            Wait(1.5f);
            // The default cloth 10 goes on first. Reopening the bar after picking Cloths/5 keeps
            // cloth 5.
            Assert.Equal("Stage2/cloth/cloth_10_body.png", Get<DynamicAsset>("ClothBody").url);
            Click("Cloths/5");
            Wait(1);
            Click("ClothBack");
            Wait(1);
            Dress("Tools/2", "Body", null, "ClothBack");
            Assert.Equal("Stage2/cloth/cloth_05_body.png", Get<DynamicAsset>("ClothBody").url);
            Dress("Tools/3", "Legs", null, "JeansBack");
            Dress("Tools/4", "Feet", null, "ShoesBack");
            Assert.Equal("Stage2/shoes/shoes_08_fool.png", Get<DynamicAsset>("ShoeL").url);
            Assert.NotNull(Find("Tools/4/Tick"));
            // Finish stays absent because the grooming was skipped.
            Assert.Null(Find("Finish"));
        }
    }
}
