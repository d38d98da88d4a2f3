/*
 * Loops a heartbeat-like pulse on the object's scale forever: seven 0.5 second steps, 3.5 seconds
 * per cycle, scale x and y between 0.91 and 1.05 of the scale read at Start, ending at 1.0 so each
 * loop restarts without a jump; z is set to 1.
 */
using UnityEngine;
using DG.Tweening;

public class HeartBeatEffect : MonoBehaviour {
	// Use this for initialization
	void Start () {
		Sequence seq = DOTween.Sequence();
		Vector3 scale = transform.localScale;
		seq.Append(transform.DOScale(new Vector3(scale.x * 1.03f, scale.y * 1.03f, 1), 0.5f));
		seq.Append(transform.DOScale(new Vector3(scale.x * 0.95f, scale.y * 0.95f, 1), 0.5f));
		seq.Append(transform.DOScale(new Vector3(scale.x * 1.05f, scale.y * 1.05f, 1), 0.5f));
		seq.Append(transform.DOScale(new Vector3(scale.x * 0.91f, scale.y * 0.91f, 1), 0.5f));
		seq.Append(transform.DOScale(new Vector3(scale.x * 1.0f, scale.y * 1.0f, 1), 0.5f));
		seq.Append(transform.DOScale(new Vector3(scale.x * 0.92f, scale.y * 0.92f, 1), 0.5f));
		seq.Append(transform.DOScale(new Vector3(scale.x * 1.0f, scale.y * 1.0f, 1), 0.5f));
		seq.SetLoops(-1);
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
