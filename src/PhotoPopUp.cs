/*
 * Shows a frozen snapshot in a popup and lets the player save and share it. Init stores a camera
 * and rectangle, then renders that camera once into a new RenderTexture shown in img. OnClickSave
 * reads that texture into PNG bytes and, through the plugin's permission callback, saves them and
 * records the file path. The Facebook, Twitter and email buttons share only once that path is set.
 * Closing shrinks the panel and destroys the object, and OnDestroy releases the texture and
 * unhooks the save alerts.
 */
using DG.Tweening;
using System.IO;
using UnityEngine;
using UnityEngine.UI;

public class PhotoPopUp : MonoBehaviour
{
    public RawImage img;
    public Transform bg;

    /// <summary>
    /// Sets both the render size and the area read back when saving.
    /// </summary>
    Rect _rect;
    Camera _camera;
    string m_tempPath; 

    RenderTexture _rt;
    private void Start()
    {
        PluginManager.Instance.OnImageSaveFailed += OnImageSaveFailed;
        PluginManager.Instance.OnImageSaveSuccessed += OnImageSaveSuccessed;
        // Needs a Canvas on this object, which is pointed at the main camera.
        gameObject.GetComponent<Canvas>().worldCamera = Camera.main;

    }

    void OnDestroy()
    {
        Debug.Log("Destory PhotoPopUp");
        PluginManager.Instance.OnImageSaveFailed -= OnImageSaveFailed;
        PluginManager.Instance.OnImageSaveSuccessed -= OnImageSaveSuccessed;
        // Releases the snapshot texture held by this popup.
        Destroy(_rt);
        _rt = null;
    }

    public void Init(Camera cam, Rect rect)
    {
        _camera = cam;
        _rect = rect;
        OnTakePhoto();

    }

    public void Show()
    {
        bg.localScale = Vector3.zero;
        gameObject.SetActive(true);
        bg.transform.DOScale(Vector3.one, 0.5f);
    }

    public void CaptureCamera(Rect rect, Camera cam = null)
    {
        // Camera choice: an explicit cam wins, else the one from Init, else Camera.main.
        if (_camera != null && cam == null)
        {
            cam = _camera;
        }
        else if (_camera == null && cam == null)
        {
            cam = Camera.main;
        }

        _rt = new RenderTexture((int)rect.width, (int)rect.height, 0);
        cam.targetTexture = _rt;
        cam.Render();
        // The camera is detached right after one render, so the texture holds a single still frame
        // instead of following the camera.
        cam.targetTexture = null;

        img.texture = _rt;
    }
    public void OnTakePhoto()
    {
        CaptureCamera(_rect);
    }

    public void OnClickFB()
    {
        // A disabled component ignores clicks; the same guard sits on each share button and on
        // Close.
        if (this.enabled)
        {
            // m_tempPath is set only after a granted save, so sharing before that shows an alert.
            if (!string.IsNullOrEmpty(m_tempPath))
            {
                PluginManager.Instance.sharePlugin.ShareToFacebook(string.Empty,m_tempPath);
            }
            else
            {
                PluginManager.Instance.internalSDk.popAlertDialog("Save photo before.");
            }
        }
    }

    public void OnClickTwitter()
    {
        if (this.enabled)
        {
            if (!string.IsNullOrEmpty(m_tempPath))
            {
                Debug.Log("On Twitter");
                PluginManager.Instance.sharePlugin.ShareToTwitter("Glitter photo booth selfie fun here to invite you to come!",m_tempPath);
            }
            else
            {
                PluginManager.Instance.internalSDk.popAlertDialog("Save photo before.");
            }
        }

    }

    public void OnClickEmail()
    {
        if(this.enabled)
        {
            if (!string.IsNullOrEmpty(m_tempPath))
            {
                PluginManager.Instance.sharePlugin.ShareToEmail("Glitter Eyeshadow Photo Booth Day", "Come to join us have fun at the photo booth day!", m_tempPath);
            }
            else
            {
                PluginManager.Instance.internalSDk.popAlertDialog("Save photo before.");
            }
        }

    }

    public void OnClickClose()
    {
        if (this.enabled)
        {
            // OnDestroy then frees the texture and removes the alert handlers.
            bg.transform.DOScale(Vector3.zero, 0.5f).OnComplete(delegate () { Destroy(gameObject); });

        }
    }

    public void OnClickSave()
    {
        string filepath = Application.persistentDataPath + "/KylieHarryScreenShot.png";
        int width = Mathf.CeilToInt(100 * Native2dScreenUtil.GetScreenWidth());
        int height = Mathf.CeilToInt(100 * Native2dScreenUtil.GetScreenHeight());
        Rect rect = _rect;
        // ReadPixels reads from the active RenderTexture, so the snapshot is bound here and
        // unbound after the copy.
        RenderTexture.active = _rt;

        Texture2D t = new Texture2D((int)rect.width, (int)rect.height, TextureFormat.RGBA32, false);
        // The popup's render is only rect-sized, so it is read from its own origin.
        t.ReadPixels(new Rect(0, 0, rect.width, rect.height), 0, 0, false);
        t.Apply();

        RenderTexture.active = null;
        byte[] bytes = t.EncodeToPNG();
        Destroy(t);
        // Assigned rather than added, so this replaces any earlier permission handler.
        PluginManager.Instance.OnPermissionAction = (bool value, string code) =>
        {
            if (value)
            {
               
                // On phones the image goes to the gallery through the plugin and is also written
                // locally because sharing needs a file path; on other platforms only the local
                // file is written.
                if (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.Android)
                {
                    PluginManager.Instance.sharePlugin.SaveImage("KylieHarryScreenShot", bytes, bytes.Length);

                    File.WriteAllBytes(filepath, bytes);
                    m_tempPath = filepath;

                }
                else
                {
                    Debug.Log("TakePhoto.path: " + filepath);
                    File.WriteAllBytes(filepath, bytes);
                    m_tempPath = filepath;
                }
            }
            else
            {
                // A denial shows an alert only on Android.
                if (Application.platform == RuntimePlatform.Android)
                {
                    OnImageSaveFailed();
                }
            }
        };
        // The path is cleared until the permission answer has written the file, so sharing waits
        // for a save that happened.
        m_tempPath = null;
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

    // Update is called once per frame
    void Update()
    {
    }
}
