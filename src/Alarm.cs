/*
 * Runs a ten-second countdown animation. The minute hand sweeps for 5 s, snaps to exactly 180
 * degrees, then sweeps back to 0 in another 5 s. The body then wobbles through five 0.2 s scale
 * steps while the ticking loop is swapped for a completion sound. Play returns the 11 s hour-hand
 * tween so a caller can attach to its completion.
 */
using UnityEngine;
using DG.Tweening;

public class Alarm : MonoBehaviour {
    public Transform minuteHand;
    public Transform hourHand;
    public float totalWaitTime = 10;

    public Tweener Play() {
        AudioManager.Instance.PlayMusic("Sounds/Tools_Sound/clock", 1f, true);
        

        minuteHand.DORotate(new Vector3(0, 0, 181), 5f).SetEase(Ease.Linear).OnComplete(()=> {
            minuteHand.rotation = Quaternion.Euler(new Vector3(0, 0, 180));
            minuteHand.DORotate(new Vector3(0, 0, 0), 5f).SetEase(Ease.Linear).OnComplete(()=> {
                Sequence s = DOTween.Sequence();
                s.Append(transform.DOScale(new Vector3(0.92f, 0.9f, 1f), 0.2f));
                s.Append(transform.DOScale(new Vector3(1.02f, 1.08f, 1f), 0.2f));
                s.Append(transform.DOScale(new Vector3(0.88f, 0.84f, 1f), 0.2f));
                s.Append(transform.DOScale(new Vector3(1.13f, 1.12f, 1f), 0.2f));
                s.Append(transform.DOScale(new Vector3(1f, 1f, 1f), 0.2f));

                AudioManager.Instance.StopMusicByPath("Sounds/Tools_Sound/clock");
                AudioManager.Instance.PlaySoundEffect("Sounds/Tools_Sound/progress_bar");
            });
        });


        return hourHand.DORotate(new Vector3(0, 0, -30), 11f);
    }
    // Use this for initialization
    void Start() {
    }

    // Update is called once per frame
    void Update() {

    }
}
