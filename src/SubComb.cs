/*
 * Makes a drag tool act as a hairdryer when ps is assigned and as a comb when it is not. While the
 * dragged object hovers a collider named "Hair", OnHover starts the matching looped sound, and
 * also the particles for the dryer, and sends OnComb to the comb object. Ending the drag,
 * OnStopVoice and OnHoverOut all run the same stop logic for the same tool choice. Start hooks the
 * stop logic to the UGUIDrag on the same object, so that component must be present.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class SubComb : MonoBehaviour {

    public GameObject comb;
    public ParticleSystem ps;
    /// <summary>
    /// Once true, OnHover returns at once, so no more sound or OnComb messages are sent. The stop
    /// handlers still run.
    /// </summary>
    public bool isFinish = false;
    private UGUIDrag _drag;

	// Use this for initialization
	void Start () {

        _drag = this.GetComponent<UGUIDrag>();
        // Subscribing here means releasing the drag silences the tool. Without a UGUIDrag on this
        // object, the subscription fails.
        _drag.OnEndDragAction += OnEndDrag;
	}
    /// <summary>
    /// The tool type chosen by ps decides which clip to stop. Checking with GetMusicByPath first
    /// means a clip that isn't playing is never asked to stop.
    /// </summary>
    public void OnEndDrag(UGUIDrag drag, PointerEventData data)
    {
        if (ps != null)
        {
            ps.Stop();
            if (AudioManager.Instance.GetMusicByPath("Sounds/Tools_Sound/hairdrier") != null)
            {
                AudioManager.Instance.StopMusicByPath("Sounds/Tools_Sound/hairdrier");
            }
        }
        else if (AudioManager.Instance.GetMusicByPath("Sounds/Tools_Sound/comb_hair") != null)
        {
            AudioManager.Instance.StopMusicByPath("Sounds/Tools_Sound/comb_hair");
        }
    }
    /// <summary>
    /// Runs the same stop path as OnEndDrag but needs no drag arguments, so it can be called from
    /// elsewhere.
    /// </summary>
    public void OnStopVoice()
    {
        if (ps != null)
        {
            ps.Stop();
            if (AudioManager.Instance.GetMusicByPath("Sounds/Tools_Sound/hairdrier") != null)
            {
                AudioManager.Instance.StopMusicByPath("Sounds/Tools_Sound/hairdrier");
            }
        }
        else if (AudioManager.Instance.GetMusicByPath("Sounds/Tools_Sound/comb_hair") != null)
        {
            AudioManager.Instance.StopMusicByPath("Sounds/Tools_Sound/comb_hair");
        }
    }
    public void OnHoverOut()
    {
        if (ps != null)
        {
            ps.Stop();
            if (AudioManager.Instance.GetMusicByPath("Sounds/Tools_Sound/hairdrier") != null)
            {
                AudioManager.Instance.StopMusicByPath("Sounds/Tools_Sound/hairdrier");
            }
        }
        else if (AudioManager.Instance.GetMusicByPath("Sounds/Tools_Sound/comb_hair") != null)
        {
            AudioManager.Instance.StopMusicByPath("Sounds/Tools_Sound/comb_hair");
        }
    }
    /// <summary>
    /// Each matching collider sends one OnComb per call, so two colliders named "Hair" in cols send
    /// it twice. A clip is started only when none is found playing, so repeated hover calls never
    /// restart the loop.
    /// </summary>
    public void OnHover(Collider2D[] cols)
    {
        if (isFinish)
        {
            return;
        }
        foreach(Collider2D col in cols)
        {
            if (col.name == "Hair")
            {
                if (ps != null)
                {
                    if (!ps.isPlaying)
                    {
                        ps.Play();
                    }
                    if (AudioManager.Instance.GetMusicByPath("Sounds/Tools_Sound/hairdrier") == null)
                    {
                        AudioManager.Instance.PlayMusic("Sounds/Tools_Sound/hairdrier", CommonDef.volume, false, false);
                    }
                }
                else if (AudioManager.Instance.GetMusicByPath("Sounds/Tools_Sound/comb_hair") == null)
                {
                    AudioManager.Instance.PlayMusic("Sounds/Tools_Sound/comb_hair", CommonDef.volume, false, false);
                }
                comb.SendMessage("OnComb");
            }
        }
    }

	// Update is called once per frame
	void Update () {
	
	}
}
