/*
 * Drives the third stage: an opening chat, a walk into the clothes shop, a dress-up of Kylie split
 * into seven steps, then a closing chat and an exit to the map. Start enters the module and runs
 * Init, which caches seven sub toolbars, clears the step flags, resets Kylie and, a moment later,
 * shifts Nicki's legs. GameStart plays the chat up to index 20, and ChatUnitStage3 then sends
 * OnChangeScene, which walks the girls in and brings up the toolbar. OnToolClick opens a sub bar,
 * Change handlers apply items, and finish handlers mark their tools slot; OnEndShow then resumes
 * the chat, and OnChatFinished walks everyone out.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;

public class Stage3 : StageBase
{

    /// <summary>
    /// The main bar of tool buttons. It slides out while a sub bar is open and back in when a step
    /// finishes or the girls reach the shop.
    /// </summary>
    public Transform toolBar;

    public Kylie kylie;
    public ChatUnitStage3 chat;
    public DynamicAsset bg;
    public GameObject goTable;
    public Animator kylieAnimator;
    public Animator nickiAnimator;
    public Animator jannyAnimator;

    public GameObject goOkButton;
    public Transform chatBar;
    public Transform chatbarPos;
    public Transform kyliePosForShop;
    public Transform jannyPosForShop;
    public Transform NickiPosForShop;
    /// <summary>
    /// One anchor per tools value, indexed like the enum. SetToolFinish switches on a marker under
    /// the anchor, and the tool particle plays at the anchor's position.
    /// </summary>
    public Transform[] toolsPos;
    public Particle2DSystem finishPs;
    public ParticleSystem psForDress;

    public Transform[] nickiLeg;
    /// <summary>
    /// Leg positions recorded by OnSetNickiLeg before it offsets them. OnChangeScene writes them
    /// back, so the array must be filled before that runs.
    /// </summary>
    private Vector3[] _nickiLegPos;

    /// <summary>
    /// The values 0 to 6 index _isStepFinished and toolsPos. Reordering them changes which flag and
    /// marker each finish handler touches.
    /// </summary>
    public enum tools { hair, dress, cloth, hip, shoes, earring, necklace };

    /// <summary>
    /// The clicked button's name must be a number from 1 to 7. It selects _subBar[number - 1]; for
    /// example, a button named "3" opens sub bar 2. A non-numeric name makes int.Parse throw, and a
    /// number outside 1 to 7 makes GetSubBar's index go out of range.
    /// </summary>
    public void OnToolClick(GameObject go)
    {
        Debug.Log(go.name);
        int index = int.Parse(go.name);
        _currentBar = index - 1;
        ToolBarMoveOut(toolBar);
        Transform tf = GetSubBar(_currentBar);
        if (tf != null)
        {
            ToolBarMoveIn(tf);
            OnShowScrollBar(tf.GetChild(0).gameObject);
        }
    }

    /// <summary>
    /// Counts item picks across all tools for CheckVOPlay, and goes back to 0 each time a reaction
    /// plays.
    /// </summary>
    private int _clickTime;

    /// <summary>
    /// Every third pick plays a random effect and a reaction. Random.Range(0, 2) on ints returns 0
    /// or 1, so n chooses Nicki or Janny and result chooses like or dislike, each with even odds.
    /// </summary>
    public void CheckVOPlay()
    {
        _clickTime++;
        if (_clickTime >= 3)
        {
            CommonDef.PlayRandomEffect();
            _clickTime = 0;
            int n = Random.Range(0, 2);
            int result = Random.Range(0, 2);
            if (n == 0)
            {
                if (result == 0)
                    nickiAnimator.Play("nicki_like");
                else
                    nickiAnimator.Play("nicki_dislike");
            }
            else
            {
                if (result == 0)
                    jannyAnimator.Play("jenny_like");
                else
                    jannyAnimator.Play("jenny_dislike");
            }
        }
    }

    /// <summary>
    /// Applies the hair option named by go.name to Kylie and switches on the open sub bar's second
    /// child. Kylie.ChangeHair returns the point where psForDress plays. The other Change handlers
    /// follow the same steps for their own items.
    /// </summary>
    public void ChangeHair(GameObject go)
    {
        Transform subBar = GetSubBar(_currentBar);
        subBar.GetChild(1).gameObject.SetActive(true);

        int index = int.Parse(go.name);
        psForDress.transform.position = kylie.ChangeHair(index);
		AudioManager.Instance.PlaySoundEffect("Sounds/Tools_Sound/Star");
        psForDress.Play();
        CheckVOPlay();
    }

    /// <summary>
    /// index is a tools value. The marker is the first child of the anchor's first child, so the
    /// anchor hierarchy must keep that shape.
    /// </summary>
    public void SetToolFinish(int index)
    {
		AudioManager.Instance.PlaySoundEffect("Sounds/Tools_Sound/dagou");
		AudioManager.Instance.PlaySoundEffect("Sounds/Tools_Sound/Star");
        toolsPos[index].transform.GetChild(0).GetChild(0).gameObject.SetActive(true);
    }

    /// <summary>
    /// Shared by every finish handler: it sets the tool's flag, swaps the sub bar out and the main
    /// bar in, and shows the marker after a delay. If isStageFinish returns true, it shows the
    /// finish button.
    /// </summary>
    public void OnHairFinish()
    {
		AudioManager.Instance.PlaySoundEffect("Sounds/UI/button_common");
        _isStepFinished[(int)tools.hair] = true;
        Transform tf = GetSubBar(_currentBar);
        ToolBarMoveIn(toolBar);
        ToolBarMoveOut(tf);
        // The marker and particle wait in the coroutine, but the flag is already set, so the
        // isStageFinish check below sees this step as done.
        StartCoroutine(ShowPsForTool(psForTool, (int)tools.hair));
        if (isStageFinish())
        {
            OnShowFinishBtn();
        }
    }

    /// <summary>
    /// Waits 0.5 s of scaled time, then marks the tool and plays ps at its anchor. A paused
    /// timeScale would hold the marker back.
    /// </summary>
    IEnumerator ShowPsForTool(ParticleSystem ps, int index)
    {
        yield return new WaitForSeconds(0.5f);

        SetToolFinish(index);
        ps.transform.position = toolsPos[index].position;
        ps.Play();
    }

    public void ChangeDress(GameObject go)
    {
        Transform subBar = GetSubBar(_currentBar);
        subBar.GetChild(1).gameObject.SetActive(true);

        int index = int.Parse(go.name);
		AudioManager.Instance.PlaySoundEffect("Sounds/Tools_Sound/Star");

        psForDress.transform.position = kylie.ChangeDress(index);
        psForDress.Play();
        CheckVOPlay();
    }

    public void OnDressFinish()
    {
		AudioManager.Instance.PlaySoundEffect("Sounds/UI/button_common");
        _isStepFinished[(int)tools.dress] = true;
        Transform tf = GetSubBar(_currentBar);
        ToolBarMoveIn(toolBar);
        ToolBarMoveOut(tf);
        StartCoroutine(ShowPsForTool(psForTool, (int)tools.dress));
        if (isStageFinish())
        {
            OnShowFinishBtn();
        }
    }


    public void ChangeCloth(GameObject go)
    {
        Transform subBar = GetSubBar(_currentBar);
        subBar.GetChild(1).gameObject.SetActive(true);

        int index = int.Parse(go.name);
		AudioManager.Instance.PlaySoundEffect("Sounds/Tools_Sound/Star");

        psForDress.transform.position = kylie.ChangeCloth(index);
        psForDress.Play();
        CheckVOPlay();
    }

    public void OnClothFinish()
    {
		AudioManager.Instance.PlaySoundEffect("Sounds/UI/button_common");
        _isStepFinished[(int)tools.cloth] = true;
        Transform tf = GetSubBar(_currentBar);
        ToolBarMoveIn(toolBar);
        ToolBarMoveOut(tf);
        StartCoroutine(ShowPsForTool(psForTool, (int)tools.cloth));
        if (isStageFinish())
        {
            OnShowFinishBtn();
        }
    }

    /// <summary>
    /// Jeans picks go to Kylie.ChangeHip and belong to the hip step, which OnHipFinish closes.
    /// </summary>
    public void ChangeJeans(GameObject go)
    {
        Transform subBar = GetSubBar(_currentBar);
        subBar.GetChild(1).gameObject.SetActive(true);

        int index = int.Parse(go.name);
		AudioManager.Instance.PlaySoundEffect("Sounds/Tools_Sound/Star");

        psForDress.transform.position = kylie.ChangeHip(index);
        psForDress.Play();
        CheckVOPlay();
    }

    public void ChangeShoes(GameObject go)
    {
        Transform subBar = GetSubBar(_currentBar);
        subBar.GetChild(1).gameObject.SetActive(true);

        int index = int.Parse(go.name);
		AudioManager.Instance.PlaySoundEffect("Sounds/Tools_Sound/Star");

        psForDress.transform.position = kylie.ChangeShoes(index);
        psForDress.Play();
        CheckVOPlay();
    }

    public void ChangeEarring(GameObject go)
    {
        Transform subBar = GetSubBar(_currentBar);
        subBar.GetChild(1).gameObject.SetActive(true);

        int index = int.Parse(go.name);
		AudioManager.Instance.PlaySoundEffect("Sounds/Tools_Sound/Star");

        psForDress.transform.position = kylie.ChangeEarring(index);
        psForDress.Play();
        CheckVOPlay();
    }

    public void ChangeNecklace(GameObject go)
    {
        Transform subBar = GetSubBar(_currentBar);
        subBar.GetChild(1).gameObject.SetActive(true);

        int index = int.Parse(go.name);
		AudioManager.Instance.PlaySoundEffect("Sounds/Tools_Sound/Star");

        psForDress.transform.position = kylie.ChangeNecklace(index);
        psForDress.Play();
        CheckVOPlay();

    }

    public void OnNecklaceFinish()
    {
		AudioManager.Instance.PlaySoundEffect("Sounds/UI/button_common");
        _isStepFinished[(int)tools.necklace] = true;
        Transform tf = GetSubBar(_currentBar);
        ToolBarMoveIn(toolBar);
        ToolBarMoveOut(tf);
        StartCoroutine(ShowPsForTool(psForTool, (int)tools.necklace));
        if (isStageFinish())
        {
            OnShowFinishBtn();
        }
    }
    public void OnEarringFinish()
    {
		AudioManager.Instance.PlaySoundEffect("Sounds/UI/button_common");
        _isStepFinished[(int)tools.earring] = true;
        Transform tf = GetSubBar(_currentBar);
        ToolBarMoveIn(toolBar);
        ToolBarMoveOut(tf);
        StartCoroutine(ShowPsForTool(psForTool, (int)tools.earring));
        if (isStageFinish())
        {
            OnShowFinishBtn();
        }
    }

    public void OnShoesFinish()
    {
		AudioManager.Instance.PlaySoundEffect("Sounds/UI/button_common");
        _isStepFinished[(int)tools.shoes] = true;
        Transform tf = GetSubBar(_currentBar);
        ToolBarMoveIn(toolBar);
        ToolBarMoveOut(tf);
        StartCoroutine(ShowPsForTool(psForTool, (int)tools.shoes));
        if (isStageFinish())
        {
            OnShowFinishBtn();
        }
    }

    public void OnHipFinish()
    {
		AudioManager.Instance.PlaySoundEffect("Sounds/UI/button_common");
        _isStepFinished[(int)tools.hip] = true;
        Transform tf = GetSubBar(_currentBar);
        ToolBarMoveIn(toolBar);
        ToolBarMoveOut(tf);
        StartCoroutine(ShowPsForTool(psForTool, (int)tools.hip));
        if (isStageFinish())
        {
            OnShowFinishBtn();
        }
    }

    /// <summary>
    /// Runs by name when ChatUnitStage3 passes chat index 20. It hides the table, swaps in the shop
    /// background, places each girl 7.68 units left of her current x at her shop mark's height, and
    /// tweens all three to their marks over 4 seconds.
    /// </summary>
    public void OnChangeScene()
    {
        goTable.SetActive(false);
        bg.url = "Stage3/lv3_clotesshop.jpg";
        bg.transform.localScale = new Vector3(1.4f, 1.4f, 1.4f);

        // A negative x scale mirrors a character for the walk. Kylie turns back to a positive
        // scale on arrival, while Nicki and Janny stay mirrored at -0.8.
        kylieAnimator.transform.localScale = new Vector3(-0.95f, 0.95f, 1.0f);
        nickiAnimator.transform.localScale = new Vector3(-1.0f, 1.0f, 1f);
        jannyAnimator.transform.localScale = new Vector3(-1.0f, 1f, 1f);

        kylieAnimator.speed = 1; nickiAnimator.speed = 1; jannyAnimator.speed = 1;
        kylieAnimator.Play("kylie_walk");
        nickiAnimator.Play("nicki_walk");
        jannyAnimator.Play("jenny_walk");

        // Restores the leg positions recorded 0.2 s after Init. Until that delayed call has run,
        // _nickiLegPos is null.
        for (int i = 0; i < nickiLeg.Length; i++)
        {
            nickiLeg[i].position = _nickiLegPos[i];
        }

        // For example, Kylie at x = 2 jumps to x = -5.68, then walks to her mark's x. Only her y
        // is taken from the mark straight away.
        kylieAnimator.transform.position = new Vector3(kylieAnimator.transform.position.x - 7.68f, kyliePosForShop.position.y, kylieAnimator.transform.position.z);
        nickiAnimator.transform.position = new Vector3(nickiAnimator.transform.position.x - 7.68f, NickiPosForShop.position.y, nickiAnimator.transform.position.z);
        jannyAnimator.transform.position = new Vector3(jannyAnimator.transform.position.x - 7.68f, jannyPosForShop.position.y, jannyAnimator.transform.position.z);

        // Only Kylie's tween carries a callback, so the idle poses, the toolbar and a possible
        // finish button all wait for her walk. The other two tweens last the same 4 seconds.
        kylieAnimator.transform.DOMove(new Vector3(kyliePosForShop.position.x, kyliePosForShop.position.y, kyliePosForShop.position.z), 4.0f).OnComplete(() =>
        {
            kylieAnimator.transform.localScale = new Vector3(0.95f, 0.95f, 1.0f);
            nickiAnimator.transform.localScale = new Vector3(-0.8f, 0.8f, 0.8f);
            jannyAnimator.transform.localScale = new Vector3(-0.8f, 0.8f, 0.8f);

            kylieAnimator.Play("kylie_breath");
            nickiAnimator.Play("nicki_breath");
            jannyAnimator.Play("jenny_breath");
            ToolBarMoveIn(toolBar);
            if (isStageFinish())
            {
                OnShowFinishBtn();
            }
        });
        // Replaces the -1.0 scale set above, so Nicki and Janny walk at -0.8.
        nickiAnimator.transform.localScale = new Vector3(-0.8f, 0.8f, 0.8f);
        nickiAnimator.transform.DOMove(new Vector3(NickiPosForShop.position.x, NickiPosForShop.position.y, NickiPosForShop.position.z), 4.0f);
        jannyAnimator.transform.localScale = new Vector3(-0.8f, 0.8f, 0.8f);
        jannyAnimator.transform.DOMove(new Vector3(jannyPosForShop.position.x, jannyPosForShop.position.y, jannyPosForShop.position.z), 4.0f);
    }

    /// <summary>
    /// _isFinishClicked makes repeat calls return at once. The chat limit goes from GameStart's 20
    /// to 100, which lets the rest of the table play and keeps ChatUnitStage3 from sending
    /// OnChangeScene again. The chat then resumes through the base OnNext(false).
    /// </summary>
    public void OnEndShow()
    {
        if (_isFinishClicked)
        {
            return;
        }
        _isFinishClicked = true;
        // The button shrinks to zero over 0.5 s and is deactivated only when that tween completes.
        btnFinish.transform.DOScale(Vector3.zero, 0.5f).OnComplete(() => btnFinish.gameObject.SetActive(false));
        chat.SetMaxIndex(100);
        chatBar.position = chatbarPos.position;
        chat.OnNext(false);
        ShowUIMask();
    }

    /// <summary>
    /// Plays walk animations and the finish effect, then moves all three girls 7.68 units right
    /// over 4 seconds. Kylie's tween callback saves her look, records 3 as the last stage and loads
    /// Map, without waiting for the other two tweens.
    /// </summary>
    protected override void OnChatFinished()
    {
        // Only x is negated, so Kylie turns around: 0.95 becomes -0.95, while y and z are
        // multiplied by 1 and stay the same. Nicki and Janny keep their scales.
        kylieAnimator.transform.localScale = new Vector3(-1.0f * kylieAnimator.transform.localScale.x, 1.0f * kylieAnimator.transform.localScale.y, 1.0f * kylieAnimator.transform.localScale.z);
        kylieAnimator.speed = 1; nickiAnimator.speed = 1; jannyAnimator.speed = 1;
        kylieAnimator.Play("kylie_walk");
        nickiAnimator.Play("nicki_walk");
        jannyAnimator.Play("jenny_walk");

		AudioManager.Instance.PlaySoundEffect("Sounds/Tools_Sound/MagicWand");
        finishPs.Play();
        kylieAnimator.transform.DOMove(new Vector3(kylieAnimator.transform.position.x + 7.68f, kylieAnimator.transform.position.y, kylieAnimator.transform.position.z), 4.0f).OnComplete(() =>
        {
            kylie.Save();
            CommonDef.SetLastStage(3);
            CommonDef.OnChangeScene("Map", "Stage3");
        });
        nickiAnimator.transform.DOMove(new Vector3(nickiAnimator.transform.position.x + 7.68f, nickiAnimator.transform.position.y, nickiAnimator.transform.position.z), 4.0f);
        jannyAnimator.transform.DOMove(new Vector3(jannyAnimator.transform.position.x + 7.68f, jannyAnimator.transform.position.y, jannyAnimator.transform.position.z), 4.0f);
    }

    /// <summary>
    /// Returns the slot or null when it is empty. An index outside 0 to 6 throws, and before Init
    /// _subBar is null.
    /// </summary>
    public Transform GetSubBar(int index)
    {
        if (_subBar[index] != null)
        {
            return _subBar[index];
        }
        return null;
    }

    private Transform[] _subBar;
    /// <summary>
    /// The open sub bar's index, set by OnToolClick and read by every Change and finish handler.
    /// </summary>
    private int _currentBar;

    /// <summary>
    /// _subBar and _isStepFinished must exist before any tool handler runs. Kylie is reset,
    /// refreshed and saved so the stage starts from a fresh look.
    /// </summary>
    private void Init()
    {
        _subBar = new Transform[7];
		AudioManager.Instance.PlayBgMusic("Sounds/BGM/lv.3 lv.5");	
		
        for (int i = 0; i < _subBar.Length; i++)
        {
            // Sub bar i is child i + 1 of this object's second child, so child 0 of that container
            // is not in the list. Reordering the hierarchy changes which bar each button opens.
            _subBar[i] = transform.GetChild(1).GetChild(i + 1);
        }

        _isStepFinished = new bool[7];
        for (int i = 0; i < _isStepFinished.Length; i++)
        {
            _isStepFinished[i] = false;
        }
        kylie.Reset();
        kylie.UpdateKylie();
        kylie.Save();

        // The leg positions are recorded only after 0.2 s, and OnChangeScene relies on that
        // recording having happened.
        Invoke("OnSetNickiLeg", 0.2f);
    }

    /// <summary>
    /// Records each leg's position, then shifts the leg by (0.2, -0.2, 0); a leg at (1, -3) moves
    /// to (1.2, -3.2). A second call would record the already shifted positions.
    /// </summary>
    public void OnSetNickiLeg()
    {
        _nickiLegPos = new Vector3[nickiLeg.Length];
        for (int i = 0; i < nickiLeg.Length; i++)
        {
            _nickiLegPos[i] = nickiLeg[i].position;
            nickiLeg[i].position = nickiLeg[i].position + new Vector3(0.2f, -0.2f, 0f);
        }
    }

    // Use this for initialization
    protected void Start()
    {
        base.Start();
        ModuleManager.Instance.EnterModule ("dailycare1.0_core_dressup", false);
        Init();
    }


    /// <summary>
    /// Caps the chat at index 20, so only the opening dialogue plays before ChatUnitStage3 triggers
    /// OnChangeScene. OnEndShow later raises the cap.
    /// </summary>
    public void GameStart()
    {
        chat.SetMaxIndex(20);
        chat.Play();
    }
    // Update is called once per frame
    protected void Update()
    {
        base.Update();
    }
}
