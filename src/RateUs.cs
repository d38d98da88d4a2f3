/*
 * A rate-us popup that grows to half scale. Its rate button records the rating through
 * UnlockManager, opens the platform's rating request, and then destroys the popup after a 0.5 s
 * shrink.
 */
using DG.Tweening;
using UnityEngine;

public class RateUs : MonoBehaviour {
    public Transform content;
    public GameObject[] text, btn;
	public void OnClickRateUs()
    {
        if (this.enabled)
        {
			UnlockManager.instance.SaveRateused ();
	        PluginManager.Instance.internalSDk.rateUs();
            Close();
        }

    }
    public void Close()
    {
        content.DOScale(Vector3.zero, 0.5f).OnComplete(delegate () { Destroy(gameObject); });
    }

    public void Show()
    {
        content.localScale = Vector3.zero;
        gameObject.SetActive(true);
		content.DOScale(new Vector3 (.5f,.5f,.5f), 0.5f);
    }

	/// <summary>
	/// Swaps the first text and button for the second ones; both arrays need at least two entries.
	/// </summary>
	public void OnWhyClick()
	{
		text [0].SetActive (false);
		text [1].SetActive (true);
		btn [0].SetActive (false);
		btn [1].SetActive (true);
	}
    // Use this for initialization
    void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}
}
