/*
 * While the object is dragged, shows sp through the Image's overrideSprite and activates its
 * second child. When the drag ends, it sets the override to the Image.sprite saved at drag start
 * and hides that child. Start hooks both handlers to the UGUIDrag on the same object.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class DragChangeTextureForSpoon : MonoBehaviour {

    private UGUIDrag _drag;
    public Sprite sp;
    private Sprite spSource;
    private GameObject _goSub;


    void Start()
    {
        _drag = gameObject.GetComponent<UGUIDrag>();
        _drag.OnBeginDragAction += OnBeginDrag;
        _drag.OnEndDragAction += OnEndDrag;

         _goSub = gameObject.transform.GetChild(1).gameObject;

    }

    public void OnBeginDrag(UGUIDrag drag, PointerEventData data)
    {
        spSource = gameObject.GetComponent<UnityEngine.UI.Image>().sprite;
        gameObject.GetComponent<UnityEngine.UI.Image>().overrideSprite = sp;

        _goSub.SetActive(true);
    }

    public void OnEndDrag(UGUIDrag drag, PointerEventData data)
    {
        gameObject.GetComponent<UnityEngine.UI.Image>().overrideSprite = spSource;

        _goSub.SetActive(false);

    }

    void Update()
    {
    }
}
