/*
 * Runs a juicer: a dropped fruit's pieces are fed in, the press is pushed, the button starts the
 * machine and the juice is poured into a cup. OnFruitDrop, PressStart, OnButtonClick and
 * OnDropJuice each end by enabling the next control and pointing the finger at it, so they work
 * only in that order. The chosen fruit is kept in _fruitIndex and selects the tint from colors.
 * Update widens the drop mask while a pour runs.
 */
using UnityEngine;
using DG.Tweening;
public class JuiceView : MonoBehaviour {

	/// <summary>
	/// These numbers index colors here and in JuiceGlassBox, and fruit objects are named with them.
	/// </summary>
	public enum FruitColor
	{
		blueberry = 0,
		apple,
		strawberry,
		orange
	};

	Color[] colors;

	public SpriteDrag[] fruits;
	public Transform[] fruitPos;
	public Transform dropPos;
	public Transform upPos;
	public Transform downPos;
	private Transform fruitParent;
	public GameObject goButton;
	public Transform juiceForDrop;
	public Transform box;
	public SpriteRenderer juiceInCup;
	public SpriteRenderer[] sprJuices;
	public Transform btnOk;

	public Transform finger;
	public Transform press;
	public Transform fruitBar;

	private FruitColor _fruitIndex;

	private bool _isStartDropJuice = false;
	// Use this for initialization
	void Start () {
		Init();
		goButton.GetComponent<BoxCollider2D>().enabled = false;
	}

	public void OnFruitDrop(GameObject go)
	{
		FingerScript.HideFinger(finger.gameObject);
		// The fruit object's name must be a FruitColor number, since int.Parse throws on any other
		// text.
		_fruitIndex = (FruitColor)int.Parse(go.name);
		go.GetComponent<BoxCollider2D>().enabled = false;
		foreach (var item in fruits) {
			item.enabled = false;
		}
		// index is shared by the nested callbacks below. Each piece drops through dropPos to
		// fruitPos[index] before index moves on, so at most children 0, 1 and 2 of the parent are
		// animated and fruitPos needs that many entries.
		int index = 0;
		fruitParent = go.transform.parent;
		go.transform.DOMove(dropPos.position, 0.5f).OnComplete(delegate(){
            AudioManager.Instance.PlaySoundEffect("Sounds/Tools_Sound/tap_plant");
			go.transform.DOMove(fruitPos[index].position, 0.5f).OnComplete(delegate(){

				int len = go.transform.parent.childCount;
				index ++;
				if(len > index)
				{
					var fruit = go.transform.parent.GetChild(index);
					fruit.DOMove(dropPos.position, 0.5f).OnComplete(delegate(){
                        AudioManager.Instance.PlaySoundEffect("Sounds/Tools_Sound/tap_plant");
						fruit.DOMove(fruitPos[index].position, 0.5f).OnComplete(delegate(){
							index ++;
							if(len > index)
							{
								var fruitLast = go.transform.parent.GetChild(index);
								fruitLast.DOMove(dropPos.position, 0.5f).OnComplete(delegate(){
                                    AudioManager.Instance.PlaySoundEffect("Sounds/Tools_Sound/tap_plant");
									fruitLast.DOMove(fruitPos[index].position, 0.5f).OnComplete(delegate(){
										int lenChild = go.transform.parent.childCount;
										Transform parent = go.transform.parent;
										for(int i = 0; i < lenChild; i ++)
										{
											// Reparenting removes the child from parent, so taking
											// child 0 each time moves every piece, animated or
											// not, under dropPos.
											parent.GetChild(0).SetParent(dropPos);
										}
										go.GetComponent<SpriteDrag>().enabled = false;
										press.gameObject.GetComponent<SpriteDrag>().enabled = true;
										// The press becomes draggable, the fruit bar slides 10
										// units down and the finger points from the press to the
										// drop spot.
										fruitBar.DOMoveY(fruitBar.position.y - 10, 0.5f);
										FingerScript.doMoveFinger(finger, press.position, dropPos.position);
									});
								});
							}
							else
							{
								int lenChild = go.transform.parent.childCount;
								Transform parent = go.transform.parent;
								for(int i = 0; i < lenChild; i ++)
								{
									parent.GetChild(0).SetParent(dropPos);
								}
								press.gameObject.GetComponent<SpriteDrag>().enabled = true;
								fruitBar.DOMoveY(fruitBar.position.y - 10, 0.5f);
								FingerScript.doMoveFinger(finger, press.position, dropPos.position);
							}
						});
					});
				}
				else
				{
					// With a single piece, the same hand-off to the press follows right away.
					int lenChild = go.transform.parent.childCount;
					Transform parent = go.transform.parent;
					for(int i = 0; i < lenChild; i ++)
					{
						parent.GetChild(0).SetParent(dropPos);
					}	
					press.gameObject.GetComponent<SpriteDrag>().enabled = true;
					fruitBar.DOMoveY(fruitBar.position.y - 10, 0.5f);
					FingerScript.doMoveFinger(finger, press.position, dropPos.position);
				}
			});
		});
	}

	public void PressStart(GameObject go)
	{
		FingerScript.HideFinger(finger.gameObject);
		go.GetComponent<BoxCollider2D>().enabled = false;
		go.GetComponent<SpriteDrag>().enabled = false;
		go.transform.DOMove(upPos.position, 0.5f).OnComplete(delegate(){
			go.transform.DOMove(downPos.position, 0.5f).OnComplete(delegate(){
				// The pieces were moved under dropPos when they landed, so they are hidden there.
				int len = dropPos.childCount;
				for(int i = 0; i < len; i ++)
				{
					dropPos.GetChild(i).gameObject.SetActive(false);
				}
				// The button can be clicked only after the press has come down.
				goButton.GetComponent<BoxCollider2D>().enabled = true;
				FingerScript.doUpdownFinger(finger, goButton.transform.position);
			});
		});
	}

	public void OnButtonClick(GameObject go)
	{
		FingerScript.HideFinger(finger.gameObject);
		go.GetComponent<BoxCollider2D>().enabled = false;
        AudioManager.Instance.PlaySoundEffect("Sounds/Tools_Sound/ovan on");
		// The juice sprites fade in over 3 s, and OnDropJuice is invoked after the same 3 s, when
		// that fade has ended.
		go.transform.DORotate(new Vector3(0f, 0f, -66.6f), 0.5f).OnComplete(delegate(){
			AudioManager.Instance.PlayMusic ("Sounds/Tools_Sound/zhazhiji");
			foreach (var item in sprJuices) {
				item.color = new Color(colors[(int) _fruitIndex].r, colors[(int) _fruitIndex].g, colors[(int) _fruitIndex].b, 0);
			}
			juiceForDrop.gameObject.GetComponent<SpriteRenderer>().color = colors[(int) _fruitIndex];
			foreach (var item in sprJuices) {
				item.DOColor(colors[(int) _fruitIndex], 3f);
			}
			Invoke("OnDropJuice", 3f);

		});

	}
	public void OnDropJuice()
	{
		// While this flag is set, Update grows the mask width by 10 per second, about 30 over the
		// 3 s fill. The completion below resets it to 0.
		_isStartDropJuice = true;
		AudioManager.Instance.StopMusicByPath ("Sounds/Tools_Sound/zhazhiji");
		foreach (var item in sprJuices) {
			item.DOColor(new Color(colors[(int) _fruitIndex].r, colors[(int) _fruitIndex].g, colors[(int) _fruitIndex].b, 0), 3f);
		}
		AudioManager.Instance.PlayMusic ("Sounds/Tools_Sound/Pouring juice");
		juiceInCup.DOColor(colors[(int) _fruitIndex], 3f).OnComplete(delegate() {
			if(AudioManager.Instance.GetMusicByPath("Sounds/Tools_Sound/Pouring juice") != null)
			{
				AudioManager.Instance.StopMusicByPath("Sounds/Tools_Sound/Pouring juice");
			}
			_isStartDropJuice = false;
			juiceForDrop.gameObject.GetComponent<SpriteMask>().maskSize.width = 0.0f;
			// The OK button is scaled up only after the cup has filled.
			btnOk.DOScale(Vector3.one, 0.5f);
		});
	}

	public FruitColor GetFruitIndex()
	{
		// Returns blueberry (0) until a fruit has been dropped.
		return _fruitIndex;
	}

	public void Init()
	{
		colors = new Color[4];
		// Same table as in JuiceGlassBox; only the apple entry has an alpha below 1.
		for(int i = 0; i < 4; i++)
		{
			switch(i)
			{
			case (int)FruitColor.apple:
				colors[i] = new Color(0xf4/255.0f,0xf5/255.0f,0xe9/255.0f, 0xa0/255.0f);
				break;
			case (int)FruitColor.blueberry:
				colors[i] = new Color(0x5b/255.0f, 0x3d/255.0f, 0xcb/255.0f, 1f);
				break;
			case (int)FruitColor.orange:
				colors[i] = new Color(0xf5/255.0f, 0x9a/255.0f, 0x4a/255.0f, 1f);
				break;
			case (int)FruitColor.strawberry:
				colors[i] = new Color(0xf7/255.0f, 0x58/255.0f, 0x8c/255.0f, 1f);
				break;
			}
		}

	}
	// Update is called once per frame
	void Update () {
		if(_isStartDropJuice)
		{
			juiceForDrop.gameObject.GetComponent<SpriteMask>().maskSize.width += Time.deltaTime * 10f;
		}
	}
}
