/*
 * Builds the whole Stage 6 scene in code. Build first makes the Stage object and its Stage6
 * component, because nearly every later step stores a part in one of its fields or binds a button
 * or drop to one of its methods. It then lays out the room, the canvas bars and the six tool
 * items, the sub-views (juicer, CD player, chocolate box, phone booth), the chat and the level
 * lock. The private helpers do the repeated wiring. Drop gives a Draggable a receiver object, a
 * method name and target colliders, and Tap and Tapped attach UIButton click listeners.
 */
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Example
{
    /// <summary>Stage 6, the date: vase, juice, candle, CD, the Stage 5 chocolate box and the phone photo booth.</summary>
    public static class Stage6Scene
    {
        public static void Build()
        {
            Kit.Camera();
            GameObject stageGo = Kit.Go("Stage");
            // The Stage6 component must exist before anything below, since buttons and drops are
            // bound to its methods and helpers take it as an argument.
            Stage6 stage = stageGo.Add<Stage6>();
            Transform s = stageGo.transform;
            Transform room = Kit.Go("Room", s).transform;
            GameObject canvas = Kit.Go("Canvas", s);
            canvas.tag = "Canvas";
            canvas.Add<Canvas>();
            Transform props = Kit.Go("Props", s).transform;
            // This finger is never stored on the stage; the juicer, the CD player and the phone
            // all receive this same Transform.
            Transform finger = Kit.Sprite("finger", s, 0, 0, false).transform;
            stage.finger2 = Kit.Sprite("finger2", s, 0, 0, false).transform;
            stage.UIMask = Kit.Go("UIMask", s, 0, 0, false).transform;
            stage.toolBarPos = Kit.Go("ToolBarPos", s, -4.4f).transform;
            stage.loading = Kit.Sprite("LoadingCover", s).transform;
            stage.btnFinish = Kit.Button("Finish", s, 4.3f, -3.2f, stage.OnStageFinish, false).transform;
            stage.psForTool = Kit.Particles("ToolParticles", s);
            stage.psForThing = Kit.Particles("ThingParticles", s);
            stage.finishPs = Kit.Go("FinishParticles", s).Add<Particle2DSystem>();

            // The room: the couple at the table with the vase, the candle and two empty glasses.
            Animator harryAnim = Kit.Animator("Harry", room, 3.2f, -0.5f);
            stage.harry = harryAnim.gameObject.Add<Harry>();
            Kit.Parts(stage.harry, "hair_bandge");
            Animator kylieAnim = Kit.Animator("Kylie", room, -3.2f, -0.5f);
            stage.kylie = kylieAnim.gameObject.Add<Kylie>();
            Kit.Parts(stage.kylie);
            stage.harryAnimator = harryAnim;
            stage.kylieAnimator = kylieAnim;
            // The mouths are children of the two animator objects, so they follow the characters.
            // ChocolateBox later gives them the colliders that chocolates are dropped on.
            GameObject harryMouth = Kit.Go("HarryMouth", harryAnim.transform, -0.2f, 1.5f);
            GameObject kylieMouth = Kit.Go("KylieMouth", kylieAnim.transform, 0.2f, 1.5f);
            stage.harryMouth = harryMouth.transform;
            stage.kylieMouth = kylieMouth.transform;
            GameObject table = Kit.Sprite("Table", room, 0, -3);
            table.Box(4, 0.8f);
            GameObject vase = Kit.Sprite("Vase", room, -1.2f, -1.8f);
            vase.Box(0.6f, 0.8f);
            stage.vase = vase.Asset();
            GameObject candle = Kit.Sprite("Candle", room, 1.2f, -1.8f);
            candle.Box(0.6f, 0.8f);
            stage.candle = candle.Asset();

            GameObject glassBox = Kit.Sprite("JuiceGlass", room, 0, -0.8f);
            // Kept because the triggers of both table glasses are pointed at this collider.
            BoxCollider2D glassCol = glassBox.Box(0.8f, 1);
            // JuiceTilted is the only part made with the last flag false; the other three pass
            // true.
            foreach (string part in new[] { "Juice", "Glass", "Stream", "JuiceTilted" }) Kit.Sprite(part, glassBox.transform, 0, 0, part != "JuiceTilted");
            stage.box = glassBox.Add<JuiceGlassBox>();
            stage.box.stage = stage;
            glassBox.Add<SpriteDrag>();
            // Only Kylie's glass is kept, as cupPos; Harry's glass is wired the same way but its
            // Transform is dropped.
            Transform kylieGlass = Glass("KylieGlass", room, -2.2f, stage.box, glassCol);
            Glass("HarryGlass", room, 2.2f, stage.box, glassCol);
            stage.cupPos = kylieGlass;

            // The tool bar (child 0 of the canvas) and the candle and flower bars (children 1 and 2).
            stage.toolBar = Bar("ToolBar", canvas.transform);
            // GetChild(0) relies on Scroll being the first child that Bar creates under the bar
            // sprite.
            Transform content = stage.toolBar.GetChild(0).GetComponent<ScrollRect>().content;
            // The method names follow the item order. Item i sends drops[i] to the Stage object
            // when it is dropped on its target.
            string[] drops = { "OnChangeVaseStart", "OnShowJuiceView", "OnStartChangeCandle", "OnPlayerMoveIn", "OnStartEatChocolate", "OnShowTakePhotoView" };
            Collider2D[] targets = { vase.GetComponent<BoxCollider2D>(), table.GetComponent<BoxCollider2D>(), candle.GetComponent<BoxCollider2D>() };
            stage.drags = new UGUIDrag[6];
            stage.toolsPos = new Transform[6];
            for (int i = 0; i < 6; i++)
            {
                // Items are stacked one unit apart: item1 at 2.5, item2 at 1.5, down to item6 at
                // -2.5.
                GameObject item = Kit.Go("item" + (i + 1), content, 0, 2.5f - i);
                item.Add<Image>();
                item.Box(0.8f, 0.8f);
                Kit.Sprite("Done", item.transform, 0, 0, false);
                // The first three items target the vase, table and candle in turn. Items 4 to 6
                // all target the table: for i = 4 the target is targets[1] and the method is
                // OnStartEatChocolate.
                Collider2D target = i < 3 ? targets[i] : targets[1];
                stage.drags[i] = Drop<UGUIDrag>(item, stageGo, drops[i], target);
                // toolsPos shares Transforms: items 2, 4, 5 and 6 all point at the table.
                stage.toolsPos[i] = target.transform;
            }
            // These read the drags array after the loop has filled it. Item 2 is the juice tool,
            // item 5 the chocolate and item 6 the phone, and each collider is the Box added to the
            // item.
            stage.colForJuiceTool = stage.drags[1].GetComponent<BoxCollider2D>();
            stage.colForChocolate = stage.drags[4].GetComponent<BoxCollider2D>();
            stage.phoneIcon = stage.drags[5].gameObject;
            // Both bars are built the same way. Only the done button is kept; the choice taps
            // reach the stage through OnChangeCandle and OnChangeVase.
            stage.btnCandleBack = Choices(Bar("CandleBar", canvas.transform), "CandleDone", stage.OnCandleFinish, stage.OnChangeCandle);
            stage.btnVaseBack = Choices(Bar("FlowerBar", canvas.transform), "FlowerDone", stage.OnVaseFinish, stage.OnChangeVase);

            stage.juiceView = Juicer(props, stage, finger).transform;
            // The CD player is given the Stage GameObject rather than the Stage6 component.
            stage.cdPlayer = CDPlayer(props, stageGo, finger);
            ChocolateBox(props, stage, harryMouth, kylieMouth);
            // The phone is not put under props; Phone creates it with no parent.
            stage.phone = Phone(stage, finger, harryAnim, kylieAnim);

            // The chat is created with no parent, outside the Stage hierarchy.
            GameObject chatGo = Kit.Go("Chat", null, 0, 3.2f, false);
            chatGo.Box(10.24f, 1.2f);
            stage.chat = chatGo.Add<ChatUnitStage6>();
            stage.chat.stage = stage;
            stage.chat.harryAnimator = harryAnim;
            stage.chat.kylieAnimator = kylieAnim;
            // Harry's bar sits at x 2 and Kylie's at -2, on the same sides as the characters
            // themselves (3.2 and -3.2).
            stage.chat.greyChatBar = Kit.ChatBar("HarryChatBar", chatGo.transform, 2);
            stage.chat.redChatBar = Kit.ChatBar("KylieChatBar", chatGo.transform, -2);

            // The lock gets references to the Stage object and the chat. Its camera button, also
            // made with no parent, calls the stage's OnCaptureScreenClick.
            LevelLock levelLock = Kit.Sprite("LevelLock").Add<LevelLock>();
            levelLock.id = UnlockManager.Level6;
            levelLock.stage = stageGo;
            levelLock.chatBar = chatGo;
            levelLock.btnCamera = Kit.Button("CameraButton", null, 4.6f, 2.2f, stage.OnCaptureScreenClick, false);
        }

        /// <summary>
        /// Returns the component so callers can set more on it in the same expression, as with
        /// enabled and releaseAutoBack below. Targets are params, so a call can pass one collider
        /// or an array such as both mouths.
        /// </summary>
        static T Drop<T>(GameObject go, GameObject receiver, string method, params Collider2D[] targets) where T : Draggable, new()
        {
            T drag = go.Add<T>();
            drag.dropReceiver = receiver;
            drag.dropMethod = method;
            drag.dropTargets = targets;
            return drag;
        }

        /// <summary>
        /// Adds a UIButton to the object and adds the action as a listener to its onClick.
        /// </summary>
        static void Tap(GameObject go, UnityAction onClick) { go.Add<UIButton>().onClick.AddListener(onClick); }

        /// <summary>
        /// The lambda captures go, so a handler shared by several objects learns which one was
        /// tapped. Choices, Scroll and the phone buttons rely on this, because their handlers take
        /// the tapped GameObject.
        /// </summary>
        static GameObject Tapped(string name, Transform parent, float x, float y, Action<GameObject> onClick)
        {
            GameObject go = Kit.Sprite(name, parent, x, y);
            Tap(go, () => onClick(go));
            return go;
        }

        // A glass on the table: its holder's trigger tells the juice glass to pour into it, as wired in the editor.
        static Transform Glass(string name, Transform parent, float x, JuiceGlassBox box, Collider2D boxCol)
        {
            // The holder carries the trigger and collider; the Juice sprite under it is what gets
            // filled.
            GameObject holder = Kit.Go(name, parent, x, -2);
            holder.Box(0.6f, 0.8f);
            GameObject cup = Kit.Sprite("Juice", holder.transform);
            ColliderEvent trigger = holder.Add<ColliderEvent>();
            trigger.colliderTarget = boxCol;
            // The lambda captures this glass's own Juice sprite, so both glasses call the same
            // OnDropJuice yet each fills its own cup.
            trigger.onTriggerEnter.AddListener(() => box.OnDropJuice(cup));
            return holder.transform;
        }

        static Transform Bar(string name, Transform parent)
        {
            // The bar is placed at x -12.08, which is 7.68 left of the ToolBarPos x of -4.4.
            GameObject bar = Kit.Sprite(name, parent, -4.4f - 7.68f);
            GameObject scroll = Kit.Go("Scroll", bar.transform);
            // The explicit cast throws InvalidCastException unless the Content object's transform
            // is a RectTransform.
            scroll.Add<ScrollRect>().content = (RectTransform)Kit.Go("Content", scroll.transform).transform;
            return bar.transform;
        }

        // Choice buttons are named by number ("2" picks picture 1) and a done button shows after the first pick.
        static GameObject Choices(Transform bar, string done, UnityAction onDone, Action<GameObject> onChoose)
        {
            // Uses the same first-child lookup as the tool bar, so it only works on bars made by
            // Bar.
            Transform content = bar.GetChild(0).GetComponent<ScrollRect>().content;
            // Makes choices named "2", "3" and "4" at y 1, 0 and -1. Each tap passes the tapped
            // object to onChoose.
            for (int i = 2; i <= 4; i++) Tapped(i.ToString(), content, 0, 3 - i, onChoose);
            return Kit.Button(done, bar, 0, -2.5f, onDone, false);
        }

        static JuiceView Juicer(Transform parent, Stage6 stage, Transform finger)
        {
            GameObject go = Kit.Go("Juicer", parent);
            JuiceView juice = go.Add<JuiceView>();
            Transform t = go.transform;
            juice.finger = finger;
            GameObject top = Kit.Go("JuicerTop", t, 0, 1.2f);
            BoxCollider2D topCol = top.Box(1.2f, 0.6f);
            juice.dropPos = top.transform;
            // Three fruit slots at x -0.3, 0 and 0.3 along the juicer top.
            juice.fruitPos = new[] { Kit.Go("FruitPos1", t, -0.3f, 0.5f).transform, Kit.Go("FruitPos2", t, 0, 0.5f).transform, Kit.Go("FruitPos3", t, 0.3f, 0.5f).transform };
            juice.fruitBar = Kit.Go("FruitBar", t, 0, -3.2f).transform;
            string[] fruits = { "Blueberry", "Apple", "Strawberry", "Orange" };
            juice.fruits = new SpriteDrag[4];
            for (int i = 0; i < 4; i++)
            {
                // The fruit that is dragged is named by its FruitColor number; the pieces after it follow it in.
                Transform group = Kit.Go(fruits[i], juice.fruitBar, -1.8f + 1.2f * i).transform;
                // Fruit groups sit at x -1.8, -0.6, 0.6 and 1.8. The dragged fruit in group i is
                // named i, so the Apple fruit is "1".
                GameObject fruit = Kit.Sprite(i.ToString(), group);
                fruit.Box(0.6f, 0.6f);
                // Each fruit reports OnFruitDrop to the juicer object, not to the stage, when
                // dropped on the juicer top's collider.
                juice.fruits[i] = Drop<SpriteDrag>(fruit, go, "OnFruitDrop", topCol);
                // Two pieces per fruit, at x 0.2 and 0.4 within the group.
                for (int p = 1; p < 3; p++) Kit.Sprite("Piece", group, 0.2f * p);
            }
            GameObject press = Kit.Sprite("Press", t, 0, 2.4f);
            press.Box(0.8f, 0.6f);
            juice.press = press.transform;
            // The press drag is created disabled, so it cannot be dragged until something enables
            // it. It reports PressStart when dropped on the same juicer top.
            Drop<SpriteDrag>(press, go, "PressStart", topCol).enabled = false;
            // upPos (2.6) and downPos (1.6) bracket the press's starting height of 2.4.
            juice.upPos = Kit.Go("PressUp", t, 0, 2.6f).transform;
            juice.downPos = Kit.Go("PressDown", t, 0, 1.6f).transform;
            juice.goButton = Tapped("JuicerButton", t, 1.5f, -0.5f, juice.OnButtonClick);
            juice.goButton.Box(0.6f, 0.6f);
            // A one-element array holding the juicer's only juice sprite.
            juice.sprJuices = new[] { Kit.Sprite("JuicerJuice", t, 0, 0.5f).GetComponent<SpriteRenderer>() };
            GameObject stream = Kit.Sprite("JuiceStream", t, 0, -0.8f);
            stream.Add<SpriteMask>();
            juice.juiceForDrop = stream.transform;
            juice.juiceInCup = Kit.Sprite("Jug", t, 0, -1.8f).GetComponent<SpriteRenderer>();
            GameObject ok = Kit.Button("JuiceOk", t, 2.5f, -1.8f, stage.OnJuiceMakeSuccess);
            // At zero scale the OK button stays active but is invisible. When clicked, it goes
            // straight to the stage's OnJuiceMakeSuccess.
            ok.transform.localScale = Vector3.zero;
            juice.btnOk = ok.transform;
            return juice;
        }

        static CDPlayer CDPlayer(Transform parent, GameObject stage, Transform finger)
        {
            // The player is placed at x -7.68.
            GameObject go = Kit.Sprite("CDPlayer", parent, -7.68f);
            CDPlayer player = go.Add<CDPlayer>();
            Transform t = go.transform;
            player.stage = stage;
            player.finger = finger;
            GameObject center = Kit.Sprite("CDCenter", t, 1);
            player.center = center.transform;
            player.centerPos = Kit.Go("CDSlot", t, 1).transform;
            GameObject cd = Kit.Sprite("CD", t, -2);
            cd.Box(1, 1);
            player.CD = cd.transform;
            player.subCD = Kit.Sprite("Label", cd.transform).transform;
            // The CD, starting at x -2, reports OnMoveCD to the player object when dropped on the
            // collider made here on CDCenter (x 1).
            Drop<SpriteDrag>(cd, go, "OnMoveCD", center.Box(1, 1));
            player.power = Kit.Button("Power", t, 2.2f, -1.2f, player.OnClick).transform;
            return player;
        }

        static void ChocolateBox(Transform parent, Stage6 stage, GameObject harryMouth, GameObject kylieMouth)
        {
            Transform box = Kit.Go("ChocolateBox", parent, 0, -1).transform;
            stage.chocolateBox = box;
            Transform dividers = Kit.Sprite("Dividers", box).transform;
            // Seven slots: bottom, inner and dividers, then four nulls that the next line fills
            // with Divider1 to Divider4 under the dividers sprite.
            stage.boxes = new[] { Kit.Sprite("BoxBottom", box).transform, Kit.Sprite("BoxInner", box).transform, dividers, null, null, null, null };
            for (int i = 0; i < 4; i++) stage.boxes[3 + i] = Kit.Sprite("Divider" + (i + 1), dividers).transform;
            Transform chocolates = Kit.Go("Chocolates", box).transform;
            // This must run after the loop above. A null left in slots 3 to 6 would throw a
            // NullReferenceException at b.gameObject.
            foreach (Transform b in stage.boxes) b.gameObject.Asset();
            stage.chocolatePos = new Transform[4];
            stage.jams = new Transform[4];
            stage.decos = new Transform[4];
            // The mouth colliders are created here, so the mouths only become drop targets once
            // this method has run.
            Collider2D[] mouths = { harryMouth.Box(0.6f, 0.6f), kylieMouth.Box(0.6f, 0.6f) };
            for (int i = 0; i < 4; i++)
            {
                // A 2×2 grid: i = 0 at (-0.4, 0.3), 1 at (0.4, 0.3), 2 at (-0.4, -0.3), 3 at (0.4,
                // -0.3).
                GameObject c = Kit.Sprite("Chocolate" + (i + 1), chocolates, i % 2 == 0 ? -0.4f : 0.4f, i < 2 ? 0.3f : -0.3f);
                c.Asset();
                c.Box(0.5f, 0.5f);
                // Each chocolate reports OnEatChocolate to the stage when dropped on either
                // Harry's or Kylie's mouth.
                Drop<SpriteDrag>(c, stage.gameObject, "OnEatChocolate", mouths);
                stage.chocolatePos[i] = c.transform;
                stage.jams[i] = Kit.Go("Jam", c.transform, 0, 0, false).Asset().transform;
                stage.decos[i] = Kit.Go("Deco", c.transform, 0, 0, false).Asset().transform;
            }
            stage.decorateInBox = Kit.Go("DecorateInBox", box, 0, 0, false).Asset().gameObject;
            // The cover is made last, after the chocolates, and a tap on it calls
            // OnClickChocolateBox.
            GameObject cover = Kit.Sprite("Cover", box);
            cover.Asset();
            Tap(cover, stage.OnClickChocolateBox);
            stage.chocolateBoxCover = cover.transform;
        }

        static PhoneCamera Phone(Stage6 stage, Transform finger, Animator harry, Animator kylie)
        {
            // The phone sits at the scene root with its own Canvas and a child camera of its own.
            GameObject go = Kit.Go("Phone");
            PhoneCamera phone = go.Add<PhoneCamera>();
            phone.localCanvas = go.Add<Canvas>();
            phone.stage = stage;
            phone.finger = finger;
            phone.harryAnimator = harry;
            phone.kylieAnimator = kylie;
            phone.camera = Kit.Go("BoothCamera", go.transform).Add<Camera>();
            phone.bg = Kit.Sprite("PhoneBackground", go.transform, 0, 0, false).transform;
            Transform c = phone.content = Kit.Go("PhoneContent", phone.bg).transform;
            phone.mask = (RectTransform)Kit.Go("ScreenMask", c).transform;
            // The screen mask is sized to 600 by 450 units.
            phone.mask.sizeDelta = new Vector2(600, 450);
            phone.img = Kit.Go("Screen", phone.mask).Add<RawImage>();
            phone.decorateParent = Kit.Go("Decorations", c).transform;
            phone.sprPhotoEffect = Kit.Sprite("Flash", c).GetComponent<SpriteRenderer>();
            // The flash starts fully transparent.
            phone.sprPhotoEffect.color = new Color(1, 1, 1, 0);
            // leftDown and rightTop mark opposite corners at (-3, -2.5) and (3, 2.5).
            phone.leftDown = Kit.Go("LeftBottom", c, -3, -2.5f).transform;
            phone.rightTop = Kit.Go("RightTop", c, 3, 2.5f).transform;
            // The shutter passes itself to TakeOneFrame; its collider is kept as colForBtn.
            GameObject shutter = Tapped("Shutter", c, 0, -3.2f, phone.TakeOneFrame);
            phone.colForBtn = shutter.Box(0.8f, 0.8f);
            Transform ui = phone.UI = Kit.Go("PhoneUI", c).transform;
            // Both decorate buttons share OnDecorateBtnClick and are told apart by the object
            // Tapped passes.
            phone.btnSticker = Tapped("BtnSticker", ui, -4.5f, 1, phone.OnDecorateBtnClick).transform;
            phone.btnHeadDress = Tapped("BtnHeadDress", ui, -4.5f, 0, phone.OnDecorateBtnClick).transform;
            phone.scrollSticker = Scroll("Stickers", ui, phone.OnStickerClick);
            phone.scrollHeaddress = Scroll("HeadDresses", ui, phone.OnHeadDressClick);
            GameObject back = Kit.Button("PhotoDone", ui, 4.5f, -3, phone.Hide);
            // The back button is hidden at zero scale. When clicked, it calls phone.Hide.
            back.transform.localScale = Vector3.zero;
            phone.btnBack = back.transform;
            // Placed stickers and head-dresses stay where they are dropped; dragged onto the bin they go.
            BoxCollider2D bin = Kit.Sprite("Bin", ui, 4.5f, 1).Box(0.8f, 0.8f);
            // Two templates for placed items, a sticker and a head-dress, both bound to the same
            // bin.
            phone.sticker = Decoration("StickerItem", c, go, bin);
            phone.goItem = Decoration("HeadDressItem", c, go, bin);
            return phone;
        }

        static Transform Scroll(string name, Transform parent, Action<GameObject> onClick)
        {
            GameObject scroll = Kit.Go(name, parent, 0, -2.2f);
            scroll.Add<ScrollRect>();
            // Makes choices named "1", "2" and "3" at x -0.8, 0 and 0.8.
            for (int i = 1; i <= 3; i++) Tapped(i.ToString(), scroll.transform, -1.6f + 0.8f * i, 0, onClick);
            return scroll.transform;
        }

        static GameObject Decoration(string name, Transform parent, GameObject phone, Collider2D bin)
        {
            GameObject item = Kit.Sprite(name, parent, 0, 0, false);
            item.Asset();
            item.Box(0.6f, 0.6f);
            // With releaseAutoBack off, the item stays where it is released. Dropped on the bin,
            // it reports OnMoveOut to the phone object.
            Drop<SpriteDrag>(item, phone, "OnMoveOut", bin).releaseAutoBack = false;
            return item;
        }
    }
}
