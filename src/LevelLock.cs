/*
 * Gates a map-scene stage by id. If UnlockManager reports the id unlocked in Start, it hides
 * itself, shows chatBar and btnCamera, and tells stage to start half a second later. Otherwise it
 * opens the food mini store after one second. Update polls the status every frame, so an unlock
 * that arrives later runs StartGame's shrink-out once, with m_isUnLock preventing a repeat.
 */
using DG.Tweening;
using UnityEngine;

public class LevelLock : MonoBehaviour
{
    public GameObject btnCamera;
    public GameObject stage;
    public GameObject chatBar;
    public string id;
    /// <summary>
    /// Blocks repeated OnStartGame presses during the 1 s wait; ShowMiniStore clears it again.
    /// </summary>
    private bool m_isClicked;
    private bool m_isUnLock;
    void Start()
    {
        if (UnlockManager.instance.GetMapSceneUnlockStatus(id))
        {
            chatBar.SetActive(true);
            if (stage != null)
            {
                Invoke("DelayStartGame", 0.5f);
            }
            this.gameObject.SetActive(false);
            m_isUnLock = true;
            btnCamera.gameObject.SetActive(true);
        }
        else
        {
            Invoke("ShowMiniStore", 1);
        }

    }

    public void DelayStartGame()
    {
        // SendMessage calls every GameStart method found on the stage object's components.
        stage.SendMessage("GameStart");
    }

    public void OnStartGame()
    {
        if (m_isClicked)
        {
            return;
        }
        m_isClicked = true;
        Invoke("ShowMiniStore",1f);
    }
    public void ShowMiniStore()
    {
        m_isClicked = false;
        // When no object is tagged "Canvas", canvas stays null and is still passed on.
        GameObject cobj = GameObject.FindGameObjectWithTag("Canvas");
        Canvas canvas = null;
        if(cobj != null)
        {
            canvas = cobj.GetComponent<Canvas>();
        }
        CommonDef.ShowMiniStore(id,MiniStore.StoreType.food,canvas);
        return;
    }

    private void StartGame()
    {
       m_isUnLock = true;
        // chatBar, stage start and btnCamera wait until the 0.5 s shrink to zero finishes.
        transform.DOScale(0, 0.5f).OnComplete(() =>
        {
            chatBar.SetActive(true);
            if (stage != null)
            {
                Invoke("DelayStartGame", 0.5f);
            }
            this.gameObject.SetActive(false);
            btnCamera.gameObject.SetActive(true);
        });
    }

    // Update is called once per frame
    void Update()
    {
        if (UnlockManager.instance.GetMapSceneUnlockStatus(id) && !m_isUnLock)
        {
            m_isUnLock = true;
            StartGame();
        }
    }
}
