/*
 * Steps through a list of chat entries on one clickable object, advancing when the player clicks
 * its 2D collider or one second after the current entry's animation finishes. Advancement is
 * capped by the list length and by an outside maximum index, and stops once SetOver is called;
 * after the last entry finishes, OnChatFinished is sent to the stage.
 */
using UnityEngine;

public class ChatUnit : MonoBehaviour {

    protected bool _isPlaying;
    protected ChatInfo[] _chatList;
    protected int _currentIndex;

    public StageBase stage;
    public GameObject greyChatBar;
    public GameObject redChatBar;
    /// <summary>
    /// Highest index OnNext may move to; while the next index exceeds it, OnNext does nothing, so
    /// playback waits until SetMaxIndex raises it.
    /// </summary>
    protected int _maxIndex;

	protected void Start ()
    {
        _col = gameObject.GetComponent<BoxCollider2D>();
	}

    public void SetMaxIndex(int maxIndex)
    {
        _maxIndex = maxIndex;
    }

    public void Stop(bool needDefaultAnim = true)
    {
        _isPlaying = false;
        if(_chatList != null)
        {
            _chatList[_currentIndex].Stop(needDefaultAnim);
        }
        
    }

    protected bool _isOver;

    public void SetOver(bool val = true)
    {
        _isOver = val;
    }

    public void Play()
    {
        _isPlaying = true;
        _chatList[_currentIndex].Play();
    }

    public void OnNext(bool isStopCurrent = true)
    {
        if(_isOver)
        {
            return;
        }

        // Example: with 5 entries and _maxIndex 2, index 2 stays put on every call until the cap
        // rises, because the finish branch below needs the last entry.
        if(_currentIndex + 1 < _chatList.Length && _currentIndex + 1 <= _maxIndex)
        {
            if(isStopCurrent)
            {
                _chatList[_currentIndex].Stop(true);
            }
            _currentIndex++;
            _isPlaying = true;
            _chatList[_currentIndex].Play();
        }

        else if(_currentIndex + 1 >= _chatList.Length && _chatList[_currentIndex].isAnimationFinished())
        {
            stage.SendMessage("OnChatFinished");
        }
    }

    private BoxCollider2D _col;
    public void OnTouch()
    {
        if (!_isPlaying)
        {
            return;
        }
        OnNext(true);
    }

    protected void Update()
    {
        if (Input.GetMouseButtonUp(0))
        {
            // 点击操作
            if (_col.OverlapPoint(Camera.main.ScreenToWorldPoint(Input.mousePosition)))
            {
                OnTouch();
            }
        }
        else if(_isPlaying && _chatList[_currentIndex].isAnimationFinished())
        {

            // Stop clears _isPlaying, so this branch fires once per finished entry instead of
            // scheduling OnNext every frame; the last entry skips its default animation.
            if(_currentIndex + 1 >= _chatList.Length )
            { 
                Stop(false);
            }
            else{
                Stop(true);
            }
            Invoke("OnNext",1);

        }
    }
}
