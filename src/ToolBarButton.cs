/*
 * Acts as a toolbar tab button with an optional lock. A pointer click plays a sound. If an
 * UnlockItem on the object is locked, the click only tries to unlock it through ad 2722 or shows
 * an alert, and it goes no further. Otherwise it invokes onClick, to which Start adds OnClick.
 * OnClick switches every tab background under the tagged content object to the unselected sprite
 * and the parent's background to the selected one.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.EventSystems;

public class ToolBarButton : MonoBehaviour, IPointerClickHandler
{
    public enum ButtonType
    {
        level1,
        level2,
    }

    public ButtonType type;

    /// <summary>
    /// Names the tag of the object whose children are the tab backgrounds. It is looked up once in
    /// Start.
    /// </summary>
    public string tag = "BandageBar";
 
    private GameObject _goContent;
    [SerializeField]
    protected UnityEvent _onClick = new UnityEvent();
    public UnityEvent onClick { get { return _onClick; } }
    private Button _button;
	void Start () 
    {
        _goContent = GameObject.FindGameObjectWithTag(tag);
        _onClick.AddListener(OnClick);
	}

    /// <summary>
    /// Gives the sprite folder prefix. For level2, for example, the selected sprite loads from
    /// "UI/panel2_xz".
    /// </summary>
    public string GetPath()
    {
        switch (type)
        {
            case ButtonType.level1:
                return "UI/panel_";
            case ButtonType.level2:
                return "UI/panel2_";
            default:
                return string.Empty;
        }
    }
    public void OnClick()
    {
        // Every child must have an Image. All of them are reset first and the parent is marked
        // after, so a parent that is itself one of the children ends up selected.
        for (int i = 0, count = _goContent.transform.childCount; i < count; ++i)
        {
            _goContent.transform.GetChild(i).gameObject.GetComponent<Image>().overrideSprite = Resources.Load<Sprite>(GetPath() + "wxz");
        }
        transform.parent.gameObject.GetComponent<Image>().overrideSprite = Resources.Load<Sprite>(GetPath() + "xz");
    }

    void OnUnlocked()
    {
        UnlockItem uk = this.gameObject.GetComponent<UnlockItem>();
        if (uk != null)
        {
            UnlockManager.instance.SetUnlockItem(uk.id);
        }
    }

    public void OnPointerClick(PointerEventData eventData)
    {
         AudioManager.Instance.PlaySoundEffect("Sounds/UI/button_common", 1F);
         UnlockItem uk = this.gameObject.GetComponent<UnlockItem>();
         if (uk != null)
         {
             if (uk.IsLocking())
             {
                 // A successful ad unlocks the item but returns without invoking onClick, so the
                 // tab opens only on the next click.
                 if (PluginManager.Instance.adsPlugin.ShowAd(2722))
                 {
                     OnUnlocked();
                 }
                 else
                 {
                     PluginManager.Instance.internalSDk.popAlertDialog("Unlocking requires an internet connection yet it seems like you are not connected to the internet. Please check your settings or try again later.");
                 }
                 return;
             }
         }
        // Reached only when there is no UnlockItem or it is unlocked. The click then runs OnClick
        // along with any listeners set in the Inspector.
        _onClick.Invoke();
    }

	// Update is called once per frame
	void Update ()
    {
        
	}
}
