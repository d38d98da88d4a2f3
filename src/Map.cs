/*
 * Drives the stage map. Init reads progress from PlayerPrefs into the static curStage and raises
 * it when CommonDef reports a passed stage. It then picks rainy or sunny scenery, tints locked
 * buttons darker and grows every button in, one after another. The static _needUnLockParticle, set
 * by IncreaseStage, makes the newest unlocked button's pop-in play a particle burst and sound
 * once. Clicking an unlocked button bounces it, pans the camera, scales this object up, swaps
 * button image urls and changes to that stage's scene.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;

public class Map : MonoBehaviour {

    /// <summary>
    /// Highest unlocked stage, counted from 1.
    /// </summary>
    public static int curStage = 1;

	public Transform canvas;
	public Transform mapParent;
    
    public GameObject goRain;
    public ParticleSystem psForUnlockStage;

    public Transform[] butterflies;

    public GameObject poolAnimation;
    public GameObject pool;

    private static bool _needUnLockParticle;
    private bool _isStageClick;

    // Use this for initialization
    void Start () {
        if (CommonDef.preScene != "Home")
        {
            ModuleManager.Instance.EnterModule("dailycare1.0_map", true);
        }
        else {
            ModuleManager.Instance.EnterModule("dailycare1.0_map", false);
        }
        Init();

        if (CommonDef.NeedShowRateUs())
        {
            CommonDef.OnShowRateUs(canvas);
        }
    }

    public void Reset() {
        // Deletes every saved preference, not only map progress, so Init then reads curStage back
        // as the default 1.
        PlayerPrefs.DeleteAll();
        Init();
    }

    public void showAds()
    {
        if (!PluginManager.Instance.IsAdRemovedByIAP)
        {
            PluginManager.Instance.adsPlugin.ShowAd(2722);
        }
    }

    public void Init() {
        curStage = PlayerPrefs.GetInt("curStage", 1);
        if (CommonDef.IsPassStage()) {
            // IncreaseStage ignores values not above curStage, so finishing an earlier stage never
            // lowers progress.
            IncreaseStage(CommonDef.GetLastStage() + 1);
        }

        if (curStage == 1) {
            OnSetRain();
        } else {
            OnSetSunny();
        }

        int childCount = mapParent.childCount;
        for(int i=0; i<childCount; i++)
        {
            mapParent.GetChild(i).localScale = Vector3.zero;
        }

        float delayTime = 0;
        for (int i = 0; i < childCount; i++)
        {
            // i counts from 0 while curStage counts from 1. With curStage 3, children 0–2 get full
            // colour and the rest are tinted 0.6.
            if (i < curStage)
            {
                mapParent.GetChild(i).gameObject.GetComponent<SpriteRenderer>().color = new Color(1f, 1f, 1f, 1f);
            }
            else {
                mapParent.GetChild(i).gameObject.GetComponent<SpriteRenderer>().color = new Color(0.6f, 0.6f, 0.6f, 1f);
            }

            StartCoroutine(ShowStageButton(mapParent.GetChild(i), delayTime, i));
            delayTime += 0.5f;
        }

        AudioManager.Instance.PlayBgMusic("Sounds/BGM/1 - home", true);
    }

    public void OnSetRain()
    {
        goRain.SetActive(true);

        foreach (Transform t in butterflies)
        {
            t.gameObject.SetActive(false);
        }

        poolAnimation.SetActive(false);
        pool.SetActive(true);
    }

    public void OnSetSunny() {
        goRain.SetActive(false);

        foreach (Transform t in butterflies)
        {
            t.gameObject.SetActive(true);
        }

        poolAnimation.SetActive(true);
        pool.SetActive(false);
    }

    IEnumerator ShowStageButton(Transform button, float delayTime, int stageIndex)
    {
        yield return new WaitForSeconds(delayTime);

        // The pop sound plays only for the first, third and fifth buttons.
        if (stageIndex + 1 == 1 || stageIndex + 1 == 3 || stageIndex + 1 == 5) {
            AudioManager.Instance.PlaySoundEffect("Sounds/UI/button pop", 1f, 0f);
        }

        button.DOScale(Vector3.one, 0.5f).OnComplete(delegate ()
        {

            // stageIndex + 1 == curStage picks the newest unlocked button. Clearing the flag stops
            // the burst from playing again.
            if (_needUnLockParticle && stageIndex + 1 == curStage)
            {
                _needUnLockParticle = false;
                psForUnlockStage.transform.position = button.transform.position;
                psForUnlockStage.Play();
                AudioManager.Instance.PlaySoundEffect("Sounds/Tools_Sound/shiny");
            }
        });
    }

    public static void IncreaseStage(int stage)
    {
        if (stage <= curStage) {
            return;
        }
        _needUnLockParticle = true;
        curStage = stage;
        PlayerPrefs.SetInt("curStage", curStage);
    }

    public void OnLevelClick(GameObject go) {
        if (_isStageClick)
        {
            return;
        }

        int index = int.Parse(go.name);
        // Button names must parse as integers, since int.Parse throws otherwise. A number above
        // curStage is a locked stage and the click is ignored.
        if (index > curStage) return;
        _isStageClick = true;

        Transform t = go.transform;

        AudioManager.Instance.PlaySoundEffect("Sounds/UI/button_common");

        Sequence s = DOTween.Sequence();
        // Every step scales relative to the localScale read while the sequence is being built, so
        // the last step returns the button to that scale.
        s.Append(t.DOScale(new Vector3(t.localScale.x * 0.92f, t.localScale.y * 0.94f, 1f), 0.1f));
        s.Append(t.DOScale(new Vector3(t.localScale.x * 1.02f, t.localScale.y * 1.04f, 1f), 0.1f));
        s.Append(t.DOScale(new Vector3(t.localScale.x * 0.82f, t.localScale.y * 0.84f, 1f), 0.1f));
        s.Append(t.DOScale(new Vector3(t.localScale.x * 1.12f, t.localScale.y * 1.14f, 1f), 0.1f));
        s.Append(t.DOScale(new Vector3(t.localScale.x * 1, t.localScale.y * 1, 1f), 0.1f).OnComplete(delegate () {
            Camera.main.transform.DOMove(new Vector3(go.transform.position.x, go.transform.position.y, Camera.main.transform.position.z), 2f);
        }));

        // This OnComplete is attached to the whole sequence, so urls are swapped and the scene
        // changes only after the bounce and the 2 s scale of this object. The camera pan runs
        // alongside that scale. Every button gets its "_2" url, and then the clicked one is set to
        // its plain index name.
        s.Append(this.transform.DOScale(new Vector3(1.7f, 1.7f, 1.7f), 2f)).OnComplete(delegate () {
            int childCount = mapParent.childCount;
            for (int i = 0; i < childCount; i++)
            {
                mapParent.GetChild(i).gameObject.GetComponent<DynamicAsset>().url = "Map/Mapbutton/" + (i + 1) + "_2.png";
            }
            go.GetComponent<DynamicAsset>().url = "Map/Mapbutton/" + index + ".png";

            CommonDef.OnChangeScene("Stage" + index, "Map");
        });
    }

    // Update is called once per frame
    void Update () {
	
	}
}
