/*
 * Plays the closing comic: three panels slide in one at a time, each with its own voice line.
 * Update polls the audio manager and advances when a line ends. init must run first, because it
 * creates the voice paths and records the panel positions that Play and Update read. After the
 * third line, or on skip, any voice still playing is stopped, last stage 6 is recorded and the Map
 * scene loads.
 */
using UnityEngine;
using DG.Tweening;

public class EndShow : MonoBehaviour {
    public Transform[] parts;
    public Transform btnSkip;

    bool _isShowSkip;
    Vector3[] _partPos;
    string[] vo;
    bool _isPlaying;
    int _index = 0;
    int _MaxIndex = 3;
    bool _skipCheckVO;

    public void init() {
        AudioManager.Instance.PlayBgMusic("Sounds/BGM/lv.6 comic 2", true);
        vo = new string[3];
        vo[0] = "VO/comic 2/comic 2-1";
        vo[1] = "VO/comic 2/comic 2-2";
        vo[2] = "VO/comic 2/comic 2-3";

        _partPos = new Vector3[parts.Length];
        for(int i=0; i<_partPos.Length; i++) {
            _partPos[i] = parts[i].position;
            // Each panel starts 24 * 0.32 = 7.68 units left of its saved spot, so Play slides it
            // back.
            parts[i].position += new Vector3(-24 * 0.32f, 0, 0);
        }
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
        }
        
        AudioManager.Instance.PlayMusic(vo[_index], CommonDef.volume, false);
        _isPlaying = true;
    }


    public void OnSkipClick() {
        for(int i=0; i<vo.Length; ++i) {
            if (AudioManager.Instance.GetMusicByPath(vo[i])) {
                AudioManager.Instance.StopMusicByPath(vo[i]);
            }
        }

        _isPlaying = false;
        CommonDef.SetLastStage(6);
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
                // With _MaxIndex 3, indices 0 and 1 move on after 0.2 s, and the end of index 2
                // calls OnSkipClick.
                if (_MaxIndex > (_index+1)) {
                    Invoke("OnNext", 0.2f);
                } else {
                    Debug.Log("_index:" + _index);
                    OnSkipClick();
                }
            }
        }
    }
}
