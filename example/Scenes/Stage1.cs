/*
 * Builds stage 1 in code. It makes a camera carrying the UI canvas, then the Stage1 root with the
 * characters and position markers, the Harry object's bandages and six drop spots, the three
 * measuring tools, the scissors and plate, and the feeding spoon. It then adds the two parked
 * bars, the chat and, last, the soup view. Later steps read references set earlier: the cast's
 * collider must exist before the tool loop, stage.drags before Scissors is attached, and
 * stage.swapTexture before SoupScene. Tools that have drop targets call Stage1 methods on the root
 * by name.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Example
{
    /// <summary>Stage 1, the hospital: Kylie arrives, the doctor's six tools on Harry, soup, bandage, back to the Map.
    /// The hallway is left (x -10), the ward round Harry's bed at x 0; the UI canvas rides on the camera.</summary>
    public static class Stage1Scene
    {
        public static void Build()
        {
            // The camera starts at x −11, over the hallway, and the UI canvas is its child, so the
            // bars and buttons move with it.
            GameObject cam = Kit.Camera(-11);
            Transform ui = Kit.Go("Canvas", cam.transform).transform;
            GameObject go = Kit.Go("Stage1");
            Stage1 stage = go.Add<Stage1>();
            Transform s = go.transform;
            // Kylie at −14 and the doctor at −12.5 both start left of KylieComeInPos, which is at
            // −10.
            stage.kylieAnimator = Kit.Animator("Kylie", s, -14, -1.5f);
            stage.doctorAnimator = Kit.Animator("Doctor", s, -12.5f, -1.5f);
            stage.harryAnimator = Kit.Animator("Harry", s, 0, -4);
            // One hidden finger pointer is shared by the blood pressure monitor, the scissors and
            // the soup view.
            Transform finger = Kit.Sprite("finger", s, 0, 0, false).transform;
            stage.kylieComeInPos = Kit.Go("KylieComeInPos", s, -10, -1.5f).transform;
            stage.kyliecookPos = Kit.Go("KylieCookPos", s, 3.5f, -1.5f).transform;
            stage.doctorCheckPos = Kit.Go("DoctorCheckPos", s, -3, -1.5f).transform;
            stage.psForTool = Kit.Particles("ToolParticles", s);
            stage.psForFinish = Kit.Go("FinishParticles", s).Add<Particle2DSystem>();

            // Harry: the three head bandages (each beside its cut picture), hair, the arm cast, and the
            // spots the tools are dropped on, in Step order.
            Harry harry = stage.harry = stage.harryAnimator.gameObject.Add<Harry>();
            Transform h = harry.transform;
            SpriteRenderer[] head = new SpriteRenderer[3];
            for (int i = 0; i < 3; i++)
            {
                // The three groups rise 0.15 apart, at y 1.6, 1.75 and 1.9; each holds a shown
                // Whole strip and a hidden Cut picture.
                Transform group = Kit.Go("HeadBandage" + (i + 1), h, 0, 1.6f + 0.15f * i).transform;
                head[i] = Kit.Sprite("Whole", group).GetComponent<SpriteRenderer>();
                Kit.Sprite("Cut", group, 0, 0, false);
            }
            harry.bandage1 = head[0]; harry.bandage2 = head[1]; harry.bandage3 = head[2];
            harry.hair_bandge = Kit.Sprite("HairBandage", h, 0, 1.8f).GetComponent<SpriteRenderer>();
            // The hair starts hidden, and Asset adds a SpriteRenderer to it because Go makes a
            // bare object.
            harry.hair_0 = Kit.Go("Hair", h, 0, 1.8f, false).Asset();
            // The cast is both shigao and the sixth drop spot; its Asset call reuses the renderer
            // that Kit.Sprite made.
            harry.shigao = Kit.Sprite("Cast", h, -1, 0.2f);
            harry.shigao.Asset();
            // spots[i] is the drop target of tool i in the loop below, matched to drops[i]: Armpit
            // for OnThermometer, Chest for OnStethophone, Arm for OnBloodPressureMonitor, Bandage
            // for the scissors, Mouth for OnStartSoup and the cast for OnChangeBandage.
            Transform[] spots = { Spot("Armpit", h, -0.5f, 0.7f), Spot("Chest", h, 0.1f, 0.5f), Spot("Arm", h, 0.9f, 0.4f), Spot("Bandage", h, 0, 1.9f), Spot("Mouth", h, 0.1f, 1.35f), harry.shigao.transform };
            // The cast gets its 0.5 by 0.8 box here, before the tool loop reads spots[5]'s
            // BoxCollider2D; Spot has already given the other five spots a 0.5 by 0.4 box.
            harry.shigao.Box(0.5f, 0.8f);
            stage.colliders = spots;

            // The thermometer, heart monitor and blood pressure monitor all start hidden at the
            // same spot, (−1.5, 0.8), and each is linked back to the stage.
            Thermometer thermometer = stage.thermometer = Kit.Sprite("Thermometer", s, -1.5f, 0.8f, false).Add<Thermometer>();
            thermometer.stage = stage;
            // The mercury is a SpriteMask child, so it clips the sprites that interact with masks
            // rather than drawing itself.
            thermometer.mask = Kit.Sprite("Mercury", thermometer.transform).Add<SpriteMask>();

            HeartBeat heart = stage.heart = Kit.Sprite("HeartBeat", s, -1.5f, 0.8f, false).Add<HeartBeat>();
            heart.stage = stage;
            heart.heart = Kit.Sprite("Heart", heart.transform).transform;
            heart.heartBeat = Kit.Go("BeatLine", heart.transform, 0, -2).Asset("Stage1/tools/75.png");

            BloodPressure pressure = stage.bloodPressure = Kit.Sprite("BloodPressure", s, -1.5f, 0.8f, false).Add<BloodPressure>();
            pressure.stage = stage;
            pressure.finger = finger;
            pressure.hand = Kit.Sprite("Needle", pressure.transform, 0, 1).transform;
            GameObject ball = Kit.Sprite("Ball", pressure.transform, 1.5f, -1.5f);
            // The ball gets a 1 by 1 box and a Button whose click calls OnBallTouch.
            ball.Box();
            ball.Add<Button>().onClick.AddListener(pressure.OnBallTouch);
            pressure.ball = ball.transform;

            // The scissors' cut: the blade snips over Harry's head and each cut bandage lands on the plate.
            GameObject plate = Kit.Sprite("Plate", s, 23.04f, -2.5f, false);
            SpriteRenderer[] onPlate = new SpriteRenderer[3];
            // The three cut strips sit at x −0.4, 0 and 0.4 on the plate, each made fully
            // transparent by Faded.
            for (int i = 0; i < 3; i++) onPlate[i] = Faded(Kit.Sprite("CutBandage" + (i + 1), plate.transform, -0.4f + 0.4f * i, 0));
            GameObject cut = Kit.Sprite("ScissorsCut", s, 23.04f, 0);
            cut.Add<SpriteDrag>();
            SubScissors sub = cut.Add<SubScissors>();
            sub.harry = harry;
            // The cut view aims at the Bandage spot, spots[3]; its sicssors link is filled once
            // the scissors tool exists further down.
            sub.harryHeadPos = spots[3];
            sub.bangdageOnPlate = onPlate;
            sub.bangdageOnScissors = Kit.Go("BandageOnScissors", cut.transform).Asset();
            sub.items = new[] { Kit.Sprite("Blade", cut.transform).transform };

            GameObject feed = Kit.Sprite("FeedingSpoon", s, 0, 0, false);
            stage.spoon = feed.Add<SpoonForHarry>();
            stage.spoon.stage = stage;
            // The spoon aims at the Mouth spot, spots[4].
            stage.spoon.spoonPos = spots[4];
            Kit.Sprite("Soup", feed.transform);

            stage.singleChat = Kit.Go("SingleChat").Add<SingleChatManager>();

            // The UI: tool bar and bandage bar (both parked 7.68 left of toolBarPos), mask, chat, buttons.
            stage.UIMask = Kit.Go("UIMask", ui, 0, 0, false).transform;
            stage.toolBarPos = Kit.Go("ToolBarPos", ui, -4.4f, -0.4f).transform;
            // The parked x is −4.4 − 7.68 = −12.08, while ToolBarPos, the bar's place on screen,
            // is at −4.4.
            stage.toolBar = Kit.Go("ToolBar", ui, -4.4f - 7.68f, -0.4f).transform;
            ScrollRect tools = Kit.Go("Tools", stage.toolBar).Add<ScrollRect>();
            tools.content = (RectTransform)Kit.Go("Content", tools.transform).transform;
            string[] drops = { "OnThermometer", "OnStethophone", "OnBloodPressureMonitor", null, "OnStartSoup", "OnChangeBandage" };
            stage.drags = new UGUIDrag[6];
            stage.tools = new Transform[6];
            for (int i = 0; i < 6; i++)
            {
                // Six items sit 0.95 apart from y 2.4 down to −2.35, each with a hidden tick.
                GameObject item = Kit.Go("item" + (i + 1), tools.content, 0, 2.4f - 0.95f * i);
                item.Add<Image>();
                Kit.Go("tick", item.transform, 0.3f, -0.3f, false).Add<Image>();
                UGUIDrag drag = stage.drags[i] = item.Add<UGUIDrag>();
                stage.tools[i] = item.transform;
                // The scissors item, index 3, gets no drop target here; its Scissors component is
                // added after the loop.
                if (drops[i] == null) continue;
                // Each tool drops on one collider only, and a drop calls the Stage1 method named
                // by this string on the root, so the strings have to match Stage1's method names.
                drag.dropTargets = new Collider2D[] { spots[i].GetComponent<BoxCollider2D>() };
                drag.dropReceiver = go;
                drag.dropMethod = drops[i];
            }
            // stage.drags[3] is the scissors item. The chained assignment also fills the cut
            // view's sicssors link, so the two point at each other.
            Scissors scissors = sub.sicssors = stage.drags[3].gameObject.Add<Scissors>();
            scissors.stage = stage;
            scissors.sub = sub;
            scissors.plate = plate.transform;
            scissors.harry = harry;
            scissors.xOffset = 3;
            scissors.finger = finger;
            Transform soupTool = stage.drags[4].transform;
            // The soup tool, index 4, gets a hidden spoon-in-hand image and a pan picture.
            Kit.Go("SpoonInHand", soupTool, 0.3f, 0, false).Add<Image>();
            Kit.Go("Pan", soupTool).Add<Image>();
            stage.swapTexture = soupTool.gameObject.Add<DragChangeTextureForSpoon>();
            // The swap sprite is built on a 1 by 1 texture named with the picture path; the rect
            // covers the whole texture and the pivot is its centre.
            stage.swapTexture.sp = Sprite.Create(new Texture2D(1, 1) { name = "Stage1/tools/spoon.png" }, new Rect(0, 0, 1, 1), new Vector2(0.5f, 0.5f));

            // The bandage bar is parked at the same x, −12.08, as the tool bar.
            stage.bangdageBar = Kit.Go("BandageBar", ui, -4.4f - 7.68f, -0.4f).transform;
            ScrollRect bandages = Kit.Go("Bandages", stage.bangdageBar).Add<ScrollRect>();
            bandages.content = (RectTransform)Kit.Go("BandageList", bandages.transform).transform;
            bandages.content.gameObject.tag = "BandageBar";
            for (int i = 0; i < 4; i++)
            {
                // The four slots sit 1.1 apart, at y 2, 0.9, −0.2 and −1.3.
                GameObject slot = Kit.Go("Slot" + (i + 1), bandages.content, 0, 2 - 1.1f * i);
                slot.Add<Image>();
                GameObject style = Kit.Go("BandageStyle" + (i + 1), slot.transform);
                style.Add<Image>();
                // Only the fourth style is locked, under the item id bandage4 and shown as an
                // Image.
                if (i == 3)
                {
                    UnlockItem unlock = style.Add<UnlockItem>();
                    unlock.objType = UnlockItem.ObjectType.Image;
                    unlock.type = UnlockItem.UnlockType.Item;
                    unlock.id = "bandage4";
                }
                // A for loop shares one i, so without this copy every listener would pass 4, the
                // value i has when the loop ends; index keeps 0 to 3, one per button.
                int index = i;
                style.Add<ToolBarButton>().onClick.AddListener(() => stage.OnBangdageChoose(index));
            }
            Kit.Button("BandageDone", stage.bangdageBar, 0, -2.6f, stage.OnChooseBangdageFinish);

            GameObject chatGo = Kit.Go("Chat", ui, 0.8f, 3.2f);
            // The chat strip gets a 6.5 by 1.1 box and the same three animators the stage uses, so
            // the chat and the stage drive one set of characters.
            chatGo.Box(6.5f, 1.1f);
            ChatUnitStage1 chat = stage.chat = chatGo.Add<ChatUnitStage1>();
            chat.stage = stage;
            chat.kylieAnimator = stage.kylieAnimator;
            chat.doctorAnimator = stage.doctorAnimator;
            chat.harryAnimator = stage.harryAnimator;
            chat.redChatBar = Kit.ChatBar("RedChatBar", chatGo.transform);
            chat.greyChatBar = Kit.ChatBar("GreyChatBar", chatGo.transform);

            // Finish starts hidden, while the camera button is active from the start.
            stage.btnFinish = Kit.Button("Finish", ui, 4.4f, -3.2f, stage.StageFinish, false).transform;
            Kit.Button("CameraButton", ui, 4.6f, 3.3f, stage.OnCaptureScreenClick);

            // This runs last because SoupScene reads stage.swapTexture, which is set above.
            SoupScene(stage, s, finger);
        }

        // The cooking view: three of four ingredients into the pot, then the spoon into the soup.
        static void SoupScene(Stage1 stage, Transform s, Transform finger)
        {
            // The soup view starts hidden and shares the soup tool's DragChangeTextureForSpoon.
            GameObject view = Kit.Sprite("SoupView", s, 0, 0, false);
            SoupView soup = stage.soupView = view.Add<SoupView>();
            Transform v = view.transform;
            soup.stage = stage;
            soup.finger = finger;
            soup.changetexForDrag = stage.swapTexture;
            GameObject pot = Kit.Sprite("Pot", v, 0, -1);
            // The pot's 2 by 1.2 box is the only drop target for every ingredient, and each drop
            // calls OnIntoPot on the view.
            BoxCollider2D potBox = pot.Box(2, 1.2f);
            soup.pot = pot.transform;
            soup.waterInPot = Kit.Sprite("Water", pot.transform).GetComponent<SpriteRenderer>();
            soup.foodInPot = Faded(Kit.Sprite("CookedFood", pot.transform));
            soup.usedIngredients = new GameObject[3];
            for (int i = 0; i < 3; i++)
            {
                // The three hidden pot pictures sit at x −0.5, 0 and 0.5, which gives three slots
                // for four ingredients.
                soup.usedIngredients[i] = Kit.Sprite("InPot" + (i + 1), pot.transform, -0.5f + 0.5f * i, 0, false);
                soup.usedIngredients[i].Asset();
            }
            string[] names = { "Chicken", "Carrot", "Mushroom", "Potato" };
            soup.ingredients = new GameObject[4];
            for (int i = 0; i < 4; i++)
            {
                // The first two ingredients are on the left at x −3.5 and the rest on the right at
                // 3.5; even indices are at y 1.5 and odd ones at 0. So Chicken is at (−3.5, 1.5),
                // Carrot at (−3.5, 0), Mushroom at (3.5, 1.5) and Potato at (3.5, 0).
                GameObject food = soup.ingredients[i] = Kit.Sprite(names[i], v, i < 2 ? -3.5f : 3.5f, i % 2 == 0 ? 1.5f : 0);
                food.Asset("Stage1/soup/" + names[i] + ".png");
                food.Box(0.8f, 0.8f);
                SpriteDrag drag = food.Add<SpriteDrag>();
                drag.dropTargets = new Collider2D[] { potBox };
                drag.dropReceiver = view;
                drag.dropMethod = "OnIntoPot";
                // ColliderEvent points at the same pot box that serves as the drop target.
                food.Add<ColliderEvent>().colliderTarget = potBox;
            }
            GameObject spoon = Kit.Sprite("Spoon", v, 2.5f, -2);
            spoon.Box(0.5f, 0.5f);
            soup.spoon = spoon.Add<SpriteDrag>();
            // The spoon's SpriteDrag starts disabled, so the spoon can't be dragged until
            // something enables it.
            soup.spoon.enabled = false;
            Faded(Kit.Sprite("SoupInSpoon", spoon.transform));
            soup.spoonPosition = Kit.Go("BowlSpoonPos", v, 2.6f, -2.4f).transform;
            // The spoon's resting spot is tilted 30° about z.
            soup.spoonPosition.rotation = Quaternion.Euler(new Vector3(0, 0, 30));
            soup.foodInBowl = Faded(Kit.Sprite("FoodInBowl", v, 2.6f, -2.8f)).transform;
            soup.ps = Kit.Particles("SoupParticles", v);
        }

        /// <summary>
        /// A drop spot on the Harry object: an empty child with a 0.5 by 0.4 box, returned as its
        /// Transform.
        /// </summary>
        static Transform Spot(string name, Transform harry, float x, float y)
        {
            GameObject spot = Kit.Go(name, harry, x, y);
            spot.Box(0.5f, 0.4f);
            return spot.transform;
        }

        /// <summary>
        /// Keeps the white tint but sets alpha to 0, so the sprite is present but invisible.
        /// </summary>
        static SpriteRenderer Faded(GameObject go)
        {
            SpriteRenderer sr = go.GetComponent<SpriteRenderer>();
            sr.color = new Color(1, 1, 1, 0);
            return sr;
        }
    }
}
