/*
 * Shared base for stage scenes. It tweens the camera and tool bars with DOTween, shows the
 * screenshot popup, animates scroll bars, checks step completion and builds Stage5 sprite paths.
 * While a tool bar slides, UIMask is kept active. Start must run before the camera methods,
 * because it sets _camera. Update then keeps the camera's x on _goLookAt for as long as look-at is
 * on.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class StageBase : MonoBehaviour
{
	/// <summary>
	/// Target that ToolBarMoveIn slides a bar to. ToolBarMoveOut parks the bar 7.68 units to the
	/// left of it.
	/// </summary>
	public Transform toolBarPos;
	public int totalStep = 6;
	public Transform UIMask;
	public ParticleSystem psForTool;
	public Camera cameraForPhoto;
	protected Transform _finger;
	protected int _finishedStep;
	private Camera _camera;
	/// <summary>
	/// isStageFinish returns true only when every entry is true, which includes an empty array.
	/// </summary>
	protected bool[] _isStepFinished;
	/// <summary>
	/// Set by CameraLookAt, cleared by CameraStopLookAt and read each frame in Update.
	/// </summary>
	private bool _isLookAt;
	private GameObject _goLookAt;
	protected GameObject _goPhotoview;
	protected bool _isFinishClicked;
	public Transform btnFinish;

	public void MoveCameraToGameobject(GameObject go){
		// Only x follows the target; y and z stay as they are.
		_camera.transform.DOMove(new Vector3(go.transform.position.x, _camera.transform.position.y, _camera.transform.position.z), 0.5f);
	}

	public void OnShowFinishBtn(){
		btnFinish.transform.localScale = Vector3.zero;
		btnFinish.gameObject.SetActive(true);
		btnFinish.DOScale(Vector3.one, 0.5f);
	}

	public void CameraLookAt(GameObject go){
		_isLookAt = true;
		_goLookAt = go;
	}

	public void ShowPsByPosition(ParticleSystem ps, Vector3 pos){
		ps.transform.position = pos;
		ps.Play();
	}

	public void CameraStopLookAt(){
		_isLookAt = false;
		_goLookAt = null;
	}

	public void ToolBarMoveIn(Transform toolBar){
		// UIMask stays active for the length of the tween. DOKill stops any running in or out
		// tween on this bar, so the two never fight.
		UIMask.gameObject.SetActive(true);
		toolBar.DOKill();
		AudioManager.Instance.PlaySoundEffect("Sounds/UI/pop up open");
		toolBar.DOMove(toolBarPos.position,0.5f).OnComplete(delegate{
			UIMask.gameObject.SetActive(false);
		});
	}

	public Tweener CameraMoveX(float x){
		return _camera.transform.DOMoveX(x, 0.5f);
	}

	public void ToolBarMoveOut(Transform toolBar, bool isHideUIMask = true){
		UIMask.gameObject.SetActive(true);
		toolBar.DOKill();
		AudioManager.Instance.PlaySoundEffect("Sounds/UI/pop up close");
		// If isHideUIMask is false, the mask stays on after the slide and the caller must hide it.
		toolBar.DOMove(new Vector3(toolBarPos.position.x-7.68f, toolBarPos.position.y, toolBarPos.position.z), 0.5f).OnComplete(delegate{
			if(isHideUIMask){
				UIMask.gameObject.SetActive(false);
			}
		});
	}

	public void ShowUIMask(){
		UIMask.gameObject.SetActive(true);
	}

	public void HideUIMask(){
		UIMask.gameObject.SetActive(false);
	}

	//class func
	protected void ShowNextButton()
	{}
	protected void OnBackToMap()
	{}
	protected void Start()
	{ 
		// The camera methods and Update use _camera, so they rely on this assignment. _finger is
		// the child at index 3.
		_camera = Camera.main;
        CommonDef.PlayOneTime();
		_finger = transform.GetChild(3);
	}
	protected virtual void OnStartGame()
	{}
	protected virtual void OnChatFinished()
	{}
	protected void GameStart() 
	{}
	protected void Update() 
	{
		if(_isLookAt){
			// This snaps the camera every frame, so it overrides any camera tween started while
			// look-at is on.
			_camera.transform.position = new Vector3(_goLookAt.transform.position.x, _camera.transform.position.y, _camera.transform.position.z);
		}
	} 

	public void OnCaptureScreenClick() 
	{
		AudioManager.Instance.PlaySoundEffect("Sounds/UI/button_camera");
		GameObject go = Resources.Load<GameObject>("Prefabs/PhotoPopUp");
		// The prefab is made inactive first, so the clone starts inactive and its components do
		// not wake before Init.
		go.SetActive(false);
		GameObject obj = Instantiate(go);
		if(cameraForPhoto!=null){
			cameraForPhoto.gameObject.SetActive(true);
			cameraForPhoto.transform.position = Camera.main.transform.position;
		}

		obj.transform.position = transform.position;

		// Default capture size is the Native2dScreenUtil values times 100, rounded up. A width of
		// 10.24 gives 1024. The size is replaced by the Canvas pixelRect when this object has a
		// Canvas.
		int width = Mathf.CeilToInt(100*Native2dScreenUtil.GetScreenWidth());
		int height = Mathf.CeilToInt(100*Native2dScreenUtil.GetScreenHeight());
		Rect rect = new Rect(Vector2.zero, new Vector2(width, height));
		if(gameObject.GetComponent<Canvas>() != null){
			rect = gameObject.GetComponent<Canvas>().pixelRect;
		}
		
		obj.transform.SetAsLastSibling();
		obj.GetComponent<PhotoPopUp>().Init(cameraForPhoto, rect);
		obj.GetComponent<PhotoPopUp>().Show();
		// cameraForPhoto is aligned with the main camera and enabled only across Init and Show.
		if(cameraForPhoto!=null){
			cameraForPhoto.gameObject.SetActive(false);
		}
		_goPhotoview = obj;
	}

	public void OnShowScrollBar(GameObject go){
		StartCoroutine(Showbar(go));
	} 

	IEnumerator Showbar(GameObject go){
		// After 0.5 s, the scroll view jumps to the bottom (0) and then tweens to the top (1).
		// Nothing happens without a ScrollRect.
		yield return new WaitForSeconds(0.5f);
		ScrollRect scroll = go.GetComponent<ScrollRect>();
		if(scroll!=null){
			scroll.verticalNormalizedPosition = 0;
			scroll.DOVerticalNormalizedPos(1, 0.5f);
		}
	}

	public bool isStageFinish(){
		foreach(bool finished in _isStepFinished){
			if(!finished){
				return false;
			}
		}
		return true;
	}

	public string GetColor(int index){
		// Indexes 1 to 4 map to colour names; any other index gives an empty string.
		switch(index){
		case 1:
			return "brown";
		case 2:
			return "pink";
		case 3:
			return "white";
		case 4:
			return "yellow";
		default:
			break;
		}
		return string.Empty;
	}

	public string GetChocolateInBoxString(int indx, string color = "brown"){
		// Indexes 1 to 4 pick circle, heart, rose and square; (2, "pink") gives
		// "Stage5/chocolate/pink_heart.png". Other indexes return an empty string.
		switch(indx){
		case 1:
			return "Stage5/chocolate/" + color + "_circle.png";
		case 2:
			return "Stage5/chocolate/" + color + "_heart.png";
		case 3:
			return "Stage5/chocolate/" + color + "_rose.png";
		case 4:
			return "Stage5/chocolate/" + color + "_square.png";
		default:
			break;
		}
		return string.Empty;
	}

	public string GetModelString(int indx){
		// Uses the same shape order, with the u_ prefix; GetDownModelString uses d_ and
		// GetChocolateString uses u_cho_.
		switch(indx){
		case 1:
			return "Stage5/mozi/u_circle.png";
		case 2:
			return "Stage5/mozi/u_heart.png";
		case 3:
			return "Stage5/mozi/u_rose.png";
		case 4:
			return "Stage5/mozi/u_square.png";
		default:
			break;
		}
		return string.Empty;
	}

	public string GetDownModelString(int indx){
		switch(indx){
		case 1:
			return "Stage5/mozi/d_circle.png";
		case 2:
			return "Stage5/mozi/d_heart.png";
		case 3:
			return "Stage5/mozi/d_rose.png";
		case 4:
			return "Stage5/mozi/d_square.png";
		default:
			break;
		}
		return string.Empty;
	}

	public string GetChocolateString(int indx){
		switch(indx){
		case 1:
			return "Stage5/mozi/u_cho_circle.png";
		case 2:
			return "Stage5/mozi/u_cho_heart.png";
		case 3:
			return "Stage5/mozi/u_cho_rose.png";
		case 4:
			return "Stage5/mozi/u_cho_square.png";
		default:
			break;
		}
		return string.Empty;
	}

	public string GetJamString(int index){
		// The index is appended unchecked; 3 gives "Stage5/chocolate_deco/jiang_3.png".
		return "Stage5/chocolate_deco/jiang_"+index + ".png";
	}

	public string GetDecoString(int index){
		return "Stage5/chocolate_deco/cho_deco_"+index + ".png";
	}

	public string GetDecorateInBoxString(int index){
		return "Stage5/hezi/hezi_deco_"+index + ".png";
	}

	public string GetChocolateBoxString(int index){
		return "Stage5/hezi/gaizi_"+index + ".png";
	}

	public void BackToMap(ChatUnit chat) 
	{
		if(chat!=null){
			chat.SetOver(true);
			chat.Stop(true);
		}
		// DOTween.Clear kills every tween, including tool bar callbacks that would hide UIMask.
		// The mask therefore stays on while the scene changes.
		DOTween.Clear();
		AudioManager.Instance.StopAll();
		UIMask.gameObject.SetActive(true);
		CommonDef.OnChangeScene("Map", "Stage1");
	}
}
