/*
 * Plays the chocolate stage: ingredients go into the bowl, then stirring, filling four moulds,
 * freezing in the ice box, boxing, four decoration tools and an in-box decoration. The helpers
 * chain in that order, and PlayToIceBox runs everything up to the ice box. Tests check saved
 * level5 keys, positions, and which taps a step ignores.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    /// <summary>Stage 5 (chocolate) behind its paywall: ingredients, mixing, moulds, ice box, the decorated box.</summary>
    public class Stage5Tests : GameTest
    {
        /// <summary>
        /// Indexed by tool number. For example, Decorate(2, 4) clicks Tool2/2, then DecoScroll/4,
        /// then DecoBack.
        /// </summary>
        static readonly string[] Bars = { "Color", "Jam", "Deco", "Box" };

        static void PlayToMixing()
        {
            Load("Stage5");
            UnlockStage();
            // Waits out the 13.5-second opening before the first ingredient is dragged.
            Wait(13.5f);
            foreach (string item in new[] { "Cocoa", "Sugar", "Oil" })
            {
                Drag(item, "Bowl");
                Wait(3);
            }
        }

        /// <summary>
        /// Each pick is clicked, then filled from the bowl. The pick order sets the chocolates'
        /// shapes.
        /// </summary>
        static void FillMoulds(params int[] picks)
        {
            foreach (int pick in picks)
            {
                Click("Moulds/" + pick);
                Wait(1.5f);
                Drag("Bowl", "Moulds/" + pick);
                Wait(3);
            }
        }

        static void Freeze()
        {
            Click("IceBox");
            Wait(2);
            Drag("Chocolates", "IceBox");
            Wait(1);
            Click("IceBox");
            // Thirteen seconds lets the chocolates freeze before they are taken out.
            Wait(13);
        }

        static void TakeOutAndBox()
        {
            Click("IceBox");
            Wait(2);
            Click("Chocolates");
            Wait(2);
            for (int i = 1; i <= 4; i++)
            {
                Drag("Chocolates/" + i, "ChocolateBox");
                Wait(1.2f);
            }
        }

        static void Decorate(int tool, int choice)
        {
            Click("Tool" + tool + "/" + tool);
            Wait(1);
            Click(Bars[tool] + "Scroll/" + choice);
            Wait(1);
            Click(Bars[tool] + "Back");
            Wait(1);
        }

        static void PlayToIceBox(params int[] picks)
        {
            PlayToMixing();
            Drag("Stick", "Bowl", 3.5f);
            Wait(2.5f);
            FillMoulds(picks);
        }

        [Fact]
        public void PlaysThroughAndSavesTheChocolateBoxChoices()
        {
            PlayToIceBox(2, 4, 1, 3);
            Freeze();
            TakeOutAndBox();
            for (int tool = 0; tool < 4; tool++) Decorate(tool, new[] { 3, 2, 4, 1 }[tool]);
            Wait(2.5f);
            Click("InBoxScroll/2");
            Wait(1);
            Click("InBoxBack");
            Wait(1);
            Click("Finish");
            WaitForScene("Map", 40);
            // Picks 2, 4, 1, 3 are saved one lower for each model: 1, 3, 0, 2.
            int[] saved = { 1, 3, 0, 2 };
            for (int i = 0; i < 4; i++) Assert.Equal(saved[i], PlayerPrefs.GetInt("level5:_chooseModel" + i, -1));
            Assert.Equal(3, PlayerPrefs.GetInt("level5:_color"));
            Assert.Equal(2, PlayerPrefs.GetInt("level5:_jamIndex"));
            Assert.Equal(4, PlayerPrefs.GetInt("level5:_decoIndex"));
            Assert.Equal(1, PlayerPrefs.GetInt("level5:_boxIndex"));
            Assert.Equal(2, PlayerPrefs.GetInt("level5:_decorateInBoxIndex"));
            Wait(1);
            // curStage is read a second after the map loads.
            Assert.Equal(6, PlayerPrefs.GetInt("curStage"));
        }

        [Fact]
        public void LockedStageWaitsBehindTheStore()
        {
            Load("Stage5");
            Wait(5);
            // Without UnlockStage the store stays up, and Kylie stays left of x -10.
            Assert.NotNull(Find("MiniStore(Clone)/Background/FoodButtons"));
            Assert.Null(Find("Chat"));
            Assert.Null(Find("CameraButton"));
            Assert.True(Find("Kylie").transform.position.x < -10);
        }

        [Fact]
        public void MixingCountsOnlyWhileTheStickStirsTheBowl()
        {
            PlayToMixing();
            // Stirring Harry shows no progress. Stirring the bowl for 1.5 seconds gives 0.3 to
            // 0.9, with the moulds still left of x -7.
            Drag("Stick", "Harry", 1);
            Assert.Null(Find("MixProgress"));
            Drag("Stick", "Bowl", 1.5f);
            Wait(1);
            Assert.InRange(Get<Slider>("MixProgress").value, 0.3f, 0.9f);
            Assert.True(Find("Moulds").transform.position.x < -7);
            // Two more seconds end the mix: the slider goes, the chocolate turns opaque and the
            // moulds slide to x 0.
            Drag("Stick", "Bowl", 2);
            Wait(2.5f);
            Assert.Null(Find("MixProgress"));
            Assert.True(Get<SpriteRenderer>("ChocolateInBowl").color.a >= 1);
            Assert.Equal(0, Find("Moulds").transform.position.x, 2);
        }

        [Fact]
        public void MouldsAndIceBoxTakeOnlyTheTapsTheirStepWants()
        {
            PlayToIceBox();
            // Two quick mould taps and three repeats of mould 1 still leave chocolates 1 and 2 as
            // heart and circle.
            Click("Moulds/2");
            Click("Moulds/3");
            Wait(1.5f);
            Drag("Bowl", "Moulds/2");
            Wait(3);
            FillMoulds(1, 1, 1);
            Assert.Equal("Stage5/mozi/u_heart.png", Get<DynamicAsset>("Chocolates/1").url);
            Assert.Equal("Stage5/mozi/u_circle.png", Get<DynamicAsset>("Chocolates/2").url);
            Click("IceBox");
            Wait(2);
            // A second tap before loading leaves the door open.
            Click("IceBox");
            Wait(1);
            Assert.NotNull(Find("DoorOpen"));
            Drag("Chocolates", "IceBox");
            Wait(1);
            Click("IceBox");
            Wait(2);
            // A tap during freezing keeps the door shut and the chocolates unfrozen. After nine
            // more seconds, a tap opens the door on iced chocolates.
            Click("IceBox");
            Wait(2);
            Assert.NotNull(Find("DoorClose"));
            Assert.Null(Find("Chocolates/1/Ice"));
            Wait(9);
            Click("IceBox");
            Wait(2);
            Assert.NotNull(Find("DoorOpen"));
            Assert.NotNull(Find("Chocolates/1/Ice"));
        }

        [Fact]
        public void BoxClosesAfterTheFourToolsAndFinishWaitsForItsDecoration()
        {
            PlayToIceBox(3, 2, 1, 4);
            Freeze();
            TakeOutAndBox();
            Decorate(0, 2);
            // Slots 1 and 4 follow mould picks 3 and 4, in colour 2.
            Assert.Equal("Stage5/chocolate/pink_rose.png", Get<DynamicAsset>("Slots/Slot1").url);
            Assert.Equal("Stage5/chocolate/pink_square.png", Get<DynamicAsset>("Slots/Slot4").url);
            Decorate(1, 1);
            Decorate(2, 1);
            Wait(3);
            // After three tools the cover is still raised and the tool bar is still shown. The box
            // tool lowers the cover and brings in the in-box bar.
            Assert.Equal(4, Find("Cover").transform.localPosition.y, 2);
            Assert.Equal(-4.4f, Find("ToolBar").transform.position.x, 2);
            Decorate(3, 1);
            Wait(2.5f);
            Assert.Equal(0, Find("Cover").transform.localPosition.y, 2);
            Assert.Equal(-4.4f, Find("InBoxBar").transform.position.x, 2);
            // Finish waits for the in-box choice.
            Assert.Null(Find("Finish"));
            Click("InBoxScroll/1");
            Wait(1);
            Click("InBoxBack");
            Wait(1);
            Assert.NotNull(Find("Finish"));
            Assert.NotNull(Find("Tool3/3/Tick"));
        }
    }
}
