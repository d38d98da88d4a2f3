/*
 * Plays the opening comic in steps driven by voice lines. The first three panels slide in with
 * their lines. The fourth step slides the panels aside and starts the background animation and
 * rain. Update polls the audio manager and moves on when a line ends. init must run before Play,
 * because it fills the voice paths and records the panel and character positions. Finishing or
 * skipping stops any voice and loads the Map scene without recording a stage.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class StartShow : MonoBehaviour {
    public Transform[] parts;
    public Transform btnSkip;
    public GameObject goRain;
    public GameObject goAnim;
    public Animator kylieAnimator;
    public Transform chatBar;
    public Transform bg;

    bool _isShowSkip;
    Vector3[] _partPos;
    Vector3 _kyliePos;
    string[] vo;
    bool _isPlaying;
    int _index = 0;
    int _MaxIndex = 4;
    /// <summary>
    /// When true, Update stops checking for the end of the current voice line.
    /// </summary>
    bool _skipCheckVO;



    public void init() {
        AudioManager.Instance.PlayBgMusic("Sounds/BGM/2 - comic1,map 2", true);
        vo = new string[4];
        vo[0] = "VO/comic 1/comic 1-1";
        vo[1] = "VO/comic 1/comic 1-2";
        vo[2] = "VO/comic 1/comic 1-3";
        vo[3] = "VO/comic 1/comic 1-car accident";


        _partPos = new Vector3[parts.Length];
        for(int i=0; i<_partPos.Length; i++) {
            _partPos[i] = parts[i].position;
            // Panels start 24 * 0.32 = 7.68 units left of their saved places, and the character
            // below starts 7.68 units right.
            parts[i].position += new Vector3(-24 * 0.32f, 0, 0);
        }

        _kyliePos = kylieAnimator.transform.position;
        kylieAnimator.transform.position += new Vector3(24 * 0.32f, 0, 0);


    }

    public void Play() {
        if (_index < 3) {
            AudioManager.Instance.PlaySoundEffect("Sounds/UI/pop up open");
            parts[_index].DOMove(_partPos[_index], 0.5f).OnComplete(()=> {
                if (!_isShowSkip) {
                    _isShowSkip = true;
                    btnSkip.DOScale(new Vector3(0.8f, 0.8f, 0.8f), 0.5f);
                }
            });
        } else if (_index == 3) {
            AudioManager.Instance.PlaySoundEffect("Sounds/UI/pop up open");
            for(var i=0; i<parts.Length; ++i) {
                // Each panel moves 7.68 units right from where it is now.
                parts[i].DOMoveX(parts[i].position.x + 24 * 0.32f, 0.5f);
            }
            bg.localScale = new Vector3(0.5f, 0.5f, 0.5f);
            goAnim.SetActive(true);
            goRain.SetActive(true);
        } else if (_index == 4) {
            // Polling is paused during the 2 s walk-in, because this step's voice only starts when
            // the move ends.
            _skipCheckVO = true;
            kylieAnimator.transform.DOMove(_kyliePos, 2).OnComplete(()=>{
                kylieAnimator.Play("kylie_comic1");
                _skipCheckVO = false;
                AudioManager.Instance.PlayMusic(vo[_index], 1f, false);
                chatBar.GetChild(2).gameObject.GetComponent<Text>().text = "No! Harry! I'll be right there!";
                chatBar.DOScale(Vector3.one, 0.5f);
            });
        }

        if (_index <= 3) {
            AudioManager.Instance.PlayMusic(vo[_index], 1f, false);
        }
        
        _isPlaying = true;
    }


    public void OnSkipClick() {
        for(int i=0; i<vo.Length; ++i) {
            if (AudioManager.Instance.GetMusicByPath(vo[i])) {
                AudioManager.Instance.StopMusicByPath(vo[i]);
            }
        }

        _isPlaying = false;
        CommonDef.OnChangeScene("Map", "Home");
    }

    public void OnNext() {
        _index++;
        Play();
    }

    void Start () {
        ModuleManager.Instance.EnterModule("dailycare1.0_core_story_comic", false);
        init();
        Play();
    }
	
	void Update () {
        
        if (_isPlaying && !_skipCheckVO) {
            if (AudioManager.Instance.GetMusicByPath(vo[_index]) == null) {
                _isPlaying = false;
                // With _MaxIndex 4, indices 0 to 2 advance after 0.2 s; when the line at index 3
                // ends, the scene changes and polling is switched off.
                if (_MaxIndex > (_index+1)) {
                    Invoke("OnNext", 0.2f);
                } else {
                    Debug.Log("_index:" + _index);
                    OnSkipClick();
                    _skipCheckVO = true;
                }
            }
        }
    }
}
