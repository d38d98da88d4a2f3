/*
 * Makes a draggable stick report stirring motion. While it hovers over the collider named colName,
 * it plays the mixing sound, draws at sorting order 51 and sends OnMixing to go each time it has
 * moved. Leaving the collider or ending the drag restores order 101 and stops the sound.
 */
using UnityEngine;

public class MixStick : MonoBehaviour {

	private SpriteDrag _drag;
	public string colName;
	public GameObject go;
	private Vector3 _pos = Vector3.one;
	// Use this for initialization
	void Start () {
		_drag = gameObject.GetComponent<SpriteDrag>();
		// With this subscription the sound stops and the order resets whenever a drag ends, even
		// without OnHoverOut.
		_drag.OnEndDragAction += OnEndDragAction;
	}

	public void OnHover(Collider2D[] cols)
	{
		foreach (var item in cols) {
			if(item.name == colName)
			{

                // The sound is started only when no mixing source is found, so repeated hover
                // calls do not start it again.
                AudioSource source = AudioManager.Instance.GetMusicByPath("Sounds/Tools_Sound/mixing");
                if(source == null)
                {
                    AudioManager.Instance.PlayMusic("Sounds/Tools_Sound/mixing", 1.0f, true, false);
                }

				if(gameObject.GetComponent<SpriteRenderer>().sortingOrder != 51)
				{
					gameObject.GetComponent<SpriteRenderer>().sortingOrder = 51;
				}
					// _pos starts at Vector3.one and holds the last reported position. Several
					// matching colliders in one call therefore send OnMixing only once, and a
					// stick that has not moved sends nothing.
					if(_pos != gameObject.transform.position)
					{
						_pos = gameObject.transform.position;
						go.SendMessage("OnMixing", gameObject);
					}

			}
		}
	}

	public void OnHoverOut()
	{
		gameObject.GetComponent<SpriteRenderer>().sortingOrder = 101;

		AudioSource source = AudioManager.Instance.GetMusicByPath("Sounds/Tools_Sound/mixing");
		if(source != null && source.isPlaying)
		{
			AudioManager.Instance.StopMusicByPath("Sounds/Tools_Sound/mixing");
		}
	}

	public void OnEndDragAction(SpriteDrag drag)
	{
		gameObject.GetComponent<SpriteRenderer>().sortingOrder = 101;

		AudioSource source = AudioManager.Instance.GetMusicByPath("Sounds/Tools_Sound/mixing");
		if(source != null && source.isPlaying)
		{
			AudioManager.Instance.StopMusicByPath("Sounds/Tools_Sound/mixing");
		}
	}

	// Update is called once per frame
	void Update () {

	}
}
