/*
 * Runs a CD player toy in two stages. Dragging the CD into place snaps it to the centre, points
 * the finger hint at the power button and enables playing; after that, clicks toggle the song on
 * and off. While playing, two parts spin endlessly at one turn every 2 s. Stop kills those tweens
 * and resets both parts to zero rotation.
 */
using UnityEngine;
using DG.Tweening;

public class CDPlayer : MonoBehaviour {
    public Transform CD;
    public Transform subCD;
    public Transform center;
    public Transform centerPos;
    public GameObject stage;
    public Transform finger;
    public Transform power;

    Sequence _seq;
    Sequence _seqCenter;
    bool _isPlaying;
    /// <summary>
    /// _canPlay is set only once the CD has finished moving to the centre, so earlier Play calls do
    /// nothing.
    /// </summary>
    bool _canPlay;

    public void Play() {
        if (_isPlaying || !_canPlay)
            return;

        FingerScript.HideFinger(finger.gameObject);
        // The stage is told the music is ending 6 s after the last press of play, whether or not
        // Stop was called.
        CancelInvoke("PreStop");
        Invoke("PreStop", 6f);
        _isPlaying = true;
        AudioManager.Instance.PlayMusic("VO/Song/song");
        _seq = DOTween.Sequence();
        // Two 181-degree halves reaching 362 make one full turn in 2 s, and SetLoops(-1) repeats
        // it without end.
        _seq.Append(subCD.DORotate(new Vector3(0, 0, 181), 1f).SetEase(Ease.Linear));
        _seq.Append(subCD.DORotate(new Vector3(0, 0, 362), 1f).SetEase(Ease.Linear));
        _seq.OnComplete(()=> {
            subCD.rotation = Quaternion.Euler(new Vector3(0, 0, 0));
        });
        _seq.SetLoops(-1);
        _seqCenter = DOTween.Sequence();
        _seqCenter.Append(center.DORotate(new Vector3(0, 0, 181), 1f).SetEase(Ease.Linear));
        _seqCenter.Append(center.DORotate(new Vector3(0, 0, 362), 1f).SetEase(Ease.Linear));
        _seqCenter.OnComplete(()=> {
            center.rotation = Quaternion.Euler(new Vector3(0, 0, 0));
        });
        _seqCenter.SetLoops(-1);
    }

    public void PreStop() {
        stage.SendMessage("OnStopPlayMusic");
    }

    public void Stop() {
        if (!_isPlaying)
            return;

        _isPlaying = false;
        AudioManager.Instance.StopMusicByPath("VO/Song/song");

        // Kill(false) stops the loops where they are instead of jumping to their end, so the
        // rotations are reset explicitly afterwards.
        _seq.Kill(false);
        _seqCenter.Kill(false);
        subCD.rotation = Quaternion.Euler(new Vector3(0, 0, 0));
        center.rotation = Quaternion.Euler(new Vector3(0, 0, 0));
    }

    public void OnClick() {
        if (_isPlaying) {
            Stop();
        } else {
            Play();
        }
    }

    public void OnMoveCD() {
        FingerScript.HideFinger(finger.gameObject);
        CD.gameObject.GetComponent<BoxCollider2D>().enabled = false;
        CD.gameObject.GetComponent<SpriteDrag>().enabled = false;
        CD.DOMove(centerPos.position, 0.5f).OnComplete(()=>{
            FingerScript.doUpdownFinger(finger, power.position);
            _canPlay = true;
        });
    }
	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
