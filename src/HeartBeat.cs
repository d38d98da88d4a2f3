/*
 * Pops a heart widget into view and plays three timed heart beats, then tells the stage it is
 * done. Show scales the object up from zero and then calls OnStart, which plays two sounds and
 * raises _isStart. Update sees that flag on the next frame and starts the beat sequence once, with
 * _isPlayed keeping it from starting again.
 */
using UnityEngine;
using DG.Tweening;
public class HeartBeat : MonoBehaviour {

	public Transform heart;
	public DynamicAsset heartBeat;
	public StageBase stage;

	private bool _isStart = false;
	private bool _isPlayed = false;
	private int _beatCount = 0;

	void Start () {
	}

	public void Show()
	{
		transform.localScale = Vector3.zero;
		gameObject.SetActive(true);
		transform.DOScale(new Vector3(0.25f,0.25f,0.25f), 0.5f).OnComplete(delegate(){
			OnStart();
		});
	}

	public void Hide(Vector3 posDst)
	{
		transform.DOMove(posDst, 0.5f);
		transform.DOScale(Vector3.zero, 0.5f).OnComplete(delegate(){
			gameObject.SetActive(false);
		});
	}
	public void OnStart()
	{
		AudioManager.Instance.PlaySoundEffect("Sounds/Tools_Sound/note_fa");
		AudioManager.Instance.PlaySoundEffect("Sounds/Tools_Sound/note_fa",1,3.3f);
		_isStart = true;
	}

	public void PlayHeatBeatAnim()
	{
		var seq = DOTween.Sequence();
		// Each beat grows the heart for 0.3 s, then shrinks it for 1.9 s, then waits 1 s.
		seq.Append(heart.DOScale(new Vector3(1.2f, 1.2f, 1.2f), 0.3f).OnComplete(delegate(){
			AudioManager.Instance.PlaySoundEffect("Sounds/Tools_Sound/HEART1");
		}));
		seq.Append(heart.DOScale(Vector3.one, 1.9f).OnComplete(delegate(){
			// The image is picked from the count before it is incremented, so beats 0, 1 and 2
			// show 75, 77 and 76; at a count of 3 the endless loop is killed without completing
			// and OnHeatBeatFinish is sent.
			heartBeat.url = getBeatCountString();
			_beatCount++;
			if(_beatCount >= 3)
			{
				seq.Kill(false);
				stage.SendMessage("OnHeatBeatFinish");
			}
		}));
		seq.AppendInterval(1);
		seq.SetLoops(-1);
	}

	public string getBeatCountString()
	{
		// Any count outside 0 to 2 falls back to the first image.
		string result = "Stage1/tools/75.png";
		switch(_beatCount)
		{
		case 0:
			result = "Stage1/tools/75.png";
			break;
		case 1:
			result = "Stage1/tools/77.png";
			break;
		case 2:
			result = "Stage1/tools/76.png";
			break;
		}
		return result;
	}

	void Update () {
		if(_isStart && !_isPlayed)
		{
			_isPlayed = true;
			PlayHeatBeatAnim();
		}
	}
}
