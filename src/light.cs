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
        // SetLoops(-1) repeats the fade to 0.5 forever. The OnComplete tween back to 1 is started
        // again on each loop completion.
        sp.DOColor(new Color(1, 1, 1, 0.5f), 0.5f).OnComplete(() =>
            {
                sp.DOColor(new Color(1, 1, 1, 1), 0.5f);
            }).SetLoops(-1);
    }
	// Update is called once per frame
	void Update () {
	
	}
}
