/*
 * Build constructs the chocolate stage entirely in code and wires it to Stage5. Cocoa, sugar and
 * oil are dragged onto the bowl's collider, which starts disabled. The bowl's own drag, also
 * disabled at first, drops onto the four mould colliders. The tray of chocolates drops onto the
 * ice box, and each chocolate on the tray drops onto the chocolate box. Drops are routed by
 * method-name strings on a receiver object, so each string must match a method on Stage5 or
 * IceBox. The helpers at the end build the repeated pieces (transparent fills, draggable
 * ingredients, door animations, decoration bars) and the Kylie and Harry parts that are reused
 * from earlier stages.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Example
{
    /// <summary>Stage 5 (chocolate): ingredients, mixing, moulds, ice box with alarm, the decorated box.</summary>
    public static class Stage5Scene
    {
        public static void Build()
        {
            Kit.Camera();
            GameObject canvas = Kit.Go("Canvas");
            canvas.tag = "Canvas";
            canvas.Add<Canvas>();

            Stage5 s = Kit.Go("Stage5").Add<Stage5>();
            Transform t = s.transform;
            s.bg = Kit.Sprite("Background", t).transform;
            s.UIMask = Kit.Go("UIMask", t, 0, 0, false).transform;
            // Marks is the third child, after Background and UIMask, which keeps the finger at
            // index 3. Marks only groups position markers that carry no sprite.
            Transform marks = Kit.Go("Marks", t).transform;
            Kit.Sprite("finger", t, 0, 0, false); // child 3: StageBase's finger
            s.cameraPos = Kit.Go("CameraPos", marks).transform;
            // The camera target is placed at the origin with z -10.
            s.cameraPos.position = new Vector3(0, 0, -10);
            s.cocoaPos = Kit.Go("PourPoint", marks, 0.8f, 0.3f).transform;
            // The pour point is turned 45 degrees about z.
            s.cocoaPos.rotation = Quaternion.Euler(new Vector3(0, 0, 45));
            s.modelPos = Kit.Go("MouldPos", marks, 0, -1.5f).transform;
            s.toolBarPos = Kit.Go("ToolBarPos", marks, -4.4f, 0).transform;
            s.ps = Kit.Particles("PourParticles", t);
            s.psForSugar = Kit.Particles("SugarParticles", t);
            s.psForTool = Kit.Particles("ToolParticles", t);
            s.psForChocolate = Kit.Particles("ChocolateParticles", t);
            s.psForChocolateDrop = Kit.Particles("ChocolateDropParticles", t);
            s.finishPs = Kit.Go("FinishParticles", t).Add<Particle2DSystem>();

            // Kylie stands at x -3.5 and Harry at x 3.5, both at y -1.
            s.kylieAnimator = Kit.Animator("Kylie", t, -3.5f, -1);
            s.kylie = Kylie(s.kylieAnimator.gameObject);
            s.harryAnimator = Kit.Animator("Harry", t, 3.5f, -1);
            s.harry = Harry(s.harryAnimator.gameObject);

            GameObject chatGo = Kit.Go("Chat", t, 0, 3.3f, false);
            chatGo.Box(6, 0.8f);
            ChatUnitStage5 chat = s.chat = chatGo.Add<ChatUnitStage5>();
            chat.stage = s;
            // Each chat bar is offset 2.5 toward the side of its speaker: Harry's to the right and
            // Kylie's to the left.
            chat.greyChatBar = Kit.ChatBar("HarryChatBar", chatGo.transform, 2.5f);
            chat.redChatBar = Kit.ChatBar("KylieChatBar", chatGo.transform, -2.5f);
            chat.harryAnimator = s.harryAnimator;
            chat.kylieAnimator = s.kylieAnimator;

            // The bowl: its collider takes the ingredients and the stick, its drag pours into the mould.
            GameObject bowl = Kit.Sprite("Bowl", t, 0, -1);
            // The bowl's 2 by 1.2 collider is the single drop target for all three ingredients,
            // and it starts disabled.
            s.col = bowl.Box(2, 1.2f);
            s.col.enabled = false;
            // All four fills start fully transparent.
            s.sprCocoaInBowl = Clear("CocoaInBowl", bowl.transform);
            s.sprSugarInBowl = Clear("SugarInBowl", bowl.transform);
            s.sprOilInBowl = Clear("OilInBowl", bowl.transform);
            s.sprChocolateInBowl = Clear("ChocolateInBowl", bowl.transform);
            // Cocoa and sugar get a texture path after Drop returns. Oil keeps the plain asset its
            // sprite was made with.
            s.cocoa = Drop("Cocoa", t, -3.5f, 1.5f, s.col, s.gameObject, "OnDropCocoaPowder").transform;
            s.cocoa.gameObject.Asset("Stage5/zhizuo/cocoa_1.png");
            s.sugar = Drop("Sugar", t, -1.5f, 2, s.col, s.gameObject, "OnDropSugarPowder").transform;
            s.sugar.gameObject.Asset("Stage5/zhizuo/sugar_1.png");
            s.oil = Drop("Oil", t, 1.5f, 2, s.col, s.gameObject, "OnDropOil").transform;
            GameObject stick = Kit.Sprite("Stick", t, 3.5f, 0.5f);
            stick.Box(0.4f, 1.5f);
            stick.Add<SpriteDrag>();
            MixStick mix = stick.Add<MixStick>();
            // The stick is given the bowl's name, not a reference to it.
            mix.colName = bowl.name;
            mix.go = s.gameObject;
            s.stick = stick.transform;
            // The mix progress slider sits on the canvas at y 2.5 and starts inactive.
            s.pb = Kit.Go("MixProgress", canvas.transform, 0, 2.5f, false).Add<Slider>();

            s.modelParent = Kit.Go("Moulds", t, 0, 2.2f).transform;
            s.models = new Transform[4];
            Collider2D[] moulds = new Collider2D[4];
            for (int i = 0; i < 4; i++)
            {
                // The moulds sit at x -3, -1, 1 and 3 under a parent at y 2.2. mould is declared
                // inside the loop, so each click lambda passes its own mould.
                GameObject mould = Kit.Sprite((i + 1).ToString(), s.modelParent, -3 + 2 * i, 0);
                moulds[i] = mould.Box();
                mould.Add<UIButton>().onClick.AddListener(() => s.OnModelClick(mould));
                // The filling starts at zero scale, so it takes up no space until it is scaled up.
                Kit.Sprite("Filling", mould.transform).transform.localScale = Vector3.zero;
                s.models[i] = mould.transform;
            }
            SpriteDrag bowlDrag = bowl.Add<SpriteDrag>();
            bowlDrag.enabled = false;
            // The target array was filled by the loop above, so all four moulds are in it before
            // the drag is set up.
            bowlDrag.dropTargets = moulds;
            bowlDrag.dropReceiver = s.gameObject;
            bowlDrag.dropMethod = "OnDropChocolate";

            // The ice box with its door pictures, and the tray of filled moulds that goes in and out.
            GameObject iceBox = Kit.Sprite("IceBox", t, -3, 0.5f);
            iceBox.Box(2, 2.5f);
            IceBox box = s.box = iceBox.Add<IceBox>();
            iceBox.Add<UIButton>().onClick.AddListener(box.OnClickBox);
            box.stage = s;
            // The open-door frames start inactive and the close-door frames start active. Both
            // play three pictures without looping.
            box.text = Door("DoorOpen", iceBox.transform, "open", false);
            box.reText = Door("DoorClose", iceBox.transform, "close", true);
            box.hand = Kit.Sprite("Handle", iceBox.transform, 0.8f, 0);
            box.sthInIceBox = Kit.Go("Shelf", iceBox.transform, 0, -0.3f).transform;
            // The shelf is shrunk to 0.6 so the tray can fit inside the box.
            box.sthInIceBox.localScale = new Vector3(0.6f, 0.6f, 1);

            GameObject tray = Kit.Sprite("Chocolates", t, -2.5f, -3);
            tray.Box(3.2f, 0.8f);
            SpriteDrag trayDrag = tray.Add<SpriteDrag>();
            // The tray's target is the ice box collider made above, and its drop goes to the
            // IceBox object, not to the stage.
            trayDrag.dropTargets = new Collider2D[] { iceBox.GetComponent<BoxCollider2D>() };
            trayDrag.dropReceiver = iceBox;
            trayDrag.dropMethod = "OnMoveToIceBox";
            // The tray's drag is off once it is in the box, so a tap takes it out.
            tray.Add<UIButton>().onClick.AddListener(box.OnMoveOutChocolate);
            box.goChocolates = tray;
            s.modelChoosePos = tray.transform;

            // The chocolate box: bottom, inside, dividers, the four slots, jams, decos, decoration, cover.
            GameObject chocoBox = Kit.Sprite("ChocolateBox", t, 2.5f, -2);
            BoxCollider2D chocoBoxCol = chocoBox.Box(3, 2);
            Transform cb = s.chocolateBox = chocoBox.transform;
            // boxes[0] is the bottom, boxes[1] the inside, and boxes[2] to boxes[6] are Divider0
            // to Divider4.
            s.boxes = new Transform[7];
            s.boxes[0] = Kit.Go("Box", cb).Asset().transform;
            s.boxes[1] = Kit.Go("BoxInside", cb).Asset().transform;
            Transform dividers = Kit.Go("Dividers", cb).transform;
            for (int i = 2; i < 7; i++) s.boxes[i] = Kit.Go("Divider" + (i - 2), dividers).Asset().transform;
            Transform slots = Kit.Go("Slots", cb).transform;
            s.jamParent = Kit.Go("Jams", cb).transform;
            s.decoParent = Kit.Go("Decos", cb).transform;
            s.chocolatePos = new Transform[4];
            s.modelsChoose = new Transform[4];
            for (int i = 0; i < 4; i++)
            {
                // x = -0.9 + 0.6i gives -0.9, -0.3, 0.3 and 0.9. The slot, jam and deco with the
                // same number share that x.
                float x = -0.9f + 0.6f * i;
                s.chocolatePos[i] = Kit.Go("Slot" + (i + 1), slots, x, 0, false).Asset().transform;
                Kit.Go("Jam" + (i + 1), s.jamParent, x, 0, false).Asset();
                Kit.Go("Deco" + (i + 1), s.decoParent, x, 0, false).Asset();

                // Tray chocolates sit at -1.2, -0.4, 0.4 and 1.2, inside the tray's 3.2 width.
                // They start inactive.
                GameObject choco = Kit.Go((i + 1).ToString(), tray.transform, -1.2f + 0.8f * i, 0, false);
                choco.Asset();
                // Each chocolate's collider starts disabled.
                choco.Box(0.7f, 0.7f).enabled = false;
                SpriteDrag drag = choco.Add<SpriteDrag>();
                drag.dropTargets = new Collider2D[] { chocoBoxCol };
                drag.dropReceiver = s.gameObject;
                drag.dropMethod = "OnDropChocolateForBox";
                Kit.Go("Chocolate", choco.transform).Asset();
                Kit.Sprite("Ice", choco.transform, 0, 0, false);
                s.modelsChoose[i] = choco.transform;
            }
            s.decorateInBox = Kit.Go("DecorateInBox", cb, 0, 0, false);
            s.decorateInBox.Asset();
            // The cover starts 4 units above the box.
            s.chocolateBoxCover = Kit.Go("Cover", cb, 0, 4).Asset().transform;

            GameObject alarm = Kit.Sprite("Alarm", t, 3, 2);
            s.alarm = alarm.Add<Alarm>();
            s.alarm.minuteHand = Kit.Sprite("MinuteHand", alarm.transform).transform;
            s.alarm.hourHand = Kit.Sprite("HourHand", alarm.transform).transform;

            // The decoration bars: the tool bar first, then one bar per tool (Stage5.tools order).
            GameObject bars = Kit.Go("DecorationBars", canvas.transform);
            // The decoration bars' root carries the "EarringBar" tag.
            bars.tag = "EarringBar";
            // off is one width of 7.68 left of the tool-bar mark. For a mark at world (-4.4, 0),
            // that gives (-12.08, 0).
            Vector3 off = s.toolBarPos.position - new Vector3(7.68f, 0, 0);
            s.toolBar = Kit.Go("ToolBar", bars.transform).transform;
            s.toolBar.position = off;
            s.toolsPos = new Transform[5];
            for (int i = 0; i < 5; i++)
            {
                // The tool slots sit at y 2, 1, 0, -1 and -2. Their buttons are named "0" to "4",
                // each with an inactive tick at (0.3, 0.3).
                s.toolsPos[i] = Kit.Go("Tool" + i, s.toolBar, 0, 2 - i).transform;
                GameObject tool = null;
                tool = Kit.Button(i.ToString(), s.toolsPos[i], 0, 0, () => s.OnToolBarClick(tool));
                Kit.Go("Tick", tool.transform, 0.3f, 0.3f, false);
            }
            s.btnColorBack = SubBar(bars.transform, "Color", off, s.OnChocolateColorChoose, s.OnToolBack);
            s.btnJamBack = SubBar(bars.transform, "Jam", off, s.OnJamChoose, s.OnToolBack);
            s.btnDecoBack = SubBar(bars.transform, "Deco", off, s.OnDecoChoose, s.OnToolBack);
            s.btnBoxBack = SubBar(bars.transform, "Box", off, s.OnBoxChoose, s.OnToolBack);
            // Unlike the other four bars, the in-box decoration bar's back button calls
            // OnDecorateFinish instead of OnToolBack.
            s.btnDecorateInBoxBack = SubBar(bars.transform, "InBox", off, s.OnDecorateInBoxChoose, s.OnDecorateFinish);
            s.btnFinish = Kit.Button("Finish", canvas.transform, 4.4f, -3.2f, s.OnFinishClick, false).transform;
            GameObject camera = Kit.Button("CameraButton", canvas.transform, 4.4f, 3.2f, s.OnCaptureScreenClick, false);

            // Here the level lock is parented to the canvas.
            LevelLock levelLock = Kit.Sprite("LevelLock", canvas.transform).Add<LevelLock>();
            levelLock.id = UnlockManager.Level5;
            levelLock.stage = s.gameObject;
            levelLock.chatBar = chatGo;
            levelLock.btnCamera = camera;
        }

        /// <summary>
        /// The sprite's colour becomes white with zero alpha, so it stays invisible until its alpha
        /// is raised.
        /// </summary>
        static SpriteRenderer Clear(string name, Transform parent)
        {
            SpriteRenderer sr = Kit.Sprite(name, parent).GetComponent<SpriteRenderer>();
            sr.color = new Color(1, 1, 1, 0);
            return sr;
        }

        /// <summary>
        /// Each ingredient gets a 0.8 by 1 collider and a drag with one target, calling the named
        /// method on the receiver when it is dropped there.
        /// </summary>
        static GameObject Drop(string name, Transform parent, float x, float y, Collider2D target, GameObject receiver, string method)
        {
            GameObject go = Kit.Sprite(name, parent, x, y);
            go.Box(0.8f, 1);
            SpriteDrag drag = go.Add<SpriteDrag>();
            drag.dropTargets = new[] { target };
            drag.dropReceiver = receiver;
            drag.dropMethod = method;
            return go;
        }

        /// <summary>
        /// The three frame paths are built from the frames word, for example
        /// "Stage5/icebox/open_1.png" to "open_3.png".
        /// </summary>
        static TextureSwitch Door(string name, Transform parent, string frames, bool active)
        {
            GameObject go = Kit.Go(name, parent, 0, 0, active);
            go.Asset();
            TextureSwitch ts = go.Add<TextureSwitch>();
            ts.path = new[] { "Stage5/icebox/" + frames + "_1.png", "Stage5/icebox/" + frames + "_2.png", "Stage5/icebox/" + frames + "_3.png" };
            ts.isLoop = false;
            ts.switchInterval = 5;
            return ts;
        }

        // A bar named NAME+"Bar": child 0 its scroll of choices "1".."4", then its back button (inactive).
        static Transform SubBar(Transform bars, string name, Vector3 pos, System.Action<GameObject> choose, UnityEngine.Events.UnityAction back)
        {
            // The bar is placed in world space at pos. Its choices "1" to "4" sit at y 1.5, 0.5,
            // -0.5 and -1.5.
            Transform bar = Kit.Go(name + "Bar", bars).transform;
            bar.position = pos;
            Transform scroll = Kit.Go(name + "Scroll", bar).transform;
            scroll.gameObject.Add<ScrollRect>();
            for (int i = 1; i <= 4; i++)
            {
                GameObject choice = null;
                choice = Kit.Button(i.ToString(), scroll, 0, 2.5f - i, () => choose(choice));
            }
            // The back button starts inactive at y -2.5, and its transform is returned.
            return Kit.Button(name + "Back", bar, 0, -2.5f, back, false).transform;
        }

        /// <summary>
        /// Part makes a sprite at the parent's local origin.
        /// </summary>
        static GameObject Part(string name, Transform parent, bool active = true) { return Kit.Sprite(name, parent, 0, 0, active); }

        /// <summary>
        /// Asset is Part followed by the Asset component of the new object.
        /// </summary>
        static DynamicAsset Asset(string name, Transform parent, bool active = true) { return Part(name, parent, active).Asset(); }

        // Every part UpdateKylie can reach with any outfit saved in stage 3; the default outfit shows.
        static Kylie Kylie(GameObject go)
        {
            Kylie k = go.Add<Kylie>();
            // Kylie is drawn at 1.6 times her scale.
            go.transform.localScale = new Vector3(1.6f, 1.6f, 1.6f);
            Kit.Parts(k, "foot_l_c", "foot_r_c");
            return k;
        }

        // Harry is dressed by now (stage 2): only the parts UpdateHarry reaches from there.
        static Harry Harry(GameObject go)
        {
            Harry h = go.Add<Harry>();
            Transform t = go.transform;
            // The gown, slipper and wet-hair parts start inactive. The jeans, cloth, shoes and
            // hair assets start active.
            h.bhf_leg_r = Part("bhf_leg_r", t, false).GetComponent<SpriteRenderer>();
            h.bhf_body = Part("bhf_body", t, false).GetComponent<SpriteRenderer>();
            h.slipper_l = Part("slipper_l", t, false).GetComponent<SpriteRenderer>();
            h.hair_wet = Part("hair_wet", t, false);
            h.jeans_0_leg_l = Asset("jeans_leg_l", t);
            h.jeans_0_leg_r = Asset("jeans_leg_r", t);
            h.jeans_0_foreleg_l = Asset("jeans_foreleg_l", t);
            h.jeans_0_foreleg_r = Asset("jeans_foreleg_r", t);
            h.jeans_0_hip = Asset("jeans_hip", t);
            h.jeans_1_hip = Asset("jeans_pd_hip", t);
            h.cloth_0_arm_l = Asset("cloth_arm_l", t);
            h.cloth_0_arm_r = Asset("cloth_arm_r", t);
            h.cloth_0_body = Asset("cloth_body", t);
            h.shoes_0_foot_l = Asset("shoes_l", t);
            h.shoes_0_foot_r = Asset("shoes_r", t);
            h.hair_0 = Asset("hair", t);
            return h;
        }
    }
}
