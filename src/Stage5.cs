/*
 * Runs a chocolate-making level: two characters walk in, then the player pours three ingredients
 * into a bowl, mixes them, fills four chosen moulds, freezes them, boxes the pieces and decorates
 * the box. Progress is one linear counter, _step, advanced only by OnNextStep; each animation or
 * drop handler calls it back from its last tween callback, so the steps run one after another
 * without polling. Init records every prop's home position and pushes the props 7.68 units off to
 * the side, and each OnNextStep case tweens one prop back home. After the chocolates are boxed, a
 * toolbar of five sub-bars drives the decorating; each choice is kept in an index field and
 * written to PlayerPrefs by Save when the finish button is pressed. The closing conversation and
 * scene change run through the chat callbacks at the end.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class Stage5 : StageBase
{
    /// <summary>
    /// Pour particles shared by the cocoa and oil drops; OnDrop turns the object off after each
    /// pour.
    /// </summary>
    public ParticleSystem ps;
    public ParticleSystem psForSugar;
    public Transform cocoa;
    public Transform sugar;
    public Transform oil;
    public Transform stick;
    public Transform cocoaPos;
    /// <summary>
    /// The three ingredient sprites are faded in by OnDrop and faded out again by OnMixing while
    /// sprChocolateInBowl fades in.
    /// </summary>
    public SpriteRenderer sprCocoaInBowl;
    public SpriteRenderer sprSugarInBowl;
    public SpriteRenderer sprOilInBowl;
    public SpriteRenderer sprChocolateInBowl;
    /// <summary>
    /// Bowl collider: OnMixing tests the stick's trigger point against it, and the bowl is moved in
    /// and out for each mould fill.
    /// </summary>
    public BoxCollider2D col;
    public Transform modelParent;
    /// <summary>
    /// Mould objects; a mould's name is its 1-based number, and the 0-based form is what
    /// _chooseModel stores and what indexes this array.
    /// </summary>
    public Transform[] models;
    /// <summary>
    /// Display slots for the four filled moulds, indexed by _step - 5.
    /// </summary>
    public Transform[] modelsChoose;
    public IceBox box;
    public Alarm alarm;
    /// <summary>
    /// Box slots for the four pieces; a dragged piece named "n" lands in slot n - 1.
    /// </summary>
    public Transform[] chocolatePos;
    public Transform chocolateBox;
    public Transform jamParent;
    public Transform decoParent;
    public GameObject decorateInBox;
    public Transform toolBar;
    public Transform chocolateBoxCover;
    /// <summary>
    /// Box part renderers; OnBoxChoose writes indices 0 to 6, so at least seven entries are
    /// required.
    /// </summary>
    public Transform[] boxes;
    public Transform btnColorBack;
    public Transform btnJamBack;
    public Transform btnDecoBack;
    public Transform btnDecorateInBoxBack;
    public Transform btnBoxBack;
    public Harry harry;
    public Kylie kylie;
    public Animator harryAnimator;
    public Animator kylieAnimator;
    public ChatUnitStage5 chat;
    public Transform cameraPos;
    public Transform bg;
    public Transform modelPos;
    public Slider pb;
    public Transform[] toolsPos;
    public Particle2DSystem finishPs;
    public ParticleSystem psForChocolate;
    public Transform modelChoosePos;
    public Transform kyliePos;
    public ParticleSystem psForChocolateDrop;

    /// <summary>
    /// Camera position saved by OnFoodStart and restored by OnFinishClick, so OnFoodStart has to
    /// run first.
    /// </summary>
    private Vector3 _cameraPos;
    private Vector3 _bowlPos;
    private Vector3 _harryPos;
    private Vector3 _kyliePos;
    private Vector3 _chocolateBoxPos;
    private Vector3 _alarmPos;
    private Vector3 _boxPos;
    /// <summary>
    /// World positions of the moulds taken in Init before modelParent is shifted; OnDropChocolate
    /// restores them while modelParent is at its home position.
    /// </summary>
    private Vector3[] _modelsPosition;
    private Vector3 _modelParentPosition;
    private Vector3 _cocoaPos;
    private Vector3 _sugarPos;
    private Vector3 _oilPos;
    private Vector3 _stickPos;
    private float _passTime;
    /// <summary>
    /// Current stage of the making sequence: 0 to 3 are the ingredients and stick, 4 brings the
    /// moulds, 5 to 8 are the four mould fills, 9 to 12 are the freezer, alarm, box and boxing, and
    /// 13 means the decorating toolbar is shown.
    /// </summary>
    private int _step;
    /// <summary>
    /// Seconds of stirring inside the bowl needed to finish mixing.
    /// </summary>
    private const float totalMixTime = 3f;
    private Vector3 _colPos;
    /// <summary>
    /// Blocks mould clicks from a click until the next OnNextStep case 5 to 7 clears it; after the
    /// fourth fill nothing clears it, so later clicks are ignored.
    /// </summary>
    private bool _isDoingModel;
    /// <summary>
    /// Counts completed box drops, not distinct slots; the fourth one advances the step.
    /// </summary>
    private int _chocolateDroppedCount;
    private Transform[] _subBar;
    private int _currentSubBar;
    /// <summary>
    /// Shared by every decoration chooser, so every third choice in any tool plays a random voice
    /// line.
    /// </summary>
    private int _clickTime;
    /// <summary>
    /// 0-based mould index per fill, written by OnModelClick at slot _step - 5 and read back for
    /// the box pieces and the chocolate colour.
    /// </summary>
    private int[] _chooseModel;
    private int _color;
    private int _jamIndex;
    private int _decoIndex;
    private int _decorateInBoxIndex;
    private int _boxIndex;

    /// <summary>
    /// Keys are "level5:" plus the field name, with the mould choices written as _chooseModel0 to
    /// _chooseModel3; _chooseModel must hold at least four entries.
    /// </summary>
    public void Save()
    {
        for (int i = 0; i < 4; i++)
        {
            PlayerPrefs.SetInt("level5:_chooseModel" + i, _chooseModel[i]);
        }

        PlayerPrefs.SetInt("level5:_color", _color);
        PlayerPrefs.SetInt("level5:_jamIndex", _jamIndex);
        PlayerPrefs.SetInt("level5:_decoIndex", _decoIndex);
        PlayerPrefs.SetInt("level5:_decorateInBoxIndex", _decorateInBoxIndex);
        PlayerPrefs.SetInt("level5:_boxIndex", _boxIndex);
    }

    /// <summary>
    /// Reads back the keys Save writes; a missing key reads as 0, so with no earlier save every
    /// choice comes back as the first option.
    /// </summary>
    public void Load()
    {
        _chooseModel = new int[4];
        for (int i = 0; i < 4; i++)
        {
            _chooseModel[i] = PlayerPrefs.GetInt("level5:_chooseModel" + i);
        }

        _color = PlayerPrefs.GetInt("level5:_color");
        _jamIndex = PlayerPrefs.GetInt("level5:_jamIndex");
        _decoIndex = PlayerPrefs.GetInt("level5:_decoIndex");
        _decorateInBoxIndex = PlayerPrefs.GetInt("level5:_decorateInBoxIndex");
        _boxIndex = PlayerPrefs.GetInt("level5:_boxIndex");
    }

    /// <summary>
    /// Plays the effect at once and then waits one frame, so StartCoroutine returns right after the
    /// effect starts.
    /// </summary>
    IEnumerator ShowToolPs(ParticleSystem ps)
    {
        ShowPsByPosition(ps, chocolateBox.position);
        yield return 0;
    }

    /// <summary>
    /// Home positions have to be read before the shifts below, because OnNextStep and the later
    /// handlers tween the props back to these saved values.
    /// </summary>
    void Init()
    {
        _step = 0;
        _passTime = 0;
        _bowlPos = col.transform.position;
        _cocoaPos = cocoa.position;
        _sugarPos = sugar.position;
        _oilPos = oil.position;
        _stickPos = stick.position;
        _boxPos = box.transform.position;
        _alarmPos = alarm.transform.position;
        _chocolateBoxPos = chocolateBox.position;
        _kyliePos = kylie.transform.position;
        _harryPos = harry.transform.position;
        // Kylie starts to the left and Harry to the right; StartShow walks both back to the saved
        // positions.
        kylie.transform.position += new Vector3(-7.68f, 0f, 0f);
        harry.transform.position += new Vector3(7.68f, 0f, 0f);
        // The bowl, ingredients, stick, freezer box, alarm, chocolate box and moulds all start
        // 7.68 units to the left, one screen offset, so each OnNextStep case can slide one in.
        col.transform.position = new Vector3(col.transform.position.x - 7.68f, col.transform.position.y,
            col.transform.position.z);
        cocoa.position = new Vector3(cocoa.position.x - 7.68f, cocoa.position.y, cocoa.position.z);
        sugar.position = new Vector3(sugar.position.x - 7.68f, sugar.position.y, sugar.position.z);
        oil.position = new Vector3(oil.position.x - 7.68f, oil.position.y, oil.position.z);
        stick.position = new Vector3(stick.position.x - 7.68f, stick.position.y, stick.position.z);
        box.transform.position = new Vector3(box.transform.position.x - 7.68f, box.transform.position.y,
            box.transform.position.z);
        alarm.transform.position = new Vector3(alarm.transform.position.x - 7.68f, alarm.transform.position.y,
            alarm.transform.position.z);
        chocolateBox.position = new Vector3(chocolateBox.transform.position.x - 7.68f, chocolateBox.transform.position.y,
            chocolateBox.transform.position.z);
        AudioManager.Instance.PlayBgMusic("Sounds/BGM/lv.3 lv.5", true);
        int modelsCount = models.Length;
        _modelsPosition = new Vector3[modelsCount];
        for (int i = 0; i < modelsCount; i++)
        {
            _modelsPosition[i] = models[i].position;
        }

        _modelParentPosition = modelParent.position;
        modelParent.position = new Vector3(modelParent.position.x - 7.68f, modelParent.position.y,
            modelParent.position.z);
        // Four mould choices, one per fill at steps 5 to 8.
        _chooseModel = new int[4];
        _subBar = new Transform[5];
        // Child 0 of the tagged bar is skipped, so sub-bar i is child i + 1 and lines up with the
        // tools enum values.
        Transform tmpToolBar = GameObject.FindGameObjectWithTag("EarringBar").transform;
        for (int i = 0; i < 5; i++)
        {
            _subBar[i] = tmpToolBar.GetChild(i + 1);
        }

        // One finished flag per tools member, indexed by the same enum values.
        _isStepFinished = new bool[5];
        // The character appearance is loaded 0.2 seconds after Init rather than at once.
        Invoke("LoadCharactor", 0.2f);
    }

    public void LoadCharactor()
    {
        harry.Load();
        harry.UpdateHarry();
    }

    /// <summary>
    /// The button name must parse to a tools value, for example "2" opens the deco sub-bar; the
    /// voice prompt plays only while that tool is unfinished, so reopening a finished tool stays
    /// silent.
    /// </summary>
    public void OnToolBarClick(GameObject go)
    {
        int target = int.Parse(go.name);
        _currentSubBar = target;
        if (!_isStepFinished[_currentSubBar])
        {
            switch (_currentSubBar)
            {
                case (int) tools.jam:
                    AudioManager.Instance.PlaySoundEffect("VO/Tools/lv5/flavor");
                    break;
                case (int) tools.color:

                    break;
                case (int) tools.deco:
                    AudioManager.Instance.PlaySoundEffect("VO/Tools/lv5/sprinkles");
                    break;
                case (int) tools.box:
                    AudioManager.Instance.PlaySoundEffect("VO/Tools/lv5/Box");
                    break;
                case (int) tools.decoinBox:

                    break;
            }
        }

        // Hides the main toolbar and slides in the chosen sub-bar, after resetting its scroll list
        // with child 0.
        ToolBarMoveOut(toolBar);
        OnShowScrollBar(_subBar[target].GetChild(0).gameObject);
        ToolBarMoveIn(_subBar[target]);
    }

    /// <summary>
    /// For example three choices in a row make the count 1, 2, 3; the third plays a random effect
    /// and sets the count back to 0.
    /// </summary>
    public void CheckVOPlay()
    {
        _clickTime++;
        if (_clickTime >= 3)
        {
            CommonDef.PlayRandomEffect();
            _clickTime = 0;
        }
    }

    /// <summary>
    /// Leaving a sub-bar marks it finished whether or not anything was picked, then ticks its icon
    /// half a second later.
    /// </summary>
    public void OnToolBack()
    {
        AudioManager.Instance.PlaySoundEffect("Sounds/UI/button_common");
        ToolBarMoveIn(toolBar);
        ToolBarMoveOut(_subBar[_currentSubBar]);
        _isStepFinished[_currentSubBar] = true;
        StartCoroutine(ShowToolPsForChocolate(psForTool, _currentSubBar));

        // Once color, jam, deco and box are all finished, the lid closes over two seconds and the
        // in-box decoration bar replaces the main toolbar, with its voice line half a second
        // later.
        if (OnCheckIsDecorateFinish())
        {
            ToolBarMoveOut(toolBar);
            chocolateBoxCover.DOLocalMove(Vector3.zero, 2).OnComplete(() =>
            {
                ToolBarMoveIn(_subBar[(int) tools.decoinBox]);
                Invoke("OnPlayFinal", 0.5f);
                OnShowScrollBar(_subBar[(int) tools.decoinBox].GetChild(0).gameObject);
            });
        }
    }

    public void OnPlayFinal()
    {
        AudioManager.Instance.PlaySoundEffect("VO/Tools/lv5/final");
    }

    /// <summary>
    /// Marks the in-box decoration done, and shows the finish button only if the base stage check
    /// reports every step finished.
    /// </summary>
    public void OnDecorateFinish()
    {
        AudioManager.Instance.PlaySoundEffect("Sounds/UI/button_common");
        _isStepFinished[(int) tools.decoinBox] = true;
        if (isStageFinish())
        {
            ToolBarMoveOut(_subBar[(int) tools.decoinBox]);
            OnShowFinishBtn();
        }
    }

    /// <summary>
    /// Checks only the first four tools values (color, jam, deco, box); decoinBox is left out
    /// because it is opened only after these are done.
    /// </summary>
    public bool OnCheckIsDecorateFinish()
    {
        for (int i = 0; i < 4; i++)
        {
            if (!_isStepFinished[i])
            {
                return false;
            }
        }

        return true;
    }

    /// <summary>
    /// The half-second wait lets the sub-bar slide out before the tick and particle appear at the
    /// tool's icon.
    /// </summary>
    IEnumerator ShowToolPsForChocolate(ParticleSystem ps, int index)
    {
        yield return new WaitForSeconds(0.5f);
        SetToolFinish(index);
        ShowPsByPosition(ps, toolsPos[index].position);
    }

    /// <summary>
    /// Each case slides one prop home or changes scene state, then increments _step; most cases are
    /// reached from a drop, mix or animation callback, so one completed action moves the level
    /// forward exactly one case.
    /// </summary>
    public void OnNextStep()
    {
        switch (_step)
        {
            case 0:
                // The bowl collider is enabled only after the bowl arrives, so drops cannot land
                // on it while it is moving.
                col.transform.DOMove(_bowlPos, 0.5f).OnComplete(() =>
                {
                    col.enabled = true;
                    AudioManager.Instance.PlaySoundEffect("VO/Tools/lv5/putInto");
                });
                // The finger hint starts after the cocoa arrives, so it points from the settled
                // position to the bowl.
                cocoa.DOMove(_cocoaPos, 0.5f).OnComplete(() =>
                {
                    FingerScript.doMoveFinger(_finger, cocoa.transform.position, col.transform.position);
                });
                _step++;
                Debug.Log("OnNextStep:case 0");
                break;
            case 1:
                sugar.DOMove(_sugarPos, 0.5f).OnComplete(() => { FingerScript.doMoveFinger(_finger, sugar.transform.position, col.transform.position); });
                _step++;
                Debug.Log("OnNextStep:case 1");
                break;
            case 2:
                oil.DOMove(_oilPos, 0.5f).OnComplete(() => { FingerScript.doMoveFinger(_finger, oil.transform.position, col.transform.position); });
                _step++;
                Debug.Log("OnNextStep:case 2");
                break;
            case 3:
                AudioManager.Instance.PlaySoundEffect("VO/Tools/lv5/Mixing");
                stick.DOMove(_stickPos, 0.5f).OnComplete(() => { FingerScript.doMoveFinger(_finger, stick.transform.position, col.transform.position); });
                _step++;
                Debug.Log("OnNextStep:case 3");
                break;
            case 4:
                Debug.Log("OnNextStep:case 4");
                AudioManager.Instance.PlaySoundEffect("VO/Tools/lv5/ChooseMould");
                // Brings the mould row in for the first fill; the click on a mould then sets
                // _chooseModel[0] because _step is now 5.
                modelParent.DOMove(_modelParentPosition, 0.5f);
                _step++;
                break;
            // Cases 5 to 7 each follow a finished fill: the row returns, clicks open up again and
            // every mould is reactivated, since OnDropChocolate hid them all.
            case 5:
                Debug.Log("OnNextStep:case 5");
                modelParent.DOMove(_modelParentPosition, 0.5f);
                _isDoingModel = false;
                for (int i = 0; i < models.Length; i++)
                {
                    models[i].gameObject.SetActive(true);
                }

                _step++;
                break;
            case 6:
                Debug.Log("OnNextStep:case 6");
                modelParent.DOMove(_modelParentPosition, 0.5f);
                _isDoingModel = false;
                for (int i = 0; i < models.Length; i++)
                {
                    models[i].gameObject.SetActive(true);
                }

                _step++;
                break;
            case 7:
                Debug.Log("OnNextStep:case 7");
                modelParent.DOMove(_modelParentPosition, 0.5f);
                _isDoingModel = false;
                for (int i = 0; i < models.Length; i++)
                {
                    models[i].gameObject.SetActive(true);
                }

                _step++;
                break;
            // Reached after the fourth fill, so the freezer box comes in instead of the moulds.
            case 8:
                Debug.Log("OnNextStep:case 8");
                AudioManager.Instance.PlaySoundEffect("VO/Tools/lv5/freeze");
                box.transform.DOMove(_boxPos, 0.5f).OnComplete(() =>
                        {
                            FingerScript.doUpdownFinger(_finger, box.transform.position);
                        }
                    );
                _step++;
                break;
            case 9:
                Debug.Log("OnNextStep:case 9");
                // Chain: the alarm slides in, plays, slides 10 units right, then calls OnNextStep
                // itself to run case 10.
                alarm.transform.DOMove(_alarmPos, 0.5f).OnComplete(() =>
                {
                    alarm.Play().OnComplete(() =>
                    {
                        alarm.transform.DOMoveX(alarm.transform.position.x + 10, 0.5f).OnComplete(() => { OnNextStep(); });
                    });
                });
                _step++;
                break;
            case 10:
                Debug.Log("OnNextStep:case 10");
                // Advances the freezer box's own internal state, and the finger points at it again
                // for the next tap.
                box.IncreaseStep();
                FingerScript.doUpdownFinger(_finger, box.transform.position);
                _step++;
                break;
            case 11:
                Debug.Log("OnNextStep:case 11");
                // The finger hint drags from the chosen-mould area to the box; the four drops into
                // the box then lead to case 12.
                chocolateBox.DOMove(_chocolateBoxPos, 0.5f).OnComplete(() =>
                {
                    FingerScript.doMoveFinger(_finger, modelChoosePos.position, chocolateBox.transform.position);
                });
                _step++;
                break;
            // Last case: hides the hint and opens the decorating toolbar; _step ends at 13, which
            // matches no case, so later calls do nothing.
            case 12:
                Debug.Log("OnNextStep:case 12");
                FingerScript.HideFinger(_finger.gameObject);
                AudioManager.Instance.PlaySoundEffect("VO/Tools/lv5/decoration");
                ToolBarMoveIn(toolBar);
                _step++;
                break;
        }
    }


    public void SetToolFinish(int index)
    {
        AudioManager.Instance.PlaySoundEffect("Sounds/Tools_Sound/dagou");
        AudioManager.Instance.PlaySoundEffect("Sounds/Tools_Sound/Star");
        // The tick is the first grandchild of the tool's icon, which is only shown and never
        // hidden again here.
        toolsPos[index].transform.GetChild(0).GetChild(0).gameObject.SetActive(true);
    }

    public void OnClickIceBoxTips()
    {
        FingerScript.doUpdownFinger(_finger, box.transform.position);
    }

    public void HideFinger()
    {
        FingerScript.HideFinger(_finger.gameObject);
    }

    public void DragChocolateTips()
    {
        FingerScript.doMoveFinger(_finger, modelChoosePos.position, box.transform.position);
    }

    /// <summary>
    /// Values 0 to 4 double as sub-bar indices, _isStepFinished indices, toolsPos indices and tool
    /// button names.
    /// </summary>
    public enum tools
    {
        color,
        jam,
        deco,
        box,
        decoinBox
    }

    /// <summary>
    /// The button name is the decoration index; the decoration object is shown on the first choice
    /// and only its image changes after that.
    /// </summary>
    public void OnDecorateInBoxChoose(GameObject go)
    {
        int target = int.Parse(go.name);
        _decorateInBoxIndex = target;
        StartCoroutine(ShowToolPs(psForChocolate));
        decorateInBox.GetComponent<DynamicAsset>().url = GetDecorateInBoxString(target);
        if (!decorateInBox.activeSelf)
        {
            decorateInBox.SetActive(true);
        }

        btnDecorateInBoxBack.gameObject.SetActive(true);
        CheckVOPlay();
    }

    /// <summary>
    /// Repaints the boxed chocolates: child 3 of the box holds them, and child i uses mould
    /// _chooseModel[i] + 1, so that container must have at most four children.
    /// </summary>
    public void OnChocolateColorChoose(GameObject go)
    {
        int target = int.Parse(go.name);
        _color = target;
        Transform chocolates = chocolateBox.GetChild(3);
        int count = chocolates.childCount;
        for (int i = 0; i < count; i++)
        {
            chocolates.GetChild(i).gameObject.GetComponent<DynamicAsset>().url =
                GetChocolateInBoxString(_chooseModel[i] + 1, GetColor(target));
        }

        StartCoroutine(ShowToolPs(psForChocolate));
        btnColorBack.gameObject.SetActive(true);
        CheckVOPlay();
    }

    /// <summary>
    /// Every jam child gets the same image and is switched on if hidden, so the first choice
    /// reveals them all.
    /// </summary>
    public void OnJamChoose(GameObject go)
    {
        int target = int.Parse(go.name);
        _jamIndex = target;
        int count = jamParent.childCount;
        for (int i = 0; i < count; i++)
        {
            jamParent.GetChild(i).gameObject.GetComponent<DynamicAsset>().url = GetJamString(target);
            if (!jamParent.GetChild(i).gameObject.activeSelf)
            {
                jamParent.GetChild(i).gameObject.SetActive(true);
            }
        }

        StartCoroutine(ShowToolPs(psForChocolate));
        btnJamBack.gameObject.SetActive(true);
        CheckVOPlay();
    }

    /// <summary>
    /// Same pattern as the jam: one image for all sprinkle children, each activated on first use.
    /// </summary>
    public void OnDecoChoose(GameObject go)
    {
        int target = int.Parse(go.name);
        _decoIndex = target;
        int count = decoParent.childCount;
        for (int i = 0; i < count; i++)
        {
            decoParent.GetChild(i).gameObject.GetComponent<DynamicAsset>().url = GetDecoString(target);
            if (!decoParent.GetChild(i).gameObject.activeSelf)
            {
                decoParent.GetChild(i).gameObject.SetActive(true);
            }
        }

        StartCoroutine(ShowToolPs(psForChocolate));
        btnDecoBack.gameObject.SetActive(true);
        CheckVOPlay();
    }

    /// <summary>
    /// Lid and seven box parts share the chosen number; the last four parts all use the same
    /// divider image.
    /// </summary>
    public void OnBoxChoose(GameObject go)
    {
        int target = int.Parse(go.name);
        _boxIndex = target;
        chocolateBoxCover.GetComponent<DynamicAsset>().url = GetChocolateBoxString(target);
        boxes[0].GetComponent<DynamicAsset>().url = "Stage5/hezi/hezi_" + target + ".png";
        boxes[1].GetComponent<DynamicAsset>().url = "Stage5/hezi/hezi_d" + target + ".png";
        boxes[2].GetComponent<DynamicAsset>().url = "Stage5/hezi/geceng_c" + target + ".png";
        boxes[3].GetComponent<DynamicAsset>().url = "Stage5/hezi/geceng_d" + target + ".png";
        boxes[4].GetComponent<DynamicAsset>().url = "Stage5/hezi/geceng_d" + target + ".png";
        boxes[5].GetComponent<DynamicAsset>().url = "Stage5/hezi/geceng_d" + target + ".png";
        boxes[6].GetComponent<DynamicAsset>().url = "Stage5/hezi/geceng_d" + target + ".png";
        StartCoroutine(ShowToolPs(psForChocolate));

        btnBoxBack.gameObject.SetActive(true);
        CheckVOPlay();
    }

    /// <summary>
    /// The piece's name is its 1-based slot, so piece "3" lands in chocolatePos[2]; it is parked
    /// 1.5 units above the slot first.
    /// </summary>
    public void OnDropChocolateForBox(GameObject go)
    {
        var index = int.Parse(go.name) - 1;
        go.GetComponent<SpriteDrag>().enabled = false;
        go.transform.DOMove(new Vector3(chocolatePos[index].position.x, chocolatePos[index].position.y + 1.5f, chocolatePos[index].position.z), 0.5f).OnComplete(() =>
        {
            AudioManager.Instance.PlaySoundEffect("Sounds/Tools_Sound/cover_pick");
            // Swaps the piece to its mould image and hides child 1 before the chocolate inside,
            // child 0, drops the 1.5 units into the slot.
            go.GetComponent<DynamicAsset>().url = GetDownModelString(_chooseModel[int.Parse(go.name) - 1] + 1);
            go.transform.GetChild(1).gameObject.SetActive(false);
            go.transform.GetChild(0).gameObject.GetComponent<DynamicAsset>().url =
                GetChocolateInBoxString(_chooseModel[int.Parse(go.name) - 1] + 1, "brown");
            go.transform.GetChild(0).DOMoveY(go.transform.GetChild(0).position.y - 1.5f, 0.5f).OnComplete(() =>
            {
                // Once the drop lands, the slot's own sprite takes over in brown and the dragged
                // piece is hidden.
                chocolatePos[index].gameObject.GetComponent<DynamicAsset>().url =
                    GetChocolateInBoxString(_chooseModel[int.Parse(go.name) - 1] + 1, "brown");
                chocolatePos[index].gameObject.SetActive(true);
                _chocolateDroppedCount++;
                go.SetActive(false);
                if (_chocolateDroppedCount >= 4)
                {
                    OnNextStep();
                }
            });
        });
    }

    /// <summary>
    /// A negative x scale mirrors Kylie while she walks in; on arrival she faces forward, plays the
    /// phone animation and the chat runs up to index 3.
    /// </summary>
    public void StartShow()
    {
        kylie.transform.localScale = new Vector3(-1.6f, 1.6f, 1.6f);
        kylie.transform.DOMove(_kyliePos, 2).OnComplete(() =>
        {
            kylie.transform.localScale = new Vector3(1.6f, 1.6f, 1.6f);
            kylieAnimator.Play("0016_phone");
            chat.SetMaxIndex(3);
            chat.Play();
        });
        harry.transform.DOMove(_harryPos, 2).OnComplete(() => { });
    }

    /// <summary>
    /// Called when the freezer box reports completion; at step 9 this starts the alarm chain.
    /// </summary>
    public void OnIceBoxFinish()
    {
        OnNextStep();
    }

    /// <summary>
    /// Called when the chocolates come out of the freezer; at step 11 this brings the chocolate box
    /// in.
    /// </summary>
    public void OnChocolateOut()
    {
        OnNextStep();
    }

    /// <summary>
    /// Dragging and the collider are turned off first so the cocoa cannot be dropped a second time
    /// while it pours.
    /// </summary>
    public void OnDropCocoaPowder(GameObject go)
    {
        FingerScript.HideFinger(_finger.gameObject);
        go.GetComponent<SpriteDrag>().enabled = false;
        go.GetComponent<BoxCollider2D>().enabled = false;
        go.GetComponent<DynamicAsset>().url = "Stage5/zhizuo/cocoa_2.png";
        OnDrop(go, ps, sprCocoaInBowl);
    }

    /// <summary>
    /// Unlike cocoa and sugar, the oil keeps its sprite while pouring.
    /// </summary>
    public void OnDropOil(GameObject go)
    {
        FingerScript.HideFinger(_finger.gameObject);
        go.GetComponent<SpriteDrag>().enabled = false;
        go.GetComponent<BoxCollider2D>().enabled = false;
        OnDrop(go, ps, sprOilInBowl);
    }

    /// <summary>
    /// Shared pour for cocoa, sugar and oil: move to the pour point, tilt to its rotation, shake
    /// while the bowl sprite fades in, then slide the item away and advance one step.
    /// </summary>
    public void OnDrop(GameObject go, ParticleSystem particleSystem, SpriteRenderer spr)
    {
        go.transform.DOMove(cocoaPos.position, 0.5f).OnComplete(() =>
        {
            go.transform.DORotateQuaternion(cocoaPos.rotation, 0.5f).OnComplete(() =>
            {
                // An earlier pour may have turned the shared particle object off.
                particleSystem.gameObject.SetActive(true);
                particleSystem.Play();
                Sequence sequence = DOTween.Sequence();
                AudioManager.Instance.PlaySoundEffect("Sounds/Tools_Sound/Pour Cereal");
                // Each target y is computed from the start height when the sequence is built, so
                // the offsets are all relative to it: +0.2, -0.3, +0.2, -0.4, +0.3, -0.5, +0.5,
                // ending 0.5 above the start.
                sequence.Append(go.transform.DOMoveY(go.transform.position.y + 0.2f, 0.2f));
                sequence.Append(go.transform.DOMoveY(go.transform.position.y - 0.3f, 0.3f));
                sequence.Append(go.transform.DOMoveY(go.transform.position.y + 0.2f, 0.2f));
                sequence.Append(go.transform.DOMoveY(go.transform.position.y - 0.4f, 0.2f));
                sequence.Append(go.transform.DOMoveY(go.transform.position.y + 0.3f, 0.2f));
                sequence.Append(go.transform.DOMoveY(go.transform.position.y - 0.5f, 0.2f));
                sequence.Append(go.transform.DOMoveY(go.transform.position.y + 0.5f, 0.2f));
                // The fade and the shake both last 1.5 seconds (0.2 + 0.3 + five times 0.2), so
                // the step advances as the shake ends.
                spr.DOColor(new Color(1f, 1f, 1f, 1f), 1.5f).OnComplete(() =>
                {
                    particleSystem.Stop();
                    particleSystem.gameObject.SetActive(false);
                    go.transform.DOMoveX(go.transform.position.x + 7.68f, 0.5f);
                    OnNextStep();
                });
            });
        });
    }

    /// <summary>
    /// Takes effect only while the stick is being dragged and its trigger point is inside the bowl,
    /// so time outside the bowl is not counted and progress is kept between attempts.
    /// </summary>
    public void OnMixing(GameObject go)
    {
        SpriteDrag drag = go.GetComponent<SpriteDrag>();
        if (_finger.gameObject.activeSelf)
        {
            FingerScript.HideFinger(_finger.gameObject);
        }

        if (col.OverlapPoint(drag.triggerPos.position) && drag.isDragging)
        {
            // Example: after 1.5 seconds of stirring the ingredient sprites are at alpha 0.5, the
            // chocolate at 0.5 and the progress bar at 0.5.
            _passTime += Time.deltaTime;
            sprCocoaInBowl.color = new Color(1f, 1f, 1f, 1f - _passTime / totalMixTime);
            sprSugarInBowl.color = new Color(1f, 1f, 1f, 1f - _passTime / totalMixTime);
            sprOilInBowl.color = new Color(1f, 1f, 1f, 1f - _passTime / totalMixTime);
            sprChocolateInBowl.color = new Color(1f, 1f, 1f, _passTime / totalMixTime);
            // The progress bar pops in on the first counted frame.
            if (!pb.gameObject.activeSelf)
            {
                pb.transform.localScale = Vector3.zero;
                pb.gameObject.SetActive(true);
                pb.transform.DOScale(Vector3.one, 0.2f);
            }

            pb.value = _passTime / totalMixTime;
            // At three seconds the mixing sound stops if it is playing, and the stick is disabled
            // and slid away so this branch does not start again.
            if (_passTime >= totalMixTime)
            {
                AudioSource audio = AudioManager.Instance.GetMusicByPath("Sounds/Tools_Sound/mixing");
                if (audio != null && audio.isPlaying)
                {
                    AudioManager.Instance.StopMusicByPath("Sounds/Tools_Sound/mixing");
                }

                pb.transform.DOScale(Vector3.zero, 0.2f).OnComplete(() => { pb.gameObject.SetActive(false); });

                go.GetComponent<BoxCollider2D>().enabled = false;
                drag.enabled = false;
                drag.transform.DOMoveX(drag.transform.position.x + 10, 0.5f).OnComplete(() =>
                {
                    AudioManager.Instance.PlaySoundEffect("Sounds/Tools_Sound/Star");
                    psForChocolate.transform.position = col.transform.position;
                    psForChocolate.Play();
                    // The bowl grows, then leaves 10 units right and 3 up; its scale is reset
                    // before OnNextStep brings in the moulds.
                    col.transform.DOScale(new Vector3(1.5f, 1.5f, 1.5f), 1f).OnComplete(() =>
                    {
                        col.transform
                            .DOMove(
                                new Vector3(col.transform.position.x + 10, col.transform.position.y + 3,
                                    col.transform.position.z), 0.5f).OnComplete(() =>
                            {
                                col.transform.localScale = Vector3.one;
                                OnNextStep();
                            });
                    });
                });
            }
        }
    }

    public void OnDropSugarPowder(GameObject go)
    {
        FingerScript.HideFinger(_finger.gameObject);
        go.GetComponent<SpriteDrag>().enabled = false;
        go.GetComponent<BoxCollider2D>().enabled = false;
        go.GetComponent<DynamicAsset>().url = "Stage5/zhizuo/sugar_2.png";
        OnDrop(go, psForSugar, sprSugarInBowl);
    }

    /// <summary>
    /// The mould's 1-based name is stored 0-based in the slot for the current fill, for example
    /// mould "3" at step 6 sets _chooseModel[1] to 2.
    /// </summary>
    public void OnModelClick(GameObject go)
    {
        if (_isDoingModel)
        {
            return;
        }

        _isDoingModel = true;
        // Stops all running mould tweens and disables every collider so no second mould can be
        // picked during the move.
        foreach (Transform t in models)
        {
            t.DOKill();
            t.localScale = Vector3.one;
            t.gameObject.GetComponent<BoxCollider2D>().enabled = false;
        }

        go.transform.DOMove(modelPos.position, 0.5f);
        go.transform.DOScale(new Vector3(1.5f, 1.5f, 1.5f), 0.5f).OnComplete(() =>
        {
            ModelMoveOut(go);
            ChocolateBowlMoveIn();
        });
        _chooseModel[_step - 5] = int.Parse(go.name) - 1;
    }

    /// <summary>
    /// Moulds are matched by name; the others slide 7.68 units right and get their colliders back
    /// when they arrive, while the picked one gets its collider back at once.
    /// </summary>
    public void ModelMoveOut(GameObject go)
    {
        foreach (Transform mod in models)
        {
            if (mod.name != go.name)
            {
                mod.DOMoveX(mod.position.x + 7.68f, 0.5f).OnComplete(() =>
                    {
                        mod.gameObject.GetComponent<BoxCollider2D>().enabled = true;
                    }
                );
            }
            else
            {
                mod.gameObject.GetComponent<BoxCollider2D>().enabled = true;
            }
        }
    }

    /// <summary>
    /// The bowl's current off-screen spot is saved in _colPos so OnDropChocolate can send it back
    /// there.
    /// </summary>
    public void ChocolateBowlMoveIn()
    {
        _colPos = col.transform.position;
        col.transform.DOMoveX(0f, 0.5f).OnComplete(() =>
        {
            FingerScript.doMoveFinger(_finger, col.transform.position,
                modelPos.position);
            col.gameObject.GetComponent<SpriteDrag>().enabled = true;
        });
    }

    /// <summary>
    /// Pour sequence: bowl to the pour point, tilt and fill the mould over one second, bowl out,
    /// filled mould to its display slot, then every mould is reset and the row is pushed off again
    /// before the next step.
    /// </summary>
    public void OnDropChocolate()
    {
        FingerScript.HideFinger(_finger.gameObject);
        col.gameObject.GetComponent<SpriteDrag>().enabled = false;
        col.transform.DOMove(cocoaPos.position, 0.5f).OnComplete(() =>
        {
            AudioManager.Instance.PlaySoundEffect("Sounds/Tools_Sound/chocolate pour");
            // The mould's child 0 is the chocolate fill, grown from zero scale to full size as the
            // bowl pours.
            models[_chooseModel[_step - 5]].GetChild(0).DOScale(Vector3.one, 1f).OnComplete(() =>
            {
                col.transform.DOMove(_colPos + new Vector3(10, 0), 0.5f).OnComplete(() =>
                {
                    // Uses _step - 5 before OnNextStep increments it, so the mould goes to the
                    // slot for this fill.
                    models[_chooseModel[_step - 5]].DOMove(modelsChoose[_step - 5].position, 0.5f).OnComplete(() =>
                    {
                        OnInitChocolateModel(modelsChoose[_step - 5].gameObject);
                        for (int i = 0; i < models.Length; i++)
                        {
                            models[i].gameObject.SetActive(false);
                            models[i].position = _modelsPosition[i];
                            models[i].localScale = Vector3.one;
                            models[i].GetChild(0).localScale = Vector3.zero;
                        }

                        modelParent.position = new Vector3(modelParent.position.x - 7.68f, modelParent.position.y,
                            modelParent.position.z);
                        OnNextStep();
                    });
                    // The bowl's rotation and dragging are restored right away, while the mould is
                    // still moving.
                    col.transform.localRotation = Quaternion.Euler(Vector3.zero);
                    col.gameObject.GetComponent<SpriteDrag>().enabled = true;
                });
            });
            psForChocolateDrop.Play();
            col.transform.DORotateQuaternion(cocoaPos.rotation, 1f).OnComplete(() => { });
        });
    }

    /// <summary>
    /// Converts the stored 0-based choice back to the 1-based mould number, for example a stored 2
    /// loads the images for mould 3.
    /// </summary>
    public void OnInitChocolateModel(GameObject go)
    {
        var modelNumber = _chooseModel[_step - 5] + 1;
        go.GetComponent<DynamicAsset>().url = GetModelString(modelNumber);
        go.transform.GetChild(0).gameObject.GetComponent<DynamicAsset>().url = GetChocolateString(modelNumber);
        go.transform.GetChild(0).localScale = Vector3.one;
        go.SetActive(true);
    }

    /// <summary>
    /// A second press is ignored; the choices are saved right away, before the lid, camera and
    /// character animations run.
    /// </summary>
    public void OnFinishClick()
    {
        if (_isFinishClicked)
        {
            return;
        }

        _isFinishClicked = true;

        ShowUIMask();
        btnFinish.transform.DOScale(Vector3.zero, 0.5f).OnComplete(() => { btnFinish.gameObject.SetActive(false); });
        ToolBarMoveOut(toolBar, false);
        Save();

        chocolateBoxCover.DOLocalMove(Vector3.zero, 2).OnComplete(() =>
        {
            chocolateBox.DOMove(chocolateBox.position + new Vector3(10, 0, 0), 0.5f).OnComplete(() =>
            {
                bg.DOScale(new Vector3(0.5f, 0.5f, 0.5f), 0.5f);
                // Returns the camera to the position saved in OnFoodStart and brings Kylie back
                // before the chat continues up to index 6.
                Camera.main.transform.DOMove(_cameraPos, 0.5f).OnComplete(() =>
                {
                    kylie.transform.DOMove(_kyliePos, 2).OnComplete(() =>
                    {
                        chat.SetMaxIndex(6);
                        chat.OnNext();
                    });
                });
            });
        });
    }

    /// <summary>
    /// Kylie walks 7.68 units left, reloads her appearance out of view, then walks back mirrored
    /// and faces forward again before the chat resumes with no practical index limit.
    /// </summary>
    public void OnChangeCloth()
    {
        kylieAnimator.speed = 1f;
        kylieAnimator.Play("kylie_walk");
        kylie.transform.DOMove(_kyliePos + new Vector3(-7.68f, 0f, 0f), 2).OnComplete(() =>
        {
            kylie.Load();
            kylie.UpdateKylie();
            kylie.transform.localScale = new Vector3(-1.6f, 1.6f, 1.6f);
            kylieAnimator.Play("kylie_walk");
            kylie.transform.DOMove(_kyliePos, 2).OnComplete(() =>
            {
                kylie.transform.localScale = new Vector3(1.6f, 1.6f, 1.6f);
                chat.SetMaxIndex(100);
                chat.OnNext();
            });
        });
    }

    /// <summary>
    /// Waits two seconds after the effect before leaving the stage.
    /// </summary>
    public void OnChatFinished()
    {
        AudioManager.Instance.PlaySoundEffect("Sounds/Tools_Sound/MagicWand");
        finishPs.Play();
        Invoke("Finish", 2f);
    }


    /// <summary>
    /// Kylie walks 7.68 units right; the camera position is saved before the camera moves to the
    /// work area, and its arrival runs OnNextStep case 0.
    /// </summary>
    public void OnFoodStart()
    {
        kylieAnimator.speed = 1f;
        kylieAnimator.Play("kylie_walk");
        kylie.transform.localScale = new Vector3(-1.6f, 1.6f, 1.6f);
        kylie.transform.DOMove(kylie.transform.position + new Vector3(7.68f, 0f, 0f), 2).OnComplete(() =>
        {
            kylie.transform.localScale = new Vector3(1.6f, 1.6f, 1.6f);
            bg.DOScale(Vector3.one, 0.5f);
            _cameraPos = Camera.main.transform.position;
            Camera.main.transform.DOMove(cameraPos.position, 0.5f).OnComplete(() => { OnNextStep(); });
        });
    }

    /// <summary>
    /// Records stage 5 as the last one played, then loads the Map scene.
    /// </summary>
    public void Finish()
    {
        CommonDef.SetLastStage(5);
        CommonDef.OnChangeScene("Map", "Stage5");
    }

    // Use this for initialization
    void Start()
    {
        // The base start runs before the module is entered and before Init records the positions.
        base.Start();
        ModuleManager.Instance.EnterModule("dailycare1.0_core_make_chocolate", false);
        Init();
    }

    /// <summary>
    /// Starts the opening walk-in of both characters.
    /// </summary>
    public void GameStart()
    {
        StartShow();
    }

    // Update is called once per frame
    void Update()
    {
        base.Update();
    }
}
