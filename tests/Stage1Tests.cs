/*
 * Stage 1's tests play the hospital stage by dragging tools onto named body parts and waiting out
 * its fixed timings. A tool counts as unlocked while its UGUIDrag is enabled, and each finished
 * step shows a "tick" child. One test goes from Map through every step back to Map. Another checks
 * that the scissors wait for all three checks in any order. The camera test saves a photo to
 * DataDir and opens the file to check it is a well-formed image of 1024 by 768.
 */
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    /// <summary>Stage 1, the hospital, and the photo pop-up that its camera button opens.</summary>
    public class Stage1Tests : GameTest
    {
        /// <summary>
        /// The text shown in a named chat bar under Chat.
        /// </summary>
        static string Said(string bar) { return Find("Chat/" + bar + "/text").GetComponent<Text>().text; }
        static bool Draggable(string item) { return Get<UGUIDrag>(item).enabled; }

        /// <summary>
        /// Each squeeze is a click on the ball followed by 1.5 s for its animation.
        /// </summary>
        static void Squeeze(int times)
        {
            for (int i = 0; i < times; i++) { Click("Ball"); Wait(1.5f); }
        }

        // A real PNG: the signature, an RGBA header of that size and image data that inflates to its rows.
        static void AssertPng(byte[] png, int width, int height)
        {
            // The first eight bytes must equal the fixed signature.
            Assert.Equal(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 }, png.Take(8));
            MemoryStream data = new MemoryStream(), rows = new MemoryStream();
            // Each chunk is a 4-byte big-endian length, a 4-byte type, the data and a 4-byte CRC,
            // so the next chunk starts 12 + length bytes on.
            for (int i = 8; i < png.Length; i += 12 + BigEndian(png, i))
            {
                string type = Encoding.ASCII.GetString(png, i + 4, 4);
                // The header must give the width and height, a bit depth of 8 and colour type 6,
                // which is four bytes per pixel.
                if (type == "IHDR") Assert.Equal(new[] { width, height, 8, 6 }, new[] { BigEndian(png, i + 8), BigEndian(png, i + 12), png[i + 16], png[i + 17] });
                if (type == "IDAT") data.Write(png, i + 8, BigEndian(png, i));
            }
            data.Position = 0;
            // The IDAT data, joined in order, inflates to one filter byte plus 4 bytes per pixel
            // for each row. For 1024 by 768 that is 768 × 4097 = 3,146,496 bytes.
            using (ZLibStream z = new ZLibStream(data, CompressionMode.Decompress)) z.CopyTo(rows);
            Assert.Equal(height * (1 + width * 4), rows.Length);
        }

        /// <summary>
        /// The four bytes from i are read most significant first; for example 0,0,0,13 gives 13.
        /// </summary>
        static int BigEndian(byte[] d, int i) { return (d[i] << 24) | (d[i + 1] << 16) | (d[i + 2] << 8) | d[i + 3]; }

        [Fact]
        public void PlaysFromTheMapThroughTheCareBackToTheMapWithStageTwoReached()
        {
            Load("Map");
            Wait(1);
            Click("1");
            WaitForScene("Stage1", 8);
            // Harry's height at entry is kept so that, after the opening chat and 26 s, he can be
            // checked at 2.3 higher.
            float lying = Find("Harry").transform.position.y;
            Wait(2);
            Assert.Equal("Hi Doctor, how was Harry?", Said("RedChatBar"));
            Click("Chat");
            Assert.Equal("He’ll be okay, but he’s pretty banged up.", Said("GreyChatBar"));
            Assert.Null(Find("RedChatBar"));
            Wait(26);
            Assert.Equal(lying + 2.3f, Find("Harry").transform.position.y, 3);
            // The scissors (item4) stay locked until the first three checks are done.
            Assert.False(Draggable("item4"));
            Drag("item1", "Armpit");
            Wait(6);
            Drag("item2", "Chest");
            Wait(11);
            Drag("item3", "Arm");
            Wait(3);
            Squeeze(3);
            Wait(0.5f);
            Assert.NotNull(Find("item3/tick"));
            Assert.True(Draggable("item4"));
            Assert.False(Draggable("item5"));
            // The bandage takes three scissor drags, 2.5 s apart.
            for (int i = 0; i < 3; i++) { Drag("item4", "Bandage"); Wait(2.5f); }
            Assert.NotNull(Find("Harry/Hair"));
            Wait(9.5f);
            Assert.True(Draggable("item5") && Draggable("item6"));
            Drag("item5", "Mouth");
            Wait(1);
            foreach (string food in new[] { "Chicken", "Carrot", "Potato", "Mushroom" }) Drag(food, "Pot");
            // Mushroom is still draggable right after the four drops.
            Assert.True(Get<SpriteDrag>("Mushroom").enabled);
            Wait(5);
            Drag("Spoon", "Pot");
            Wait(4);
            Drag("item5", "Mouth");
            Wait(2);
            Drag("item6", "Cast");
            Wait(1.5f);
            // Picking the third style stores the zero-based index 2, which is checked again after
            // the return to Map.
            Click("BandageStyle3");
            Click("BandageDone");
            Wait(1.5f);
            Assert.True(Enumerable.Range(1, 6).All(i => Find("item" + i + "/tick") != null));
            Click("Finish");
            WaitForScene("Map", 25);
            Wait(4);
            Assert.Equal(2, Map.curStage);
            Assert.Equal(2, PlayerPrefs.GetInt("curStage"));
            Assert.Equal(1f, Get<SpriteRenderer>("Stages/2").color.r);
            Assert.Equal(2, PlayerPrefs.GetInt("harry:_bangdageId"));
        }

        [Fact]
        public void ScissorsUnlockAfterTheLastOfTheThreeChecksAndSqueezesCountOnlyOnceDone()
        {
            Load("Stage1");
            Wait(27);
            Drag("item3", "Arm");
            Wait(3);
            // A quick extra click comes before two timed squeezes, and the reading is still up
            // after them. A third squeeze removes it.
            Click("Ball");
            Squeeze(2);
            Assert.NotNull(Find("BloodPressure"));
            Squeeze(1);
            Wait(0.5f);
            Assert.Null(Find("BloodPressure"));
            // Scissors stay locked after two checks and unlock only once the third, item1, lands,
            // here in reverse order.
            Drag("item2", "Chest");
            Wait(11);
            Assert.False(Draggable("item4"));
            Drag("item1", "Armpit");
            Wait(6);
            Assert.True(Draggable("item4"));
        }

        [Fact]
        public void CameraButtonOpensAPhotoThatSavesAsAPngAndSharesOnlyOnceSaved()
        {
            Load("Stage1");
            Click("CameraButton");
            Wait(1);
            // Sharing before saving only alerts; the file name and DataDir path appear only after
            // Save.
            Click("Email");
            Wait(1);
            Assert.True(Printed("alert: Save photo before."));
            Click("Save");
            Wait(1);
            string path = Path.Combine(DataDir, "KylieHarryScreenShot.png");
            Assert.True(Printed("TakePhoto.path: " + path));
            AssertPng(File.ReadAllBytes(path), 1024, 768);
            Click("Facebook");
            Click("Twitter");
            Click("Email");
            Wait(1);
            Assert.True(Printed("share to Facebook:  " + path));
            Assert.True(Printed("share to Twitter: "));
            Assert.True(Printed("share by email: "));
            Click("Close");
            Wait(1);
            Assert.Null(Find("PhotoPopUp(Clone)"));
        }
    }
}
