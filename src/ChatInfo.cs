/*
 * Represents one spoken line: the speaking character, the animation clip and audio clip that go
 * with it, and the speech-bubble object that shows its text. Play starts the audio and animation,
 * fetches the text from ChatManager by character, stage and index, sets the bubble's tail side and
 * scales the bubble in. Callers poll isAnimationFinished to learn when the line is over, then call
 * Stop to put the animator in a resting pose or freeze it, hide the bubble and stop the audio.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class ChatInfo
{
    /// <summary>
    /// Play uses this to choose which ChatManager getter supplies the text, and Stop uses it to
    /// choose the idle pose.
    /// </summary>
    public enum EnumCharactor
    {
        Kylie = 0,
        Harry = 1,
        doctor = 2,
        Janny = 3,
        Nicki = 4,
    }

    public EnumCharactor charactor;
    public int chatIndex;
    public GameObject chatBar;
    public string audioPath;
    public int stage;
    public Animator animator;
    public string anim;
    /// <summary>
    /// A value of 1 shows the bubble's first child and 2 shows its second child. Any other value
    /// leaves both children as they already were.
    /// </summary>
    public int leftOrRight;


    /// <summary>
    /// Returns true only when layer 0 is in the anim state, that state has run at least once
    /// through (normalizedTime &gt;= 1), and AudioManager no longer returns a clip for audioPath.
    /// If the clip has ended but the audio is still found, the animator is frozen on its last frame
    /// and false is returned, so the caller must keep polling. Play later sets the speed back to 1.
    /// </summary>
    public bool isAnimationFinished()
    {
        AnimatorStateInfo stateInfo = animator.GetCurrentAnimatorStateInfo(0);
        if (stateInfo.IsName(anim) && stateInfo.normalizedTime >= 1.0f) {
            if (AudioManager.Instance.GetMusicByPath(audioPath) == null)
            {
                
                return true;
            }
            else
            {
                animator.speed = 0.0f;
                return false;
            }
        }
        return false;
    }
    /// <summary>
    /// With needDefaultAnim set, a stage-dependent idle clip is played. For example, Harry at stage
    /// 1 with chatIndex 3 gets bhf_breath, at stage 2 with chatIndex 9 gets normal_breath, and at
    /// stage 1 with chatIndex 5 gets bhf_breath_2. Harry at any stage other than 1 or 2 is frozen
    /// instead.
    /// </summary>
    public void Stop(bool needDefaultAnim = true) 
    {
        if (needDefaultAnim)
        {
            switch (charactor)
            {
                case EnumCharactor.Kylie:
                    if (stage == 3)
                    {
                        animator.Play("0016_lv3_sit");
                    }
                    else if (stage == 6)
                    {
                        animator.Play("0016_lv6_duishi");
                    }
                    else
                    {
                        animator.Play("kylie_breath");
                    }
                    break;
                case EnumCharactor.Harry:
                    if (stage == 1 || stage == 2)
                    {
                        if (stage == 1 && chatIndex < 4)
                        {
                            animator.Play("bhf_breath");
                        }
                        else if(stage == 2 && chatIndex >= 9)
                        {
                            animator.Play("normal_breath");
                        }
                        else
                        {
                            animator.Play("bhf_breath_2");
                        }
                    }
                    else if(stage == 4)
                    {
                        animator.speed = 0.0f;
                    }
                    else
                    {
                        animator.speed = 0.0f;
                    }
                    break;
                case EnumCharactor.doctor:
                    animator.Play("doctor_breath");
                    break;
                case EnumCharactor.Janny:
                    animator.Play("janny_lv3_huxi");
                    break;
                case EnumCharactor.Nicki:
                    animator.Play("nicki_lv3_huxi");
                    break;
            }
        }
        else 
        {
            animator.speed = 0.0f;
        }


        chatBar.SetActive(false);
        AudioManager.Instance.StopMusicByPath(audioPath);

    }



    public void Play()
    {
        // Cancels any scale tween left from an earlier Play, so it cannot fight the reset to zero
        // scale below.
        chatBar.transform.DOKill();
        chatBar.transform.localScale = Vector3.zero;
        AudioManager.Instance.PlayMusic(audioPath, 1.0f);
        animator.speed = 1.0f;
        animator.Play(anim);
        switch (charactor)
        {
            case EnumCharactor.Kylie:
                // The bubble's text lives on child index 2. Kylie and Harry lines are keyed by
                // stage and index, the other characters by index only.
                chatBar.transform.GetChild(2).gameObject.GetComponent<Text>().text = ChatManager.Instance.getKylieChatInfo(stage, chatIndex);
                break;
            case EnumCharactor.Harry:
                chatBar.transform.GetChild(2).gameObject.GetComponent<Text>().text = ChatManager.Instance.getharryChatInfo(stage, chatIndex);
                break;
            case EnumCharactor.doctor:
                chatBar.transform.GetChild(2).gameObject.GetComponent<Text>().text = ChatManager.Instance.getDoctorChatInfo(chatIndex);
                break;
            case EnumCharactor.Janny:
                chatBar.transform.GetChild(2).gameObject.GetComponent<Text>().text = ChatManager.Instance.getJannyChatInfo(chatIndex);
                break;
            case EnumCharactor.Nicki:
                chatBar.transform.GetChild(2).gameObject.GetComponent<Text>().text = ChatManager.Instance.getNickiChatInfo(chatIndex);
                break;

        }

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
        // Grows the bubble from zero to full size over half a second.
        chatBar.transform.DOScale(Vector3.one, 0.5f);

    }
}
