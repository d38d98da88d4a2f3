/*
 * Animates a sprite by swapping the url of the DynamicAsset on the same object through the entries
 * of path. Frames change on a count of Update calls, not on elapsed time. Play, Stop and
 * isAutoStart only set the _start flag that Update checks.
 */
using UnityEngine;

public class TextureSwitch : MonoBehaviour
{

    public string[] path;

    public bool isLoop = true;

    /// <summary>
    /// This is measured in Update calls. With 5, a frame switch happens every fifth Update while
    /// running. _nowTick keeps counting while stopped, so the first switch after Play can come on
    /// the very next Update.
    /// </summary>
    public int switchInterval;

    public bool isAutoStart = false;
    private bool _start;
    private int _nowFrame;
    private int _nowTick;
	// Use this for initialization
	void Start () 
    {
        if (isAutoStart)
        {
            _start = true;
        }
	}

    /// <summary>
    /// Shows the current frame at once and resumes from _nowFrame, so it does not restart at frame
    /// 0.
    /// </summary>
    public void Play()
    {
        DynamicAsset dynamic = this.gameObject.GetComponent<DynamicAsset>();
        dynamic.url = path[_nowFrame];
        _start = true;
    }

    public void Stop()
    {
        _start = false;
    }

    public bool isPlaying()
    {
        return _start;
    }

    /// <summary>
    /// Shows a frame without moving _nowFrame, so the next switch continues from the old position.
    /// </summary>
    public void SetFrame(int index)
    {
        if (index < path.Length)
        {
            DynamicAsset dynamic = this.gameObject.GetComponent<DynamicAsset>();
            dynamic.url = path[index];
        }
    }
	// Update is called once per frame
	void Update () 
    {
        if (_nowTick >= switchInterval && _start)
        {
            _nowTick = 0;
            _nowFrame++;
            // A non-looping run wraps _nowFrame to 0 and stops without showing it, so the last
            // frame stays on screen and the next Play shows frame 0.
            if (_nowFrame >= path.Length)
            {
                _nowFrame = 0;
                if (!isLoop)
                {
                    this.Stop();
                    return;
                }
            }

            DynamicAsset dynamic = this.gameObject.GetComponent<DynamicAsset>();
            dynamic.url = path[_nowFrame];
        }
        _nowTick++;
	}
}
