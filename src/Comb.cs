/*
 * Drives the hair-combing step: while the comb hovers over a collider named Hair, each OnComb call
 * adds the frame's deltaTime, and after combTime seconds in total the comb is disabled, Harry's
 * hair is marked done and the stage gets OnCombFinished. The first hover with no style chosen asks
 * the stage to show the hair chooser.
 */
using UnityEngine;

public class Comb : MonoBehaviour {

    private int _hairStyle = -1;
    private bool _isShowHairChooseView;
    private UGUIDrag _drag;
    public UGUIDrag dragForComb;
    private float _combTimePass;
    public float combTime = 3f;
    public GameObject goStage2;
    public Harry harry;
    private bool _combFinished;
	// Use this for initialization
	void Start () {
        _drag = gameObject.GetComponent<UGUIDrag>();
	}

    public void OnHover(Collider2D[] cols)
    {

        foreach(var col in cols)
        {
            if(col.name == "Hair")
            {
                OnComb();
            }
        }
    }


    public void OnComb()
    {
        if(_combFinished)
        {
            return;
        }

        // Opens the chooser only once; time still accumulates before a style is picked.
        if(_hairStyle == -1 && !_isShowHairChooseView)
        {
            _isShowHairChooseView = true;
            ShowHairChooseView();
        }

        _combTimePass += Time.deltaTime;
        if(_combTimePass >= combTime)
        {
            // Set first so later calls return at the top and the finish steps run only once.
            _combFinished = true;
            dragForComb.gameObject.SetActive(false);
            dragForComb.enabled = false;
            dragForComb.gameObject.GetComponent<SubComb>().OnStopVoice();

            dragForComb.gameObject.GetComponent<SubComb>().isFinish = true;
            harry.HairFinished();
            _drag.enabled = false;
            goStage2.SendMessage("OnCombFinished");

        }
    }

    public void OnChooseHair(int hairStyle)
    {
        _hairStyle = hairStyle;
        if(!dragForComb.gameObject.activeSelf)
        {
            dragForComb.gameObject.SetActive(true);
        }
        harry.ChangeHair(_hairStyle);

    }

    public void ShowHairChooseView()
    {
        _drag.OnEndDrag(null); 
        goStage2.SendMessage("OnShowHairChooseToolBar");
    }

	// Update is called once per frame
	void Update () {
	
	}
}
