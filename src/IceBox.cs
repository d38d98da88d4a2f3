/*
 * Drives an ice-box puzzle as a small state machine on _step and _isOpen, reporting each stage to
 * the stage object through SendMessage. At step 0 a click opens the closed box, and dropping a
 * chocolate moves it inside and advances to step 1; a click then closes the box. Step 2 is reached
 * only through IncreaseStep, after which a click shows ice on the chocolates and reopens the box.
 * Dragging the chocolates out at step 3 returns them to their start position and slides the box
 * away.
 */
using UnityEngine;
using DG.Tweening;
public class IceBox : MonoBehaviour {

	public TextureSwitch text;
	public TextureSwitch reText;
	public GameObject hand;
	public GameObject goChocolates;
	public Transform sthInIceBox;
	public StageBase stage;

	private int _step = 0;
	private bool _isOpen = false;
	private bool _isRePlay = false;
	private Vector3 _modelParentPosition;
	// Use this for initialization
	void Start () {
		goChocolates.GetComponent<BoxCollider2D>().enabled = false;
		// Saved so OnMoveOutChocolate can return the chocolates to this spot.
		_modelParentPosition = goChocolates.transform.position;
	}

	public void OnOpenDoor()
	{
		if(_isOpen)
		{
			return;
		}
		_isOpen = true;
		text.gameObject.SetActive(true);
		reText.gameObject.SetActive(false);
		hand.SetActive(false);
		text.Play();
		// The chocolates can only be dragged 1 s after the door opens.
		Invoke("OnSetCanMoveChocolate", 1f);
	}

	public void OnSetCanMoveChocolate () {
		goChocolates.GetComponent<BoxCollider2D>().enabled = true;

		stage.SendMessage ("DragChocolateTips");
		 
	}

	public void OnMoveToIceBox(GameObject go)
	{
		if(_step != 0)
		{
			return;
		}
		stage.SendMessage("HideFinger");
		go.GetComponent<SpriteDrag>().enabled = false;
		go.GetComponent<BoxCollider2D>().enabled = false;
		go.transform.DOMove(sthInIceBox.position, 0.5f);
		// The step advances only when the scale tween finishes, so a click before then still sees
		// step 0.
		go.transform.DOScale(sthInIceBox.localScale, 0.5f).OnComplete(delegate(){
			stage.SendMessage("OnClickIceBoxTips");
			_step++;
        });
	}

	public void OnCloseDoor()
	{
		if(!_isOpen)
		{
			return;
		}
		text.gameObject.SetActive(false);
		reText.gameObject.SetActive(true);
		reText.Play();
		_isRePlay = true;
		_isOpen = false;
		stage.SendMessage("OnIceBoxFinish");

	}

	public void ShowIce()
	{
		int len = goChocolates.transform.childCount;
		for (int i = 0; i < len; i++) {
			// Every chocolate must have at least two children; the second one is switched on here.
			goChocolates.transform.GetChild(i).GetChild(1).gameObject.SetActive(true);
		}
	}
	/// <summary>
	/// A click is matched on both the step and the door state, and any other combination does
	/// nothing. The step-2 branch raises _step to 3 before reopening, so the chocolates can then be
	/// moved out.
	/// </summary>
	public void OnClickBox()
	{
		if(_step == 0 && !_isOpen)
		{
			OnOpenDoor();
			stage.SendMessage("HideFinger");
		}
		else if(_step == 1 && _isOpen)
		{
			OnCloseDoor();
			stage.SendMessage("HideFinger");
		}
		else if(_step == 2 && !_isOpen)
		{
			ShowIce();
			gameObject.GetComponent<BoxCollider2D>().enabled = false;
			stage.SendMessage("HideFinger");
			_step++;
			OnOpenDoor();
		}
	}

	public void OnMoveOutChocolate()
	{
		if(_step != 3)
		{
			return;
		}
		_step++;
        AudioManager.Instance.PlaySoundEffect("VO/Tools/lv5/work");
		goChocolates.GetComponent<SpriteDrag>().enabled = false;
		goChocolates.GetComponent<BoxCollider2D>().enabled = false;
		goChocolates.transform.DOMove(_modelParentPosition, 0.5f);
		goChocolates.transform.DOScale(new Vector3(0.5f, 0.5f, 0.5f), 0.5f);
		// The chocolates' own colliders are enabled only after the box has slid 10 units right.
		transform.DOMoveX(transform.position.x + 10, 0.5f).OnComplete(delegate(){
			int len = goChocolates.transform.childCount;
			for (int i = 0; i < len; i++) {
				goChocolates.transform.GetChild(i).gameObject.GetComponent<BoxCollider2D>().enabled = true;
			}
			stage.SendMessage("OnChocolateOut");
		});
	}

	public void IncreaseStep()
	{
		_step ++;
	}
	// Update is called once per frame
	void Update () {
		// Shows the hand once the closing clip has finished playing.
		if(_isRePlay && !reText.isPlaying())
		{
			_isRePlay = false;
			hand.SetActive(true);
		}
	}
}
