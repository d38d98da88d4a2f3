/*
 * Plays the home screen intro. The title drops in from 1.5 units above its placed position while
 * growing from zero. The two characters start 7.68 units to either side of their placed positions.
 * When the title lands, particles and a voice line play, the title starts an endless pulse, and
 * both characters walk back to where they were placed. Six seconds later OnHoldHand pops in the
 * play button. The other public methods are UI handlers, and OnPlayClick accepts one press before
 * scheduling OnChangeScene three seconds later.
 */
using UnityEngine;
using DG.Tweening;


public class Home : MonoBehaviour
{
    public Animator animKylie,animHarry;
    public GameObject goPlay;
    public Transform title;
    public string privacyUrl;
    public ParticleSystem psForTitle;    
    public ParticleSystem psForPlay;
    public DynamicAsset musicbutton;
    /// <summary>
    /// Placed positions, captured in Start before any offset is applied, so the DOMove tweens can
    /// return each object to where it sat in the scene.
    /// </summary>
    private Vector3 _kyliePos,_harryPos,_titlePos;
    /// <summary>
    /// Set on the first play press and never cleared, so every later press returns early.
    /// </summary>
    bool _isClickedPlay;
    // Use this for initialization
    void Start()
    {
        AudioManager.Instance.PlayBgMusic("Sounds/BGM/1 - home", true);
        ModuleManager.Instance.EnterModule("dailycare1.0_home", true);
        // Must be read before the next line shifts the title; otherwise the drop tween would end
        // 1.5 units too high.
        _titlePos = title.position;
        title.position += new Vector3(0,1.5f,0);
        title.localScale = Vector3.zero;
        // This runs alongside the 2.5 s DOMove below, so the title reaches half scale 0.5 s before
        // it lands.
        title.DOScale(new Vector3(0.5f,0.5f,0.5f),2);

        _kyliePos = animKylie.transform.position;
        _harryPos = animHarry.transform.position;


        // Example: a character placed at x = 2 starts at x = -5.68 and walks back to 2; the other
        // starts at x = 9.68.
        animKylie.transform.position = new Vector3(animKylie.transform.position.x-7.68f,animKylie.transform.position.y,animKylie.transform.position.z);
        animHarry.transform.position = new Vector3(animHarry.transform.position.x+7.68f,animHarry.transform.position.y,animHarry.transform.position.z);       
        
        title.DOMove(_titlePos,2.5f).SetEase(Ease.InOutExpo).OnComplete(()=>{
            psForTitle.Play();
            AudioManager.Instance.PlayMusic("VO/title", CommonDef.volume, false, false);//VO
            // One cycle lasts 8 s (0.5+2+0.5+2+0.5+2+0.5) and ends at scale 0.5, the same value it
            // starts from, so SetLoops(-1) repeats it forever without a jump.
            Sequence mySequence = DOTween.Sequence();
            mySequence.Append(title.DOScale(new Vector3(0.53f,0.53f,0.53f),0.5f));
            mySequence.Append(title.DOScale(new Vector3(0.45f,0.45f,0.45f),2f));
            mySequence.Append(title.DOScale(new Vector3(0.55f,0.55f,0.55f),0.5f));
            mySequence.Append(title.DOScale(new Vector3(0.41f,0.41f,0.41f),2f));
            mySequence.Append(title.DOScale(new Vector3(0.5f,0.5f,0.5f),0.5f));
            mySequence.Append(title.DOScale(new Vector3(0.42f,0.42f,0.42f),2f));
            mySequence.Append(title.DOScale(new Vector3(0.5f,0.5f,0.5f),0.5f));
            mySequence.SetLoops(-1);

            // The negative x scale mirrors the character while it walks, and the completion
            // callback below restores the positive scale.
            animKylie.transform.localScale = new Vector3(-0.31f, 0.31f, 0.31f);
            animKylie.Play("kylie_walk");
            animKylie.transform.DOMove(_kyliePos,2).OnComplete(()=>{
                animKylie.transform.localScale = new Vector3(0.31f, 0.31f, 0.31f);              
                animKylie.Play("kylie_breath");
            });
        
            animHarry.Play("walk");
            animHarry.transform.DOMove(_harryPos,2).OnComplete(()=>{
                animHarry.Play("standby_1");
            });
            // Invoke looks the method up by its name string, so renaming OnHoldHand stops the play
            // button from appearing; the button shows about 8.5 s after Start.
            Invoke("OnHoldHand",6f);
        });
    }

    public void OnVolumeClick()
    {
        // musicbutton is hidden when OnChangeVolume returns true and shown otherwise.
        if (CommonDef.OnChangeVolume())
        {
           musicbutton.gameObject.SetActive(false);
        }
        else
        {
            musicbutton.gameObject.SetActive(true);
        }
    }

    public void OnTitleClick()
    {
        // The voice line is started only when no clip is found or the found clip is silent, so
        // repeated taps never restart it mid-line.
        AudioSource audioItem = AudioManager.Instance.GetMusicByPath("VO/title");
        if (audioItem)
        {
            if (!audioItem.isPlaying)
            {
                AudioManager.Instance.PlayMusic("VO/title", CommonDef.volume, false, false);
            }
        }
        else
        {
            AudioManager.Instance.PlayMusic("VO/title", CommonDef.volume, false, false);
        }
    }

    public void OnHoldHand()
    {
        // A call while the button is already active does nothing, so the pop-in scale tween runs
        // at most once per activation.
        if (!goPlay.activeSelf)
        {
            goPlay.transform.localScale = Vector3.zero;
            goPlay.SetActive(true);
            goPlay.transform.DOScale(Vector3.one,0.1f);
        }
    }

    //virtual store
    public void OnStoreClick()
    {
        CommonDef.OnShowStore(null);
    }

    //start game;
    public void OnPlayClick()
    {
        Debug.Log("GotoMap");
        if(_isClickedPlay)
        {
            return;
        }
        psForPlay.Play();
        AudioManager.Instance.PlaySoundEffect("Sounds/UI/button_play",1);
        _isClickedPlay = true;
        // The 3 s delay gives the particles and button sound time to play; like OnHoldHand, the
        // target is called by its name string.
        Invoke("OnChangeScene", 3.0f);

    }

    public void OnRateUsClick()
    {
        CommonDef.OnShowRateUs(transform);
    }


    //enter map
    public void OnChangeScene()
    {
        CommonDef.OnChangeScene("StartShow", "Home");
    }

    public void OnClickPrivacy()
    {
        Application.OpenURL(privacyUrl);
    }

    void Update()
    {
    }
}
