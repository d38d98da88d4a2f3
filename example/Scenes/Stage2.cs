/*
 * Builds stage 2 in code. The Stage2 root holds the characters, a second camera, the Harry object,
 * the plate and cutting view, and the chat. The Harry object wears shown hospital parts with
 * hidden clothes pieces at the same spots. A tagged canvas holds the parked tool, hair and dress
 * bars, the bag view and the buttons. Part adds a shown SpriteRenderer child and Piece a hidden
 * one with a DynamicAsset. Scissors, the cutting view and ArmBangdage are linked to each other
 * once all three exist.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Example
{
    /// <summary>Stage 2 (discharge): Kylie finds Harry in the garden, then comb, scissors, clothes and bag in the ward.</summary>
    public static class Stage2Scene
    {
        public static void Build()
        {
            Kit.Camera();
            GameObject root = Kit.Go("Stage2");
            Stage2 stage = root.Add<Stage2>();
            Transform s = root.transform;
            stage.bg = Kit.Sprite("Background", s).Asset();
            stage.kylieAnim = Kit.Animator("Kylie", s, -2, -1.2f);
            // The Harry object starts inactive, so its Animator and Harry scripts don't run until
            // it is switched on.
            GameObject harryGo = Kit.Go("Harry", s, 3, -1.2f, false);
            stage.harryAnim = harryGo.Add<Animator>();
            Harry harry = stage.harry = harryGo.Add<Harry>();
            GameObject finger = Kit.Sprite("finger", s, 0, 0, false);
            FingerScript fingerScript = finger.Add<FingerScript>();
            fingerScript.m_Render = finger.GetComponent<SpriteRenderer>();
            // FingerScript gets the finger's own renderer and an empty sprite array.
            fingerScript.fingers = new Sprite[0];
            stage.harryPos = Kit.Go("HarryPos", s, -1.6f, -1.2f).transform;
            stage.kyliePos = Kit.Go("KyliePos", s, -3, -1.2f).transform;
            stage.harryPos2 = Kit.Go("HarryPos2", s, 0, -1.4f).transform;
            stage.kyliePos2 = Kit.Go("KyliePos2", s, -2.8f, -1.2f).transform;
            stage.chatBarPos = Kit.Go("ChatBarPos", s, 1, 2.9f).transform;
            // Not tagged MainCamera: ChangeScene turns it off and hands the canvas to Camera.main.
            stage.cameraForHospital = Kit.Go("HospitalCamera", s).Add<Camera>();
            stage.psForTool = Kit.Particles("ToolParticles", s);
            stage.psForDress = Kit.Particles("DressParticles", s);
            stage.finishPs = Kit.Go("FinishParticles", s).Add<Particle2DSystem>();

            // Harry in hospital clothes, the cast on his arm held by a belt, the head bandage on.
            Transform h = harryGo.transform;
            // Each shown bhf part has a hidden clothes piece at the same position, for example
            // bhf_body and cloth_body both at (0, 0.6), so one can stand in for the other.
            harry.bhf_body = Part(h, "bhf_body", 0, 0.6f);
            harry.bhf_arm_r = Part(h, "bhf_arm_r", -0.7f, 0.7f);
            harry.bhf_arm_l = Part(h, "bhf_arm_l", 0.7f, 0.7f);
            harry.bhf_forearm_r = Part(h, "bhf_forearm_r", -0.8f, 0.2f);
            harry.shigao_cloth = Part(h, "shigao_cloth", 0.8f, 0.6f);
            harry.bhf_hip = Part(h, "bhf_hip", 0, -0.2f);
            harry.bhf_leg_r = Part(h, "bhf_leg_r", -0.3f, -0.6f);
            harry.bhf_leg_l = Part(h, "bhf_leg_l", 0.3f, -0.6f);
            harry.bhf_foreleg_r = Part(h, "bhf_foreleg_r", -0.3f, -1.1f);
            harry.bhf_foreleg_l = Part(h, "bhf_foreleg_l", 0.3f, -1.1f);
            harry.slipper_l = Part(h, "slipper_l", 0.3f, -1.5f);
            harry.slipper_r = Part(h, "slipper_r", -0.3f, -1.5f);
            harry.cloth_0_body = Piece(h, "cloth_body", 0, 0.6f);
            harry.cloth_0_arm_r = Piece(h, "cloth_arm_r", -0.7f, 0.7f);
            harry.cloth_0_arm_l = Piece(h, "cloth_arm_l", 0.7f, 0.7f);
            harry.jeans_0_hip = Piece(h, "jeans_hip", 0, -0.2f);
            // Two hip pieces share the spot (0, −0.2): jeans_hip and jeans_pd_hip.
            harry.jeans_1_hip = Piece(h, "jeans_pd_hip", 0, -0.2f);
            harry.jeans_0_leg_r = Piece(h, "jeans_leg_r", -0.3f, -0.6f);
            harry.jeans_0_leg_l = Piece(h, "jeans_leg_l", 0.3f, -0.6f);
            harry.jeans_0_foreleg_r = Piece(h, "jeans_foreleg_r", -0.3f, -1.1f);
            harry.jeans_0_foreleg_l = Piece(h, "jeans_foreleg_l", 0.3f, -1.1f);
            harry.shoes_0_foot_l = Piece(h, "shoes_l", 0.3f, -1.5f);
            harry.shoes_0_foot_r = Piece(h, "shoes_r", -0.3f, -1.5f);
            // The real left arm pieces start hidden, while the arm cast, belt and bandage are
            // shown.
            harry.arm_l = Kit.Sprite("arm_l", h, 0.8f, 0.7f, false);
            harry.forearm_l = Kit.Sprite("forearm_l", h, 0.9f, 0.2f, false);
            harry.hand_l_1 = Kit.Sprite("hand_l", h, 0.9f, -0.1f, false);
            harry.shigao_arm = Kit.Sprite("shigao_arm", h, 0.8f, 0.5f);
            harry.shigao_daizi_2 = Kit.Sprite("Belt", h, 0.5f, 1);
            harry.shigao_daizi_1 = Kit.Sprite("Bandage", h, 0.9f, 0.9f);
            // The bandage, shigao_daizi_1, carries a 0.6 by 0.4 box; it is the scissors' target
            // spot, colliders[1], and the cutting view's harryHeadPos.
            harry.shigao_daizi_1.Box(0.6f, 0.4f);
            GameObject cast = harry.shigao = Kit.Sprite("ArmBandage", h, 0.9f, 0.4f);
            cast.Asset();
            // The cast's 0.5 by 0.6 box starts disabled, so at first the cast has no active
            // collider.
            cast.Box(0.5f, 0.6f).enabled = false;
            cast.Add<SpriteDrag>();
            ArmBangdage armBandage = cast.Add<ArmBangdage>();
            harry.face_scars = Kit.Sprite("FaceScars", h, 0, 1.5f);
            harry.hair_wet = Kit.Sprite("HairWet", h, 0, 2, false);
            harry.hair_0 = Piece(h, "Hair", 0, 2);
            // The hair piece starts hidden but carries a 1.2 by 0.6 box; it is colliders[0], the
            // comb's target.
            harry.hair_0.gameObject.Box(1.2f, 0.6f);
            harry.hair_bandge = Part(h, "HairBandage", 0, 2);
            SpriteRenderer[] head = new SpriteRenderer[3];
            for (int i = 0; i < 3; i++)
            {
                // The three groups rise 0.2 apart, at y 1.6, 1.8 and 2.0, each with a shown strip
                // and a hidden cut picture.
                GameObject wrap = Kit.Go("HeadBandage" + (i + 1), h, 0, 1.6f + 0.2f * i);
                head[i] = Part(wrap.transform, "strip", 0, 0);
                Kit.Sprite("cut", wrap.transform, 0, 0, false);
            }
            harry.bandage1 = head[0];
            harry.bandage2 = head[1];
            harry.bandage3 = head[2];
            // The 1.4 by 1.4 body box at (0, 0.3) is the drop target for cloth, jeans, shoes and
            // bag, and it fills colliders[2] to colliders[5].
            BoxCollider2D body = Kit.Go("Body", h, 0, 0.3f).Box(1.4f, 1.4f);

            // The plate waits off stage; the scissors slide it in to take the cut belt and the cast.
            GameObject plate = Kit.Sprite("Plate", s, 23.04f, -2.6f, false);
            plate.Box(1.6f, 0.8f);
            SpriteRenderer beltOnPlate = Part(plate.transform, "BeltOnPlate", -0.3f, 0);
            SpriteRenderer castOnPlate = Part(plate.transform, "CastOnPlate", 0.3f, 0);
            castOnPlate.gameObject.Asset();
            // Both plate pictures start fully transparent; the cast picture's Asset call reuses
            // its existing renderer.
            beltOnPlate.color = castOnPlate.color = new Color(1, 1, 1, 0);
            armBandage.bangdageOnPlate = castOnPlate;
            armBandage.harry = harry;
            armBandage.finger = finger;

            // Active from the start, off stage, so its Start has taken its SpriteDrag before the first cut.
            GameObject cutting = Kit.Sprite("CuttingScissors", s, 23.04f, -1);
            cutting.Add<SpriteDrag>();
            SubScissorsForStageTwo sub = cutting.Add<SubScissorsForStageTwo>();
            // Index 0 is the belt and index 1 the cast.
            sub.bangdageOnPlate = new[] { beltOnPlate, castOnPlate };
            sub.bangdageOnScissors = Kit.Sprite("BandageOnScissors", cutting.transform).Asset();
            sub.items = new[] { Kit.Sprite("Blade", cutting.transform).transform };
            sub.harry = harry;
            sub.harryHeadPos = harry.shigao_daizi_1.transform;

            GameObject chatGo = Kit.Go("Chat", s, 0, 3.2f, false);
            // The chat starts hidden with a 10 by 1.2 box, and its two bubbles sit left and right
            // of it at y −0.3.
            chatGo.Box(10, 1.2f);
            ChatUnitStage2 chat = stage.chat = chatGo.Add<ChatUnitStage2>();
            chat.stage = stage;
            chat.redChatBar = Kit.ChatBar("KylieChat", chatGo.transform, -2.5f, -0.3f);
            chat.greyChatBar = Kit.ChatBar("HarryChat", chatGo.transform, 2, -0.3f);
            chat.kylieAnimator = stage.kylieAnim;
            chat.harryAnimator = stage.harryAnim;

            GameObject canvas = Kit.Go("Canvas");
            canvas.tag = "Canvas";
            stage.can = canvas.Add<Canvas>();
            Transform c = canvas.transform;
            stage.toolBarPos = Kit.Go("ToolBarPos", c, -4.3f, 0).transform;
            // Out is −4.3 − 7.68 = −11.98, which is 7.68 left of ToolBarPos; every bar starts
            // parked there.
            const float Out = -4.3f - 7.68f;
            stage.UIMask = Kit.Go("UIMask", c, 0, 0, false).transform;

            // The tool bar: comb, scissors, cloth, jeans, shoes and bag, in Step order.
            stage.toolBar = Kit.Go("ToolBar", c, Out, 0).transform;
            GameObject scroll = Kit.Go("ToolScroll", stage.toolBar);
            Transform tools = Kit.Go("Tools", scroll.transform).transform;
            scroll.Add<ScrollRect>().content = (RectTransform)tools;
            string[] drops = { null, null, "OnClothButtonClick", "OnJeansButtonClick", "OnShoesButtonClick", "OnBagButtonClick" };
            stage.drags = new UGUIDrag[6];
            for (int i = 0; i < 6; i++)
            {
                // Six items sit one unit apart from y 2.5 to −2.5, each with a hidden check mark.
                GameObject item = Kit.Go("item" + (i + 1), tools, 0, 2.5f - i);
                Kit.Go("check", item.transform, 0.3f, -0.3f, false);
                UGUIDrag drag = stage.drags[i] = item.Add<UGUIDrag>();
                // The comb and scissors, indices 0 and 1, have no drop target and get their own
                // components below. The other four drop on the body box and call the named Stage2
                // method on the root.
                if (drops[i] == null) continue;
                drag.dropTargets = new[] { body };
                drag.dropReceiver = root;
                drag.dropMethod = drops[i];
            }
            // colliders is indexed like the tools: the hair for the comb, the bandage spot for the
            // scissors, and the body for the last four.
            stage.colliders = new[] { harry.hair_0.transform, harry.shigao_daizi_1.transform, body.transform, body.transform, body.transform, body.transform };

            Comb comb = stage.drags[0].gameObject.Add<Comb>();
            comb.goStage2 = root;
            comb.harry = harry;
            Scissors scissors = stage.drags[1].gameObject.Add<Scissors>();
            scissors.stage = stage;
            scissors.plate = plate.transform;
            scissors.harry = harry;
            scissors.xOffset = 3.5f;
            scissors.finger = finger.transform;
            scissors.subForTwo = sub;
            // The chained assignment runs right to left, so the cutting view and the arm cast both
            // point at this one Scissors.
            sub.sicssors = armBandage.sicssors = scissors;

            // The hair choice: a style, then the comb that combs it.
            stage.hairBar = Kit.Go("HairBar", c, Out, 0).transform;
            for (int i = 1; i <= 3; i++)
            {
                // The copy lets each lambda keep its own 1, 2 or 3; the shared loop variable
                // reaches 4 before any click can happen.
                int id = i;
                // The hair buttons sit at y 2, 1 and 0 on the bar.
                Kit.Button("Hair" + i, stage.hairBar, 0, 3 - i, () => comb.OnChooseHair(id));
            }
            GameObject hairComb = Kit.Go("HairComb", stage.hairBar, 0, -1.5f, false);
            comb.dragForComb = hairComb.Add<UGUIDrag>();
            // The hidden comb drag sits below the styles, and SubComb links back to the comb
            // tool's object.
            hairComb.Add<SubComb>().comb = comb.gameObject;

            // The three dress bars share one layout and all start parked at Out.
            stage.clothBar = DressBar(c, "Cloth", Out, stage.OnChangeCloth, stage.OnChooseClothFinished);
            stage.jeansBar = DressBar(c, "Jeans", Out, stage.OnChangeJeans, stage.OnChooseJeansFinished);
            stage.shoesBar = DressBar(c, "Shoes", Out, stage.OnChangeShoes, stage.OnChooseShoesFinished);

            // The bag: five things dragged into it land on their outlines.
            GameObject bagGo = Kit.Go("BagView", c, 0, 0, false);
            BagView bag = stage.bagView = bagGo.Add<BagView>();
            bag.stage = stage;
            bag.bg = Kit.Go("BagBackground", bagGo.transform).transform;
            BoxCollider2D bagBox = Kit.Go("Bag", bag.bg, 4, 1).Box(5, 5);
            string[] things = { "blanket", "drug_1", "drug_2", "goggles", "phone" };
            bag.goThingsOnDesk = new GameObject[5];
            for (int i = 0; i < 5; i++)
            {
                // The outlines fill a grid three wide: x is 2.5 + 1.5 × (i % 3) and y is 2 − 2 ×
                // (i / 3). So blanket is at (2.5, 2), drug_1 at (4, 2), drug_2 at (5.5, 2),
                // goggles at (2.5, 0) and phone at (4, 0).
                bag.goThingsOnDesk[i] = Kit.Go(things[i] + "Line", bag.bg, 2.5f + 1.5f * (i % 3), 2 - 2 * (i / 3));
                // The things line up at y −4, 2 apart from x −7 to 1. Each has an Image, so Asset
                // adds no SpriteRenderer.
                GameObject thing = Kit.Go(things[i], bag.bg, -7 + 2 * i, -4);
                thing.Add<Image>();
                thing.Asset();
                UGUIDrag drag = thing.Add<UGUIDrag>();
                // Each thing drops only on the 5 by 5 Bag box at (4, 1) and calls OnMoveIn on the
                // bag view.
                drag.dropTargets = new Collider2D[] { bagBox };
                drag.dropReceiver = bagGo;
                drag.dropMethod = "OnMoveIn";
            }

            // Both Finish and the camera button start hidden.
            stage.btnFinish = Kit.Button("Finish", c, 4.3f, -3.2f, stage.OnEndClick, false).transform;
            GameObject camera = Kit.Button("CameraButton", c, 4.5f, 3.3f, stage.OnCaptureScreenClick, false);
            // levelLock is declared null first so the lambda can name it. The lambda reads it at
            // click time, by which point the next line has assigned it.
            LevelLock levelLock = null;
            GameObject lockGo = Kit.Button("LevelLock", c, 0, 0, () => levelLock.OnStartGame());
            levelLock = lockGo.Add<LevelLock>();
            // The lock is given the Level2 id and references to the root, the chat and the camera
            // button.
            levelLock.id = UnlockManager.Level2;
            levelLock.stage = root;
            levelLock.chatBar = chatGo;
            levelLock.btnCamera = camera;
        }

        /// <summary>
        /// Makes a shown child sprite and returns its SpriteRenderer.
        /// </summary>
        static SpriteRenderer Part(Transform parent, string name, float x, float y)
        {
            return Kit.Sprite(name, parent, x, y).GetComponent<SpriteRenderer>();
        }

        /// <summary>
        /// Makes a hidden child sprite with a DynamicAsset that reuses its renderer.
        /// </summary>
        static DynamicAsset Piece(Transform parent, string name, float x, float y)
        {
            return Kit.Sprite(name, parent, x, y, false).Asset();
        }

        // A dress-up bar: child 0 scrolls three choices, then a done button.
        static Transform DressBar(Transform canvas, string kind, float x, System.Action<int> choose, UnityEngine.Events.UnityAction done)
        {
            // The choices sit at y 2, 1 and 0 inside the scrolled list, each with its own copied
            // id. The done button is at −2.5 on the bar itself, outside the scroll.
            Transform bar = Kit.Go(kind + "Bar", canvas, x, 0).transform;
            GameObject scroll = Kit.Go(kind + "Scroll", bar);
            Transform list = Kit.Go(kind + "List", scroll.transform).transform;
            scroll.Add<ScrollRect>().content = (RectTransform)list;
            for (int i = 1; i <= 3; i++)
            {
                int id = i;
                Kit.Button(kind + i, list, 0, 3 - i, () => choose(id));
            }
            Kit.Button(kind + "Done", bar, 0, -2.5f, done);
            return bar;
        }
    }
}
