/*
 * Runs stage 4's grooming and dress-up play on Harry after its opening chat. GameStart plays the
 * chat, and OnChatFinished zooms the background and camera in before bringing up the toolbar. The
 * toolbar offers three face steps: the dryer sub-bar, acne popping followed by aloe gel, and the
 * razor. Each of these raises _finishedStep by one. When that count reaches three, ActiveScrollBar
 * unlocks the later scroll items and OnChangeScale zooms back out for the cloth, jeans and shoes
 * sub-bars, whose finish handlers ask the inherited isStageFinish whether to show the finish
 * button. Tool state is indexed by the tools enum across _isStepFinished, toolsPos and _subBar,
 * and OnStageFinish saves Harry and returns to the map.
 */
using DG.Tweening;
using UnityEngine;

public class Stage4 : StageBase
{
    private Transform[] _subBar;
    /// <summary>
    /// Index of the open sub-bar. It is set from a tool name minus one or to hairdrier, and the
    /// finish handlers use it to slide that sub-bar back out.
    /// </summary>
    private int _currentBar;

    public Harry harry;
    public Transform toolBar;
    public Transform bg;
    public Transform cameraPos;
    public AcneView acneView;
    public UGUIDrag dragForNoodle;
    public Transform aloeVera;
    public GameObject btnClothBack;
    public GameObject btnJeansBack;
    public GameObject btnShoesBack;
    public ChatUnitStage4 chat;
    public Animator harryAnimator;
    public SingleChatManager singleChat;
    public Particle2DSystem finishPs;
    public ParticleSystem psForDress;

    /// <summary>
    /// Tool slots indexed by tools values. ShowPsForTool reaches index 5 (needle), so six slots are
    /// needed.
    /// </summary>
    public UGUIDrag[] toolsPos;
    public Transform[] colliders;
    private UnityEngine.UI.ScrollRect _toolScrollBar;

    private Vector3 _cameraPos;

    /// <summary>
    /// Per-acne state: 0 is untouched, 1 is popped and 2 is gel applied.
    /// </summary>
    private int[] _acnes;
    private bool _isAloeVera;
    /// <summary>
    /// Blocks a second gel animation while one is still running.
    /// </summary>
    private bool _isDoingAloevera;
    private bool _isPlayPimples;

    private int _currentAcneIndex = -1;

    /// <summary>
    /// These three flags stay true until the first click on their tool, which dresses Harry in a
    /// preset item.
    /// </summary>
    private bool _isBhfCloth = true;
    private bool _isBhfJeans = true;
    private bool _isBhfShoes = true;

    #region 工具栏控制
    /// <summary>
    /// Returns the sub-toolbar for tools index 0 to 3 (hairdrier, cloth, jeans, shoes). Callers
    /// check for null before sliding it.
    /// </summary>
    public Transform GetSubBar(int index)
    {
        if (_subBar[index] != null)
        {
            return _subBar[index];
        }

        return null;
    }
    #endregion

    public void StartBubble()
    {
        AudioManager.Instance.PlaySoundEffect("VO/Tools/lv4/Razor", 1.0f, 0);
    }

    /// <summary>
    /// Ends the dryer step. It marks hairdrier done, counts it toward the three face steps, swaps
    /// the sub-bar back for the main toolbar and plays the tool's completion effect.
    /// </summary>
    public void OnCombFinished()
    {
        // 标记梳子的操作已经完成
        _isStepFinished[(int)tools.hairdrier] = true;
        ++_finishedStep;

        Transform subBar = GetSubBar(_currentBar);
        ToolBarMoveIn(toolBar);
        ToolBarMoveOut(subBar);


        StartCoroutine(ShowPsForTool(psForTool, (int)tools.hairdrier));

        // This runs when the third face step finishes: input is masked, and after one second
        // ActiveScrollBar opens dressing. RazorFinish and the gel completion repeat this check, so
        // the three steps can end in any order.
        if (_finishedStep >= 3)
        {
            ShowUIMask();
            Invoke("ActiveScrollBar", 1.0f);
        }
    }


    /// <summary>
    /// 初始化滚动部工具的操作
    /// </summary>
    public void InitScrollBar()
    {
        // Scroll items at position 3 and beyond start with dragging switched off. ActiveScrollBar
        // switches them back on after the face steps.
        for (int i = 0; i < _toolScrollBar.content.childCount; i++)
        {
            Transform current = _toolScrollBar.content.GetChild(i);

            if (i >= 3)
            {
                UGUIDrag drag = current.gameObject.GetComponent<UGUIDrag>();

                if (drag != null)
                {
                    drag.enabled = false;
                }
            }
        }

        // 给屏幕下面的工具栏注册事件
        foreach (UGUIDrag drag in toolsPos)
        {
            // Handlers are added, not replaced, so this must run only once, as it does from Init.
            // Otherwise each drag would fire them repeatedly.
            drag.OnBeginDragAction += OnStartDrag;
            drag.OnEndDragAction += OnEndDragAction;
        }
    }

    /// <summary>
    /// 手指按下开始拖动工具时调用
    /// </summary>
    /// <param name="drag"></param>
    /// <param name="data"></param>
    public void OnStartDrag(UGUIDrag drag, UnityEngine.EventSystems.PointerEventData data)
    {
        // 拖动时判断是否需要显示提示手指
        switch (drag.name)
        {
            // Drag names "1" to "6" map to colliders[0] to colliders[5], so the hint finger bobs
            // over the dragged tool's target. Any other name shows no hint.
            case "1":
                FingerScript.doUpdownFinger(_finger, colliders[0].position);
                break;

            case "2":
                FingerScript.doUpdownFinger(_finger, colliders[1].position);
                break;

            case "3":
                FingerScript.doUpdownFinger(_finger, colliders[2].position);
                break;

            case "4":
                FingerScript.doUpdownFinger(_finger, colliders[3].position);
                break;

            case "5":
                FingerScript.doUpdownFinger(_finger, colliders[4].position);
                break;

            case "6":
                FingerScript.doUpdownFinger(_finger, colliders[5].position);
                break;
        }
    }

    public void OnEndDragAction(UGUIDrag drag, UnityEngine.EventSystems.PointerEventData data)
    {
        // 拖动结束时隐藏提示手指
        FingerScript.HideFinger(_finger.gameObject);
    }

    public void OnToolClick(GameObject go)
    {
        Debug.Log(go.name);

        // 点击后让拖动自动复位操作手指
        go.GetComponent<UGUIDrag>().OnEndDrag(null);

        // Tool objects are numbered from 1. Name "2" gives _currentBar 1, which is tools.cloth,
        // and "4" gives 3, which is tools.shoes.
        _currentBar = int.Parse(go.name) - 1;

        if (_currentBar == (int)tools.cloth)
        {
            // 播放尴尬的配音
            AudioManager.Instance.PlaySoundEffect("VO/Tools/lv4/cloth", 1.0f, 0);

            // Only the first click dresses Harry in preset item 10 and shows btnClothBack. Later
            // clicks just open the sub-bar.
            if (_isBhfCloth)
            {
                _isBhfCloth = false;
                OnChangeCloth(10);
            }
        }
        else if (_currentBar == (int)tools.jeans)
        {
            if (_isBhfJeans)
            {
                _isBhfJeans = false;

                OnChangeJeans(10);
            }
        }
        else if (_currentBar == (int)tools.shoes)
        {
            if (_isBhfShoes)
            {
                _isBhfShoes = false;

                OnChangeShoes(8);
            }
        }

        ToolBarMoveOut(toolBar);

        Transform subBar = GetSubBar(_currentBar);

        if (subBar != null)
        {
            ToolBarMoveIn(subBar);

            OnShowScrollBar(subBar.GetChild(0).gameObject);
        }
    }

    public void SetToolFinish(int index)
    {
        AudioManager.Instance.PlaySoundEffect("Sounds/Tools_Sound/dagou");
        AudioManager.Instance.PlaySoundEffect("Sounds/Tools_Sound/Star");

        // Marks the slot for tool index `index` by activating its first child.
        toolsPos[index].transform.GetChild(0).gameObject.SetActive(true);
    }

    public void OnShowHairChooseToolBar()
    {
        // The dryer sub-bar is always slot 0. Unlike OnToolClick, this path parses no object name.
        _currentBar = (int)tools.hairdrier;
        ToolBarMoveOut(toolBar);
        AudioManager.Instance.PlaySoundEffect("VO/Tools/lv4/Dryer", 1.0f, 0);

        Transform subBar = GetSubBar(_currentBar);

        if (subBar != null)
        {
            ToolBarMoveIn(subBar);
        }
    }
    #region  滚动条的操作
    public void ActiveScrollBar()
    {

        // 激活鞋子、裤子和衣服的滚动条
        for (int i = 0; i < _toolScrollBar.content.childCount; i++)
        {
            Transform current = _toolScrollBar.content.GetChild(i);

            // Unlocks the same items InitScrollBar locked (positions 3 and up), then zooms back
            // out.
            if (i >= 3)
            {
                UGUIDrag drag = current.gameObject.GetComponent<UGUIDrag>();

                if (drag != null)
                {
                    drag.enabled = true;
                }
            }
        }

        OnChangeScale();
    }

    /// <summary>
    /// 在镜子面前，缩小背景变成可操作场景
    /// </summary>
    private void OnChangeScale()
    {
        // This stops every running DOTween tween, not only this stage's, so no leftover tween
        // competes with the return move.
        DOTween.KillAll();

        // _cameraPos is saved in OnChatFinished, which must therefore run first. Without it the
        // camera moves to the zero vector.
        Camera.main.transform.DOMove(_cameraPos, 1.0f);
        ShowUIMask();

        // The main toolbar returns only after the background is back at scale 1.
        bg.DOScale(new Vector3(1, 1, 1), 1).OnComplete(() =>
        {
            ToolBarMoveIn(toolBar);
        });
    }
    #endregion

    #region 换装操作
    /// <summary>
    /// Preset dressing used on the first tool click. Unlike the GameObject overload, it plays no
    /// sound or particle.
    /// </summary>
    public void OnChangeCloth(int clothIndex)
    {
        harry.ChangeCloth(clothIndex);

        if (!btnClothBack.activeSelf)
        {
            btnClothBack.SetActive(true);
        }
    }

    public void OnChangeJeans(int jeansIndex)
    {
        harry.ChangeJeans(jeansIndex);

        if (!btnJeansBack.activeSelf)
        {
            btnJeansBack.SetActive(true);
        }
    }

    public void OnChangeShoes(int shoesIndex)
    {
        harry.ChangeShoes(shoesIndex);

        if (!btnShoesBack.activeSelf)
        {
            btnShoesBack.SetActive(true);
        }
    }


    public void OnChangeCloth(GameObject go)
    {
        // The button's name is the item index passed to Harry. ChangeCloth returns the point where
        // the dress particle plays.
        int index = int.Parse(go.name);

        AudioManager.Instance.PlaySoundEffect("Sounds/Tools_Sound/Star");

        psForDress.transform.position = harry.ChangeCloth(index);
        psForDress.Play();

        if (!btnClothBack.activeSelf)
        {
            btnClothBack.SetActive(true);
        }
    }

    public void OnChangeJeans(GameObject go)
    {
        int index = int.Parse(go.name);

        AudioManager.Instance.PlaySoundEffect("Sounds/Tools_Sound/Star");

        psForDress.transform.position = harry.ChangeJeans(index);
        psForDress.Play();

        if (!btnJeansBack.activeSelf)
        {
            btnJeansBack.SetActive(true);
        }
    }

    public void OnChangeShoes(GameObject go)
    {
        int index = int.Parse(go.name);

        AudioManager.Instance.PlaySoundEffect("Sounds/Tools_Sound/Star");

        psForDress.transform.position = harry.ChangeShoes(index);
        psForDress.Play();

        if (!btnShoesBack.activeSelf)
        {
            btnShoesBack.SetActive(true);
        }
    }
    #endregion

    /// <summary>
    /// 这是给工具的结帐用的，
    /// </summary>
    /// <returns>The ps for tool.</returns>
    /// <param name="ps">要播放的特效</param>
    /// <param name="index">对应工具的位置索引</param>
    private System.Collections.IEnumerator ShowPsForTool(ParticleSystem ps, int index)
    {
        // The finish mark and sounds come at once, and the tool particle follows half a second
        // later at the slot's position.
        SetToolFinish(index);
        yield return new WaitForSeconds(0.5f);
        ShowPsByPosition(ps, toolsPos[index].transform.position);
    }

    public void OnShoesFinish()
    {
        AudioManager.Instance.PlaySoundEffect("Sounds/UI/button_common");

        // Clothing steps set their flag but leave _finishedStep unchanged. Deciding when the stage
        // is complete is left to the inherited isStageFinish.
        _isStepFinished[(int)tools.shoes] = true;

        ToolBarMoveIn(toolBar);
        // Uses the _currentBar set by the last OnToolClick to find the open sub-bar.
        Transform subBar = GetSubBar(_currentBar);

        if (subBar != null)
        {
            ToolBarMoveOut(subBar);
        }


        StartCoroutine(ShowPsForTool(psForTool, (int)tools.shoes));

        if (isStageFinish())
        {
            OnShowFinishBtn();
        }
    }

    public void OnJeansFinish()
    {
        AudioManager.Instance.PlaySoundEffect("Sounds/UI/button_common");

        _isStepFinished[(int)tools.jeans] = true;

        ToolBarMoveIn(toolBar);
        Transform subBar = GetSubBar(_currentBar);

        if (subBar != null)
        {
            ToolBarMoveOut(subBar);
        }

        StartCoroutine(ShowPsForTool(psForTool, (int)tools.jeans));

        if (isStageFinish())
        {
            OnShowFinishBtn();
        }
    }

    public void OnClothFinish()
    {
        AudioManager.Instance.PlaySoundEffect("Sounds/UI/button_common");

        _isStepFinished[(int)tools.cloth] = true;

        ToolBarMoveIn(toolBar);
        Transform subBar = GetSubBar(_currentBar);

        if (subBar != null)
        {
            ToolBarMoveOut(subBar);
        }


        StartCoroutine(ShowPsForTool(psForTool, (int)tools.cloth));

        if (isStageFinish())
        {
            OnShowFinishBtn();
        }
    }


    public void OnStageFinish()
    {
        // Repeat clicks are ignored, so Harry is saved and the scene change is scheduled only
        // once.
        if (_isFinishClicked)
        {
            return;
        }

        _isFinishClicked = true;
        harry.Save();

        btnFinish.transform.DOScale(Vector3.zero, 0.5f).OnComplete(() => { btnFinish.gameObject.SetActive(false); });
        AudioManager.Instance.PlaySoundEffect("Sounds/Tools_Sound/MagicWand");
        finishPs.Play();
        // The two seconds leave time for the button shrink and finish particles before the map
        // loads.
        Invoke("OnBackToMapFinish", 2.0f);
    }

    public void OnBackToMapFinish()
    {
        CommonDef.SetLastStage(4);
        CommonDef.OnChangeScene("Map", "Stage4");
    }

    /// <summary>
    /// These values double as indices into _isStepFinished, toolsPos and, for the first four,
    /// _subBar. Cloth to shoes must equal the tool name minus one, as OnToolClick parses it.
    /// </summary>
    public enum tools
    {
        hairdrier,//	吹风机
        cloth,//		衣服
        jeans,//		裤子
        shoes,//		鞋子
        razor,//		剃须刀
        needle,//	针
    }

    #region 生命周期函数
    private void Init()
    {
        _toolScrollBar = toolBar.GetChild(0).gameObject.GetComponent<UnityEngine.UI.ScrollRect>();

        // 播放背景音乐
        AudioManager.Instance.PlayBgMusic("Sounds/BGM/lv.2 lv.4");

        // Sub-bars are children 1 to 4 of this object's second child; child 0 there is skipped.
        _subBar = new Transform[4];

        for (int i = 0; i < _subBar.Length; i++)
        {
            _subBar[i] = transform.GetChild(1).GetChild(i + 1);
        }

        // 初始化当前玩法的完成条件
        _isStepFinished = new bool[6];

        // One flag per tools value, six in all, all cleared at start.
        for (int i = 0; i < _isStepFinished.Length; i++)
        {
            _isStepFinished[i] = false;
        }

        // Four acnes, all starting in state 0. Acne objects are named "0" to "3" because their
        // parsed names index this array.
        _acnes = new int[] { 0, 0, 0, 0 };

        for (int i = 0; i < 4; i++)
        {
            _acnes[i] = 0;
        }

        // Runs last because it uses _toolScrollBar, which is set above.
        InitScrollBar();
    }
    #endregion


    /// <summary>
    /// In the first phase, tapping an untouched acne opens the close-up view. Once all four are
    /// popped, the same tap runs the aloe gel animation instead.
    /// </summary>
    public void OnShowAcneView(GameObject go)
    {
        if (!_isAloeVera)
        {

            // 如果痘痘已经被挤破就直接返回
            if (checkAcneState(int.Parse(go.name)) == 1)
            {
                return;
            }

            if (!_isPlayPimples)
            {
                _isPlayPimples = true;
                AudioManager.Instance.PlaySoundEffect("VO/Tools/lv4/pimples", 1.0f, 0);
            }

            // The dragged tool snaps back and stays locked until OnAcneBoom re-enables it.
            dragForNoodle.OnEndDrag(null);
            dragForNoodle.enabled = false;

            ToolBarMoveOut(toolBar);

            acneView.Show(go);
        }
        else
        {
            if (!_isDoingAloevera)
            {
                _isDoingAloevera = true;
                aloeVera.position = dragForNoodle.transform.position;

                dragForNoodle.OnEndDrag(null);
                dragForNoodle.enabled = false;

                aloeVera.gameObject.SetActive(true);
                // The gel flies in 0.2 s to a point 0.6 units above the tapped acne.
                aloeVera.transform.DOMove(new Vector3(go.transform.position.x, go.transform.position.y + 0.6f, go.transform.position.z), 0.2f).OnComplete(() =>
                {
                    Sequence sequence = DOTween.Sequence();

                    // Each target is read from the gel's position when the sequence is built, not
                    // chained. The five moves therefore go to offsets +0.2, -0.3, +0.2, -0.2 and
                    // +0.3 from one base height. With base y 1.6, that gives 1.8, 1.3, 1.8, 1.4
                    // and 1.9.
                    sequence.Append(aloeVera.transform.DOMoveY(aloeVera.transform.position.y + 0.2f, 0.2f));
                    sequence.Append(aloeVera.transform.DOMoveY(aloeVera.transform.position.y - 0.3f, 0.2f));
                    sequence.Append(aloeVera.transform.DOMoveY(aloeVera.transform.position.y + 0.2f, 0.2f));
                    sequence.Append(aloeVera.transform.DOMoveY(aloeVera.transform.position.y - 0.2f, 0.2f));
                    sequence.Append(aloeVera.transform.DOMoveY(aloeVera.transform.position.y + 0.3f, 0.2f));

                    sequence.OnComplete(() =>
                    {
                        AudioManager.Instance.PlaySoundEffect("Sounds/Tools_Sound/Mash");
                        aloeVera.gameObject.SetActive(false);

                        // State 2 is stored, and the acne object hidden, only when Harry's fading
                        // tween completes.
                        harry.AcneDisappear(int.Parse(go.name)).OnComplete(() =>
                        {
                            _acnes[int.Parse(go.name)] = 2;

                            // After the fourth acne gets gel, the needle step finishes and counts
                            // as a face step. Otherwise the dragged tool is unlocked for the next
                            // acne.
                            if (checkAllAleoVera())
                            {
                                ++_finishedStep;
                                _isStepFinished[(int)tools.needle] = true;

                                StartCoroutine(ShowPsForTool(psForTool, (int)tools.needle));
                                if (_finishedStep >= 3)
                                {
                                    ShowUIMask();
                                    Invoke("ActiveScrollBar", 1.0f);
                                }
                            }
                            else
                            {
                                dragForNoodle.enabled = true;
                            }

                            go.SetActive(false);
                            _isDoingAloevera = false;
                        });
                    });
                });
            }
        }
    }

    public int checkAcneState(int index)
    {
        return _acnes[index];
    }

    /// <summary>
    /// Handles a pop in the close-up view. It stores state 1 for that acne and brings the toolbar
    /// and the dragged tool back.
    /// </summary>
    public void OnAcneBoom(GameObject go)
    {
        int index = int.Parse(go.name);

        harry.OnAcneBoom(index);

        _acnes[index] = 1;

        ToolBarMoveIn(toolBar);
        dragForNoodle.enabled = true;

        if (checkAllAcneBoon())
        {
            // 痘痘全部被点破后要替换镊子工具上的图片了
            OnChangeToAloeVera();
        }
    }

    public void OnChangeToAloeVera()
    {
        _isAloeVera = true;
        // Only the displayed sprite is overridden; the same drag object is reused for applying
        // gel.
        dragForNoodle.gameObject.GetComponent<UnityEngine.UI.Image>().overrideSprite = Resources.Load<Sprite>("UI/lv4/aloe_vera_gel");
    }

    /// <summary>
    /// True only when every acne is in state 2.
    /// </summary>
    public bool checkAllAleoVera()
    {
        foreach (int t in _acnes)
        {
            if (t != 2)
            {
                return false;
            }
        }

        return true;
    }

    /// <summary>
    /// True only when every acne is in state 1, which becomes false again once any acne gets gel.
    /// </summary>
    public bool checkAllAcneBoon()
    {
        foreach (int t in _acnes)
        {
            if (t != 1)
            {
                return false;
            }
        }

        return true;
    }

    /// <summary>
    /// Razor completion counts toward the three face steps, just like the dryer and needle steps.
    /// </summary>
    public void RazorFinish()
    {
        _isStepFinished[(int)tools.razor] = true;
        ++_finishedStep;
        AudioManager.Instance.PlaySoundEffect("VO/Tools/lv4/RazorFinish", 1.0f, 0);
        StartCoroutine(ShowPsForTool(psForTool, (int)tools.razor));

        if (_finishedStep >= 3)
        {
            ShowUIMask();
            Invoke("ActiveScrollBar", 1.0f);
        }
    }

    // Use this for initialization
    private void Start()
    {
        base.Start();
        ModuleManager.Instance.EnterModule("dailycare1.0_core_cleanup", false);

        Init();
    }

    #region 开场后的对话结束后
    /// <summary>
    /// 对话结束后的处理
    /// </summary>
    protected override void OnChatFinished()
    {
        // Saves the starting camera position so OnChangeScale can return to it.
        _cameraPos = Camera.main.transform.position;

        // The background scales to 4 while the camera moves to cameraPos, both over one second.
        bg.transform.DOScale(new Vector3(4, 4, 4), 1.0f);
        Camera.main.transform.DOMove(cameraPos.position, 1.0f).OnComplete(() =>
        {
			// Animator speed is reset to 1 before the breathing state plays. The toolbar appears
			// only after the zoom completes.
			harryAnimator.speed = 1.0f;
			harryAnimator.Play("pj_breath");
            // 动画播放结束后，开始游戏
            OnStartGame();
        });
    }

    public void OnStartGame()
    {
        ToolBarMoveIn(toolBar);
    }
    #endregion

    #region 公共方法
    public void GameStart()
    {
        // The cap of 100 is well above the three entries ChatUnitStage4 defines.
        chat.SetMaxIndex(100);
        chat.Play();
    }
    #endregion

    // Update is called once per frame
    private void Update()
    {
        base.Update();
    }
}
