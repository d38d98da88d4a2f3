/*
 * Runs the cut animation for the stage 1 scissors. StartMoveOutBangdage flies the scissors to
 * Harry's head and sweeps them across while the blade in items[0] snaps open and shut. It then
 * tells Harry which cut was made, reveals the next plate sprite and, after the fade, reports back
 * to the Scissors object. _bangdageMovedOut links these steps: it picks the plate slot, and adding
 * one to it gives the cut number sent to Harry. The SpriteDrag stays disabled from the start of
 * the run until the plate fade ends.
 */
using UnityEngine;
using DG.Tweening;

/// <summary>
/// Stage 1 scissors: each cut moves the next bandage onto the plate. Three cuts are expected, one
/// for each of Harry's head bandages (indices 0 to 2).
/// </summary>
public class SubScissors : MonoBehaviour {

    /// <summary>
    /// Each slot is revealed by fading it to opaque white, one per completed cut, in index order.
    /// </summary>
    public SpriteRenderer[] bangdageOnPlate;
    public DynamicAsset bangdageOnScissors;
    public Scissors sicssors;
    public Harry harry;
    public Transform harryHeadPos;
    private SpriteDrag _drag;

    /// <summary>
    /// Counts completed cuts. It rises only inside the cut sequence, never in OnHover.
    /// </summary>
    private int _bangdageMovedOut = 0;

    public Transform[] items;

    /// <summary>
    /// While the scissors touch the "Bandage" collider, Harry is told the cut number that is still
    /// to come, so for the first cut he receives 1.
    /// </summary>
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
        }
    }

    /// <summary>
    /// Moves the scissors to pos and shows them, then runs the full cut with dragging off so the
    /// player can't move them during the animation.
    /// </summary>
    public void StartMoveOutBangdage(Vector3 pos)
    {
        transform.position = pos;
        this.gameObject.SetActive(true);
        _drag.enabled = false;
        // The scissors first travel 0.5 s to a point 1.2 units right of the head. Then, over 1.2
        // s, they sweep to 0.5 units left of it while the blade animates.
        transform.DOMove(harryHeadPos.position + new Vector3(1.2f, 0, 0), 0.5f).OnComplete(() =>
            {
                Sequence seque = DOTween.Sequence();
                AudioManager.Instance.PlaySoundEffect("Sounds/Tools_Sound/scissors_use", 1f, 0);
                transform.DOMove(harryHeadPos.position + new Vector3(-0.5f, 0, 0), 1.2f);
                seque.Append(items[0].transform.DORotate(new Vector3(0, 0, 106.644f),0.2f));
                seque.Append(items[0].transform.DORotate(new Vector3(0, 0, 90f), 0.2f));
                seque.Append(items[0].transform.DORotate(new Vector3(0, 0, 106.644f),0.2f));
                seque.Append(items[0].transform.DORotate(new Vector3(0, 0, 90f), 0.2f));
                seque.Append(items[0].transform.DORotate(new Vector3(0, 0, 106.644f),0.2f));
                seque.Append(items[0].transform.DORotate(new Vector3(0, 0, 90f), 0.2f));

                // Both sequences start in the same frame and drive items[0]'s rotation together.
                // seque1 has six 0.2 s steps, 1.2 s in all, which matches the sweep, and its
                // OnComplete carries the flow on.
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
                            harry.OnBandageOnHeadCut(_bangdageMovedOut + 1);
                        }

                        // The plate index is read before the increment below, so the fade callback
                        // sees the value that was already incremented. After cut 3 it is 3, which
                        // sends OnScissorsFnished.
                        bangdageOnPlate[_bangdageMovedOut].DOColor(new Color(1, 1, 1, 1), 0.5f).OnComplete(() =>
                        {
                            this.gameObject.SetActive(false);
                            _drag.enabled = true;
                            if (_bangdageMovedOut >= 3)
                            {
                                sicssors.SendMessage("OnScissorsFnished");
                            }
                            else
                                sicssors.SendMessage("OnStepFinished");
                        });
                        // The increment runs as soon as the 0.5 s fade starts. On cut 2, for
                        // example, Harry gets 2, plate[1] fades in, the counter becomes 2 and, as
                        // that is below 3, the fade callback sends OnStepFinished.
                        _bangdageMovedOut++;
                    });
            });
    }
	void Start () {
        // Caches the SpriteDrag that the cut sequence turns off and back on.
        _drag = this.gameObject.GetComponent<SpriteDrag>();
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
