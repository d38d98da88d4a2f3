/*
 * Handles the stage 2 scissors, which have two ways to put a bandage on the plate, both sharing
 * the _bangdageMovedOut counter. In OnHover, dropping the scissors on the "Plate" collider while
 * the carried bandage sprite is fully opaque fades that sprite out and the next plate slot in.
 * When the fade ends, it reports OnStepFinished or OnScissorsFnished to the Scissors object and
 * hides itself. StartMoveOutBangdage plays the same fly-and-snip animation as stage 1, then calls
 * Harry's OnBeltMoveOut, reveals a plate slot and sends OnScissorsFinish. Plate slot 1 takes its
 * image from Harry's bandage id before it is shown.
 */
using UnityEngine;
using DG.Tweening;

public class SubScissorsForStageTwo : MonoBehaviour {

    public SpriteRenderer[] bangdageOnPlate;
    public DynamicAsset bangdageOnScissors;
    public Scissors sicssors;
    public Harry harry;
    public Transform harryHeadPos;
    public Transform[] items;
    private SpriteDrag _drag;
    /// <summary>
    /// The next plate slot to reveal. Both the drop path and the cut path advance it.
    /// </summary>
    private int _bangdageMovedOut = 0;
    public void OnHover(Collider2D[] cols)
    {
        foreach (Collider2D col in cols)
        {
            if (col.name == "Bandage" )
            {
                if (harry != null)
                {
                    harry.OnBandageOnHeadCut(_bangdageMovedOut + 1);
                }
            }
            else if (col.name == "Plate")
            {
                // The comparison is exact, so a partly faded bandage does not count. Once the
                // fade-out has begun, later hover calls find alpha below 1 and do nothing.
                if (bangdageOnScissors.gameObject.GetComponent<SpriteRenderer>().color.a == 1)
                {
                    _drag.enabled = false;
                    if (_bangdageMovedOut == 1)
                    {
                        // Slot 1 loads "Stage1/bengdai/bengdai_" plus Harry's bandage id plus
                        // ".png", so it shows the bandage Harry is actually wearing.
                        bangdageOnPlate[_bangdageMovedOut].gameObject.GetComponent<DynamicAsset>().url = "Stage1/bengdai/bengdai_" + harry.GetBangdageId() + ".png";
                    }
                    bangdageOnScissors.gameObject.GetComponent<SpriteRenderer>().DOColor(new Color(1, 1, 1, 0f), 0.5f).OnComplete(() =>
                    {
                        _drag.enabled = true;
                        // The counter is incremented before this callback runs. A first drop takes
                        // it from 0 to 1 and sends OnStepFinished, and a second drop takes it from
                        // 1 to 2 and sends OnScissorsFnished.
                        if (_bangdageMovedOut >= 2)
                        {
                            sicssors.SendMessage("OnScissorsFnished");
                        }
                        else
                            sicssors.SendMessage("OnStepFinished");
                        this.gameObject.SetActive(false);
                    });
                    bangdageOnPlate[_bangdageMovedOut].DOColor(new Color(1, 1, 1, 1), 0.5f);
                    _bangdageMovedOut++;
                }
            }
        }
    }
    /// <summary>
    /// Uses the same timing as the stage 1 cut, a 0.5 s approach and then a 1.2 s sweep with the
    /// blade snipping, but Harry is told that the belt is moved out rather than given a cut number.
    /// </summary>
    public void StartMoveOutBangdage(Vector3 pos)
    {
        transform.position = pos;
        this.gameObject.SetActive(true);
        _drag.enabled = false;
        transform.DOMove(harryHeadPos.position + new Vector3(1.2f, 0, 0), 0.5f).OnComplete(() =>
        {
            Sequence seque = DOTween.Sequence();
            AudioManager.Instance.PlaySoundEffect("Sounds/Tools_Sound/scissors_use", 1f, 0);
            transform.DOMove(harryHeadPos.position + new Vector3(-0.5f, 0, 0), 1.2f);
            seque.Append(items[0].transform.DORotate(new Vector3(0, 0, 106.644f), 0.2f));
            seque.Append(items[0].transform.DORotate(new Vector3(0, 0, 90f), 0.2f));
            seque.Append(items[0].transform.DORotate(new Vector3(0, 0, 106.644f), 0.2f));
            seque.Append(items[0].transform.DORotate(new Vector3(0, 0, 90f), 0.2f));
            seque.Append(items[0].transform.DORotate(new Vector3(0, 0, 106.644f), 0.2f));
            seque.Append(items[0].transform.DORotate(new Vector3(0, 0, 90f), 0.2f));

            Sequence seque1 = DOTween.Sequence();
            seque1.Append(items[0].transform.DORotate(new Vector3(0, 0, 81.826f), 0.2f));
            seque1.Append(items[0].transform.DORotate(new Vector3(0, 0, 90f), 0.2f));
            seque1.Append(items[0].transform.DORotate(new Vector3(0, 0, 81.826f), 0.2f));
            seque1.Append(items[0].transform.DORotate(new Vector3(0, 0, 90f), 0.2f));
            seque1.Append(items[0].transform.DORotate(new Vector3(0, 0, 81.826f), 0.2f));
            seque1.Append(items[0].transform.DORotate(new Vector3(0, 0, 90f), 0.2f)).OnComplete(() =>
            {
                if (harry != null)
                {
                    harry.OnBeltMoveOut();
                }
                // The same slot 1 rule as the drop path applies, so slot 1 shows Harry's bandage
                // whichever path reaches it.
                if (_bangdageMovedOut == 1)
                {
                    bangdageOnPlate[_bangdageMovedOut].gameObject.GetComponent<DynamicAsset>().url = "Stage1/bengdai/bengdai_" + harry.GetBangdageId() + ".png";
                }
                bangdageOnPlate[_bangdageMovedOut].DOColor(new Color(1, 1, 1, 1), 0.5f).OnComplete(() =>
                {
                    this.gameObject.SetActive(false);
                    _drag.enabled = true;
                    // This path always ends with OnScissorsFinish and never checks the counter.
                    sicssors.SendMessage("OnScissorsFinish");
                });
                _bangdageMovedOut++;
            });
        });
    }
    void Start()
    {
       
        // Caches the SpriteDrag that both paths turn off and back on.
        _drag = this.gameObject.GetComponent<SpriteDrag>();
    }

    // Update is called once per frame
    void Update()
    {

    }
}
