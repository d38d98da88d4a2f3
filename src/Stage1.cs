/*
 * Runs the first treatment stage: characters walk in, the camera pans, and a chat sequence is
 * advanced by raising its max index and calling OnNext. Dragging a tool from the tool bar calls
 * its handler, which ends and disables that drag, hides the bar and opens a sub-view or dialogue
 * line. The matching finish handler increments _finishedStep, sets the tool's Step flag, plays the
 * tool particle the first time, and brings the bar back. Tool drags unlock in stages: the first
 * three at start, child 3 after the three checks, and children 4 and up in KylieCook. Four counted
 * finishes move the chat on, all six flags show the finish button, and the closing chat returns to
 * the map.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;
using UnityEngine.UI;

public class Stage1 : StageBase {

	public Transform kylieComeInPos;
	public Transform kyliecookPos;
	public Transform doctorCheckPos;
	/// <summary>
	/// The enum values are used as indices into _isStepFinished and tools, so their order must stay
	/// in step with those arrays.
	/// </summary>
	public enum Step{
		Thermometer = 0,
		Stethophone,
		BloodPressureMonitor,
		Scissors,
		ChickenSoup,
		Bandage
	};
	public ChatUnitStage1 chat;
	public Animator doctorAnimator;
	public Animator kylieAnimator;
	public Animator harryAnimator;
	public Harry harry;
	public Transform toolBar;
	public Transform bangdageBar;
	public Thermometer thermometer;
	public HeartBeat heart;
	public BloodPressure bloodPressure;
	public SoupView soupView;
	public SingleChatManager singleChat;
	public DragChangeTextureForSpoon swapTexture;
	public SpoonForHarry spoon;
	public GameObject btnBack;

	public Transform[] tools;
	public Particle2DSystem psForFinish;
	/// <summary>
	/// OnStartDrag pairs drags named item1 to item6 with colliders 0 to 5, and SetToolFinish
	/// indexes this array with the same tool index.
	/// </summary>
	public UGUIDrag[] drags;
	public Transform[] colliders;

	/// <summary>
	/// The first soup drag opens the soup view; once OnSoupFinish sets this, the same drag feeds
	/// Harry with the spoon instead.
	/// </summary>
	private bool _isSoupFinished = false;
	/// <summary>
	/// This holds the most recently dragged tool; OnSoupFinish re-enables it so the soup can be
	/// dragged a second time.
	/// </summary>
	private UGUIDrag _nowDrag;
	private ScrollRect _toolScrollBar;

	void Start () {
		base.Start();
		ModuleManager.Instance.EnterModule("dailycare1.0_noncore_treatment");
		AudioManager.Instance.PlayBgMusic("Sounds/BGM/lv.1");
		// Every drag shows the finger hint while held and hides it when released.
		foreach (UGUIDrag drag in drags) {
			drag.OnBeginDragAction += OnStartDrag;
			drag.OnEndDragAction += OnEndDragAction;
		}
		// There are six flags, one per Step value.
		_isStepFinished = new bool[6];
		for (int i = 0; i < _isStepFinished.Length; i++) {
			_isStepFinished [i] = false;
		}
		// The scroll rect must be fetched before InitScrollBar, which reads its content.
		_toolScrollBar = toolBar.GetChild(0).gameObject.GetComponent<ScrollRect>();
		InitScrollBar();
		swapTexture.enabled = false;
		GameStart();
	}

	public void GameStart() {
		// The max indices passed to the chat rise through the stage: 4, 5, 10, 12, 15, 17 and
		// finally 100.
		chat.SetMaxIndex(4);
		kylieAnimator.Play("kylie_sad_walk");
		MoveCameraToGameobject(kylieAnimator.gameObject);
		CameraLookAt(kylieAnimator.gameObject);
		kylieAnimator.transform.DOMove(kylieComeInPos.position, 1).OnComplete(() => {
			CameraStopLookAt();
			// After Kylie arrives, the camera shifts one unit left before the chat starts.
			CameraMoveX(Camera.main.transform.position.x - 1).OnComplete(() => {
				chat.Play();
			});
		});
	}

	public void SetToolFinish(int index) {
		AudioManager.Instance.PlaySoundEffect("Sounds/Tools_Sound/dagou");
		AudioManager.Instance.PlaySoundEffect("Sounds/Tools_Sound/Star");
		// The first child of the tool's drag item is switched on as its finished mark.
		drags[index].transform.GetChild(0).gameObject.SetActive(true);
	}

	/// <summary>
	/// The finger hint points at the drop collider matching the item number, for example item3 to
	/// colliders[2].
	/// </summary>
	public void OnStartDrag(UGUIDrag drag, UnityEngine.EventSystems.PointerEventData data) {
		switch (drag.name) {
		case "item1":
			FingerScript.doUpdownFinger(_finger, colliders[0].position);
			break;
		case "item2":
			FingerScript.doUpdownFinger(_finger, colliders[1].position);
			break;
		case "item3":
			FingerScript.doUpdownFinger(_finger, colliders[2].position);
			break;
		case "item4":
			FingerScript.doUpdownFinger(_finger, colliders[3].position);
			break;
		case "item5":
			FingerScript.doUpdownFinger(_finger, colliders[4].position);
			break;
		case "item6":
			FingerScript.doUpdownFinger(_finger, colliders[5].position);
			break;
		}
	}
		
	public void OnEndDragAction(UGUIDrag drag, UnityEngine.EventSystems.PointerEventData data) {
		FingerScript.HideFinger(_finger.gameObject);
	}

	IEnumerator OnParticleSystemPlay(Transform particlePos) {
		// The tool index comes from the object name after its fourth character, minus one; a name
		// ending in "3" after that prefix gives index 2. Any other name shape throws in int.Parse.
		var index = int.Parse(particlePos.gameObject.name.Substring(4)) - 1;
		yield return new WaitForSeconds(0.5f);
		SetToolFinish(index);
		psForTool.transform.position = particlePos.position;
		psForTool.Play();
	}
		
	public void ChangeScene() {
		MoveCameraToGameobject(harryAnimator.gameObject);
		kylieAnimator.speed = 1;
		kylieAnimator.Play("kylie_walk");
		doctorAnimator.transform.position = new Vector3 (-15, doctorAnimator.transform.position.y, doctorAnimator.transform.position.z);
		kylieAnimator.transform.DOMove(kyliecookPos.position, 0.5f).OnComplete(() => {
			chat.SetMaxIndex(5);
			chat.OnNext();
		});
	}

	/// <summary>
	/// Only the first three tool-bar children stay draggable at start.
	/// </summary>
	public void InitScrollBar() {
		for(int i = 0; i < _toolScrollBar.content.childCount; i++) {
			var child = _toolScrollBar.content.GetChild(i);
			if (i >= 3) {
				UGUIDrag dragTool = child.gameObject.GetComponent<UGUIDrag>();
				if (dragTool != null) {
					dragTool.enabled = false;					
				}
			}
		}
	}

	/// <summary>
	/// Only child 3 is unlocked, and only once CheckCanScissor finds the three check flags set.
	/// </summary>
	public void ActiveScrollBarSub() {
		for(int i = 0; i < _toolScrollBar.content.childCount; i++) {
			var child = _toolScrollBar.content.GetChild(i);
			if (i == 3) {
				UGUIDrag dragTool = child.gameObject.GetComponent<UGUIDrag>();
				if (dragTool != null) {
					dragTool.enabled = true;					
				}
			}
		}
	}

	/// <summary>
	/// Children from index 4 onward unlock when KylieCook runs.
	/// </summary>
	public void ActiveScrollBar() {
		for(int i = 0; i < _toolScrollBar.content.childCount; i++) {
			var child = _toolScrollBar.content.GetChild(i);
			if (i >= 4) {
				UGUIDrag dragTool = child.gameObject.GetComponent<UGUIDrag>();
				if (dragTool != null) {
					dragTool.enabled = true;					
				}
			}
		}
	}

	public bool CheckFinish() {
		foreach (bool finished in _isStepFinished) {
			if (!finished) {
				return false;
			}
		}
		return true;
	}
		
	public void OnStartGame() {
		ToolBarMoveIn(toolBar);
	}

	/// <summary>
	/// After the scissors step, Harry uses a different breathing animation.
	/// </summary>
	public string GetBreathString() {
		if (_isStepFinished [(int)Step.Scissors]) {
			return "bhf_breath_2";
		} else {
			return "bhf_breath";
		}
	}

	public void HarryWakeUp() {
		harryAnimator.Play("lv1_wakeup");
		// Harry rises 2.3 units over 2 seconds, then resumes breathing and the chat moves on.
		harryAnimator.transform.DOMoveY (harryAnimator.transform.position.y + 2.3f, 2).OnComplete(() => {
			harryAnimator.Play(GetBreathString());
			chat.SetMaxIndex(10);
			chat.OnNext();
		});
	}

	public void DoctorComeIn() {
		doctorAnimator.speed = 1;
		doctorAnimator.Play("doctor_walk");
		CameraMoveX (Camera.main.transform.position.x - 1.5f);
		doctorAnimator.transform.DOMove(doctorCheckPos.position, 0.5f).OnComplete(() => {
			chat.SetMaxIndex(12);
			chat.OnNext();
		});
	}
		
	public void StartScissors() {
		singleChat.audioPath = "VO/Tools/lv1/tool/CheckHead";
		singleChat.chatBar = chat.transform.GetChild(1).gameObject;
		singleChat.animator = doctorAnimator;
		singleChat.anim = "mouth";
		singleChat.strText = "Let me check your wound on head.";
		singleChat.leftOrRight = 1;
		singleChat.Play();
		// The doctor returns to breathing once the spoken line has had 0.8 seconds.
		Invoke ("SetDoctorBreath", 0.8f);
	}

	public void OnBangdageChoose(int index) {
		CommonDef.PlayRandomEffect ();
		harry.ChangeBangdage (index);
		harry.SaveBangdage();
	}
	/// <summary>
	/// Objects named "1", "2" and so on map to indices 0 and up. Unlike the int overload, this
	/// overload plays no random effect.
	/// </summary>
	public void OnBangdageChoose(GameObject go) {
		int index = int.Parse (go.name) - 1;
		harry.ChangeBangdage (index);
		harry.SaveBangdage();
	}

	public void OnThermometer(GameObject go) {
		UGUIDrag drag = go.GetComponent<UGUIDrag> ();
		_nowDrag = drag;
		// The drag is ended in code and then disabled, so the tool cannot be dragged again until
		// re-enabled.
		drag.OnEndDrag (null);
		drag.enabled = false;
		ToolBarMoveOut (toolBar, true);
		ShowUIMask ();
		singleChat.audioPath = "VO/Tools/lv1/tool/wenduji";
		singleChat.chatBar = chat.transform.GetChild(1).gameObject;
		singleChat.animator = doctorAnimator;
		singleChat.anim = "wenduji";
		singleChat.strText = "Let me check your temperature.";
		singleChat.leftOrRight = 1;
		singleChat.Play();
		// The 2 second delay lets the spoken line play before the thermometer appears.
		Invoke ("ShowThermometer", 2f);
	}

	public void ShowThermometer() {
		harryAnimator.speed = 1;
		harryAnimator.Play("lv1_wenduji");
		doctorAnimator.speed = 1;
		doctorAnimator.Play("doctor_breath");
		thermometer.Show ();
	}

	public void OnChangeBandage(GameObject go) {
		UGUIDrag drag = go.GetComponent<UGUIDrag> ();
		_nowDrag = drag;
		drag.OnEndDrag (null);
		drag.enabled = false;
		// The first bandage is applied as soon as the bandage bar opens.
		OnBangdageChoose (0);
		ToolBarMoveOut (toolBar, true);
		ToolBarMoveIn(bangdageBar);
		OnShowScrollBar (bangdageBar.GetChild (0).gameObject);
	}

	public void OnStethophone(GameObject go) {
		UGUIDrag drag = go.GetComponent<UGUIDrag> ();
		_nowDrag = drag;
		drag.OnEndDrag (null);
		drag.enabled = false;
		doctorAnimator.speed = 1;
		// The doctor is flipped to face the other way; OnHeatBeatFinish sets the scale back to
		// one.
		doctorAnimator.transform.localScale = new Vector3 (-1, 1, 1); 
		doctorAnimator.Play("tingzhenqi");
		ToolBarMoveOut (toolBar, true);
		ShowUIMask ();
		Invoke ("OnShowHeart", 1f);
	}

	public void OnShowHeart() {
		heart.Show();
	}

	public void OnStartSoup(GameObject go) {
		if (_isSoupFinished) {
			UGUIDrag drag = go.GetComponent<UGUIDrag> ();
			_nowDrag = drag;
			spoon.gameObject.SetActive (true);
			spoon.Play (drag.transform.position);
			drag.OnEndDrag (null);
			drag.enabled = false;
			ToolBarMoveOut (toolBar, true);
		} else {
			UGUIDrag drag = go.GetComponent<UGUIDrag> ();
			_nowDrag = drag;
			drag.OnEndDrag (null);
			drag.enabled = false;
			ToolBarMoveOut (toolBar, false);
			ShowUIMask ();
			soupView.Show ();
		}
	}

	public void OnBloodPressureMonitor(GameObject go) {
		UGUIDrag drag = go.GetComponent<UGUIDrag> ();
		_nowDrag = drag;
		drag.OnEndDrag (null);
		drag.enabled = false;
		ToolBarMoveOut (toolBar, true);
		singleChat.audioPath = "VO/Tools/lv1/tool/bloodPress";
		singleChat.chatBar = chat.transform.GetChild(1).gameObject;
		singleChat.animator = doctorAnimator;
		singleChat.anim = "mouth";
		singleChat.strText = "The next is blood pressure test.";
		singleChat.leftOrRight = 1;
		singleChat.Play();
		ShowUIMask();
		Invoke ("ShowBloodPressure", 2f);
	}
		
	public void SetDoctorBreath() {
		doctorAnimator.Play("doctor_breath");
	}

	public void ShowBloodPressure() {
		SetDoctorBreath ();
		harryAnimator.speed = 1;
		harryAnimator.Play("lv1_xueya");
		bloodPressure.Show ();
	}

	public void OnCheckFinish() {
		chat.SetMaxIndex(15);
		chat.OnNext();
	}

	public void KylieCook() {
		// The doctor moves 7.68 units left out of view, and the camera moves 1.5 right, reversing
		// DoctorComeIn's pan.
		doctorAnimator.transform.position = new Vector3 (doctorAnimator.transform.position.x - 7.68f, doctorAnimator.transform.position.y, doctorAnimator.transform.position.z);
		CameraMoveX (Camera.main.transform.position.x + 1.5f);
		ActiveScrollBar ();
	}

	public void OnScissorsFnished() {
		// _finishedStep counts every finish call, repeats included, while each Step flag is set
		// only once; the threshold checks below read the counter.
		_finishedStep++;
		// The particle and finish mark play only on the first completion of this tool.
		if (!_isStepFinished [(int)Step.Scissors]) {
			StartCoroutine(OnParticleSystemPlay(tools[(int)Step.Scissors]));
		}
		_isStepFinished [(int)Step.Scissors] = true;
		harry.HideHeadBandage ();
		singleChat.audioPath = "VO/Tools/lv1/tool/HeadFinish";
		singleChat.chatBar = chat.transform.GetChild(1).gameObject;
		singleChat.animator = doctorAnimator;
		singleChat.anim = "mouth";
		singleChat.strText = "You're getting better.";
		singleChat.leftOrRight = 1;
		singleChat.Play();
		Invoke ("SetDoctorBreath", 0.8f);
		ToolBarMoveIn(toolBar);
		// After four counted finishes, the chat moves on to index 15.
		if (_finishedStep >= 4) {
			Invoke ("OnCheckFinish", 2f);
		}
	}

	public void OnThermometerFinish() {
		// The step is counted here, but its flag is set in EndThermometer 0.5 seconds later.
		_finishedStep++;
		harryAnimator.Play (GetBreathString());
		thermometer.Hide (doctorAnimator.transform.position);
		Invoke("EndThermometer", 0.5f);
	}

	public void CheckCanScissor() {
		// Each of the three check tools calls this on finish, so whichever finishes last unlocks
		// the scissors.
		if (_isStepFinished [(int)Step.BloodPressureMonitor] && _isStepFinished [(int)Step.Stethophone] && _isStepFinished [(int)Step.Thermometer]) {
			ActiveScrollBarSub ();
		}
	}
	public void EndThermometer() {
		HideUIMask ();
		ToolBarMoveIn(toolBar);
		doctorAnimator.speed = 1;
		doctorAnimator.Play("doctor_breath");
		if (!_isStepFinished [(int)Step.Thermometer]) {
			StartCoroutine (OnParticleSystemPlay (tools [(int)Step.Thermometer]));
		}
		_isStepFinished[(int)Step.Thermometer] = true;
		CheckCanScissor ();
		if (_finishedStep >= 4) {
			Invoke ("OnCheckFinish", 0.5f);
		}
	}

	public void OnHeatBeatFinish() {
		_finishedStep++;
		heart.Hide (doctorAnimator.transform.position);
		HideUIMask ();
		ToolBarMoveIn(toolBar);
		singleChat.audioPath = "VO/Tools/lv1/tool/tingzhenqi";
		singleChat.chatBar = chat.transform.GetChild(1).gameObject;
		singleChat.animator = doctorAnimator;
		singleChat.anim = "mouth";
		singleChat.strText = "Hearts Beats is normal.";
		singleChat.leftOrRight = 1;
		doctorAnimator.transform.localScale = Vector3.one;
		singleChat.Play();
		Invoke ("SetDoctorBreath", 0.5f);
		if (!_isStepFinished [(int)Step.Stethophone]) {
			StartCoroutine (OnParticleSystemPlay (tools [(int)Step.Stethophone]));
		}
		_isStepFinished[(int)Step.Stethophone] = true;
		CheckCanScissor ();
		if (_finishedStep >= 4) {
			Invoke ("OnCheckFinish", 0.5f);
		}
	}

	public void OnBloodPressureFinish() {
		_finishedStep++;
		bloodPressure.Hide (doctorAnimator.transform.position);
		HideUIMask ();
		ToolBarMoveIn(toolBar);
		doctorAnimator.transform.localScale = Vector3.one;
		singleChat.audioPath = "VO/Tools/lv1/tool/prettygood";
		singleChat.chatBar = chat.transform.GetChild(1).gameObject;
		singleChat.animator = doctorAnimator;
		singleChat.anim = "mouth";
		singleChat.strText = "Pretty good.";
		singleChat.leftOrRight = 1;
		singleChat.Play();
		Invoke ("SetDoctorBreath", 0.5f);
		harryAnimator.speed = 1;
		harryAnimator.Play (GetBreathString());
		if (!_isStepFinished [(int)Step.BloodPressureMonitor]) {
			StartCoroutine (OnParticleSystemPlay (tools [(int)Step.BloodPressureMonitor]));
		}
		_isStepFinished[(int)Step.BloodPressureMonitor] = true;
		CheckCanScissor ();
		if (_finishedStep >= 4) {
			Invoke ("OnCheckFinish", 0.5f);
		}
	}
		
	/// <summary>
	/// Finishing the soup counts no step and sets no flag; that happens in OnSpoonFinish after
	/// feeding.
	/// </summary>
	public void OnSoupFinish() {
		ToolBarMoveIn(toolBar);
		soupView.Hide ();
		swapTexture.transform.GetChild (2).gameObject.SetActive (false);
		_nowDrag.enabled = true;
		_isSoupFinished = true;
	}

	public void OnSpoonFinish() {
		_finishedStep++;
		if (!_isStepFinished [(int)Step.ChickenSoup]) {
			StartCoroutine(OnParticleSystemPlay(tools[(int)Step.ChickenSoup]));
		}
		_isStepFinished [(int)Step.ChickenSoup] = true;
		swapTexture.gameObject.GetComponent<UGUIDrag> ().enabled = false;
		spoon.gameObject.SetActive (false);
		ToolBarMoveIn(toolBar);
		// The finish button appears only when all six Step flags are set, whatever the counter
		// shows.
		if (CheckFinish()) {
			Invoke("OnFinish", 0.5f);
		}
	}
		
	public void OnChooseBangdageFinish() {
		AudioManager.Instance.PlaySoundEffect ("Sounds/UI/button_common");
		_finishedStep++;
		if (!_isStepFinished [(int)Step.Bandage]) {
			StartCoroutine(OnParticleSystemPlay(tools[(int)Step.Bandage]));
		}
		_isStepFinished [(int)Step.Bandage] = true;
		ToolBarMoveOut (bangdageBar, true);
		ToolBarMoveIn(toolBar);
		if (CheckFinish()) {
			Invoke("OnFinish", 0.5f);
		}
	}

	public void OnFinish() {
		OnShowFinishBtn();
	}


	public void StageFinish() {
		// Repeated clicks after the first are ignored.
		if (_isFinishClicked) {
			return;
		} else {
			_isFinishClicked = true;
		}
		ShowUIMask ();
		_isFinishClicked = true;
		ToolBarMoveOut (toolBar, true);
		btnFinish.transform.DOScale (Vector3.zero, 0.5f).OnComplete (() => {
			btnFinish.gameObject.SetActive(false);
		});
		chat.SetMaxIndex (17);
		chat.OnNext ();
	}

	public void KylieGoHome() {
		kylieAnimator.speed = 1;
		kylieAnimator.Play("kylie_walk");
		// Kylie walks 7.68 units right over one second before the chat moves on to index 100.
		kylieAnimator.transform.DOMoveX (kylieAnimator.transform.position.x + 7.68f, 1).OnComplete(() => {
			chat.SetMaxIndex(100);
			chat.OnNext();
		});
	}
		
	public void OnChatFinished() {
		Debug.Log ("Stage finish!!!");
		AudioManager.Instance.PlaySoundEffect ("Sounds/Tools_Sound/MagicWand");
		psForFinish.Play ();
		Invoke ("OnBackToMapFinish", 2f);
	}

	public void OnBackToMapFinish() {
		// Stage 1 is recorded before the Map scene loads.
		CommonDef.SetLastStage (1);
		CommonDef.OnChangeScene ("Map", "Stage1");
	}

	void Update() {
		base.Update ();
		// While the photo view exists, its canvas x is kept equal to the camera's x each frame.
		if (_goPhotoview != null) {
			if (_goPhotoview.gameObject.GetComponent<Canvas> ().transform.position.x != Camera.main.transform.position.x) {
				_goPhotoview.gameObject.GetComponent<Canvas> ().transform.position = new Vector3(
				Camera.main.transform.position.x,
					_goPhotoview.gameObject.GetComponent<Canvas> ().transform.position.y,
					_goPhotoview.gameObject.GetComponent<Canvas> ().transform.position.z);
			}
		}
	}
}
