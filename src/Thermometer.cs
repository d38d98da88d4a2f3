/*
 * Runs a timed thermometer reading. Show scales the object in from zero, then OnStart plays a
 * sound and starts a timer. Update widens the sprite mask in step with elapsed time, then plays a
 * short wobble and, 1 s later, sends OnThermometerFinish to the stage. Hide moves and shrinks the
 * object to a point and then deactivates it.
 */
using UnityEngine;
using DG.Tweening;

public class Thermometer : MonoBehaviour {
    public float fTotalTime = 0.6f;

    public SpriteMask mask;

    public StageBase stage;

    public GameObject goTool;
    private float _passTime = 0;
    private bool _isStart = false;

    public void Show()
    {
        this.transform.localScale = Vector3.zero;
        this.gameObject.SetActive(true);
        this.transform.DOScale(new Vector3(0.5f, 0.5f, 0.5f), 0.5f).OnComplete(() =>
        {
            OnStart();
        });
    }

    /// <summary>
    /// Resetting _passTime lets the reading run again from an empty mask.
    /// </summary>
    public void OnStart()
    {
        AudioManager.Instance.PlaySoundEffect("Sounds/Tools_Sound/27488_SFX", 1, 0);
        _passTime = 0;
        _isStart = true;
    }

    public void Hide(Vector3 posDst)
    {
        this.transform.DOMove(posDst, 0.5f);
        this.transform.DOScale(Vector3.zero, 0.5f).OnComplete(() =>
        {
           
            this.gameObject.SetActive(false);
        });
    }
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	    if (_isStart)
	    {
	        _passTime += Time.deltaTime;
            if (_passTime / fTotalTime >= 1)
            {
                _isStart = false;
                Sequence sequence = DOTween.Sequence();

                sequence.Append(this.transform.DOScale(new Vector3(0.45f, 0.41f, 0.5f), 0.2f));
                sequence.Append(this.transform.DOScale(new Vector3(0.55f, 0.51f, 0.5f), 0.2f));
                sequence.Append(this.transform.DOScale(new Vector3(0.46f, 0.47f, 0.5f), 0.2f));
                sequence.Append(this.transform.DOScale(new Vector3(0.51f, 0.61f, 0.5f), 0.2f));
                sequence.Append(this.transform.DOScale(new Vector3(0.5f, 0.5f, 0.5f), 0.2f));
                // The 1 s delay equals the five 0.2 s wobble steps, so the stage hears of the
                // finish as the wobble settles.
                Invoke("OnSendFinish", 1.0f);
            }
            // The width is set after the check, so the last frame overshoots a little. With
            // fTotalTime 0.6 and _passTime 0.62, the width is 0.62 / 0.6 × 3.3 ≈ 3.41.
            mask.maskSize.width = (_passTime / fTotalTime) * 3.3f;

            Debug.Log("mask.maskSize.width:" + mask.maskSize.width);
	    }
	}

    public void OnSendFinish()
    {

        stage.SendMessage("OnThermometerFinish");
                     
    }
}
