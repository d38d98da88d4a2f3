using UnityEngine;
using UnityEngine.UI;

namespace Example
{
    /// <summary>Stage 4 (grooming): Harry in front of the mirror. The background holds Harry and is zoomed
    /// in 4x on his face for the dryer, razor and acne, then back out for the cloth, jeans and shoes bars.
    /// Tool names are the scripts' own: tools.X + 1 ("1" dryer, "2" cloth, "3" jeans, "4" shoes,
    /// "5" razor, "6" acne needle), acne spots "0".."3", bar items their outfit index.</summary>
    public static class Stage4Scene
    {
        public static void Build()
        {
            Camera camera = Kit.Camera().GetComponent<Camera>();
            GameObject go = Kit.Go("Stage4");
            Stage4 stage = go.Add<Stage4>();
            Transform s = go.transform;

            // Child 0: the background with Harry; his face is at (0, 2) once zoomed.
            stage.bg = Kit.Sprite("Background", s).transform;
            GameObject harryGo = Kit.Sprite("Harry", stage.bg);
            stage.harryAnimator = harryGo.Add<Animator>();
            Harry harry = stage.harry = harryGo.Add<Harry>();
            Transform h = harryGo.transform;
            Transform hair = Kit.Go("Hair", h, 0, 0.85f).Box(0.6f, 0.25f).transform;
            harry.hair_wet = Kit.Sprite("HairWet", hair);
            harry.hair_0 = Kit.Go("HairDry", hair, 0, 0, false).Asset();
            harry.hair_bandge = Kit.Sprite("HairBandage", hair, 0, 0, false).GetComponent<SpriteRenderer>();
            Transform face = Kit.Go("Face", h, 0, 0.5f).Box(0.5f, 0.5f).transform;
            Transform body = Kit.Go("Body", h, 0, -0.1f).Box(0.8f, 0.8f).transform;
            harry.bhf_body = Kit.Sprite("GownBody", body, 0, 0, false).GetComponent<SpriteRenderer>();
            harry.cloth_0_body = Kit.Go("ClothBody", body).Asset("Stage4/pajamas_body.png");
            harry.cloth_0_arm_l = Kit.Go("ClothArmL", body, -0.35f).Asset("Stage4/pajamas_arm_l.png");
            harry.cloth_0_arm_r = Kit.Go("ClothArmR", body, 0.35f).Asset("Stage4/pajamas_arm_r.png");
            Transform legs = Kit.Go("Legs", h, 0, -0.95f).Box(0.6f, 0.9f).transform;
            harry.bhf_leg_r = Kit.Sprite("GownLegR", legs, 0, 0, false).GetComponent<SpriteRenderer>();
            harry.pjjeans_hip = Kit.Sprite("PajamasHip", legs, 0, 0.3f);
            harry.pjjeans_leg_l = Kit.Sprite("PajamasLegL", legs, -0.15f);
            harry.pjjeans_leg_r = Kit.Sprite("PajamasLegR", legs, 0.15f);
            harry.jeans_0_hip = Kit.Go("JeansHip", legs, 0, 0.3f, false).Asset();
            harry.jeans_1_hip = Kit.Go("JeansHipFront", legs, 0, 0.3f, false).Asset();
            harry.jeans_0_leg_l = Kit.Go("JeansLegL", legs, -0.15f, 0.1f, false).Asset();
            harry.jeans_0_leg_r = Kit.Go("JeansLegR", legs, 0.15f, 0.1f, false).Asset();
            harry.jeans_0_foreleg_l = Kit.Go("JeansForelegL", legs, -0.15f, -0.25f, false).Asset();
            harry.jeans_0_foreleg_r = Kit.Go("JeansForelegR", legs, 0.15f, -0.25f, false).Asset();
            Transform feet = Kit.Go("Feet", h, 0, -1.6f).Box(0.8f, 0.3f).transform;
            harry.slipper_l = Kit.Sprite("SlipperL", feet, -0.2f).GetComponent<SpriteRenderer>();
            harry.slipper_r = Kit.Sprite("SlipperR", feet, 0.2f).GetComponent<SpriteRenderer>();
            harry.shoes_0_foot_l = Kit.Go("ShoeL", feet, -0.2f, 0, false).Asset();
            harry.shoes_0_foot_r = Kit.Go("ShoeR", feet, 0.2f, 0, false).Asset();

            // Child 1: the UI; its child 0 is the tool bar, children 1..4 the hair, cloth, jeans and shoes bars.
            GameObject canvasGo = Kit.Go("Canvas", s);
            canvasGo.tag = "Canvas";
            canvasGo.Add<Canvas>().worldCamera = camera;
            Transform ui = canvasGo.transform;
            Transform toolBar = stage.toolBar = Bar("ToolBar", ui, "Tools");
            Transform hairBar = Bar("HairBar", ui, "Hairs"), clothBar = Bar("ClothBar", ui, "Cloths");
            Transform jeansBar = Bar("JeansBar", ui, "Jeans"), shoesBar = Bar("ShoesBar", ui, "Shoes");
            stage.toolBarPos = Kit.Go("ToolBarPos", ui, -4.4f, 0.75f).transform;
            stage.UIMask = Kit.Go("UIMask", ui, 0, 0, false).transform;
            stage.btnFinish = Kit.Button("Finish", ui, 4.3f, -3.2f, stage.OnStageFinish, false).transform;
            GameObject btnCamera = Kit.Button("CameraButton", ui, 4.4f, 3.3f, stage.OnCaptureScreenClick, false);
            GameObject slider = Kit.Go("FoamBar", ui, 0, 3.3f, false);

            // Child 2: the chat, off until the stage is unlocked; tapping its box taps the bubble.
            GameObject chatGo = Kit.Go("Chat", s, 2.5f, 2, false);
            chatGo.Box(3, 1.2f);
            ChatUnitStage4 chat = stage.chat = chatGo.Add<ChatUnitStage4>();
            chat.stage = stage;
            chat.harryAnimator = stage.harryAnimator;
            chat.greyChatBar = Kit.ChatBar("ChatBar", chatGo.transform);

            // Child 3: the hint finger.
            Kit.Sprite("finger", s, 0, 0, false);

            stage.cameraPos = Kit.Go("CameraPos", s).transform;
            stage.cameraPos.position = new Vector3(0, 2, -10);
            stage.psForTool = Kit.Particles("ToolParticles", s);
            stage.psForDress = Kit.Particles("DressParticles", s);
            stage.finishPs = Kit.Go("FinishParticles", s).Add<Particle2DSystem>();
            stage.aloeVera = Kit.Sprite("AloeVera", s, 0, 0, false).transform;

            // The tool bar's scroll list: the three grooming tools, then the three dress tools that
            // stay locked until the grooming is done.
            Transform tools = toolBar.GetChild(0).GetChild(0);
            UGUIDrag dryer = Tool("1", tools, 0), razorTool = Tool("5", tools, 1), needle = Tool("6", tools, 2);
            UGUIDrag cloth = Tool("2", tools, 3, body, stage), jeans = Tool("3", tools, 4, legs, stage), shoes = Tool("4", tools, 5, feet, stage);
            stage.toolsPos = new[] { dryer, cloth, jeans, shoes, razorTool, needle };
            stage.colliders = new[] { hair, body, legs, feet, face, face };

            // Dryer: the tool bar's dryer opens the hair choice; the chosen style is dried by the bar's own dryer.
            Comb comb = dryer.gameObject.Add<Comb>();
            comb.goStage2 = go;
            comb.harry = harry;
            GameObject hairDryer = Kit.Go("HairDryer", hairBar, 0, -2.6f, false);
            hairDryer.Add<Image>();
            comb.dragForComb = hairDryer.Add<UGUIDrag>();
            SubComb subComb = hairDryer.Add<SubComb>();
            subComb.comb = dryer.gameObject;
            subComb.ps = Kit.Particles("HotAir", hairDryer.transform);
            Transform hairs = hairBar.GetChild(0).GetChild(0);
            for (int i = 1; i <= 3; i++)
            {
                int style = i;
                Kit.Button(i.ToString(), hairs, 0, 2.2f - 0.9f * (i - 1), () => comb.OnChooseHair(style));
            }

            // Razor: foam over the face, then shave it; each pass checks its own painted share of the face.
            Razor razor = razorTool.gameObject.Add<Razor>();
            razor.stage = stage;
            razor.triggerPos = Kit.Go("Blade", razorTool.transform).transform;
            razor.pb = slider.Add<Slider>();
            GameObject foam = Kit.Go("Foam", face), shave = Kit.Go("Shave", face);
            razor.painterBubble = Painter(foam, out razor.chekerBubble);
            razor.painterRazor = Painter(shave, out razor.chekerRazor);

            // Acne: the needle touching a spot opens the close-up; after all four are popped it spreads aloe gel.
            stage.dragForNoodle = needle;
            BoxCollider2D needleBox = needle.gameObject.Box(0.3f, 0.3f);
            GameObject viewGo = Kit.Go("AcneView", s, 0, 0, false);
            AcneView view = stage.acneView = viewGo.Add<AcneView>();
            view.stage = go;
            view.acneAsset = Kit.Go("Acne", viewGo.transform).Asset();
            viewGo.Add<Button>().onClick.AddListener(view.OnPointerClick);
            harry.acnes = new GameObject[4];
            for (int i = 0; i < 4; i++)
            {
                GameObject spot = Kit.Go(i.ToString(), face, i < 2 ? -0.1f : 0.1f, i % 2 == 0 ? 0.1f : -0.1f);
                spot.Asset("Stage4/tools/acne_1.png");
                spot.Box(0.075f, 0.075f);
                ColliderEvent touch = spot.Add<ColliderEvent>();
                touch.colliderTarget = needleBox;
                touch.onTriggerEnter.AddListener(() => stage.OnShowAcneView(spot));
                harry.acnes[i] = spot;
            }

            // Dress bars: each item puts that outfit on; the back button closes the bar as done.
            stage.btnClothBack = Dress(clothBar, "ClothBack", 10, stage.OnClothFinish, stage.OnChangeCloth);
            stage.btnJeansBack = Dress(jeansBar, "JeansBack", 10, stage.OnJeansFinish, stage.OnChangeJeans);
            stage.btnShoesBack = Dress(shoesBar, "ShoesBack", 8, stage.OnShoesFinish, stage.OnChangeShoes);

            LevelLock levelLock = Kit.Sprite("LevelLock").Add<LevelLock>();
            levelLock.id = UnlockManager.Level4;
            levelLock.stage = go;
            levelLock.chatBar = chatGo;
            levelLock.btnCamera = btnCamera;
        }

        // A bar waiting off screen left: child 0 is its ScrollRect, whose content holds the items.
        static Transform Bar(string name, Transform ui, string content)
        {
            Transform bar = Kit.Go(name, ui, -4.4f - 7.68f, 0.75f).transform;
            GameObject scroll = Kit.Go("Scroll", bar);
            scroll.Add<ScrollRect>().content = (RectTransform)Kit.Go(content, scroll.transform).transform;
            return bar;
        }

        // A tool of the tool bar; child 0 is the tick shown when its step is done. Dress tools are
        // dropped on their part of Harry.
        static UGUIDrag Tool(string name, Transform tools, int slot, Transform dropOn = null, Stage4 stage = null)
        {
            GameObject tool = Kit.Go(name, tools, 0, 2.2f - 0.9f * slot);
            tool.Add<Image>();
            Kit.Sprite("Tick", tool.transform, 0.3f, -0.3f, false);
            UGUIDrag drag = tool.Add<UGUIDrag>();
            if (dropOn != null)
            {
                drag.dropTargets = new Collider2D[] { dropOn.GetComponent<BoxCollider2D>() };
                drag.dropReceiver = stage.gameObject;
                drag.dropMethod = "OnToolClick";
            }
            return drag;
        }

        static GameObject Dress(Transform bar, string back, int count, UnityEngine.Events.UnityAction onDone, System.Action<GameObject> onItem)
        {
            Transform items = bar.GetChild(0).GetChild(0);
            for (int i = 1; i <= count; i++)
            {
                GameObject item = null;
                item = Kit.Button(i.ToString(), items, 0, 2.2f - 0.7f * (i - 1), () => onItem(item));
            }
            return Kit.Button(back, bar, 0.9f, 2.9f, onDone, false);
        }

        // A painter and its checker over the face as zoomed in (2 x 2 world units).
        static RenderTexturePainter Painter(GameObject go, out PaintCompleteChecker checker)
        {
            RenderTexturePainter painter = go.Add<RenderTexturePainter>();
            painter.canvasSize = new Vector2(2, 2);
            checker = go.Add<PaintCompleteChecker>();
            checker.areaSize = new Vector2(2, 2);
            checker.brushSize = 0.3f;
            return painter;
        }
    }
}
