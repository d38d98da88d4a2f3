/*
 * Runs a packing view in which five named objects are dragged into a bag. Each drop snaps the
 * object onto its matching desk placeholder, swaps its image and marks its slot done. Once all
 * five slots are marked, the view shrinks away and tells the stage through OnBagFinished. The slot
 * array is created in Start, so no drop may complete before Start has run.
 */
using UnityEngine;
using DG.Tweening;

public class BagView : MonoBehaviour {
	public enum Things{
		blanket = 0,
		drug1,
		drug2,
		goggles,
		phone
	}

	public Transform bg;
	public GameObject[] goThingsOnDesk;
	public Stage2 stage;
	public UGUIDrag drag;

	public const int TotalCount = 5;

	private bool[] _isFinished;

	private int _finishedCount = 0;

	/// <summary>
	/// Each enum value maps to one tool image path, and any other value yields an empty string.
	/// </summary>
	public string getUrlByType(Things type) {
		switch (type) {
		case Things.blanket:
			return "Stage2/backpack window/tools/blanket_0.png";
		case Things.drug1:
			return "Stage2/backpack window/tools/drug_1_0.png";
		case Things.drug2:
			return "Stage2/backpack window/tools/drug_2_0.png";
		case Things.goggles:
			return "Stage2/backpack window/tools/goggles_0.png";
		case Things.phone:
			return "Stage2/backpack window/tools/phone_0.png";
		default:
			return string.Empty;
		}
	}

	/// <summary>
	/// The object's name picks the image path and the desk placeholder, whose index follows the
	/// enum order 0 to 4. An unmatched name gets a new empty GameObject as its target and no image
	/// path.
	/// </summary>
	public void OnMoveIn(GameObject goThings) {
		string picPath = string.Empty;
		UGUIDrag drag = goThings.GetComponent<UGUIDrag> ();
		GameObject goLine = null;
		if (goThings.name == "blanket") {
			picPath = getUrlByType (Things.blanket);
			goLine = goThingsOnDesk [0];
		} else if (goThings.name == "drug_1") {
			picPath = getUrlByType (Things.drug1);
			goLine = goThingsOnDesk [1];
		} else if (goThings.name == "drug_2") {
			picPath = getUrlByType (Things.drug2);
			goLine = goThingsOnDesk [2];
		} else if (goThings.name == "goggles") {
			picPath = getUrlByType (Things.goggles);
			goLine = goThingsOnDesk [3];
		} else if (goThings.name == "phone") {
			picPath = getUrlByType (Things.phone);
			goLine = goThingsOnDesk [4];
		}
		if (goLine == null) {
			goLine = new GameObject ();
		}
		// Auto-return is switched off before ending the drag, so the object stays where it was
		// dropped; the drag is then disabled so it cannot be picked up again.
		drag.releaseAutoBack = false;
		drag.OnEndDrag (null);
		drag.enabled = false;
		goThings.transform.DORotate (Vector3.zero, 1);
		AudioManager.Instance.PlaySoundEffect ("Sounds/Tools_Sound/2 common place");
		goThings.transform.DOMove (goLine.transform.position, 1).OnComplete(() => {
			goThings.GetComponent<DynamicAsset> ().url = picPath;
			goLine.gameObject.SetActive(false);
			// An unmatched name sets no slot here, though _finishedCount still grows below.
			if (goThings.name == "blanket") {
				_isFinished[0] = true;
			} else if (goThings.name == "drug_1") {
				_isFinished[1] = true;
			} else if (goThings.name == "drug_2") {
				_isFinished[2] = true;
			} else if (goThings.name == "goggles") {
				_isFinished[3] = true;
			} else if (goThings.name == "phone") {
				_isFinished[4] = true;
			}
			_finishedCount++;
			// This is true only when every slot is set, and only then does the view hide and
			// notify the stage.
			if (CheckFinish()) {
				drag.enabled = false;
				Hide();
			}
		});
	}

	public bool CheckFinish() {
		foreach (bool finished in _isFinished) {
			if (!finished) {
				return false;
			}
		}
		return true;
	}

	/// <summary>
	/// The scale is reset to 0.02 before activation so that the 0.5 second grow always starts from
	/// small.
	/// </summary>
	public void Show() {
		bg.localScale = new Vector3 (0.02f, 0.02f, 0.02f);
		this.gameObject.SetActive (true);
		bg.DOScale (new Vector3 (0.5f, 0.5f, 0.5f), 0.5f);
	}
	
	public void Hide() {
		// The stage is messaged only after the shrink finishes, so the view is already inactive
		// when OnBagFinished runs.
		bg.DOScale (new Vector3 (0.02f, 0.02f, 0.02f), 0.5f).OnComplete (() => {
			this.gameObject.SetActive (false);
			stage.SendMessage ("OnBagFinished");
		});
	}

	// Use this for initialization
	void Start () {
		// The five entries line up with the five Things values and the goThingsOnDesk indices.
		_isFinished = new bool[TotalCount];
	}
	
	// Update is called once per frame
	void Update () {
		
	}




}
