/*
 * A pop-up store panel that scales in when it starts and then offers in-app purchases, a purchase
 * restore and a rewarded-video unlock for one item. Start subscribes to PluginManager's IAP
 * events, and OnDestroy unsubscribes them; closeClick also calls OnDestroy itself before
 * destroying the object. Each purchase button checks UnlockManager flags and network availability
 * before calling PurchaseById. The success and restore callbacks record the unlocks and then close
 * the panel. The video handlers are attached only when an ad is shown, and are detached when it
 * rewards or is removed.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using Global;

public class MiniStore : MonoBehaviour {
	/// <summary>
	/// Init casts this value to an index into goButton, so the order must match that array: food 0,
	/// item 1, store 2, noads 3.
	/// </summary>
	public enum StoreType{
		food,
		item,
		store,
		noads
	}

	public Transform bg;
	public GameObject[] goButton;
	string m_itemId;
	float m_Vol;
	/// <summary>
	/// Starts true, so closeClick is ignored until the opening tween completes; closeClick sets it
	/// back to true, so a second close request does nothing.
	/// </summary>
	bool isClick = true;
	StoreType m_type;
	/// <summary>
	/// Invoked once, after the closing tween and just before the object is destroyed.
	/// </summary>
	public System.Action showEnd;


	public void Init(StoreType type,string id){
		m_type = type;
		// Only activates a button, never deactivates one; for example, Init(StoreType.noads, id)
		// turns on goButton[3].
		goButton [(int)type].SetActive (true);
		m_itemId = id;
	}


	public void InitForStore(){
	}


	// Use this for initialization
	void Start () {

		AddIapListener ();

		bg.localScale = Vector3.zero;
		AudioManager.Instance.PlaySoundEffect("Sounds/UI/pop up open",1,0);
		// Tagging the tween with gameObject lets the closing callback kill every tween carrying
		// this id.
		bg.DOScale(0.5f, 0.5f).SetEase(Ease.OutBack).SetId(gameObject).OnComplete(delegate {
			isClick=false;
		});
	}

	// Update is called once per frame
	void Update () {

	}

	public void OnClickGetFood ()
	{
		if (enabled) {
			// Purchases do nothing in the editor.
			if (Application.isEditor) {
				return;
			}

			// The full-version flag is checked first because it already covers this item.
			if (UnlockManager.instance.GetUnlockFullVersion()) {
				PluginManager.Instance.internalSDk.popAlertDialog ("You've already purchased all items.");
				return;
			} else if (UnlockManager.instance.GetUnlockAllLevel()) {
				PluginManager.Instance.internalSDk.popAlertDialog ("You've already purchased this item.");
				return;
			} else if (PluginManager.netAvailable) {
				Debug.Log ("UnlockManager.all_level:" + UnlockManager.all_level);
				PluginManager.Instance.PurchaseById (UnlockManager.all_level, SkuType.Nonconsumable);
			} else {
				PluginManager.Instance.internalSDk.popAlertDialog ("Network is NOT available.");
			}
		}
	}

	public void OnClickGetFullVersion(){
		if (enabled) {
			if (Application.isEditor) {
				return;
			}

			if (UnlockManager.instance.GetUnlockFullVersion()) {
				PluginManager.Instance.internalSDk.popAlertDialog ("You've already purchased all items.");
				return;
			}
			if (PluginManager.netAvailable) {
				Debug.Log ("UnlockManager.full_version:" + UnlockManager.full_version);
				PluginManager.Instance.PurchaseById (UnlockManager.full_version, SkuType.Nonconsumable);
			} else {
				PluginManager.Instance.internalSDk.popAlertDialog ("Network is NOT available.");
			}

		}
	}

	public void OnClickGetDecorate(){
		if (enabled) {
			if (Application.isEditor) {
				return;
			}

			if (UnlockManager.instance.GetUnlockFullVersion()) {
				PluginManager.Instance.internalSDk.popAlertDialog ("You've already purchased all items.");
				return;
			} else if (UnlockManager.instance.GetUnlockAllContent()) {
				PluginManager.Instance.internalSDk.popAlertDialog ("You've already purchased this item.");
				return;
			} else if (PluginManager.netAvailable) {
				Debug.Log ("UnlockManager.all_content:" + UnlockManager.all_content);
				PluginManager.Instance.PurchaseById (UnlockManager.all_content, SkuType.Nonconsumable);
			} else {
				PluginManager.Instance.internalSDk.popAlertDialog ("Network is NOT available.");
			}
		}
	}

	public void OnClickVideo(){
		if (enabled) {
			// Without an item id there is nothing to unlock, so the ad is not offered.
			if (string.IsNullOrEmpty (m_itemId)) {
				return;
			}

			if (Application.isEditor) {
				// In the editor the unlock is granted at once, without an ad.
				OnUnlocked ();
				return;
			}

			if (PluginManager.netAvailable) {
				// 显示激励视频
				if (PluginManager.Instance.ShowRewardAdOrShowCrossIfRewardNotReady ()) {
					// Handlers are attached only when the call returns true, so a failed show
					// leaves nothing subscribed.
					PluginManager.Instance.OnAdsRewardHandler += OnAdsRewardHandler;
					PluginManager.Instance.OnAdsRemoveHandler += OnAdsRemovedHandler;
				}
			} else {
				PluginManager.Instance.internalSDk.popAlertDialog ("Network is NOT available.");
			}
		}
	}


	public void OnClickGetNoAds(){
		if (enabled) {
			if (Application.isEditor) {
				UnlockNoAds ();
				return;
			}

			if (UnlockManager.instance.GetUnlockFullVersion()) {
				PluginManager.Instance.internalSDk.popAlertDialog ("You've already purchased all items.");
				return;
			}

			if (PluginManager.Instance.IsAdRemovedByIAP) {
				PluginManager.Instance.internalSDk.popAlertDialog ("You've already purchased this item.");
				return;
			}

			if (PluginManager.netAvailable) {
				Debug.Log ("UnlockManager.no_ads:" + UnlockManager.no_ads);
				PluginManager.Instance.PurchaseById (UnlockManager.no_ads, SkuType.Nonconsumable);
			} else {
				PluginManager.Instance.internalSDk.popAlertDialog ("Network is NOT available.");
			}

		}
	}

	public void OnClickRestore(){
		if (enabled) {
			if (UnlockManager.instance.GetUnlockFullVersion()) {
				PluginManager.Instance.internalSDk.popAlertDialog ("You've already purchased all items.");
				return;
			}

			if (PluginManager.netAvailable) {
				PluginManager.Instance.RestoreAllPurchases ();
			} else {
				PluginManager.Instance.internalSDk.popAlertDialog ("Network is NOT available.");
			}
		}
	}

	private void OnAdsRewardHandler(string itemName,int amount,bool isSkipped){
		// Detaching first keeps a later ad from reaching this panel after it closes.
		RemoveAllVideoListeners ();
		OnUnlocked ();
	}

	private void OnAdsRemovedHandler(AdType adType){
		switch (adType) {
		case AdType.RewardedVideo:
			RemoveAllVideoListeners ();
			break;
		}
	}

	/// <summary>
	/// Only the item and food types record an unlock; for other types the panel just closes.
	/// </summary>
	private void OnUnlocked(){
		if (m_type == StoreType.item) {
			UnlockManager.instance.SetUnlockItem (m_itemId);
		} else if (m_type == StoreType.food) {
			UnlockManager.instance.SaveMapSceneUnlocked (m_itemId);
		}
		closeClick ();
	}

	private void RemoveAllVideoListeners(){
		PluginManager.Instance.OnAdsRewardHandler -= OnAdsRewardHandler;
		PluginManager.Instance.OnAdsRemoveHandler -= OnAdsRemovedHandler;
	}

	public void OnClickStore(){
		CommonDef.OnShowStore (gameObject.GetComponent<Canvas> ().worldCamera);

		closeClick ();

	}

	public void closeClick(){
		if (isClick) {
			return;
		}

		isClick = true;
		AudioManager.Instance.PlaySoundEffect("Sounds/UI/pop up close",1,0);
		// After shrinking, it kills the remaining tweens tagged with this object, runs showEnd,
		// unsubscribes the IAP events and destroys the panel. Unity calls OnDestroy again then,
		// and removing a delegate that is already gone is a no-op.
		bg.DOScale(0, 0.7f).SetEase(Ease.InBack).SetId(gameObject).OnComplete(delegate {
			DOTween.Kill(gameObject,false);

			if(showEnd!=null){
				showEnd();
			}
			OnDestroy();
			Destroy(gameObject);
		});
	}

	#region IAP

	void AddIapListener(){
		PluginManager.Instance.OnPurchaseSuccessEvent += OnPurchaseSuccess;
		PluginManager.Instance.OnRestoreQuerySuccessEvent += OnRestoreQuerySuccess;
		PluginManager.Instance.OnStartIapEvent += OnProductRequestBegin;
		PluginManager.Instance.OnEndIapEvent += OnProductRequestEnd;
	}
	void RemoveIapListener(){
		PluginManager.Instance.OnPurchaseSuccessEvent -= OnPurchaseSuccess;
		PluginManager.Instance.OnRestoreQuerySuccessEvent -= OnRestoreQuerySuccess;
		PluginManager.Instance.OnStartIapEvent -= OnProductRequestBegin;
		PluginManager.Instance.OnEndIapEvent -= OnProductRequestEnd;
	}
	void OnPurchaseSuccess(string iapId){
		if (iapId.Equals (UnlockManager.full_version)) {
			UnlockedFullVersion ();
		} else if(iapId.Equals (UnlockManager.all_content)){
			UnlockAllContent ();
		} else if(iapId.Equals (UnlockManager.all_level)){
			UnlockAllLevel ();
		} else if (iapId.Equals (UnlockManager.no_ads)) {
			UnlockNoAds ();
		}
		// Closes after every success, including ids that match none of the four products.
		closeClick ();
	}
	void OnPurchaseFailed(string iapId){
		
	}
	void OnPurchaseCancelled(string iapId){
		
	}
	void OnRestoreFailed(string iapId){
		
	}
	/// <summary>
	/// The full version stops the loop because it covers everything else; any other match unlocks
	/// one by one. A null or empty array still closes the panel.
	/// </summary>
	void OnRestoreQuerySuccess(string[] iapIds){
		if (iapIds != null && iapIds.Length > 0) 
		{
			for (int i = 0; i < iapIds.Length; i++) {
				string iapId=iapIds[i];
				if (iapId.Equals (UnlockManager.full_version)) {
					UnlockedFullVersion ();
					break;
				} else if (iapId.Equals (UnlockManager.all_content)) {
					UnlockAllContent ();
				} else if (iapId.Equals (UnlockManager.all_level)) {
					UnlockAllLevel ();
				} else if (iapId.Equals (UnlockManager.no_ads)) {
					UnlockNoAds ();
				}
			}
		} 

		closeClick ();
	}

	void OnProductRequestBegin(){
		
	}

	void OnProductRequestEnd(){
		
	}

	void OnProductsNotReady(){
		
	}

	//解锁全满
	void UnlockedFullVersion(){
		// The guard avoids saving again when the flag is already set.
		if (!UnlockManager.instance.GetUnlockFullVersion ()) {
			UnlockManager.instance.SaveUnlockFullVersion ();
			// Buying the full version also removes ads.
			PluginManager.Instance.IsAdRemovedByIAP = true;	//去广告
		}
	}

	//解锁全内容
	void UnlockAllContent(){
		if (!UnlockManager.instance.GetUnlockAllContent ()) {
			UnlockManager.instance.SaveUnlockAllContent ();
		}
	}

	//解锁全地图
	void UnlockAllLevel(){
		if (!UnlockManager.instance.GetUnlockAllLevel ()) {
			UnlockManager.instance.SaveUnlockAllLevel ();
		}
	}
	//解锁去广告
	void UnlockNoAds(){
		PluginManager.Instance.IsAdRemovedByIAP = true;	//去广告
	}
	#endregion


	/// <summary>
	/// Re-opens the panel without sound or easing, and leaves isClick as it is; the listeners are
	/// subscribed only in Start.
	/// </summary>
	public void Show(){
		bg.localScale = Vector3.zero;
		gameObject.SetActive (true);
		bg.DOScale (new Vector3(0.5f,0.5f,0.5f), 0.5f);
	}

	/// <summary>
	/// Unity calls this on destruction, and closeClick also calls it directly, so the IAP handlers
	/// are removed twice, harmlessly.
	/// </summary>
	void OnDestroy(){
		RemoveIapListener ();
	}


}
