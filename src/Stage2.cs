/*
 * Runs the second stage: an intro walk and chat in the hospital view, a switch to the main camera
 * where Harry walks in, then a dressing game with six tools. Step ordinals index both
 * _isStepFinished and the drags array. Comb and scissors must finish before the remaining tool
 * drags are enabled. Cloth, jeans, shoes and bag each mark their own step, and once all six are
 * true the finish button appears. The chat unit paces the story: this class sets its cap and calls
 * OnNext, and ChatUnitStage2 messages back OnMoveHarry and OnStartGame when a cap is reached.
 * _workingCamera tracks whichever camera is live, and Update keeps the photo view canvas on it.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;

public class Stage2 : StageBase
{
    /// <summary>
    /// Each ordinal (Comb 0 to Bag 5) is used directly as an index into _isStepFinished and drags,
    /// so the order must match the drag items in the inspector.
    /// </summary>
    public enum Step : int
    {
        Comb = 0,
        Scissors,
        Cloth,
        Jeans,
        Shoes,
        Bag
    }

    /// <summary>
    /// These three flags make the first open of each clothing bar apply a starting outfit only
    /// once; later opens keep the player's choice.
    /// </summary>
    private bool _isBhfCloth = true;
    private bool _isBhfJeans = true;
    private bool _isBhfShoes = true;

    public DynamicAsset bg;
    public ChatUnitStage2 chat;
    public Animator kylieAnim;
    public Animator harryAnim;
    public Transform harryPos;
    private Vector3 _harryPos;
    public Transform kyliePos;
    private Vector3 _kyliePos;
    public Canvas can;
    public Camera cameraForHospital;
    public Transform toolBar;
    private UnityEngine.UI.ScrollRect _toolScrollBar;
    public Transform hairBar;
    public Transform clothBar;
    public Transform jeansBar;
    public Transform shoesBar;
    /// <summary>
    /// This is the camera the UI should render through. It switches between cameraForHospital and
    /// Camera.main as the scene changes, and Update reads it each frame.
    /// </summary>
    private Camera _workingCamera;
    public SingleChatManager singleChat;

    public Transform harryPos2;
    public Transform kyliePos2;

    public Particle2DSystem finishPs;
    public ParticleSystem psForDress;

    public BagView bagView;

    public UGUIDrag[] drags;
    public Transform[] colliders;
    public Harry harry;

    public Transform chatBarPos;

    void Start()
    {
        base.Start();
        AudioManager.Instance.PlayBgMusic("Sounds/BGM/lv.2 lv.4", true);
        ModuleManager.Instance.EnterModule("dailycare1.0_noncore_preparation", false);
        // Six flags, one per Step value, all cleared so isFinishedStage stays false until every
        // tool reports in.
        _isStepFinished = new bool[6];
        for (int i = 0; i < _isStepFinished.Length;i++ )
        {
            _isStepFinished[i] = false;
        }
        foreach (UGUIDrag drag in drags)
        {
            drag.OnBeginDragAction += OnStartDrag;
            drag.OnEndDragAction += OnEndDragAction;
        }

        // The tool bar's first child holds the ScrollRect whose content children are the tool
        // items that InitScrollBar and ActiveScrollBar toggle.
        _toolScrollBar = toolBar.GetChild(0).gameObject.GetComponent<UnityEngine.UI.ScrollRect>();
        can.worldCamera = cameraForHospital;
        _workingCamera = cameraForHospital;
        // The scene-placed positions are captured before Kylie is moved, so GameStart can walk her
        // back to where she was placed.
        _kyliePos = kylieAnim.transform.position;
        _harryPos = harryAnim.transform.position;

        // This shifts Kylie 1280 * 0.006 = 7.68 units to the right, off her spot, so GameStart's
        // DOMove walks her back in.
        kylieAnim.transform.position = new Vector3(kylieAnim.transform.position.x + 1280 * 0.006f, kylieAnim.transform.position.y, kylieAnim.transform.position.z);
        harry.Load();
        harry.ChangeBangdage(harry.GetBangdageId());

        // This runs after _toolScrollBar is set, because InitScrollBar reads its content.
        InitScrollBar();
    }

    public void GameStart()
    {
        kylieAnim.Play("kylie_walk");
        // When the 2 s walk ends, the first chat part plays with a cap of 0, and ChangeScene is
        // scheduled 4 s later regardless of chat progress.
        kylieAnim.transform.DOMove(_kyliePos, 2.0f).OnComplete(() =>
        {
            kylieAnim.transform.localScale = new Vector3(1f, 1f, 1f);
            chat.SetMaxIndex(0);
            chat.Play();
            Invoke("ChangeScene", 4.0f);
        });
    }

    /// <summary>
    /// Each drag item name from item1 to item6 maps to the collider of the same position (item1 to
    /// colliders[0]) to point the hint finger at its target. Any other name shows no finger.
    /// </summary>
    public void OnStartDrag(UGUIDrag drag, UnityEngine.EventSystems.PointerEventData data)
    {
       switch(drag.name)
       {
           case "item1":
               FingerScript.doUpdownFinger(_finger, (colliders[0].position));
               break;
           case "item2":
               FingerScript.doUpdownFinger(_finger, (colliders[1].position));
               break;
           case "item3":
               FingerScript.doUpdownFinger(_finger, (colliders[2].position));
               break;
           case "item4":
               FingerScript.doUpdownFinger(_finger, (colliders[3].position));
               break;
           case "item5":
               FingerScript.doUpdownFinger(_finger, (colliders[4].position));
               break;
           case "item6":
               FingerScript.doUpdownFinger(_finger, (colliders[5].position));
               break;
       }
    }

    /// <summary>
    /// The index is a Step ordinal. The first child of the matching drag item is turned on as its
    /// finished mark.
    /// </summary>
    public void SetToolFinish(int index)
    {
        AudioManager.Instance.PlaySoundEffect("Sounds/Tools_Sound/dagou", 1.0f, 0);
        AudioManager.Instance.PlaySoundEffect("Sounds/Tools_Sound/Star", 1.0f, 0);

        drags[index].transform.GetChild(0).gameObject.SetActive(true);
    }

    public void OnEndDragAction(UGUIDrag drag, UnityEngine.EventSystems.PointerEventData data)
    {
        FingerScript.HideFinger(_finger.gameObject);
    }

    /// <summary>
    /// This returns true only when all six step flags are set; a single false flag stops the loop
    /// early.
    /// </summary>
    public bool isFinishedStage()
    {
        foreach(bool finished in _isStepFinished)
        {
            if(!finished)
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// Only the first two tool items (indices 0 and 1) stay draggable. Every later child with a
    /// UGUIDrag is disabled until ActiveScrollBar runs.
    /// </summary>
    public void InitScrollBar()
    {
        for (int i = 0; i < _toolScrollBar.content.childCount; i++)
        {
            Transform item = _toolScrollBar.content.GetChild(i);
            if (i >= 2)
            {
                UGUIDrag drag = item.gameObject.GetComponent<UGUIDrag>();
                if (drag != null)
                {
                    drag.enabled = false;
                }
            }
        }
    }

    public void ActiveScrollBar()
    {
        for (int i = 0; i < _toolScrollBar.content.childCount; i++)
        {
            Transform item = _toolScrollBar.content.GetChild(i);
            if (i >= 2)
            {
                UGUIDrag drag = item.gameObject.GetComponent<UGUIDrag>();
                if (drag != null)
                {
                    drag.enabled = true;
                }
            }
        }
    }

    /// <summary>
    /// This moves from the hospital view to the main camera. The chat cap is set to 14 before the
    /// walk, so the chat.OnNext at the end of the walk leads to the OnMoveHarry message.
    /// </summary>
    public void ChangeScene()
    {
        StartCoroutine(HideHeadBondage());
        chat.SetMaxIndex(14);
        cameraForHospital.gameObject.SetActive(false);
        chat.Stop(true);
        harryAnim.gameObject.SetActive(true);
        can.worldCamera = Camera.main;
        _workingCamera = Camera.main;
        kylieAnim.speed = 1.0f;
        kylieAnim.transform.localScale = new Vector3(-1f,1f,1f);
        kylieAnim.Play("kylie_walk");
        // Kylie, now flipped by the -1 x scale, is placed 7.68 units left of her current x at the
        // target height, then walks 2 s to kyliePos.
        kylieAnim.transform.position = new Vector3(kylieAnim.transform.position.x - 1280 * 0.006f, kyliePos.position.y, kylieAnim.transform.position.z);
        kylieAnim.transform.DOMove(kyliePos.position, 2.0f).OnComplete(() =>
        {
            chat.OnNext();
        });
        bg.url = "Stage2/bg.jpg";
    }

    /// <summary>
    /// ChatUnitStage2 sends this message when the cap of 14 is reached. Harry walks to harryPos in
    /// 0.5 s, the hug plays, and PlayStart follows 1 s later.
    /// </summary>
    public void OnMoveHarry()
    {
        harryAnim.speed = 1.0f;
        harryAnim.Play("harry_walk");
        harryAnim.transform.DOMove(harryPos.position, 0.5f).OnComplete(()=>
        {
            harryAnim.Play("lv2_hug");
            kylieAnim.Play("0016_lv3_potiweixiao");
            Invoke("PlayStart",1.0f);
        });
    }

    public void PlayStart()
    {
      
        // Speed 0 freezes Harry on the hug pose while the next chat lines play, and raising the
        // cap to 15 lets the chat reach the OnStartGame message.
        harryAnim.speed = 0.0f;
        chat.SetMaxIndex(15);
        chat.OnNext();
    }

    public void OnShowHairChooseToolBar()
    {
        AudioManager.Instance.PlaySoundEffect("VO/Tools/lv2/Comb", 1.0f, 0f);
        ToolBarMoveOut(toolBar, true);
        ToolBarMoveIn(hairBar);
    }

    public void StartScissors()
    {
    }

    public void OnScissorsFnished()
    {
        // _finishedStep counts only comb and scissors completions. The first time it reaches 2,
        // the remaining tools are unlocked.
        _finishedStep++;
        _isStepFinished[(int)Step.Scissors] = true;
        AudioManager.Instance.PlaySoundEffect("VO/Tools/lv2/BandageMoveOut", 1.0f, 0);
        harry.ShowLeftHand();
        StartCoroutine(ShowPsForTool((int)Step.Scissors));
        if (_finishedStep >= 2)
        {
            ActiveScrollBar();
        }
    }

    IEnumerator ChangeCloth()
    {
        yield return new WaitForSeconds(0.05f);
        harry.ChangeCloth(10);
    }

    /// <summary>
    /// Comb runs inside the hair bar, so finishing it swaps that bar out for the main tool bar
    /// before unlocking.
    /// </summary>
    public void OnCombFinished()
    {
        _finishedStep++;
        _isStepFinished[(int)Step.Comb] = true;
        ToolBarMoveOut(hairBar, true);
        ToolBarMoveIn(toolBar);
        StartCoroutine(ShowPsForTool((int)Step.Comb));
        harry.HideFaceScars();
        if (_finishedStep >= 2)
        {
            ActiveScrollBar();
        }
    }

    public void OnClothButtonClick(GameObject go)
    {
        // Tapping a clothing tool ends its drag by calling OnEndDrag with null event data before
        // the bar swap.
        go.GetComponent<UGUIDrag>().OnEndDrag(null);
        AudioManager.Instance.PlaySoundEffect("VO/Tools/lv2/ChangeCloth", 1.0f, 0f);
        // On the first open only, Harry gets outfit 10 so the bar starts from a set look. Jeans
        // use 10 and shoes use 8 in the matching handlers below.
        if (_isBhfCloth)
        {
            _isBhfCloth = false;
            harry.ChangeCloth(10);
        }
        ToolBarMoveOut(toolBar, true);
        ToolBarMoveIn(clothBar);
        // This hands the bar's first child to the base scroll-bar display.
        OnShowScrollBar(clothBar.GetChild(0).gameObject);
    }

    public void OnJeansButtonClick(GameObject go)
    {
        go.GetComponent<UGUIDrag>().OnEndDrag(null);
        if (_isBhfJeans)
        {
            _isBhfJeans = false;
            harry.ChangeJeans(10);
        }
        ToolBarMoveOut(toolBar, true);
        ToolBarMoveIn(jeansBar);
        OnShowScrollBar(jeansBar.GetChild(0).gameObject);
    }

    public void OnShoesButtonClick(GameObject go)
    {
        go.GetComponent<UGUIDrag>().OnEndDrag(null);
        if (_isBhfShoes)
        {
            _isBhfShoes = false;
            harry.ChangeShoes(8);
        }
        ToolBarMoveOut(toolBar, true);
        ToolBarMoveIn(shoesBar);
        OnShowScrollBar(shoesBar.GetChild(0).gameObject);
    }

    /// <summary>
    /// The UI mask covers the screen for 1 s until OnShowBagView removes it and opens the bag view.
    /// The bag step is only marked done when OnBagFinished is called.
    /// </summary>
    public void OnBagButtonClick(GameObject go)
    {
        go.GetComponent<UGUIDrag>().OnEndDrag(null);
        AudioManager.Instance.PlaySoundEffect("VO/Tools/lv2/Bag", 1.0f, 0f);
        ShowUIMask();
        Invoke("OnShowBagView", 1.0f);
    }

    public void OnShowBagView()
    {
        HideUIMask();
        bagView.Show();
    }

    /// <summary>
    /// ChatUnitStage2 triggers this through OnStartGame. Both characters walk 10 units right over 2
    /// s, and Kylie's tween end drives the switch into the dressing scene.
    /// </summary>
    public void StartGameShow()
    {
        harryAnim.transform.localScale = new Vector3(-1.1f, 1.1f, 1.1f);
        kylieAnim.transform.localScale = new Vector3(-1f, 1f, 1f);
        harryAnim.speed = 1.0f;
        harryAnim.Play("lv6_bhf_walk");
        kylieAnim.speed = 1.0f;
        kylieAnim.Play("kylie_walk");
        kylieAnim.transform.DOMove(kylieAnim.transform.position + new Vector3(10f, 0, 0), 2.0f).OnComplete(()=>
        {
            kylieAnim.transform.position = kyliePos2.position;
            // Harry's parallel 2 s tween was started after Kylie's, so it may still be running.
            // Killing it stops it from overriding the jump to harryPos2.
            harryAnim.transform.DOKill();
            bg.url = "Stage2/bg_2.jpg";
            bg.transform.localScale = Vector3.one;
            harryAnim.transform.position = harryPos2.position;
            harryAnim.transform.localScale = new Vector3(1.2f, 1.2f, 1.2f);
            kylieAnim.transform.localScale = new Vector3(1f, 1f, 1f);
            kylieAnim.Play("kylie_breath");
            cameraForHospital.gameObject.SetActive(true);
            // The hospital camera slides to Harry's x in 0.2 s. Only then do the canvas and
            // _workingCamera switch to it and the tool bar appear.
            cameraForHospital.transform.DOMoveX(harryAnim.transform.position.x, 0.2f).OnComplete(()=>
            {
                can.worldCamera = cameraForHospital;
                _workingCamera = cameraForHospital;
                ToolBarMoveIn(toolBar);
            });
            harryAnim.Play("bhf_breath");
            StartCoroutine(HideHeadBondage());
        });
        harryAnim.transform.DOMove(harryAnim.transform.position + new Vector3(10f, 0, 0), 2.0f);
    }

    protected override void OnStartGame()
    {
        StartGameShow();
    }

    IEnumerator HideHeadBondage()
    {
        yield return new WaitForSeconds(0.05f);
        harry.HideHeadBandage();
    }

    /// <summary>
    /// After the last chat line, Harry is restored to normal breathing and refreshed, the effect
    /// plays, and the map loads 2 s later.
    /// </summary>
    protected override void OnChatFinished()
    {
        Debug.Log("Finished");
        harryAnim.speed = 1.0f;
        harryAnim.Play("normal_breath");
        StartCoroutine(UpdateHarry());
        AudioManager.Instance.PlaySoundEffect("Sounds/Tools_Sound/MagicWand", 1.0f, 0);
        finishPs.Play();
        Invoke("OnBackToMap",2.0f);
    }

    public void OnBackToMap()
    {
        CommonDef.SetLastStage(2);
        BackToMap();
    }

    /// <summary>
    /// harry.ChangeCloth returns the world position where the sparkle effect should play for the
    /// changed item.
    /// </summary>
    public void OnChangeCloth(int clothIndex)
    {
        psForDress.transform.position = harry.ChangeCloth(clothIndex);
        AudioManager.Instance.PlaySoundEffect("Sounds/Tools_Sound/Star", 1.0f, 0);
        psForDress.Play();
    }

    public void OnChangeJeans(int jeansIndex)
    {
        psForDress.transform.position = harry.ChangeJeans(jeansIndex);
        AudioManager.Instance.PlaySoundEffect("Sounds/Tools_Sound/Star", 1.0f, 0);
        psForDress.Play();
    }

    public void OnChangeShoes(int shoesIndex)
    {
        psForDress.transform.position = harry.ChangeShoes(shoesIndex);
        AudioManager.Instance.PlaySoundEffect("Sounds/Tools_Sound/Star", 1.0f, 0);
        psForDress.Play();
    }

    /// <summary>
    /// The three choose-finished handlers do not touch _finishedStep. They only set their own flag
    /// and then test all six.
    /// </summary>
    public void OnChooseClothFinished()
    {
        AudioManager.Instance.PlaySoundEffect("Sounds/UI/button_common", 1.0f, 0.0f);
        _isStepFinished[(int)Step.Cloth] = true;
        ToolBarMoveOut(clothBar, true);
        ToolBarMoveIn(toolBar);
        StartCoroutine(ShowPsForTool((int)Step.Cloth));
        CheckFinished();
    }

    public void OnChooseJeansFinished()
    {
        AudioManager.Instance.PlaySoundEffect("Sounds/UI/button_common", 1.0f, 0.0f);
        _isStepFinished[(int)Step.Jeans] = true;
        ToolBarMoveOut(jeansBar, true);
        ToolBarMoveIn(toolBar);
        StartCoroutine(ShowPsForTool((int)Step.Jeans));
        CheckFinished();
    }

    public void OnChooseShoesFinished()
    {
        AudioManager.Instance.PlaySoundEffect("Sounds/UI/button_common", 1.0f, 0.0f);
        _isStepFinished[(int)Step.Shoes] = true;
        ToolBarMoveOut(shoesBar, true);
        ToolBarMoveIn(toolBar);
        StartCoroutine(ShowPsForTool((int)Step.Shoes));
        CheckFinished();
    }

    /// <summary>
    /// There is no bar to swap here, because the bag uses its own view rather than a tool bar.
    /// </summary>
    public void OnBagFinished()
    {
        _isStepFinished[(int)Step.Bag] = true;
        StartCoroutine(ShowPsForTool((int)Step.Bag));
        CheckFinished();
    }

    /// <summary>
    /// The tick and sounds appear at once, while the particle burst over the same drag item follows
    /// 0.5 s later. The index must be a Step ordinal within drags.
    /// </summary>
    IEnumerator ShowPsForTool(int index)
    {
        SetToolFinish(index);
        yield return new WaitForSeconds(0.5f);
        ShowPsByPosition(psForTool, drags[index].transform.position);
    }

    public void CheckFinished()
    {
        if(isFinishedStage())
        {
            OnShowFinishBtn();
        }
    }

    /// <summary>
    /// _isFinishClicked blocks repeated taps. The button shrinks away, the tool bar leaves, and
    /// OnEndShow runs 1 s later.
    /// </summary>
    public void OnEndClick()
    {
        if(_isFinishClicked)
        {
            return;
        }
        _isFinishClicked = true;
        btnFinish.transform.DOScale(Vector3.zero, 0.5f).OnComplete(()=>
        {
            btnFinish.gameObject.SetActive(false);
        });
        ToolBarMoveOut(toolBar, true);
        Invoke("OnEndShow",1.0f);
    }

    public void OnEndShow()
    {
        harry.transform.localScale = new Vector3(-1.2f, 1.2f, 1.2f);
        chat.greyChatBar.transform.position = chatBarPos.position;
        // A cap of 100 is above the last list index of 17, so neither cap message of 14 or 15
        // fires while the closing lines play.
        chat.SetMaxIndex(100);
        chat.OnNext();
        StartCoroutine(UpdateHarry());
    }

    IEnumerator UpdateHarry()
    {
        yield return new WaitForSeconds(0.01f);
        harry.UpdateHarry();
    }

    /// <summary>
    /// The chat stops and all DOTween tweens are cleared before the load, so callbacks such as the
    /// chat.OnNext calls above cannot fire on objects being unloaded. The canvas position is passed
    /// with z set to 0.
    /// </summary>
    public void BackToMap()
    {
        if(chat != null)
        {
            chat.Stop(true);
        }
        ShowUIMask();
        DOTween.Clear();
        AudioManager.Instance.StopAll(false);
        Vector3 position = new Vector3(can.transform.position.x, can.transform.position.y, 0);
        CommonDef.OnChangeSceneWithLoadingPos("Map", "Stage1", position);
    }

    void Update()
    {
        // Whenever the live camera changes, the photo view canvas is moved onto it and re-centred
        // on that camera's x and y, keeping its own z.
        if (_goPhotoview != null
                     && _goPhotoview.gameObject.GetComponent<Canvas>().worldCamera
                         != _workingCamera)
        {
            _goPhotoview.gameObject.GetComponent<Canvas>().worldCamera = _workingCamera;
            _goPhotoview.transform.position = new Vector3(_workingCamera.transform.position.x, _workingCamera.transform.position.y, _goPhotoview.transform.position.z);
        }
    }
}
