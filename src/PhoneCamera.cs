/*
 * Runs an in-game phone photo booth. Show grows the booth and starts LoadScreen, which points the
 * booth camera at a fresh RenderTexture and fits it into a masked RawImage as the viewfinder.
 * TakeOneFrame plays pose animations, and 0.83 s later OnTakingOneFrame detaches the camera,
 * flashes and reveals the decoration UI. Sticker and headdress buttons spawn items under
 * decorateParent, and once one of each exists the back button appears. Hide captures the screen
 * area between the LeftBottom and RightTop objects as PNG bytes, asks the plugin for permission to
 * save them, then shrinks and notifies the stage.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.IO;
using DG.Tweening;

public class PhoneCamera : MonoBehaviour
{
    public Camera camera;
    public SpriteRenderer sprScreen;
    public SpriteRenderer sprPhotoEffect;
    public bool _isLoading;
    public GameObject goItem;
    public GameObject sticker;
    public RawImage img;
    public RectTransform mask;
    public Transform decorateParent;
    public Transform bg, content;
    public StageBase stage;
    public Transform btnBack;
    public Transform btnSticker, btnHeadDress;
    public Transform UI;
    public Transform scrollSticker, scrollHeaddress;
    public RectTransform canvas;
    public Canvas localCanvas;
    public Animator harryAnimator,kylieAnimator;
    public Transform leftDown, rightTop;
    public BoxCollider2D colForBtn;
    public Transform finger;
    private bool _isShowedSticker,_isShowedHeadDress,_isStickerAdded,_isHeadDressAdded;
    private bool _isTakePhoto;
    private int _currentFrame;
    const int interval = 8;

    /// <summary>
    /// Capture target shared by CaptureCamera, LoadScreen (which shows it in img) and OnDestroy;
    /// both OnTakePhoto and CaptureScreen replace it.
    /// </summary>
    private RenderTexture _rt;
    /// <summary>
    /// Leaves the new texture bound as RenderTexture.active so later ReadPixels calls read from it;
    /// each call allocates a fresh RenderTexture. The earlier one may still be on screen while the
    /// booth shrinks away (0.5 s), so it is destroyed a second later.
    /// </summary>
    public void CaptureCamera(Rect rect, Camera cam = null)
    {
        // With no camera given, the booth's own camera is used; CaptureScreen passes Camera.main
        // instead.
        if (cam == null)
        {
            cam = camera;
        }

        if (_rt != null)
        {
            Destroy(_rt, 1f);
        }

        _rt = new RenderTexture((int)rect.width, (int)rect.height, 0);
        cam.targetTexture = _rt;
        cam.Render();
        RenderTexture.active = _rt;
    }

    public void OnTakePhoto()
    {
        // Size comes from the local canvas's pixel rect rounded up, so a width of 1079.5 pixels
        // gives a 1080-wide texture.
        int width = Mathf.CeilToInt(localCanvas.pixelRect.width);
        int height = Mathf.CeilToInt(localCanvas.pixelRect.height);
        Rect rect = new Rect(Vector2.zero, new Vector2(width, height));
        CaptureCamera(rect);
    }

    public void CaptureScreen()
    {
        int width = Mathf.CeilToInt(localCanvas.pixelRect.width);
        int height = Mathf.CeilToInt(localCanvas.pixelRect.height);
        Rect rect = new Rect(Vector2.zero, new Vector2(width, height));
        CaptureCamera(rect, Camera.main);
        // The main camera is detached right after its one render so it draws to the screen again,
        // while RenderTexture.active still points at the new texture that the ReadPixels calls
        // below read from.
        Camera.main.targetTexture = null;


        Vector3 leftDownPos = Camera.main.WorldToScreenPoint(leftDown.transform.position);
        Vector3 rightTopPos = Camera.main.WorldToScreenPoint(rightTop.transform.position);
  
        Rect captureRect = getCaptureRect();
        Texture2D capture = Capture();
        capture.ReadPixels(captureRect, 0, 0);
        string filepath = Application.persistentDataPath + "/KylieHarry.png";

        byte[] bytes = capture.EncodeToPNG();
        Destroy(capture);
        // OnPermissionAction is assigned, not added to, so this handler replaces whatever an
        // earlier save, here or in PhotoPopUp, left there; the bytes live on in the closure, so
        // the texture can be destroyed first.
        PluginManager.Instance.OnPermissionAction = (bool value, string code) =>
        {
            if (value)
            {
                // If granted, phones save through the share plugin and other platforms write the
                // PNG to persistentDataPath; if denied, only Android shows the failure alert.
                if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
                {
                    PluginManager.Instance.sharePlugin.SaveImage("KylieHarry", bytes, bytes.Length);
                }
                else
                {
                    Debug.Log("TakePhoto.path: " + filepath);
                    File.WriteAllBytes(filepath, bytes);
                }
            }
            else
            {
                if (Application.platform == RuntimePlatform.Android)
                {
                    OnImageSaveFailed();
                }
            }
        };
        PluginManager.Instance.RequestPermission();
    }

    private void OnImageSaveFailed()
    {
        PluginManager.Instance.internalSDk.popAlertDialog("Fail to save. This app does not have the access to your photos or videos.");
    }

    private void OnImageSaveSuccessed()
    {
        PluginManager.Instance.internalSDk.popAlertDialog("Photo saved in album.");
    }

    Texture2D Capture()
    {
        Rect captureRect = getCaptureRect();
        Texture2D t = new Texture2D((int)captureRect.width, (int)captureRect.height, TextureFormat.ARGB32, false);
        t.ReadPixels(captureRect, 0, 0, false);
        t.Apply();
        return t;
    }

    /// <summary>
    /// Converts the LeftBottom and RightTop objects, found by name on each call, to main-camera
    /// screen points and clamps them to the screen. A negative corner becomes 0, and a top-right
    /// past the edge makes the size run to that edge. On a 1080x1920 screen, corners at (-20, 50)
    /// and (1100, 900) give x 0, y 50, width 1080, height 850.
    /// </summary>
    Rect getCaptureRect()
    {
        GameObject leftBottom = GameObject.Find("LeftBottom");
        GameObject rightTop = GameObject.Find("RightTop");
        Vector3 leftBottomPos = Camera.main.WorldToScreenPoint(leftBottom.transform.position);
        leftBottomPos.x = (leftBottomPos.x < 0) ? 0 : leftBottomPos.x;
        leftBottomPos.y = (leftBottomPos.y < 0) ? 0 : leftBottomPos.y;
        Vector3 rightTopPos = Camera.main.WorldToScreenPoint(rightTop.transform.position);
        float width = (rightTopPos.x > Screen.width) ? (Screen.width - leftBottomPos.x) : (rightTopPos.x-leftBottomPos.x);
        float height = (rightTopPos.y > Screen.height) ? (Screen.height - leftBottomPos.y) : (rightTopPos.y - leftBottomPos.y);
        return new Rect(leftBottomPos.x, leftBottomPos.y, width, height);
    }
    /// <summary>
    /// Save alerts from the plugin are shown while this component lives; OnDestroy removes the same
    /// handlers.
    /// </summary>
    void Start()
    {
        PluginManager.Instance.OnImageSaveFailed += OnImageSaveFailed;
        PluginManager.Instance.OnImageSaveSuccessed += OnImageSaveSuccessed;
    }
    void OnDestroy()
    {
        PluginManager.Instance.OnImageSaveFailed -= OnImageSaveFailed;
        PluginManager.Instance.OnImageSaveSuccessed -= OnImageSaveSuccessed; 
        // Unbinds the RenderTexture that CaptureCamera leaves active.
        RenderTexture.active = null;
        _rt = null;
    }
    public void TakeOneFrame(GameObject go)
    {
        // The clicked collider is disabled so the shutter can't be pressed again mid-pose.
        FingerScript.HideFinger(finger.gameObject);
        go.GetComponent<BoxCollider2D>().enabled = false;
        // Random.Range with ints excludes the upper bound, so each animator picks variant 1 or 2.
        kylieAnimator.Play("0016_lv6_photo" + UnityEngine.Random.Range(1, 3));
        harryAnimator.Play("lv6_selfie_" + UnityEngine.Random.Range(1, 3));
        // Invoke finds OnTakingOneFrame by its name, so renaming that method stops the shot
        // without an error.
        Invoke("OnTakingOneFrame", 0.83f);
    }

    public void OnTakingOneFrame()
    {

        AudioManager.Instance.PlaySoundEffect("Sounds/UI/button_camera", 1, 0);
        
        // With the camera detached, no more frames are rendered into the texture shown in img, so
        // the viewfinder keeps its last frame.
        camera.targetTexture = null;
        _isTakePhoto = true;
        // The white flash takes 0.2 s to turn opaque, then fades over 0.5 s while the decoration
        // UI grows to 0.88; only after that do both animators switch to their next states at
        // normal speed.
        sprPhotoEffect.DOColor(new Color(1, 1, 1, 1), 0.2f).OnComplete(delegate ()
        {
            sprPhotoEffect.DOColor(new Color(1, 1, 1, 0), 0.5f);
            UI.DOScale(new Vector3(0.88f, 0.88f, 1), 0.5f).OnComplete(delegate ()
            {
                kylieAnimator.speed = 1;
                kylieAnimator.Play("0016_lv6_duishi");
                harryAnimator.speed = 1;
                harryAnimator.Play("lv6_set_shy_breath");
            });
        });
    }

    IEnumerator LoadScreen()
    {
        // Binds the booth camera to a new texture sized to the local canvas and shows it in the
        // image.
        OnTakePhoto();
        img.texture = _rt;
        img.SetNativeSize();
        // Dividing by the larger ratio fits the image inside the mask with its aspect kept: a
        // 1080x1920 texture in a 540x600 mask gives ratios 2 and 3.2, so it becomes 337.5x600.
        float rateWidth = img.rectTransform.rect.width / mask.rect.width;
        float rateHeight = img.rectTransform.rect.height / mask.rect.height;
        float rate = (rateWidth > rateHeight) ? rateWidth : rateHeight;
        img.rectTransform.sizeDelta = img.rectTransform.sizeDelta / rate;
        yield return 0;
    }
    public void OnMoveOut(GameObject go)
    {
        // Dragging is turned off first so the item can't be grabbed during its 0.5 s shrink before
        // it is destroyed.
        go.GetComponent<SpriteDrag>().enabled = false;
        go.transform.DOScale(Vector3.zero, 0.5f).OnComplete(delegate () { Destroy(go);});
    }

    public void OnDecorateBtnClick(GameObject go)
    {
        // Buttons are told apart by GameObject name, and any other name does nothing; opening one
        // scroll list hides the other.
        if (go.name == "BtnSticker")
        {
			scrollSticker.DOScale(Vector3.one, 0.5f).OnComplete (delegate() {
                // Only on the first opening for this component does the list jump to its right end
                // and slide left over 0.5 s; Reset does not clear this flag.
                if (!_isShowedSticker)
                {
                    _isShowedSticker = true;
                    scrollSticker.gameObject.GetComponent<ScrollRect>().horizontalNormalizedPosition = 1;
                    scrollSticker.gameObject.GetComponent<ScrollRect>().DOHorizontalNormalizedPos(0, 0.5f);
                }
            });
            scrollHeaddress.DOScale(Vector3.zero, 0.5f);
        }
        else if (go.name == "BtnHeadDress")
        {
            scrollSticker.DOScale(Vector3.zero, 0.5f);
            scrollHeaddress.DOScale(Vector3.one, 0.5f).OnComplete(delegate () {
                if (!_isShowedHeadDress)
                {
                    _isShowedHeadDress = true;
                    scrollHeaddress.gameObject.GetComponent<ScrollRect>().horizontalNormalizedPosition = 1;
                    scrollHeaddress.gameObject.GetComponent<ScrollRect>().DOHorizontalNormalizedPos(0, 0.5f);
                }
            });
        }
    }

    public void OnHeadDressClick(GameObject go)
    {
        // The clicked button's name must be an integer or int.Parse throws; it is zero-padded to
        // two digits, so "7" loads headdress_07.png.
        int i = int.Parse(go.name);
        GameObject newItem = Instantiate(goItem);
        newItem.transform.localScale = Vector3.zero;
        newItem.transform.SetParent(decorateParent);
        newItem.GetComponent<DynamicAsset>().url = "Stage6/phone_pop_ups/headdress_" + i.ToString("D2") + ".png";
        newItem.gameObject.SetActive(true);
        newItem.transform.DOScale(Vector3.one, 0.5f);
        if (!_isHeadDressAdded)
            _isHeadDressAdded = true;
        // The back button grows only once both a headdress and a sticker have been added and while
        // it is still at zero scale, so repeat clicks start no new tween.
        if (_isHeadDressAdded && _isStickerAdded)
        {
            if (btnBack.transform.localScale.x == 0)
                btnBack.transform.DOScale(Vector3.one, 0.5f);
        }
    }

    public void OnStickerClick(GameObject go)
    {
        // Same naming rule as headdresses: "12" loads stickers_12.png.
        int i = int.Parse(go.name);
        GameObject newItem = Instantiate(sticker);
        newItem.transform.localScale = Vector3.zero;
        newItem.transform.SetParent(decorateParent);
        newItem.GetComponent<DynamicAsset>().url = "Stage6/phone_pop_ups/stickers_" + i.ToString("D2") + ".png";
        newItem.gameObject.SetActive(true);
        newItem.transform.DOScale(Vector3.one, 0.5f);
        if (!_isStickerAdded)
            _isStickerAdded = true;
        if (_isHeadDressAdded && _isStickerAdded)
        {
            if (btnBack.transform.localScale.x == 0)
                btnBack.transform.DOScale(Vector3.one, 0.5f);
        }
    }

    public void Hide()
    {
        // The capture runs before content starts shrinking, so the booth is still full size on
        // screen.
        CaptureScreen();
        content.DOScale(Vector3.zero, 0.5f).OnComplete(delegate () {
            // SendMessage needs a method with exactly this name on the stage object.
            stage.SendMessage("OnPhonePhotoFinish");
            bg.gameObject.SetActive(false);
        });
    }
    public void Show()
    {
        // Clears decorations and hides the scroll lists and UI before the booth grows again.
        Reset();
        content.transform.localScale = Vector3.zero;
        bg.gameObject.SetActive(true);
        content.transform.DOScale(Vector3.one, 0.5f).OnComplete(delegate ()
        {
            _isLoading = true;
            StartCoroutine(LoadScreen());
            // The viewfinder and the finger hint start only after the 0.5 s grow-in finishes.
            FingerScript.doUpdownFinger(finger,colForBtn.transform.position);
        });
    }

    public void Reset()
    {
        // Destroy takes effect at the end of the frame, so childCount does not shrink during the
        // loop and each child is reached.
        for (int i = 0; i < decorateParent.childCount; i++)
            Destroy(decorateParent.GetChild(i).gameObject);
        scrollSticker.localScale = Vector3.zero;
        scrollHeaddress.localScale = Vector3.zero;
        // UI starts at zero scale, and OnTakingOneFrame later grows it to 0.88.
        UI.localScale = Vector3.zero;
        _isTakePhoto = false;
        // colForBtn, which Show also uses as the finger hint's target, is re-enabled for the next
        // shot.
        colForBtn.enabled = true;
    }

    // Update is called once per frame
    void Update()
    {
    }
}
