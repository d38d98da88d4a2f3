/*
 * A confirmation popup for resetting progress: Yes resets CommonDef and then the map, and both
 * answers shrink the panel over 0.5 s before deactivating it.
 */
using UnityEngine;
using DG.Tweening;

public class ResetBox : MonoBehaviour
{
    public Transform content;
    public Map map;
    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    public void OnYesClick()
    {
        CommonDef.Reset();
        map.Reset();
        Hide();
    }

    public void OnClose()
    {
        Hide();
    }
    public void Show()
    {
        content.localScale = Vector3.zero;
        gameObject.SetActive(true);
        content.DOScale(Vector3.one, 0.5f);
    }

    public void Hide()
    {
        content.DOScale(Vector3.zero, 0.5f).OnComplete(delegate () { gameObject.SetActive(false); });
    }
}
