/*
 * Lets the player drag a bandage off the arm onto a plate. While dragged, the sprite is drawn in
 * GameLayer at order 1 and returns to Default at 0 on release. When the hover check reports a
 * collider named Plate, dragging stops and the arm bandage is hidden. The plate then fades in the
 * matching bandage image over 0.5 s, after which the scissors are told the step is finished.
 */
using UnityEngine;
using DG.Tweening;

public class ArmBangdage : MonoBehaviour {
    public SpriteRenderer bangdageOnPlate;
    public Harry harry;
    public Scissors sicssors;
    public GameObject finger;

    SpriteDrag _drag;

    public void OnHover(Collider2D[] cols) {
        // Every collider named Plate in the array runs the whole sequence again.
        foreach(var col in cols) {
            if (col.name == "Plate") {
                FingerScript.HideFinger(finger);
                gameObject.GetComponent<SpriteDrag>().enabled = false;
                harry.OnHideBangdageOnArm();
                bangdageOnPlate.gameObject.GetComponent<DynamicAsset>().url = "Stage1/bengdai/bengdai_" + harry.GetBangdageId() + ".png";
                bangdageOnPlate.DOColor(new Color(1, 1, 1, 1), 0.5f).OnComplete(()=> {
                    sicssors.SendMessage("OnScissorsFnished");
                });
            }
        }
    }
    // Use this for initialization
    void Start() {
        _drag = gameObject.GetComponent<SpriteDrag>();
        _drag.OnEndDragAction += OnEndDragAction;
        _drag.OnBeginDragAction += OnBeginDragAction;
    }

    void OnBeginDragAction(SpriteDrag obj) {
        gameObject.GetComponent<SpriteRenderer>().sortingLayerName = "GameLayer";
        gameObject.GetComponent<SpriteRenderer>().sortingOrder = 1;
    }

    void OnEndDragAction(SpriteDrag obj) {
        gameObject.GetComponent<SpriteRenderer>().sortingLayerName = "Default";
        gameObject.GetComponent<SpriteRenderer>().sortingOrder = 0;
    }


    // Update is called once per frame
    void Update() {

    }
}
