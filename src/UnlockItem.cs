/*
 * Marks an object as locked or unlocked according to UnlockManager, with type choosing an item,
 * level or tool check for id. Awake reads the status and builds a lock overlay child if locked.
 * Update repeats the check every frame and shows, creates or hides the overlay whenever the result
 * differs from m_isUnLock. IsLocking exposes the current state.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;


public class UnlockItem : MonoBehaviour
{
    public enum ObjectType
    {
        Image,
        Sprite,
    }

    public enum UnlockType
    {
        None,
        Level,
        Item,
        Tool,
    }

    public ObjectType objType;
    public UnlockType type;
    public string id;

    private GameObject goLock;
    /// <summary>
    /// Starts true, so type None gets no overlay in Awake; Update's default of false then flips
    /// None to locked on its first frame.
    /// </summary>
    private bool m_isUnLock = true;
    // Use this for initialization
    void Awake()
    {
        if (type == UnlockType.Item)
        {
            m_isUnLock = UnlockManager.instance.GetUnlockItem(id);
        }
        else if(type == UnlockType.Level)
        {
            m_isUnLock = UnlockManager.instance.GetMapSceneUnlockStatus(id);
        }
        else if(type == UnlockType.Tool)
        {
            m_isUnLock = UnlockManager.instance.GetToolUnlockItem(id);
        }
         if(!m_isUnLock)
        {
           goLock = CreateLock();
        }
    }

    public bool IsLocking()
    {
        return !m_isUnLock;
    }

    public GameObject CreateLock()
    {
        // Only the Image case parents the object, adds an Image and a DynamicAsset, and centres it
        // at unit scale under this transform.
        GameObject go = new GameObject("lock");
        if(objType == ObjectType.Image)
        {
            go.AddComponent<Image>();
            go.transform.SetParent(transform);
            go.transform.localPosition = Vector3.zero;
            go.transform.localScale = Vector3.one;
          
            var asset = go.AddComponent<DynamicAsset>();
            // The size change waits for the onInited event, so it is applied only after the asset
            // is set up; the Image component provides the RectTransform that is read here.
            UnityAction changeSize = () =>
            {
                RectTransform rectZero = go.GetComponent<RectTransform>();
                rectZero.sizeDelta = new Vector2(62f, 76f);
            };
            // A new UnityEvent replaces anything onInited already held.
            asset.onInited = new UnityEvent();
            asset.onInited.AddListener(changeSize);
            asset.autoLoad = true;
            asset.cacheAsset = true;
            asset.url = "Buttons/btn_lock.png";
            
        }

        return go;
    }

    // Use this for initialization
    void Start()
    {
       
    }

    // Update is called once per frame
    void Update()
    {
        // Despite its name, islock receives the unlocked status from the same getters used in
        // Awake, so it can be compared directly with m_isUnLock.
        bool islock = false;
        if (type == UnlockType.Item)
        {
            islock = UnlockManager.instance.GetUnlockItem(id);
        }
        else if (type == UnlockType.Level)
        {
            islock = UnlockManager.instance.GetMapSceneUnlockStatus(id);
        }
        else if (type == UnlockType.Tool)
        {
            islock = UnlockManager.instance.GetToolUnlockItem(id);
        }
        
        if(m_isUnLock != islock)
        {
            m_isUnLock = islock;
            if(!m_isUnLock)
            {
                if(goLock == null)
                {
              
                    // Reuses the existing overlay when there is one, so relocking never stacks a
                    // second lock child.
                    goLock = CreateLock();
                }
                else
                {
                    goLock.SetActive(true);
                }
            }
            else
            {
                if(goLock != null)
                {

                    // The overlay is hidden rather than destroyed, so a later relock only
                    // reactivates it.
                    goLock.SetActive(false);
                }
            }
        }
    }
}
