/*
 * Builds the nine-line stage 6 dialogue between Harry and Kylie and steps through it, sending
 * stage messages at set points. Start runs the base setup and then Init, which fills _chatList
 * with one ChatInfo per spoken line: its voice clip path, speaker, chat bar colour, animator and
 * animation state. OnNext is the advance hook. It stops once _isOver is set, sends any scene
 * message due for the current _maxIndex, advances through the base OnNext(true), and then may
 * trigger Harry sitting down.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;


public class ChatUnitStage6 : ChatUnit
{
    /// <summary>
    /// Animators for each speaker, copied into every ChatInfo in Init, so they must be assigned
    /// before Start runs.
    /// </summary>
    public Animator harryAnimator;
    public Animator kylieAnimator;
    /// <summary>
    /// Makes sure HarrySitDown is sent once at most, even though _currentIndex stays at 1 across
    /// several OnNext calls.
    /// </summary>
    bool _isHarrySitDown;
	public ChatUnitStage6 ()
	{
	}

    public void Init()
    {

        // The size must equal the number of entries filled below (indices 0 to 8); an extra entry
        // would go out of bounds.
        _chatList = new ChatInfo[9];

        int index = 0;
        _chatList[index] = new ChatInfo();
        _chatList[index].audioPath = "VO/Story/Harry/lv6/" + "1 - Hi..";
        _chatList[index].charactor = ChatInfo.EnumCharactor.Harry;
        // chatIndex counts each speaker's own lines, not the position in the list: Harry runs 0 to
        // 3 and Kylie 0 to 4.
        _chatList[index].chatIndex = 0;
        _chatList[index].stage = 6;
        _chatList[index].chatBar = greyChatBar;
        _chatList[index].animator = harryAnimator;
        _chatList[index].anim = "lv6_1";
        index++;
        _chatList[index] = new ChatInfo();
        _chatList[index].audioPath = "VO/Story/Kylie/lv6/" + "1 - Hi Harry";
        _chatList[index].charactor = ChatInfo.EnumCharactor.Kylie;
        _chatList[index].chatIndex = 0;
        _chatList[index].stage = 6;
        _chatList[index].chatBar = redChatBar;
        _chatList[index].animator = kylieAnimator;
        _chatList[index].anim = "0016_lv6_hi";
        index++;
        _chatList[index] = new ChatInfo();
        _chatList[index].audioPath = "VO/Story/Harry/lv6/" + "2 - Umm... I recorded a song for you";
        _chatList[index].charactor = ChatInfo.EnumCharactor.Harry;
        _chatList[index].chatIndex = 1;
        _chatList[index].stage = 6;
        _chatList[index].chatBar = greyChatBar;
        _chatList[index].animator = harryAnimator;
        _chatList[index].anim = "lv6_2";
        index++;
        _chatList[index] = new ChatInfo();
        _chatList[index].audioPath = "VO/Story/Kylie/lv6/" + "2 - Oh...really";
        _chatList[index].charactor = ChatInfo.EnumCharactor.Kylie;
        _chatList[index].chatIndex = 1;
        _chatList[index].stage = 6;
        _chatList[index].chatBar = redChatBar;
        _chatList[index].animator = kylieAnimator;
        _chatList[index].anim = "0016_lv6_02";
        index++;
        _chatList[index] = new ChatInfo();
        _chatList[index].audioPath = "VO/Story/Kylie/lv6/" + "3 - Wow，you are really talented";
        _chatList[index].charactor = ChatInfo.EnumCharactor.Kylie;
        _chatList[index].chatIndex = 2;
        _chatList[index].stage = 6;
        _chatList[index].chatBar = redChatBar;
        _chatList[index].animator = kylieAnimator;
        _chatList[index].anim = "0016_lv6_03";
        index++;
        _chatList[index] = new ChatInfo();
        _chatList[index].audioPath = "VO/Story/Kylie/lv6/" + "4 - And guess what..I made you some chocolate.";
        _chatList[index].charactor = ChatInfo.EnumCharactor.Kylie;
        _chatList[index].chatIndex = 3;
        _chatList[index].stage = 6;
        _chatList[index].chatBar = redChatBar;
        _chatList[index].animator = kylieAnimator;
        _chatList[index].anim = "0016_lv6_03";
        index++;
        _chatList[index] = new ChatInfo();
        _chatList[index].audioPath = "VO/Story/Harry/lv6/" + "3 - You're so sweet";
        _chatList[index].charactor = ChatInfo.EnumCharactor.Harry;
        _chatList[index].chatIndex = 2;
        _chatList[index].stage = 6;
        _chatList[index].chatBar = greyChatBar;
        _chatList[index].animator = harryAnimator;
        _chatList[index].anim = "lv6_3";
        index++;
        _chatList[index] = new ChatInfo();
        _chatList[index].audioPath = "VO/Story/Kylie/lv6/" + "5 -Wanna try one";
        _chatList[index].charactor = ChatInfo.EnumCharactor.Kylie;
        _chatList[index].chatIndex = 4;
        _chatList[index].stage = 6;
        _chatList[index].chatBar = redChatBar;
        _chatList[index].animator = kylieAnimator;
        _chatList[index].anim = "0016_lv6_05";
        index++;
        _chatList[index] = new ChatInfo();
        _chatList[index].audioPath = "VO/Story/Harry/lv6/" + "4 - Sure";
        _chatList[index].charactor = ChatInfo.EnumCharactor.Harry;
        _chatList[index].chatIndex = 3;
        _chatList[index].stage = 6;
        _chatList[index].chatBar = greyChatBar;
        _chatList[index].animator = harryAnimator;
        _chatList[index].anim = "lv6_4";
    }

    /// <summary>
    /// Each message below goes out only when _currentIndex + 1 &gt; _maxIndex for one specific
    /// _maxIndex. For example, with _maxIndex 3 it fires when _currentIndex is 3 but not when it is
    /// 2.
    /// </summary>
    public void OnNext( )
    {
        if(_isOver)
        {
            return ;
        }

        if( _maxIndex == 1 && _currentIndex + 1 > _maxIndex )
        {
            stage.SendMessage("OnGameStart");
        }

        if( _maxIndex == 3 && _currentIndex + 1 > _maxIndex )
        {
            stage.SendMessage("PlayerMoveIn");
        }


        // 8 is the last index of _chatList, so ChocolateMoveIn is tied to the final line, Harry's
        // "Sure".
        if( _maxIndex == 8 && _currentIndex + 1 > _maxIndex )
        {
            stage.SendMessage("ChocolateMoveIn");
        }

        // The stage messages are sent before this base advance, so they test the index values as
        // they were before the step.
        OnNext( true );


        // Checked after the advance, so it sees the updated _currentIndex; the flag stops later
        // calls at index 1 from repeating the message.
        if(_currentIndex == 1 && !_isHarrySitDown)
        {
            _isHarrySitDown = true;
            stage.SendMessage("HarrySitDown");
        }
    }

    // Use this for initialization
    void Start ()
    {
        // Init runs after the base setup, so the base fields it reads, such as the chat bars, are
        // set up first.
        base.Start();
        Init();
    }

    // Update is called once per frame
    void Update ()
    {
        base.Update();
    }
}
