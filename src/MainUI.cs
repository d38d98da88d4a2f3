/*
 * Handles the main menu's button clicks: it toggles the menu by playing the "MainUI" animation
 * clip forward or backward, and passes store, home, rate, reset and volume actions to shared
 * helpers. Start caches the Animation component that OnClick needs, and _isShow chooses the next
 * direction.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class MainUI : MonoBehaviour {

	public Transform canvas;
	public Transform musicbutton;
	public ResetBox reset;
	void Start () {
		_anim = this.gameObject.GetComponent<Animation>();
	}

	public void OnClick()
	{
		// 点击音效
		AudioManager.Instance.PlaySoundEffect("Sounds/UI/button_common", 1f, 0f);
		// A shown menu plays the clip forward from its start, and a hidden one plays it backward
		// from its end, so repeated clicks alternate.
		if( _isShow )
		{
			_isShow = false;
			_anim[ "MainUI" ].normalizedTime = 0.0f;			// 一定要先设置为0，否则没有动作效果
			_anim[ "MainUI" ].speed = 1;						// 播放速度
			_anim.Play();
		}
		else
		{
			_isShow = true;
			_anim[ "MainUI" ].normalizedTime = 1.0f;			// 一定要先设置为1，否则没有动作效果
			_anim[ "MainUI" ].speed = -1;						// 播放速度
			_anim.Play();
		}
	}

	public void OnStoreClick()
	{
		CommonDef.OnShowStore(null);
	}

	public void OnClickbackHome ()
	{
		CommonDef.OnChangeScene("Home", "Map");
	}

	public void OnClickLike(){
		Application.OpenURL("https://www.facebook.com/samplegamestudio");
	}

	public void OnClickRateUs(){

		CommonDef.OnShowRateUs(canvas);
	}
	public void OnClickReset ()
	{
		reset.Show();
	}

	public void OnVolumeClick(){
		if(CommonDef.OnChangeVolume())
			musicbutton.gameObject.SetActive(false);
		else
			musicbutton.gameObject.SetActive(true);
	}

	void Update () {
	
	}

	#region private members

	private Animation _anim;
	/// <summary>
	/// Starts true, so the first click plays the clip forward.
	/// </summary>
	private bool _isShow = true;	// 标识符，表示菜单项是否展示出来

	#endregion
}
