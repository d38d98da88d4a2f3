/*
 * Build assembles the whole stage in code: a camera, a Stage3 root with the background, a tagged
 * canvas, the three girls' animators with their marker transforms, and particle systems, and then
 * it wires every button to a Stage3 method. The seven tool buttons and seven item bars come from
 * one loop in which index i pairs bars[i], change[i] and finish[i]. Those three arrays must
 * therefore keep the same order and a length of seven. The chat unit and the level lock are made
 * last and are handed the stage, the chat box and the camera button created earlier.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Example
{
    /// <summary>Stage 3, the dress shop: the girls' chat at the table, then seven outfit bars for Kylie.</summary>
    public static class Stage3Scene
    {
        public static void Build()
        {
            // The camera object is kept so the canvas below can render through its Camera
            // component.
            GameObject cam = Kit.Camera();
            Stage3 stage = Kit.Go("Stage3").Add<Stage3>();
            Transform t = stage.transform;
            stage.bg = Kit.Sprite("Background", t).Asset();
            GameObject ui = Kit.Go("UI", t);
            ui.tag = "Canvas";
            ui.Add<Canvas>().worldCamera = cam.GetComponent<Camera>();
            Transform girls = Kit.Go("Girls", t).transform;
            // The finger is created fourth under the stage root, after Background, UI and Girls.
            // Its sibling index is therefore 3, the same place Stage5Scene gives its finger. It is
            // not stored in any field.
            Kit.Sprite("finger", t, 0, 0, false);

            stage.kylieAnimator = Kit.Animator("Kylie", girls, -1.5f, -1);
            stage.kylie = KylieParts(stage.kylieAnimator.gameObject.Add<Kylie>());
            stage.nickiAnimator = Kit.Animator("Nicki", girls, 1.5f, -1);
            // Nicki's two leg sprites are kept as an array, left first, each 0.2 to one side of
            // her centre and 1.2 below it.
            stage.nickiLeg = new[] { Kit.Sprite("leg_l", stage.nickiAnimator.transform, -0.2f, -1.2f).transform, Kit.Sprite("leg_r", stage.nickiAnimator.transform, 0.2f, -1.2f).transform };
            stage.jannyAnimator = Kit.Animator("Janny", girls, 3, -1);
            stage.goTable = Kit.Sprite("Table", t, 0.5f, -1.8f);
            // These shop marks (x 0, 2.5 and 4 at y -1.2) are separate from the girls' starting
            // places (x -1.5, 1.5 and 3 at y -1).
            stage.kyliePosForShop = Kit.Go("KyliePos", t, 0, -1.2f).transform;
            stage.NickiPosForShop = Kit.Go("NickiPos", t, 2.5f, -1.2f).transform;
            stage.jannyPosForShop = Kit.Go("JannyPos", t, 4, -1.2f).transform;
            stage.chatbarPos = Kit.Go("ChatPos", t, 1.5f, 2.6f).transform;
            stage.toolBarPos = Kit.Go("ToolBarPos", t, -4.4f, 0).transform;
            stage.psForTool = Kit.Particles("ToolParticles", t);
            stage.psForDress = Kit.Particles("DressParticles", t);
            stage.finishPs = Kit.Go("FinishParticles", t).Add<Particle2DSystem>();

            // This puts the start one width of 7.68 left of the tool-bar mark at -4.4, so x =
            // -12.08, off screen to the left. toolBarPos holds the on-screen x.
            float outX = -4.4f - 7.68f;
            stage.toolBar = Kit.Go("ToolBar", ui.transform, outX, 0).transform;
            stage.toolsPos = new Transform[7];
            string[] bars = { "Hair", "Dress", "Cloth", "Jeans", "Shoes", "Earring", "Necklace" };
            Action<GameObject>[] change = { stage.ChangeHair, stage.ChangeDress, stage.ChangeCloth, stage.ChangeJeans, stage.ChangeShoes, stage.ChangeEarring, stage.ChangeNecklace };
            UnityEngine.Events.UnityAction[] finish = { stage.OnHairFinish, stage.OnDressFinish, stage.OnClothFinish, stage.OnHipFinish, stage.OnShoesFinish, stage.OnEarringFinish, stage.OnNecklaceFinish };
            for (int i = 0; i < 7; i++)
            {
                GameObject tool = null;
                // tool is declared before the call so the lambda can capture it. By the time the
                // button is clicked, the variable holds the button itself. Names run "1" to "7",
                // and y runs from 2.7 down to -2.7 in steps of 0.9.
                tool = Kit.Button((i + 1).ToString(), stage.toolBar, 0, 2.7f - 0.9f * i, () => stage.OnToolClick(tool));
                Kit.Sprite("Done", Kit.Sprite("Icon", tool.transform).transform, 0.3f, -0.3f, false);
                stage.toolsPos[i] = tool.transform;

                Transform bar = Kit.Go(bars[i], ui.transform, outX, 0).transform;
                GameObject scroll = Kit.Go("Scroll", bar);
                scroll.Add<ScrollRect>();
                // The method is copied into a local on each pass. A lambda reading change[i] would
                // see the shared loop variable after the loop ends, when i is 7.
                Action<GameObject> pick = change[i];
                for (int n = 1; n <= 4; n++)
                {
                    GameObject item = null;
                    // The four items sit at y 1.5, 0.3, -0.9 and -2.1, and each one passes itself
                    // to its bar's change method.
                    item = Kit.Button(n.ToString(), scroll.transform, 0, 2.7f - 1.2f * n, () => pick(item));
                }
                Kit.Button("OK", bar, 0, -3.2f, finish[i], false);
            }
            stage.btnFinish = Kit.Button("Finish", ui.transform, 4.5f, -3.2f, stage.OnEndShow, false).transform;
            GameObject camera = Kit.Button("CameraButton", ui.transform, 4.5f, 3.2f, stage.OnCaptureScreenClick, false);
            stage.UIMask = Kit.Go("UIMask", ui.transform, 0, 0, false).transform;

            // A null parent makes the chat a root object instead of a child of the stage.
            GameObject chatGo = Kit.Go("Chat", null, 0, 2.6f, false);
            chatGo.Box(6, 1.5f);
            ChatUnitStage3 chat = chatGo.Add<ChatUnitStage3>();
            chat.stage = stage;
            chat.greyChatBar = Kit.ChatBar("GreyChatBar", chatGo.transform);
            chat.redChatBar = Kit.ChatBar("RedChatBar", chatGo.transform);
            chat.kylieAnimator = stage.kylieAnimator;
            chat.nickiAnimator = stage.nickiAnimator;
            chat.jannyAnimator = stage.jannyAnimator;
            stage.chat = chat;
            stage.chatBar = chatGo.transform;

            LevelLock levelLock = Kit.Sprite("LevelLock").Add<LevelLock>();
            levelLock.id = UnlockManager.Level3;
            levelLock.stage = stage.gameObject;
            levelLock.chatBar = chatGo;
            levelLock.btnCamera = camera;
        }

        // Kylie's own pieces are shown and the outfit images that replace them hidden, until she is dressed.
        static Kylie KylieParts(Kylie k)
        {
            Kit.Parts(k, "foot_l_c", "foot_r_c");
            return k;
        }
    }
}
