/*
 * Plays one line of dialogue by starting the audio clip at audioPath, playing the animator state
 * anim, and popping in chatBar with strText. Play starts everything and sets isPlaying. Update
 * then polls AudioManager each frame, and once the clip can no longer be found, Stop hides the
 * bar, freezes the animator and stops the clip. isAnimationFinished lets a caller wait until both
 * the animation and the clip are over.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class SingleChatManager : MonoBehaviour
{

    public enum EnumCharactor
    {
        Kylie = 0,
        Harry = 1,
        doctor = 2,
    }
    public GameObject chatBar;

    public string audioPath;

    public Animator animator;
    public string anim;
    public string strText;

    /// <summary>
    /// A value of 1 shows child 0 and hides child 1, and 2 does the reverse. Any other value,
    /// including the default 0, leaves both children as they already were.
    /// </summary>
    public int leftOrRight = 0;

    bool isPlaying = false;

    /// <summary>
    /// Returns true only when layer 0 is in state anim, its normalizedTime has reached 1, and the
    /// clip is no longer found by AudioManager. If there is no animator, the state differs, or the
    /// clip is still playing, it returns false.
    /// </summary>
    public bool isAnimationFinished()
    {
        if (animator == null)
        {
            return false;
        }
        AnimatorStateInfo asi = animator.GetCurrentAnimatorStateInfo(0);
        if (asi.IsName(anim))
        {
            if (asi.normalizedTime >= 1)
            {
                if (AudioManager.Instance.GetMusicByPath(audioPath) == null)
                {
                    return true;
                }
                else
                {
                    // The animation has ended but the voice has not, so the animator is held at
                    // speed 0 on its last frame until the clip is gone.
                    animator.speed = 0;
                    return false;
                }
            }
            return false;
        }
        return false;
    }
    public void Stop()
    {
        isPlaying = false;

        if (animator != null)
        {
            animator.speed = 0;
        }

        chatBar.SetActive(false);
        AudioManager.Instance.StopMusicByPath(audioPath);
    }
    public void Play()
    {
        // Killing any running scale tween first keeps a pop-in from an earlier Play from fighting
        // the new one, which starts from zero scale.
        chatBar.transform.DOKill();

        chatBar.transform.localScale = Vector3.zero;
        AudioManager.Instance.PlayMusic(audioPath, CommonDef.volume, false,false);

        if (animator != null)
        {
            animator.speed = 1;
            animator.Play(anim);
        }
        // chatBar's children are taken by position: children 0 and 1 are the side markers and
        // child 2 holds the Text.
        chatBar.transform.GetChild(2).gameObject.GetComponent<Text>().text = strText;

        if (leftOrRight == 1)
        {
            chatBar.transform.GetChild(0).gameObject.SetActive(true);
            chatBar.transform.GetChild(1).gameObject.SetActive(false);
        }
        else if (leftOrRight == 2)
        {
            chatBar.transform.GetChild(0).gameObject.SetActive(false);
            chatBar.transform.GetChild(1).gameObject.SetActive(true);
        }
        chatBar.SetActive(true);
        chatBar.transform.DOScale(Vector3.one, 0.5f);

        isPlaying = true;
    }

    /// <summary>
    /// The end of the line is detected only by polling. While isPlaying is true, a missing clip
    /// means it has finished, so Stop runs once and clears the flag.
    /// </summary>
    void Update()
    {
        if (isPlaying)
        {
            if (AudioManager.Instance.GetMusicByPath(audioPath) == null)
            {
                Stop();
            }
        }
    }
}
