/*
 * Shows a pop-up over a target object and plays a squeeze on its first click. The squeeze swaps
 * the image and grows it over 1 s, then reports the target to the stage through OnAcneBoom and
 * shrinks the pop-up away. Show resets the click guard, so each Show allows exactly one squeeze.
 */
using UnityEngine;
using DG.Tweening;

public class AcneView : MonoBehaviour {

    bool _isStart = false;
    public GameObject hand;
    public DynamicAsset acneAsset;
    public GameObject stage;
    GameObject _go;

    void Start () {
	}
	

    public void Show(GameObject go) {
        _isStart = false;
        _go = go;
        acneAsset.url = "Stage4/tools/acne_0.png";
        transform.position = _go.transform.position;
        transform.localScale = Vector3.zero;
        gameObject.SetActive(true);
        transform.DOScale(new Vector3(1.5f, 1.5f, 1.5f), 0.5f);
    }

    public void hide() {
        transform.DOScale(Vector3.zero, 0.5f).OnComplete(()=> {
            gameObject.SetActive(false);
        });
    }

    public void OnPointerClick() {
        Debug.Log("OnPointerClick");
        // Further clicks are ignored until the next Show.
        if (_isStart)
            return;

        _isStart = true;

        AudioManager.Instance.PlaySoundEffect("Sounds/Tools_Sound/Tube Squeeze");
        acneAsset.url = "Stage4/tools/acne_3.png";
        acneAsset.transform.localScale = Vector3.zero;
        acneAsset.transform.DOScale(Vector3.one, 1f).OnComplete(()=> {
            stage.SendMessage("OnAcneBoom", _go);
            hide();
        });
    }
	
	void Update () {
	
	}
}
