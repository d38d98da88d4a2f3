/*
 * Drives a blood-pressure bulb minigame. Show pops the gauge in to half scale, then a finger hint
 * points at the bulb and touches are accepted. Each accepted touch squeezes the bulb and swings
 * the needle for 1.2 s. After the third completed squeeze the stage receives OnBloodPressureFinish
 * and further touches are ignored.
 */
using UnityEngine;
using DG.Tweening;

public class BloodPressure : MonoBehaviour {
    /// <summary>
    /// _isStart opens input after the pop-in and closes it after the third squeeze; _isPlaying
    /// blocks touches during the 1.2 s animation.
    /// </summary>
    bool _isStart;
    int _touchTime;
    public Transform ball;
    public Transform hand;
    public Transform finger;
    bool _isPlaying;
    public StageBase stage;

    public void Show() {
        transform.localScale = Vector3.zero;
        gameObject.SetActive(true);

        transform.DOScale(new Vector3(0.5f, 0.5f, 0.5f), 0.5f).OnComplete(()=> {
            OnStart();
        });
    }

    public void Hide(Vector3 posDst) {

        // Moving and shrinking run together over 0.5 s, so the gauge appears to fly into posDst.
        transform.DOMove(posDst, 0.5f);
        transform.DOScale(Vector3.zero, 0.5f).OnComplete(()=> {
            gameObject.SetActive(false);
        });
    }
    void OnStart() {
        FingerScript.doUpdownFinger(finger, ball.transform.position);
        _isStart = true;
    }
	// Use this for initialization
	void Start () {
	}

    public void OnBallTouch() {
        if (!_isStart || _isPlaying)
            return;

        FingerScript.HideFinger(finger.gameObject);
        _isPlaying = true;
        AudioManager.Instance.PlaySoundEffect("Sounds/Tools_Sound/11777_SFX");
        AudioManager.Instance.PlaySoundEffect("Sounds/Tools_Sound/11778_SFX", 1, 0.2f);
        Sequence ballSequence = DOTween.Sequence();
        ballSequence.Append(ball.DOScaleX(0.6f, 0.2f));
        ballSequence.Append(ball.DOScaleX(1.1f, 0.2f));
        ballSequence.Append(ball.DOScaleX(0.75f, 0.2f));
        ballSequence.Append(ball.DOScaleX(1f, 0.2f));
        ballSequence.Append(ball.DOScaleX(0.85f, 0.2f));
        ballSequence.Append(ball.DOScaleX(1f, 0.2f)).OnComplete(()=> {
            _touchTime++;
            _isPlaying = false;
            // The count rises only when a squeeze finishes, so touches during an animation never
            // count.
            if (_touchTime >= 3) {
                stage.SendMessage("OnBloodPressureFinish");
                _isStart = false;
            }
        });

        // Runs alongside the bulb sequence in six 0.2 s steps, the same 1.2 s, and settles at 150
        // degrees.
        Sequence needleSequence = DOTween.Sequence();
        needleSequence.Append(hand.DORotate(new Vector3(0, 0, 129), 0.2f));
        needleSequence.Append(hand.DORotate(new Vector3(0, 0, 161), 0.2f));
        needleSequence.Append(hand.DORotate(new Vector3(0, 0, 140), 0.2f));
        needleSequence.Append(hand.DORotate(new Vector3(0, 0, 159), 0.2f));
        needleSequence.Append(hand.DORotate(new Vector3(0, 0, 144), 0.2f));
        needleSequence.Append(hand.DORotate(new Vector3(0, 0, 150), 0.2f));
    }

	// Update is called once per frame
	void Update () {
	
	}
}
