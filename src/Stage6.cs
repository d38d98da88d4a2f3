/*
 * Runs a date scene in which the player drags items from a scrolling tool bar to finish six steps:
 * flower, juice, candle, CD, chocolate and photo. Init saves the starting positions of the juice
 * view, glass box and chocolate box, then shifts them 7.68 units left until a step slides them
 * back with DOMove. It also rebuilds the chocolate box from design choices saved under "level5:"
 * PlayerPrefs keys. Each finished step marks _isStepFinished, raises _finishedStep and calls
 * ActiveScrollBar to unlock later tool bar items. The CD, chocolate-eating and opening chat stages
 * are driven through chat.SetMaxIndex and chat.OnNext.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class Stage6 : StageBase
{
    /// <summary>
    /// The values index _isStepFinished and drags, so the order of drags in the inspector must
    /// match this order (flower is 0, phone is 5).
    /// </summary>
    public enum steps
    {
        flower,
        juice,
        candle,
        cd,
        chocolate,
        phone
    }

    /// <summary>
    /// The values index _subBar, so candle is 0 and flower is 1.
    /// </summary>
    public enum tools
    {
        candle,
        flower
    }

    public Transform toolBar;

    public Harry harry;
    public Kylie kylie;

    public DynamicAsset candle;
    public DynamicAsset vase;
    public CDPlayer cdPlayer;
    public GameObject btnCandleBack;
    public GameObject btnVaseBack;


    public Transform juiceView;
    public JuiceGlassBox box;
    public BoxCollider2D colForJuiceTool;

    #region 巧克力盒

    public BoxCollider2D colForChocolate;
    public Transform chocolateBox;
    public Transform chocolateBoxCover;
    public Transform[] boxes;
    public GameObject decorateInBox;
    public Transform[] jams;
    public Transform[] decos;

    public Transform[] chocolatePos;

    #endregion 巧克力盒

    #region 拍照

    public PhoneCamera phone;

    #endregion 拍照

    public Transform finger2;

    public Transform kylieMouth;
    public Transform harryMouth;
    public Animator kylieAnimator;
    public Animator harryAnimator;

    public ChatUnitStage6 chat;
    public SingleChatManager singleChat;
    public GameObject phoneIcon;

    public UGUIDrag[] drags;

    public Transform[] toolsPos;


    public Particle2DSystem finishPs;
    public ParticleSystem psForThing;

    public Transform loading;

    public Transform cupPos;

    /// <summary>
    /// Init fills this with two children of transform.GetChild(1), at child indices 1 and 2.
    /// </summary>
    private Transform[] _subBar;
    /// <summary>
    /// The on-screen positions are captured here before Init shifts the views off to the left, so
    /// later tweens can slide them back.
    /// </summary>
    private Vector3 _juiceViewPos;
    private Vector3 _boxPos;

    /// <summary>
    /// Counts chocolates fed to either mouth; at 4 the chocolate step completes.
    /// </summary>
    private int _eatChocolateCount;
    private Vector3 _chocolatePos;
    private ScrollRect _toolScrollBar;
    /// <summary>
    /// _isInited and _isStarted form a handshake between character loading and GameStart, so the
    /// chat starts only after both have happened, in either order.
    /// </summary>
    private bool _isInited;
    private bool _isStarted;
    /// <summary>
    /// One model number per chocolate slot, loaded from PlayerPrefs; the image names use the value
    /// plus one.
    /// </summary>
    private int[] _chooseModel;
    private int _color;
    private int _jamIndex;
    private int _decoIndex;
    private int _decorateInBoxIndex;
    private int _boxIndex;

    /// <summary>
    /// The index must be 0 or 1 (a tools value), because _subBar has two entries and any other
    /// index throws.
    /// </summary>
    public Transform GetSubBar(int index)
    {
        if (_subBar[index] != null)
        {
            return _subBar[index];
        }

        return null;
    }

    private void Start()
    {
        // The base Start runs before Init, which relies on the base-class fields used throughout
        // this scene.
        base.Start();
        ModuleManager.Instance.EnterModule("dailycare1.0_noncore_date", false);
        Init();
    }

    #region 工具栏

    /// <summary>
    /// Maps the dragged item's name to a finger hint position, for example "item3" to toolsPos[2];
    /// a name outside item1 to item6 shows no hint.
    /// </summary>
    public void OnStartDrag(UGUIDrag drag, PointerEventData data)
    {
        switch (drag.name)
        {
            case "item1":
                FingerScript.doUpdownFinger(_finger, toolsPos[0].position);
                break;
            case "item2":
                FingerScript.doUpdownFinger(_finger, toolsPos[1].position);
                break;
            case "item3":
                FingerScript.doUpdownFinger(_finger, toolsPos[2].position);
                break;
            case "item4":
                FingerScript.doUpdownFinger(_finger, toolsPos[3].position);
                break;
            case "item5":
                FingerScript.doUpdownFinger(_finger, toolsPos[4].position);
                break;
            case "item6":
                FingerScript.doUpdownFinger(_finger, toolsPos[5].position);
                break;
        }
    }

    public void OnEndDragAction(UGUIDrag drag, PointerEventData data)
    {
        FingerScript.HideFinger(_finger.gameObject);
    }

    public void HarrySitDown()
    {
        harryAnimator.speed = 1;
        harryAnimator.Play("lv6_set");
    }

    #endregion

    #region 拍照

    /// <summary>
    /// Invoke with zero delay runs OnShowPhone on a later frame instead of inside this call.
    /// </summary>
    public void OnPhone()
    {
        ToolBarMoveOut(toolBar, true);
        AudioManager.Instance.PlaySoundEffect("VO/Tools/lv6/phone");
        Invoke("OnShowPhone", 0f);
    }

    #endregion

    #region 巧克力给Kylie和Harry吃

    public void OnClickChocolateBox()
    {
        FingerScript.HideFinger(_finger.gameObject);
        // The cover slides to x = -10 over 0.5 s. Only after that do the chocolates under
        // chocolateBox child 3 get their colliders back, so none can be grabbed while the cover is
        // still closed.
        chocolateBoxCover.DOMoveX(-10f, 0.5f).OnComplete(() =>
        {
            //让巧克力能接受事件
            var chocolates = chocolateBox.GetChild(3);
            var count = chocolates.childCount;
            for (var i = 0; i < count; i++)
            {
                chocolates.GetChild(i).gameObject.GetComponent<BoxCollider2D>().enabled = true;
            }
            // Two fingers run at the same time, one toward each mouth, to show that either
            // character can be fed.
            FingerScript.doMoveFinger(_finger, chocolateBox.transform.position, harryMouth.transform.position, 1.4f);
            FingerScript.doMoveFinger(finger2, chocolateBox.transform.position, kylieMouth.transform.position, 1.4f);
        });
    }

    #endregion

    public void OnShowPhone()
    {
        phone.Show();
    }

    #region 读取巧克力

    /// <summary>
    /// Every missing key defaults to 1, so the box still builds if the chocolate design was never
    /// saved.
    /// </summary>
    public void LoadChocolate()
    {
        _chooseModel = new int[4];
        for (var i = 0; i < 4; ++i)
        {
            _chooseModel[i] = PlayerPrefs.GetInt("level5:_chooseModel" + i, 1);
        }
        _color = PlayerPrefs.GetInt("level5:_color", 1);
        _jamIndex = PlayerPrefs.GetInt("level5:_jamIndex", 1);
        _decoIndex = PlayerPrefs.GetInt("level5:_decoIndex", 1);
        _decorateInBoxIndex = PlayerPrefs.GetInt("level5:_decorateInBoxIndex", 1);
        _boxIndex = PlayerPrefs.GetInt("level5:_boxIndex", 1);
    }

    #endregion

    /// <summary>
    /// Finishes the CD step. ActiveScrollBar(5, 4) enables only content child 4, chat moves up to
    /// index 4, and the tool bar comes back after 1 s.
    /// </summary>
    public void OnStopPlayMusic()
    {
        _isStepFinished[(int)steps.cd] = true;
        _finishedStep++;
        ActiveScrollBar(5, 4);
        cdPlayer.Stop();
        ToolBarMoveOut(cdPlayer.transform, true);
        chat.SetMaxIndex(4);
        chat.OnNext();
        Invoke("OnToolBarMoveIn",1f);
    }

    public void OnToolBarMoveIn()
    {
        StartCoroutine(ShowToolPs((int)steps.cd));
        ToolBarMoveIn(toolBar);
    }

    /// <summary>
    /// The 0.5 s wait lets the tool bar finish sliding in before the check mark and particles
    /// appear at drags[index].
    /// </summary>
    private IEnumerator ShowToolPs(int index)
    {
        yield return new WaitForSeconds(0.5f);
        SetToolFinish(index);
        ShowPsByPosition(psForTool, drags[index].transform.position);
    }

    public void SetToolFinish(int index)
    {
        AudioManager.Instance.PlaySoundEffect("Sounds/Tools_Sound/dagou");
        AudioManager.Instance.PlaySoundEffect("Sounds/Tools_Sound/Star");
        // The first child of each drag item acts as its done marker and stays active from then on.
        drags[index].transform.GetChild(0).gameObject.SetActive(true);
    }

    /// <summary>
    /// Disables dragging on every content child from index 3 up, so only the first three items can
    /// be used at the start; children without a UGUIDrag are skipped.
    /// </summary>
    public void InitScrollBar()
    {
        for (var i = 0; i < _toolScrollBar.content.childCount; i++)
        {
            var child = _toolScrollBar.content.GetChild(i);
            if (i >= 3)
            {
                var drag = child.gameObject.GetComponent<UGUIDrag>();
                if (drag != null)
                {
                    drag.enabled = false;
                }
            }
        }
    }

    /// <summary>
    /// Enables children in the half-open range [minIndex, maxIndex). For example, (4, 3) enables
    /// only child 3 and (6, 5) only child 5. It never disables anything.
    /// </summary>
    public void ActiveScrollBar(int maxIndex, int minIndex)
    {
        for (var i = 0; i < _toolScrollBar.content.childCount; i++)
        {
            var child = _toolScrollBar.content.GetChild(i);
            if (i >= minIndex && i < maxIndex)
            {
                var drag = child.gameObject.GetComponent<UGUIDrag>();
                if (drag != null)
                {
                    drag.enabled = true;
                }
            }
        }
    }

    #region 初始化

    /// <summary>
    /// The order of steps matters. Positions are saved before the 7.68 shifts, and _chocolatePos is
    /// saved before the box is moved. InitChocolate then dresses the box while it is still at its
    /// layout position.
    /// </summary>
    public void Init()
    {
        AudioManager.Instance.PlayBgMusic("Sounds/BGM/lv.6 comic 2", true);
        _subBar = new Transform[2];
        // The ScrollRect has to be found before InitScrollBar, which reads its content children.
        _toolScrollBar = toolBar.GetChild(0).gameObject.GetComponent<ScrollRect>();

        for (var i = 0; i < _subBar.Length; ++i)
        {
            _subBar[i] = transform.GetChild(1).GetChild(i + 1);
        }

        // Six entries, one per steps value, all starting unfinished.
        _isStepFinished = new bool[6];
        for (var i = 0; i < _isStepFinished.Length; ++i)
        {
            _isStepFinished[i] = false;
        }

        foreach (var drag in drags)
        {
            drag.OnBeginDragAction += OnStartDrag;

            drag.OnEndDragAction += OnEndDragAction;
        }
        _juiceViewPos = juiceView.transform.position;
        _boxPos = box.transform.position;

        juiceView.transform.position = new Vector3(juiceView.transform.position.x - 7.68f, juiceView.transform.position.y,
            juiceView.transform.position.z);
        box.transform.position = new Vector3(box.transform.position.x - 7.68f, box.transform.position.y,
            box.transform.position.z);


        _chocolatePos = chocolateBox.position;

        // Character loading is delayed 0.5 s; OnLoadCharactor ends by calling OnInitFinish.
        Invoke("OnLoadCharactor", 0.5f);


        LoadChocolate();
        InitChocolate();


        // Moved off-screen only after InitChocolate, and ChocolateMoveIn later tweens it back to
        // _chocolatePos.
        chocolateBox.position = new Vector3(chocolateBox.transform.position.x - 7.68f, chocolateBox.transform.position.y,
            chocolateBox.transform.position.z);

        InitScrollBar();
    }

    #endregion

    #region 角色初始化

    public void OnLoadCharactor()
    {
        harry.Load();
        harry.ChangeHair(-1);
        harry.UpdateHarry();

        kylie.Load();
        kylie.UpdateKylie();
        OnInitFinish();
    }

    /// <summary>
    /// Hides the loading overlay. If GameStart was already requested, it runs it again now that
    /// _isInited is true.
    /// </summary>
    public void OnInitFinish()
    {
        loading.gameObject.SetActive(false);
        _isInited = true;
        if (_isStarted)
        {
            GameStart();
        }
    }

    /// <summary>
    /// Example: if GameStart is called at 0.2 s, before the 0.5 s character load, it only sets
    /// _isStarted. OnInitFinish then calls it again, and the chat plays with max index 1.
    /// </summary>
    public void GameStart()
    {
        if (_isInited)
        {
            chat.SetMaxIndex(1);
            chat.Play();
        }
        else
        {
            _isStarted = true;
        }
    }

    #endregion

    #region 巧克力设置

    /// <summary>
    /// Stores the choice, swaps the image and shows the decoration the first time a choice is made.
    /// </summary>
    public void OnDecorateInBoxChoose(int index)
    {
        _decorateInBoxIndex = index;
        decorateInBox.GetComponent<DynamicAsset>().url = GetDecorateInBoxString(index);
        if (!decorateInBox.activeSelf)
        {
            decorateInBox.SetActive(true);
        }
    }

    /// <summary>
    /// Recolors every chocolate under chocolateBox child 3. This reads _chooseModel[i] per child,
    /// so that child count must not exceed 4.
    /// </summary>
    public void OnChocolateColorChoose(int index)
    {
        _color = index;
        var chocolates = chocolateBox.GetChild(3);
        var count = chocolates.childCount;
        for (var i = 0; i < count; ++i)
        {
            chocolates.GetChild(i).gameObject.GetComponent<DynamicAsset>().url = GetChocolateInBoxString(_chooseModel[i]+1, GetColor(index));
        }
    }

    public void OnShowTakePhotoView(GameObject go)
    {
        // Ends the drag by hand and then disables it, so the phone item cannot be dragged again
        // until OnPhonePhotoFinish re-enables phoneIcon.
        go.GetComponent<UGUIDrag>().OnEndDrag(null);
        go.GetComponent<UGUIDrag>().enabled = false;
        OnPhone();
    }

    /// <summary>
    /// Applies the same jam image to the first four jam slots and activates any that are hidden;
    /// jams needs at least four entries.
    /// </summary>
    public void OnJamChoose(int index)
    {
        _jamIndex = index;
        for (var i = 0; i < 4; ++i)
        {
            jams[i].gameObject.GetComponent<DynamicAsset>().url = GetJamString(index);
            if (!jams[i].gameObject.activeSelf)
            {
                jams[i].gameObject.SetActive(true);
            }
        }
    }

    public void OnDecoChoose(int index)
    {
        _decoIndex = index;
        for (var i = 0; i < 4; ++i)
        {
            decos[i].gameObject.GetComponent<DynamicAsset>().url = GetDecoString(index);
            if (!decos[i].gameObject.activeSelf)
            {
                decos[i].gameObject.SetActive(true);
            }
        }
    }

    /// <summary>
    /// Sets the cover image and seven box layers from one index, so boxes needs at least seven
    /// entries. Layers 3 to 6 share the same image; for example, index 2 gives
    /// "Stage5/hezi/hezi_2.png" for layer 0.
    /// </summary>
    public void OnBoxChoose(int index)
    {
        _boxIndex = index;
        chocolateBoxCover.gameObject.GetComponent<DynamicAsset>().url =
            GetChocolateBoxString(index);


        boxes[0].gameObject.GetComponent<DynamicAsset>().url = "Stage5/hezi/hezi_" + index + ".png";
        boxes[1].gameObject.GetComponent<DynamicAsset>().url = "Stage5/hezi/hezi_d" + index + ".png";
        boxes[2].gameObject.GetComponent<DynamicAsset>().url = "Stage5/hezi/geceng_c" + index + ".png";

        boxes[3].gameObject.GetComponent<DynamicAsset>().url = "Stage5/hezi/geceng_d" + index + ".png";
        boxes[4].gameObject.GetComponent<DynamicAsset>().url = "Stage5/hezi/geceng_d" + index + ".png";
        boxes[5].gameObject.GetComponent<DynamicAsset>().url = "Stage5/hezi/geceng_d" + index + ".png";
        boxes[6].gameObject.GetComponent<DynamicAsset>().url = "Stage5/hezi/geceng_d" + index + ".png";
    }

    /// <summary>
    /// Fills the four chocolatePos slots with each chosen model in brown, whatever the loaded
    /// color; OnChocolateColorChoose recolors only the chocolates inside the box.
    /// </summary>
    public void OnChocolateChoose()
    {
        for (var i = 0; i < 4; ++i)
        {
            chocolatePos[i].gameObject.GetComponent<DynamicAsset>().url = GetChocolateInBoxString(_chooseModel[i] + 1, "brown");
            chocolatePos[i].gameObject.SetActive(true);
        }
    }


    /// <summary>
    /// Replays every saved choice through the same handlers used for live selection, so the box
    /// matches the stored design.
    /// </summary>
    public void InitChocolate()
    {
        OnChocolateChoose();
        OnDecorateInBoxChoose(_decorateInBoxIndex);
        OnChocolateColorChoose(_color);
        OnJamChoose(_jamIndex);
        OnDecoChoose(_decoIndex);
        OnBoxChoose(_boxIndex);
    }

    #endregion

    #region 改变烛台

    /// <summary>
    /// Opens the candle sub bar with candle 1 previewed, then slides the main tool bar away.
    /// </summary>
    public void OnStartChangeCandle(GameObject go)
    {
        go.GetComponent<UGUIDrag>().OnEndDrag(null);
        AudioManager.Instance.PlaySoundEffect("VO/Tools/lv6/candle");

        ToolBarMoveIn(GetSubBar((int) tools.candle));
        OnShowScrollBar(GetSubBar((int) tools.candle).GetChild(0).gameObject);
        OnChangeCandle(1);
        ToolBarMoveOut(toolBar, true);
    }

    public void OnCandleFinish()
    {
        AudioManager.Instance.PlaySoundEffect("Sounds/UI/button_common");
        // The candle tool stays usable, so a second confirmation does not count the step again.
        if (!_isStepFinished[(int)steps.candle])
            _finishedStep++;
        _isStepFinished[(int)steps.candle] = true;
        ToolBarMoveOut(GetSubBar((int) tools.candle), true);
        ToolBarMoveIn(toolBar);
        StartCoroutine(ShowToolPs((int)steps.candle));
        // Example: once flower, juice and candle are done, _finishedStep is 3 and content child 3
        // is unlocked. Finishing again does not unlock anything new because the count is
        // unchanged.
        if (_finishedStep >= 3)
        {
            ActiveScrollBar(4, 3);
        }
    }

    public void OnVaseFinish()
    {
        AudioManager.Instance.PlaySoundEffect("Sounds/UI/button_common");
        // Same guard as for the candle, since the vase tool also stays draggable.
        if (!_isStepFinished[(int)steps.flower])
            _finishedStep++;
        _isStepFinished[(int)steps.flower] = true;
        ToolBarMoveOut(GetSubBar((int) tools.flower), true);
        ToolBarMoveIn(toolBar);
        StartCoroutine(ShowToolPs((int)steps.flower));
        if (_finishedStep >= 3)
        {
            ActiveScrollBar(4, 3);
        }
    }

    #endregion

    public void OnGameStart()
    {
        kylieAnimator.speed = 1;
        kylieAnimator.Play("0016_lv6_duishi");
        harryAnimator.speed = 1;
        harryAnimator.Play("lv6_set_shy_breath");

        ToolBarMoveIn(toolBar);
    }

    #region 改变花瓶

    /// <summary>
    /// Previews vase image 3 before the flower sub bar slides in.
    /// </summary>
    public void OnChangeVaseStart(GameObject go)
    {
        go.GetComponent<UGUIDrag>().OnEndDrag(null);

        AudioManager.Instance.PlaySoundEffect("VO/Tools/lv6/flower");

        OnChangeVase(3);
        ToolBarMoveIn(GetSubBar((int) tools.flower));
        OnShowScrollBar(GetSubBar((int) tools.flower).GetChild(0).gameObject);
        ToolBarMoveOut(toolBar, true);
    }

    public void OnChangeVase(int index)
    {
        vase.url = "Stage6/tool/flower_" + index + ".png";
        if (!btnVaseBack.activeSelf)
        {
            btnVaseBack.SetActive(true);
        }
    }

    /// <summary>
    /// The clicked object's name must be a number; the image index is one less, so an object named
    /// "4" shows flower_3.png. A non-numeric name makes int.Parse throw.
    /// </summary>
    public void OnChangeVase(GameObject go)
    {
        var index = int.Parse(go.name) - 1;
        vase.url = "Stage6/tool/flower_" + index + ".png";
        AudioManager.Instance.PlaySoundEffect("Sounds/Tools_Sound/Star");
        psForThing.transform.position = vase.transform.position;
        psForThing.Play();

        if (!btnVaseBack.activeSelf)
        {
            btnVaseBack.SetActive(true);
        }
    }

    #endregion

    /// <summary>
    /// Disables the CD item for good and hides the tool bar. After 1 s the chat advances to index 3
    /// through OnPlayCDAnimation.
    /// </summary>
    public void OnPlayerMoveIn(GameObject go)
    {
        go.GetComponent<UGUIDrag>().OnEndDrag(null);
        go.GetComponent<UGUIDrag>().enabled = false;
        ToolBarMoveOut(toolBar, true);
        Invoke("OnPlayCDAnimation", 1f);
    }

    public void OnPlayCDAnimation()
    {
        chat.SetMaxIndex(3);
        chat.OnNext();
    }

    /// <summary>
    /// Resets both characters to their idle animations, slides the CD player to the origin, and
    /// then shows a finger from the disc to the player's center.
    /// </summary>
    public void PlayerMoveIn()
    {
        kylieAnimator.speed = 1;
        kylieAnimator.Play("0016_lv6_duishi");
        harryAnimator.speed = 1;
        harryAnimator.Play("lv6_set_shy_breath");
        cdPlayer.transform.DOMove(Vector3.zero, 0.5f).OnComplete(() =>
        {
            FingerScript.doMoveFinger(_finger, cdPlayer.CD.position, cdPlayer.center.position, 1.4f);
        });
    }

    public void OnChangeCandle(int index)
    {
        candle.url = "Stage6/tool/candle_" + index + ".png";
        if (!btnCandleBack.activeSelf)
        {
            btnCandleBack.SetActive(true);
        }
    }

    /// <summary>
    /// Works like the vase handler: a child named "2" selects candle_1.png, and the star effect
    /// plays at the candle.
    /// </summary>
    public void OnChangeCandle(GameObject go)
    {
        var index = int.Parse(go.name) - 1;
        candle.url = "Stage6/tool/candle_" + index + ".png";
        AudioManager.Instance.PlaySoundEffect("Sounds/Tools_Sound/Star");
        psForThing.transform.position = candle.transform.position;
        psForThing.Play();

        if (!btnCandleBack.activeSelf)
        {
            btnCandleBack.SetActive(true);
        }
    }

    #region 榨汁机

    /// <summary>
    /// Ends the drag by hand, but the juice item stays enabled until OnJuiceFinish.
    /// </summary>
    public void OnShowJuiceView(GameObject go)
    {
        go.GetComponent<UGUIDrag>().OnEndDrag(null);
        AudioManager.Instance.PlaySoundEffect("VO/Tools/lv6/juiceview");
        ToolBarMoveOut(toolBar, true);
        Invoke("OnShowJuice", 0f);
    }

    public void OnShowJuice()
    {
        // The hint finger is added only after the view has fully slid in, so it points at the
        // fruit's final position.
        juiceView.DOMove(Vector3.zero, 0.5f).OnComplete(() =>
        {
            var juice = juiceView.gameObject.GetComponent<JuiceView>();
            FingerScript.doMoveFinger(_finger, juice.fruits[0].transform.position, juice.dropPos.position, 1.4f);
        });
    }

    /// <summary>
    /// Passes the fruit chosen in JuiceView to the glass box. The box collider stays off during the
    /// 0.5 s slide, so the glass cannot be grabbed while it is moving.
    /// </summary>
    public void OnJuiceMakeSuccess()
    {
        ToolBarMoveOut(juiceView, true);
        box.Init((int) juiceView.gameObject.GetComponent<JuiceView>().GetFruitIndex());
        box.gameObject.GetComponent<BoxCollider2D>().enabled = false;
        box.transform.DOMove(_boxPos, 0.5f).OnComplete(() =>
        {
            box.gameObject.GetComponent<BoxCollider2D>().enabled = true;
            FingerScript.doMoveFinger(_finger, box.transform.position, cupPos.position, 1.4f);
        });
    }

    /// <summary>
    /// Unlike candle and flower, this disables the juice tool's collider and drag, so the step can
    /// only be counted once.
    /// </summary>
    public void OnJuiceFinish()
    {
        _isStepFinished[(int)steps.juice] = true;
        _finishedStep++;
        if (_finishedStep >= 3)
        {
            ActiveScrollBar(4, 3);
        }
        FingerScript.HideFinger(_finger.gameObject);
        colForJuiceTool.enabled = false;
        colForJuiceTool.gameObject.GetComponent<UGUIDrag>().enabled = false;
        ToolBarMoveIn(toolBar);
        StartCoroutine(ShowToolPs((int)steps.juice));
    }

    #endregion

    #region 吃巧克力

    /// <summary>
    /// Disables the chocolate item, hides the tool bar, and after 1 s advances the chat to index 8.
    /// </summary>
    public void OnStartEatChocolate(GameObject go)
    {
        go.GetComponent<UGUIDrag>().OnEndDrag(null);
        go.GetComponent<UGUIDrag>().enabled = false;
        ToolBarMoveOut(toolBar, true);
        Invoke("OnPlayChocolateAnimation", 1f);
    }

    public void OnPlayChocolateAnimation()
    {
        chat.SetMaxIndex(8);
        chat.OnNext();
    }

    public void ChocolateMoveIn()
    {
        kylieAnimator.speed = 1;
        kylieAnimator.Play("0016_lv6_duishi");
        harryAnimator.speed = 1;
        harryAnimator.Play("lv6_set_shy_breath");

        //让巧克力不能接受事件
        var chocolates = chocolateBox.GetChild(3);
        var count = chocolates.childCount;
        for (var i = 0; i < count; i++)
        {
            chocolates.GetChild(i).gameObject.GetComponent<BoxCollider2D>().enabled = false;
        }
        chocolateBox.DOMove(_chocolatePos, 0.5f).OnComplete(() =>
        {
            FingerScript.doUpdownFinger(_finger, chocolateBoxCover.transform.position);
        });
    }

    /// <summary>
    /// The photo is the last step. It shows the finish button, makes the phone reusable, and marks
    /// the phone item as done.
    /// </summary>
    public void OnPhonePhotoFinish()
    {
        OnShowFinishBtn();
        phoneIcon.GetComponent<UGUIDrag>().enabled = true;
        ToolBarMoveIn(toolBar);
        StartCoroutine(ShowToolPs((int)steps.phone));
    }

    public void OnStageFinish()
    {
        // Ignores repeated taps after the first, so the finish effect and the scene change run
        // once.
        if (_isFinishClicked)
        {
            return;
        }
        _isFinishClicked = true;
        btnFinish.transform.DOScale(Vector3.zero, 0.5f).OnComplete(() =>
        {
            btnFinish.gameObject.SetActive(false);
        });
        AudioManager.Instance.PlaySoundEffect("Sounds/Tools_Sound/MagicWand");
        finishPs.Play();
        Invoke("OnBackToMap", 2f);
    }

    public void OnBackToMap()
    {
        // Stores 5 as the last stage before loading the EndShow scene.
        CommonDef.SetLastStage(5);
        CommonDef.OnChangeScene("EndShow", "Stage6");
    }

    public void OnEatChocolate(GameObject go)
    {
        // The chocolate's collider and drag are disabled at once, so it cannot be dropped a second
        // time during its 1 s animation.
        go.GetComponent<BoxCollider2D>().enabled = false;
        go.GetComponent<SpriteDrag>().enabled = false;
        FingerScript.HideFinger(_finger.gameObject);
        FingerScript.HideFinger(finger2.gameObject);
        var kylieDistance = Vector3.Distance(go.transform.position, kylieMouth.position);
        var harryDistance = Vector3.Distance(go.transform.position, harryMouth.position);
        // Picks the nearer mouth; on an exact tie Harry is chosen.
        var mouth = kylieDistance < harryDistance ? kylieMouth : harryMouth;
        if (mouth.gameObject.name == kylieMouth.gameObject.name)
        {
            kylieAnimator.speed = 1;
            kylieAnimator.Play("0016_lv6_eat");
        }
        else if (mouth.gameObject.name == harryMouth.gameObject.name)
        {
            harryAnimator.speed = 1;
            harryAnimator.Play("lv6_eat");
        }

        AudioManager.Instance.PlaySoundEffect("Sounds/Tools_Sound/BITE");

        // The chocolate moves to the mouth for 0.5 s and then shrinks to zero for 0.5 s. The
        // eater's idle animation and the count update happen only after both tweens.
        go.transform.DOMove(mouth.position, 0.5f).OnComplete(() =>
        {
            go.transform.DOScale(Vector3.zero, 0.5f).OnComplete(() =>
            {
                if (mouth.gameObject.name == kylieMouth.gameObject.name)
                {
                    kylieAnimator.speed = 1;
                    kylieAnimator.Play("0016_lv6_duishi");
                }
                else if (mouth.gameObject.name == harryMouth.gameObject.name)
                {
                    harryAnimator.speed = 1;
                    harryAnimator.Play("lv6_set_shy_breath");
                }
                _eatChocolateCount++;
                // On the fourth chocolate, the chocolate tool is disabled and marked done, content
                // child 5 (the phone) is unlocked, and the box slides away while the tool bar
                // returns.
                if (_eatChocolateCount >= 4)
                {
                    colForChocolate.enabled = false;
                    colForChocolate.gameObject.GetComponent<UGUIDrag>().enabled = false;
                    _isStepFinished[(int)steps.chocolate] = true;
                    StartCoroutine(ShowToolPs((int)steps.chocolate));
                    _finishedStep++;
                    ActiveScrollBar(6, 5);
                    ToolBarMoveOut(chocolateBox, true);
                    ToolBarMoveIn(toolBar);
                }
            });
        });
    }

    #endregion

    void Update()
    {
    }
}
