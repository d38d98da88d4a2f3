/*
 * Drives a two-phase shave with a dragged razor. On each frame while dragging, the screen point
 * under triggerPos is painted. In the first phase the bubble layer is painted and its checker's
 * progress is shown on a slider until it reaches 0.9. In the second phase the bubble painter
 * erases and the razor layer is painted until the razor checker reaches 0.9. The stage is told by
 * SendMessage when the second phase starts and when it ends.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class Razor : MonoBehaviour
{
    public Transform triggerPos;
    public StageBase stage;
    private UGUIDrag _drag;
    public RenderTexturePainter painterRazor;
    public PaintCompleteChecker chekerRazor;
    public RenderTexturePainter painterBubble;
    public PaintCompleteChecker chekerBubble;
    public Slider pb;
    private bool _isBubbleFinished,_isStartBubble,_isShowSlider;
    // Use this for initialization
    void Start()
    {
        // Needs a UGUIDrag on the same object; Update reads it on every frame.
        _drag = gameObject.GetComponent<UGUIDrag>();

    }

    // Update is called once per frame
    void Update()
    {
        if (_drag.isDragging)
        {
            if (_isBubbleFinished)
            {
                if (!_isStartBubble)
                {
                    _isStartBubble = true;
                    stage.SendMessage("StartBubble");
                }
                // A new play is started only when the lookup returns null, which keeps the sound
                // from restarting every frame.
                if (AudioManager.Instance.GetMusicByPath("Sounds/Tools_Sound/swab(maojin)") == null)
                    AudioManager.Instance.PlayMusic("Sounds/Tools_Sound/swab(maojin)", 1, false, false);
                painterBubble.ClickDraw(Camera.main.WorldToScreenPoint(triggerPos.position));
                painterRazor.ClickDraw(Camera.main.WorldToScreenPoint(triggerPos.position));
                chekerRazor.ClickDraw(Camera.main.WorldToScreenPoint(triggerPos.position));
                // Only the razor checker's progress decides when the task ends.
                if (chekerRazor.Progress >= 0.9f)
                {
                    painterRazor.ShowScribbleComplete();
                    painterBubble.ShowScribbleComplete();
                    // Ending the drag and disabling it stops further input.
                    _drag.OnEndDrag(null);
                    _drag.enabled = false;
                    stage.SendMessage("RazorFinish");
                }
            }
            else
            {
                // The slider pops in over 0.1 s, but only on the first drag of the bubble phase.
                if (!_isShowSlider)
                {
                    _isShowSlider = true;
                    pb.transform.localScale = Vector3.zero;
                    pb.gameObject.SetActive(true);
                    pb.transform.DOScale(Vector3.one, 0.1f);
                }
                if (AudioManager.Instance.GetMusicByPath("Sounds/Tools_Sound/shampoo_use") == null)
                    AudioManager.Instance.PlayMusic("Sounds/Tools_Sound/shampoo_use", 1, false, false);
                painterBubble.ClickDraw(Camera.main.WorldToScreenPoint(triggerPos.position));
                chekerBubble.ClickDraw(Camera.main.WorldToScreenPoint(triggerPos.position));
                pb.value = chekerBubble.Progress;
                if (chekerBubble.Progress >= 0.9f)
                {
                    _isBubbleFinished = true;
                    pb.value = 1;
                    pb.transform.DOScale(Vector3.zero, 0.1f).OnComplete(delegate () {
                        pb.gameObject.SetActive(false);
                    });
                    painterBubble.ShowScribbleComplete();
                    // From here on, bubble painting erases, so the razor wipes the foam away.
                    painterBubble.isErase = true;
                    _drag.OnEndDrag(null);
                    // The drag is ended and the sprite changes to the razor, so the next phase
                    // needs a new drag.
                    _drag.gameObject.GetComponent<Image>().overrideSprite = Resources.Load<Sprite>("UI/lv4/razor");
                }
            }
        }
    }
}
