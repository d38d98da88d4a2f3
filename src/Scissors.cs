/*
 * Scissors dragged over a collider named Bandage start cutting: a sub-controller moves the bandage
 * out, the plate slides in and dragging pauses. OnStepFinished resumes dragging and slides the
 * plate away, while OnScissorsFinish locks dragging and points the finger hint from harry.shigao
 * to the plate.
 */
using UnityEngine;
using DG.Tweening;

public class Scissors : MonoBehaviour
{
    public StageBase stage;
    public SubScissors sub; 
    public Transform plate;
    public Harry harry;
    public float xOffset;
    public Transform finger;
    public SubScissorsForStageTwo subForTwo;
    private bool _isStarted;
    private UGUIDrag _drag;
    // Use this for initialization
    void Start()
    {
        _drag = gameObject.GetComponent<UGUIDrag>();
    }

    public void OnHover(Collider2D[] cols)
    {
        foreach (Collider2D col in cols)
        {
            if (col.name == "Bandage")
            {
                // sub takes priority; subForTwo is used only when sub is unset.
                if (sub != null)
                {
                    sub.StartMoveOutBangdage(this.transform.position);
                }
                else if(subForTwo!=null)
                {
                    subForTwo.StartMoveOutBangdage(this.transform.position);
                }
                if (!plate.gameObject.activeSelf)
                    plate.gameObject.SetActive(true);
                plate.DOMoveX(xOffset, 0.5f);
                _drag.OnEndDrag(null);
                _drag.enabled = false;
                // StartScissors is sent to the stage only on the first bandage hit.
                if (!_isStarted)
                {
                    _isStarted = true;
                    stage.SendMessage("StartScissors");
                }
            }
        }
    }

    public void OnStepFinished()
    {
        _drag.enabled = true;
        // The plate returns to x 23.04, the same place OnScissorsFnished sends it.
        plate.DOMoveX(23.04f, 0.5f);
    }

    public void OnScissorsFinish()
    {
        _drag.enabled = false;
        // Enabling this collider makes the next target clickable, and the finger then shows the
        // move from it to the plate.
        harry.shigao.GetComponent<BoxCollider2D>().enabled = true;
        FingerScript.doMoveFinger(finger, harry.shigao.transform.position, plate.position, 1.4f);
    }

    public void OnScissorsFnished()
    {
        stage.SendMessage("OnScissorsFnished");
        plate.DOMoveX(23.04f, 0.5f);
    }
	
	// Update is called once per frame
	void Update () {
	
	}
}
