/*
 * Stage 2's tests first get past the paywall with a watched video and wait out the garden chat
 * until the tool bar sits at ToolBarPos. Helpers then comb, cut the arm bandage and dress Harry.
 * The dress tools (item3 onward) unlock only after both the comb and the cut, in either order. The
 * bandage chosen in stage 1, read from "harry:_bangdageId", decides the images on the arm and on
 * the plate. The full run ends on Map with stage 3 lit and stage 4 dimmed.
 */
using UnityEngine;
using Xunit;

namespace Tests
{
    /// <summary>Stage 2 (discharge): the garden chat, comb, scissors, clothes and bag in the ward, back to the Map.</summary>
    public class Stage2Tests : GameTest
    {
        // Past the paywall and the garden chat, until the tool bar has slid in beside Harry in the ward.
        static void UnlockAndWaitForTools()
        {
            Load("Stage2");
            UnlockStage();
            // The garden chat and the move to the ward take up to 44 s before the tool bar is in
            // place.
            Wait(44);
            Assert.Equal(Find("ToolBarPos").transform.position, Find("ToolBar").transform.position);
        }

        static void Comb(float firstStroke, float secondStroke)
        {
            Drag("item1", "Hair");
            Wait(1);
            // Hair style 2 is chosen, and then the comb is held on the hair for the given seconds.
            // A second stroke is made only when secondStroke is positive.
            Click("Hair2");
            Wait(1);
            Drag("HairComb", "Hair", firstStroke);
            if (secondStroke > 0) Drag("HairComb", "Hair", secondStroke);
            Wait(1);
        }

        static void CutTheArmBandage()
        {
            Drag("item2", "Bandage");
            Wait(3);
            // The cut bandage has to be dropped on the plate to finish the step.
            Drag("ArmBandage", "Plate");
            Wait(1.5f);
        }

        static void Dress(string item, string kind, int choice)
        {
            // One dressing round: drop the item on the body, pick option kind+choice in its bar,
            // then confirm with kind+"Done".
            Drag(item, "Body");
            Wait(1.5f);
            Click(kind + choice);
            Wait(1);
            Click(kind + "Done");
            Wait(1.5f);
        }

        [Fact]
        public void PlaysFromTheUnlockToTheMapWithStageThreeReached()
        {
            PlayerPrefs.SetInt("curStage", 2);
            // With stored bandage 2 from stage 1, the arm shows bengdai_2, and the plate keeps the
            // same image after the cut.
            PlayerPrefs.SetInt("harry:_bangdageId", 2);
            UnlockAndWaitForTools();
            Assert.Equal(Find("HarryPos2").transform.position, Find("Harry").transform.position);
            Assert.Equal("Stage1/bengdai/bengdai_2.png", Get<DynamicAsset>("ArmBandage").url);

            // Strokes of 2 s and 1.5 s finish the combing: the comb goes away, the hair becomes
            // hair_2_1 and the face scars vanish.
            Comb(2, 1.5f);
            Assert.Null(Find("HairComb"));
            Assert.Equal("Stage2/tools/hair_2_1.png", Get<DynamicAsset>("Hair").url);
            Assert.Null(Find("FaceScars"));
            // The clothes stay locked after combing until the bandage is also cut.
            Assert.False(Get<UGUIDrag>("item3").enabled);

            CutTheArmBandage();
            Assert.Null(Find("ArmBandage"));
            Assert.NotNull(Find("arm_l"));
            Assert.Equal("Stage1/bengdai/bengdai_2.png", Get<DynamicAsset>("CastOnPlate").url);
            Assert.True(Get<UGUIDrag>("item3").enabled);

            Dress("item3", "Cloth", 1);
            Dress("item4", "Jeans", 2);
            Dress("item5", "Shoes", 3);
            Assert.Equal("Stage2/cloth/cloth_01_body.png", Get<DynamicAsset>("cloth_body").url);
            // Dressing removes bhf_leg_r. Finish does not appear until the bag step is done.
            Assert.Null(Find("bhf_leg_r"));
            Assert.Equal("Stage2/shoes/shoes_03_fool.png", Get<DynamicAsset>("shoes_l").url);
            Assert.Null(Find("Finish"));

            Drag("item6", "Body");
            Wait(2);
            // All five things go into the bag, after which the bag view closes and every one of
            // the six items shows its check.
            foreach (string thing in new[] { "blanket", "drug_1", "drug_2", "goggles", "phone" }) Drag(thing, "Bag");
            Wait(2.5f);
            Assert.Null(Find("BagView"));
            for (int i = 1; i <= 6; i++) Assert.NotNull(Find("item" + i + "/check"));

            Click("Finish");
            Wait(6);
            Assert.True(Printed("VO/Story/Kylie/lv2/8 - Whatever my Boyfriend wishes!"));
            WaitForScene("Map", 8);
            Wait(4);
            // The last stage played is 2, and progress is raised to 3.
            Assert.Equal(2, CommonDef.GetLastStage());
            Assert.Equal(3, PlayerPrefs.GetInt("curStage"));
            Assert.Equal(1f, Get<SpriteRenderer>("Stages/3").color.r);
            Assert.Equal(0.6f, Get<SpriteRenderer>("Stages/4").color.r);
        }

        [Fact]
        public void WithoutTheUnlockTheStageOpensTheMiniStoreInsteadOfStarting()
        {
            Load("Stage2");
            // Without the unlock the store opens; after Close there is no chat and no camera
            // button, and Kylie stays at x = -2 + 7.68.
            Wait(1.5f);
            Assert.NotNull(Find("MiniStore(Clone)/Background/FoodButtons"));
            Click("Close");
            Wait(3);
            Assert.Null(Find("MiniStore(Clone)"));
            Assert.Null(Find("Chat"));
            Assert.Null(Find("CameraButton"));
            Assert.Equal(-2 + 7.68f, Find("Kylie").transform.position.x, 3);
            // Clicking the lock itself opens the store again, and the stage stays locked.
            Click("LevelLock");
            Wait(2);
            Assert.NotNull(Find("MiniStore(Clone)/Background/FoodButtons"));
            Assert.False(UnlockManager.instance.GetMapSceneUnlockStatus(UnlockManager.Level2));
        }

        [Fact]
        public void DressToolsWaitForScissorsAndCombInEitherOrderAndABarKeepsItsPick()
        {
            UnlockAndWaitForTools();
            CutTheArmBandage();
            Assert.False(Get<UGUIDrag>("item3").enabled);
            // A single 2.5 s stroke leaves the comb in place, and a further 1 s stroke completes
            // it. The combing unlocks item6, with the cut already done first.
            Comb(2.5f, 0);
            Assert.NotNull(Find("HairComb"));
            Drag("HairComb", "Hair", 1);
            Wait(1);
            Assert.True(Get<UGUIDrag>("item6").enabled);

            Dress("item3", "Cloth", 2);
            Assert.Null(Find("cloth_arm_r"));
            // Reopening the clothes bar keeps the earlier pick: the body still shows cloth_02.
            Drag("item3", "Body");
            Wait(1.5f);
            Assert.Equal("Stage2/cloth/cloth_02_body.png", Get<DynamicAsset>("cloth_body").url);
            Click("ClothDone");
            Wait(1.5f);
            Assert.Null(Find("Finish"));
        }
    }
}
