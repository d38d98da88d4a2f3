/*
 * Gives a UI element a squash-and-stretch press. A pointer click always plays the button sound,
 * then starts the bounce sequence unless one is already running. Listeners in onClick are invoked
 * only after the bounce completes.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using DG.Tweening;

public class UIButton : MonoBehaviour, IPointerClickHandler
{

    private GameObject _goContent;
   
    private Button _button;

    private bool _isPlaying = false;
    [SerializeField]
    protected UnityEvent _onClick = new UnityEvent();
    public UnityEvent onClick { get { return _onClick; } }

    public Sequence OnClick()
    {
        Sequence seque = DOTween.Sequence();
        // Every target is computed from localScale at the time of the call, not chained. From
        // scale 1, the steps go to 0.92/0.94, 1.02/1.04, 0.82/0.84, 1.12/1.14 and back to 1, 0.5 s
        // in all, with z always set to 1.
        seque.Append(this.transform.DOScale(new Vector3(this.transform.localScale.x * 0.92f, this.transform.localScale.y * 0.94f, 1.0f), 0.1f));
        seque.Append(this.transform.DOScale(new Vector3(this.transform.localScale.x * 1.02f, this.transform.localScale.y * 1.04f, 1.0f), 0.1f));
        seque.Append(this.transform.DOScale(new Vector3(this.transform.localScale.x * 0.82f, this.transform.localScale.y * 0.84f, 1.0f), 0.1f));
        seque.Append(this.transform.DOScale(new Vector3(this.transform.localScale.x * 1.12f, this.transform.localScale.y * 1.14f, 1.0f), 0.1f));
        seque.Append(this.transform.DOScale(new Vector3(this.transform.localScale.x * 1.0f, this.transform.localScale.y * 1.0f, 1.0f), 0.1f));
        return seque;
    }
    public void OnPointerClick(PointerEventData eventData)
    {
        Debug.Log("OnPointerClick");
        AudioManager.Instance.PlaySoundEffect("Sounds/UI/button_common", 1F);
        // A click during the 0.5 s bounce still plays the sound but is otherwise dropped, so
        // onClick never fires twice for overlapping clicks.
        if (_isPlaying)
        {
            return;
        }
        _isPlaying = true;
        OnClick().OnComplete(() =>
        {
            _onClick.Invoke();
            _isPlaying = false;
        });
    }
	// Use this for initialization
	void Start () 
    {
        
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
