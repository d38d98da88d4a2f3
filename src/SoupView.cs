/*
 * Runs a soup-making step. Ingredients dropped on the pot are copied into the next usedIngredients
 * slot and tweened into the pot. Once three have landed, the pot contents fade in and a mix timer
 * starts. Update counts that timer to three seconds, lifts the spoon, shows a finger hint and
 * re-enables the spoon one second later. While the spoon is dragged with the mouse held over the
 * pot's collider, a chained tween sequence fills the bowl and then notifies the stage by
 * SendMessage. OnIntoPot does nothing until Show has finished scaling in and called OnStart.
 */
using UnityEngine;
using DG.Tweening;

public class SoupView : MonoBehaviour
{
    public GameObject[] usedIngredients;
    /// <summary>
    /// Index of the next usedIngredients slot to fill; it climbs to 3, so usedIngredients needs at
    /// least three entries.
    /// </summary>
    private int _chooseCount;

    public GameObject[] ingredients;
    public Transform pot;

    public SpriteDrag spoon;
    public Transform spoonPosition;

    public Transform foodInBowl;

    public SpriteRenderer waterInPot;
    public ParticleSystem ps;
    public SpriteRenderer foodInPot;
    public StageBase stage;
    public DragChangeTextureForSpoon changetexForDrag;

    public Transform finger;

    public const float totalMixTime = 3f;
    private bool _isStart;
    private bool _isFinishedChooseIngredients;
    private float _mixedTime;
    private bool _isMixFinished;
    private bool _startMix;

    private bool _isPlayingDropSoup;
    private bool _isPlayedVoice;

    public void OnIntoPot(GameObject go)
    {
        // Drops are ignored before OnStart sets _isStart and once the third ingredient has been
        // accepted.
        if (!_isStart || _isFinishedChooseIngredients) return;
        AudioManager.Instance.PlaySoundEffect("Sounds/Tools_Sound/tap_plant");

        go.GetComponent<SpriteDrag>().enabled = false;
        go.GetComponent<ColliderEvent>().enabled = false;
        usedIngredients[_chooseCount].GetComponent<DynamicAsset>().url = go.GetComponent<DynamicAsset>().url;
        usedIngredients[_chooseCount].SetActive(true);
        _chooseCount++;
        // Choosing closes as soon as the third ingredient is accepted, so further drops during the
        // one-second fly-in are rejected.
        if (_chooseCount >= 3)
        {
            _isFinishedChooseIngredients = true;
        }

        go.transform.DOMove(pot.position, 1f);
        // Spins 180 degrees every 0.2 s with infinite loops; the DOKill in the completion callback
        // is what stops it.
        go.transform.DORotate(new Vector3(0f, 0f, 180f), 0.2f).SetLoops(-1);
        go.transform.DOScale(Vector3.zero, 1f).OnComplete(()=>
        {
            go.transform.DOKill();
            // This runs as each tween completes, so every ingredient that finishes after the third
            // was accepted passes the check. _isPlayedVoice limits the voice line to one play,
            // while the fades and the hiding of ingredients may repeat.
            if (_chooseCount >= 3)
            {
                if (!_isPlayedVoice)
                {
                    _isPlayedVoice = true;
                    AudioManager.Instance.PlaySoundEffect("VO/Tools/lv1/let's wait for a while");
                }
                foodInPot.DOColor(new Color(1f, 1f, 1f, 1f), 3f);
                waterInPot.DOColor(new Color(1f, 1f, 1f, 0f), 3f);
                _startMix = true;

                AudioManager.Instance.PlayMusic("Sounds/Tools_Sound/boiling_water");

                foreach (var one in ingredients)
                {
                    one.SetActive(false);
                }
            }
            go.SetActive(false);
        });
    }

    public void Show()
    {
        // Starting near zero makes the 0.5 s scale-up a pop-in; choosing only opens when that
        // tween completes.
        transform.localScale = new Vector3(0.02f, 0.02f, 0.02f);
        gameObject.SetActive(true);

        transform.DOScale(new Vector3(1f, 1f, 1f), 0.5f).OnComplete(() =>
        {
            AudioManager.Instance.PlaySoundEffect("VO/Tools/lv1/let me make some food for you");
            OnStart();
        });
    }

    public void OnStart()
    {
        _isStart = true;
    }

    public void Hide()
    {
        transform.DOScale(Vector3.zero, 0.5f).OnComplete(()=>
        {
            gameObject.SetActive(false);
        });
    }

    void Start () 
	{
        // Raises the spoon's sorting order to 101 while it is dragged and returns it to 20 on
        // release.
        spoon.OnBeginDragAction += OnBeginDragAction;
        spoon.OnEndDragAction += OnEndDragAction;
    }

    void OnEndDragAction(SpriteDrag obj)
    {
        if (spoon.gameObject.GetComponent<SpriteRenderer>().sortingOrder != 20)
        {
            spoon.gameObject.GetComponent<SpriteRenderer>().sortingOrder = 20;
        }
    }

    private void OnBeginDragAction(SpriteDrag obj)
    {
        if (spoon.gameObject.GetComponent<SpriteRenderer>().sortingOrder != 101)
        {
            spoon.gameObject.GetComponent<SpriteRenderer>().sortingOrder = 101;
        }
    }

    void OnDropSoup()
    {
        // Keeps Update from restarting this sequence while its tweens run; disabling the
        // SpriteDrag stops further dragging until then.
        _isPlayingDropSoup = true;
        spoon.enabled = false;
        // Each step waits in OnComplete: the child fades in (1 s), the spoon moves (0.5 s) and
        // then rotates (0.5 s). After that the bowl fades in while the child fades out and the
        // particles play.
        spoon.transform.GetChild(0).gameObject.GetComponent<SpriteRenderer>().DOColor(new Color(1f, 1f, 1f, 1f), 1f).OnComplete(()=>
        {
            spoon.transform.DOMove(spoonPosition.position, 0.5f).OnComplete(()=>
            {
                spoon.transform.DORotateQuaternion(spoonPosition.rotation, 0.5f).OnComplete(()=>
                {
                    AudioManager.Instance.PlaySoundEffect("Sounds/Tools_Sound/Mash");
                    foodInBowl.GetComponent<SpriteRenderer>().DOColor(new Color(1f, 1f, 1f, 1f), 1f).OnComplete(()=>
                    {
                        OnDropFinish();
                    });
                   spoon.transform.GetChild(0).gameObject.GetComponent<SpriteRenderer>().DOColor(new Color(1f, 1f, 1f, 0f), 1f);
                    ps.Play();
                });
            });
        });
    }

    public void OnDropFinish()
    {
        AudioManager.Instance.StopMusicByPath("Sounds/Tools_Sound/boiling_water");
        AudioManager.Instance.PlaySoundEffect("VO/Tools/lv1/smells good");
        // SendMessage calls a method named OnSoupFinish on the stage's GameObject.
        stage.SendMessage("OnSoupFinish");
        changetexForDrag.enabled = true;
        spoon.BackPosition();
        spoon.transform.GetChild(0).gameObject.SetActive(false);
        _isPlayingDropSoup = false;
    }

    public void OnMixFinished()
    {
        spoon.enabled = true;
    }
	
	void Update () 
	{
        if (!_isMixFinished && _startMix)
        {
            _mixedTime += Time.deltaTime;
            // At 60 fps about 180 frames of deltaTime reach 3 s; setting _isMixFinished makes this
            // block run once.
            if (_mixedTime >= totalMixTime)
            {
                spoon.transform.DOLocalMove(new Vector3(0f, 1.5f, 0f), 0.5f).OnComplete(()=>
                {
                    FingerScript.doMoveFinger(finger, spoon.transform.position, waterInPot.transform.position, 1.4f);
                });

                // The spoon is re-enabled one second later, after its 0.5 s lift has finished.
                Invoke("OnMixFinished", 1f);
                _isMixFinished = true;
            }
        }

        if (spoon.isDragging)
        {
            if (Input.GetMouseButton(0))
            {
                // The spoon's triggerPos must lie inside the pot's BoxCollider2D; anywhere else it
                // is kept on top at order 101.
                if (pot.gameObject.GetComponent<BoxCollider2D>().OverlapPoint(spoon.triggerPos.position))
                {
                    if (!_isPlayingDropSoup)
                    {
                        // The order goes back to 20 while the drop sequence plays.
                        if (spoon.gameObject.GetComponent<SpriteRenderer>().sortingOrder != 20)
                        {
                            spoon.gameObject.GetComponent<SpriteRenderer>().sortingOrder = 20;
                        }

                        FingerScript.HideFinger(finger.gameObject);

                        OnDropSoup();
                    }
                }
                else
                {
                    if (spoon.gameObject.GetComponent<SpriteRenderer>().sortingOrder != 101)
                    {
                        spoon.gameObject.GetComponent<SpriteRenderer>().sortingOrder = 101;
                    }
                }
            }

        }
    }
}
