/*
 * Animates a glass pouring juice into two target sprites in turn, then slides it away and reports
 * OnJuiceFinish to the stage. Child 0 holds the upright juice, child 3 the tilted juice and child
 * 2 a sprite faded in while pouring. Start caches the first two renderers and tints them orange
 * through Init.
 */
using UnityEngine;
using DG.Tweening;
public class JuiceGlassBox : MonoBehaviour {

	int colorIndex = 0;
	Color[] colors;

	SpriteRenderer _juice;
	SpriteRenderer _tiltedJuice;

	private int _dropCount = 0;

	public StageBase stage;
	// Use this for initialization
	public void Init(int fruitIndex)
	{
		// Builds a four-entry table indexed by JuiceView.FruitColor values, so fruitIndex must be
		// 0 to 3. It writes to the renderers cached in Start, so Start must run first.
		colors = new Color[4];
		for(int i = 0; i < 4; i++)
		{
			switch(i)
			{
			case (int)JuiceView.FruitColor.apple:
				colors[i] = new Color(0xf4/255.0f,0xf5/255.0f,0xe9/255.0f, 0xa0/255.0f);
				break;
			case (int)JuiceView.FruitColor.blueberry:
				colors[i] = new Color(0x5b/255.0f, 0x3d/255.0f, 0xcb/255.0f, 1f);
				break;
			case (int)JuiceView.FruitColor.orange:
				colors[i] = new Color(0xf5/255.0f, 0x9a/255.0f, 0x4a/255.0f, 1f);
				break;
			case (int)JuiceView.FruitColor.strawberry:
				colors[i] = new Color(0xf7/255.0f, 0x58/255.0f, 0x8c/255.0f, 1f);
				break;
			}
		}
		_juice.color = colors[fruitIndex];
		_tiltedJuice.color = colors[fruitIndex];
		colorIndex = fruitIndex;
	}

	public void OnDropJuice(GameObject go)
	{
		gameObject.GetComponent<BoxCollider2D>().enabled = false;
		gameObject.GetComponent<SpriteDrag>().enabled = false;
		// Each step waits for the one before it: move beside the target, tilt, fade in child 2,
		// fill the target from transparent over 2 s while the pouring sound plays, then tip back
		// upright.
		transform.DOMove(new Vector3(go.transform.position.x + 1, go.transform.position.y + 1.2f, go.transform.position.z), 0.5f).OnComplete(delegate(){
			transform.DORotate(new Vector3(0f, 0f, 70.848f), 0.5f).OnComplete(delegate() {
				transform.GetChild(3).gameObject.SetActive(true);
				transform.GetChild(0).gameObject.SetActive(false);
				transform.GetChild(2).gameObject.GetComponent<SpriteRenderer>().color = new Color(colors[colorIndex].r, colors[colorIndex].g, colors[colorIndex].b, 0f);
				 
				transform.GetChild(2).gameObject.GetComponent<SpriteRenderer> ().DOColor (colors [colorIndex], 0.2f).OnComplete (delegate() {
					go.GetComponent<SpriteRenderer> ().color = new Color (colors [colorIndex].r, colors [colorIndex].g, colors [colorIndex].b, 0f);
					AudioManager.Instance.PlayMusic("Sounds/Tools_Sound/Pouring juice");
					go.GetComponent<SpriteRenderer> ().DOColor (colors [colorIndex], 2f).OnComplete (delegate() {
						if (AudioManager.Instance.GetMusicByPath ("Sounds/Tools_Sound/Pouring juice") != null) {
							AudioManager.Instance.StopMusicByPath ("Sounds/Tools_Sound/Pouring juice");
						}
						transform.GetChild(2).gameObject.GetComponent<SpriteRenderer>().color = new Color(colors[colorIndex].r, colors[colorIndex].g, colors[colorIndex].b, 0f);
		
						transform.DORotate(new Vector3(0f, 0f, 0f), 0.5f).OnComplete(delegate() {
							_dropCount ++;
							// Turns off the collider on the target's parent so the same target
							// cannot be filled again.
							go.transform.parent.gameObject.GetComponent<BoxCollider2D>().enabled = false;
							// The first pour leaves _dropCount at 1 and makes the glass draggable
							// again; the second reaches 2 and sends the glass 7.68 units right
							// before OnJuiceFinish.
							if(_dropCount < 2)
							{
								transform.GetChild(0).gameObject.SetActive(true);
								transform.GetChild(3).gameObject.SetActive(false);
								transform.gameObject.GetComponent<BoxCollider2D>().enabled = true;
								transform.gameObject.GetComponent<SpriteDrag>().enabled = true;
							}
							else
							{
								transform.DOMoveX(transform.position.x + 7.68f, 0.5f).OnComplete(delegate(){
									stage.SendMessage("OnJuiceFinish");
								});

							}
						});
					});
				});
			});
		});
	}

	void Start () {
		// These must be cached before Init tints them.
		_juice = transform.GetChild(0).gameObject.GetComponent<SpriteRenderer>();
		_tiltedJuice = transform.GetChild(3).gameObject.GetComponent<SpriteRenderer>();
		Init((int)JuiceView.FruitColor.orange);
	}
	
	// Update is called once per frame
	void Update () {
		
	}
}
