using UnityEngine;
using DG.Tweening;

/// <summary>
/// Pulses the sprite's alpha between 0.5 and 1 for as long as it exists.
/// </summary>
public class light : MonoBehaviour {

	// Use this for initialization
	void Start () {
       
        OnChange();
	}

    public void OnChange()
    {
        SpriteRenderer sp = this.gameObject.GetComponent<SpriteRenderer>();
        // SetLoops(-1, Yoyo) fades to 0.5 and back to 1 forever. An endless tween never completes,
        // so the OnComplete tween back to 1 does not run.
        sp.DOColor(new Color(1, 1, 1, 0.5f), 0.5f).OnComplete(() =>
            {
                sp.DOColor(new Color(1, 1, 1, 1), 0.5f);
            }).SetLoops(-1, LoopType.Yoyo);
    }
	// Update is called once per frame
	void Update () {
	
	}
}
