/*
 * Drives the second stage's scripted dialogue between Kylie and Harry: Init fills an 18-entry list
 * with each line's voice clip, speaker, chat bar, animator and animation state. OnNext advances
 * the conversation through the base ChatUnit. When a cap set by the stage's SetMaxIndex is about
 * to be passed, it first messages the stage: at a cap of 14 Harry walks in, and at a cap of 15 the
 * dressing game starts. Start builds the list after the base setup, so the animator and chat bar
 * references must already be assigned in the scene.
 */
using UnityEngine;
using DG.Tweening;

public class ChatUnitStage2 : ChatUnit
{
    /// <summary>
    /// Init reads this once for every Kylie entry, so assigning a different animator after Start
    /// does not change entries already built.
    /// </summary>
    public Animator kylieAnimator;
    public Animator harryAnimator;
    public ChatUnitStage2()
    {
    }
    public void Init()
    {
        // The size must match the entries filled below, indices 0 to 17. Adding a line means
        // growing this array and giving the new entry the next free index.
        _chatList = new ChatInfo[18];
        _chatList[0] = new ChatInfo();
        _chatList[0].audioPath = "VO/Story/Kylie/lv2/1 - Where's Harry.. Maybe he went for a walk in the garden";
        _chatList[0].charactor = ChatInfo.EnumCharactor.Kylie;
        // chatIndex counts each speaker's lines separately rather than the list position. Kylie's
        // lines run 0 to 7 and Harry's run 0 to 9, so list entry 3 is Kylie's third line with
        // chatIndex 2.
        _chatList[0].chatIndex = 0;
        _chatList[0].stage = 2;
        // Kylie's entries always use the inherited redChatBar and Harry's always use greyChatBar,
        // so the bar colour marks the speaker.
        _chatList[0].chatBar = redChatBar;
        _chatList[0].animator = kylieAnimator;
        _chatList[0].anim = "0016_lv2_01";
       
        _chatList[1] = new ChatInfo();
        _chatList[1].audioPath = "VO/Story/Kylie/lv2/2 - Oh, you're here!";
        _chatList[1].charactor = ChatInfo.EnumCharactor.Kylie;
        _chatList[1].chatIndex = 1;
        _chatList[1].stage = 2;
        _chatList[1].chatBar = redChatBar;
        _chatList[1].animator = kylieAnimator;
        _chatList[1].anim = "0016_lv2_02";

        _chatList[2] = new ChatInfo();
        _chatList[2].audioPath = "VO/Story/Harry/lv2/1 - Hi Kylie";
        _chatList[2].charactor = ChatInfo.EnumCharactor.Harry;
        _chatList[2].chatIndex = 0;
        _chatList[2].stage = 2;
        _chatList[2].chatBar = greyChatBar;
        _chatList[2].animator = harryAnimator;
        _chatList[2].anim = "lv2_1";
    
        _chatList[3] = new ChatInfo();
        _chatList[3].audioPath = "VO/Story/Kylie/lv2/3 - Feeling better today";
        _chatList[3].charactor = ChatInfo.EnumCharactor.Kylie;
        _chatList[3].chatIndex = 2;
        _chatList[3].stage = 2;
        _chatList[3].chatBar = redChatBar;
        _chatList[3].animator = kylieAnimator;
        _chatList[3].anim = "0016_lv2_03";

        _chatList[4] = new ChatInfo();
        _chatList[4].audioPath = "VO/Story/Harry/lv2/2 - I’m pretty sore, but I’m better now";
        _chatList[4].charactor = ChatInfo.EnumCharactor.Harry;
        _chatList[4].chatIndex = 1;
        _chatList[4].stage = 2;
        _chatList[4].chatBar = greyChatBar;
        _chatList[4].animator = harryAnimator;
        _chatList[4].anim = "lv2_2";

        _chatList[5] = new ChatInfo();
        _chatList[5].audioPath = "VO/Story/Harry/lv2/3 - And...Kylie..";
        _chatList[5].charactor = ChatInfo.EnumCharactor.Harry;
        _chatList[5].chatIndex = 2;
        _chatList[5].stage = 2;
        _chatList[5].chatBar = greyChatBar;
        _chatList[5].animator = harryAnimator;
        _chatList[5].anim = "lv2_3";

        _chatList[6] = new ChatInfo();
        _chatList[6].audioPath = "VO/Story/Kylie/lv2/4 - Yes";
        _chatList[6].charactor = ChatInfo.EnumCharactor.Kylie;
        _chatList[6].chatIndex = 3;
        _chatList[6].stage = 2;
        _chatList[6].chatBar = redChatBar;
        _chatList[6].animator = kylieAnimator;
        _chatList[6].anim = "0016_lv2_04";

        _chatList[7] = new ChatInfo();
        _chatList[7].audioPath = "VO/Story/Harry/lv2/4 - Kylie, I should have said this a long time ago";
        _chatList[7].charactor = ChatInfo.EnumCharactor.Harry;
        _chatList[7].chatIndex = 3;
        _chatList[7].stage = 2;
        _chatList[7].chatBar = greyChatBar;
        _chatList[7].animator = harryAnimator;
        _chatList[7].anim = "lv2_4";

        _chatList[8] = new ChatInfo();
        _chatList[8].audioPath = "VO/Story/Harry/lv2/5 - I'm an idiot. I thought I wasn’t good enough to be with you, and that made me almost lose you";
        _chatList[8].charactor = ChatInfo.EnumCharactor.Harry;
        _chatList[8].chatIndex = 4;
        _chatList[8].stage = 2;
        _chatList[8].chatBar = greyChatBar;
        _chatList[8].animator = harryAnimator;
        _chatList[8].anim = "lv2_5";

        _chatList[9] = new ChatInfo();
        _chatList[9].audioPath = "VO/Story/Harry/lv2/6 - But actually I can't stop myself from thinking about you";
        _chatList[9].charactor = ChatInfo.EnumCharactor.Harry;
        _chatList[9].chatIndex = 5;
        _chatList[9].stage = 2;
        _chatList[9].chatBar = greyChatBar;
        _chatList[9].animator = harryAnimator;
        _chatList[9].anim = "lv2_6";

        _chatList[10] = new ChatInfo();
        _chatList[10].audioPath = "VO/Story/Kylie/lv2/5 - Harry..";
        _chatList[10].charactor = ChatInfo.EnumCharactor.Kylie;
        _chatList[10].chatIndex = 4;
        _chatList[10].stage = 2;
        _chatList[10].chatBar = redChatBar;
        _chatList[10].animator = kylieAnimator;
        _chatList[10].anim = "0016_lv2_05";

        _chatList[11] = new ChatInfo();
        _chatList[11].audioPath = "VO/Story/Harry/lv2/7 - I like you... No...I think I'm falling in love with you";
        _chatList[11].charactor = ChatInfo.EnumCharactor.Harry;
        _chatList[11].chatIndex = 6;
        _chatList[11].stage = 2;
        _chatList[11].chatBar = greyChatBar;
        _chatList[11].animator = harryAnimator;
        _chatList[11].anim = "lv2_7";

        _chatList[12] = new ChatInfo();
        _chatList[12].audioPath = "VO/Story/Harry/lv2/8 - Can you forgive me";
        _chatList[12].charactor = ChatInfo.EnumCharactor.Harry;
        _chatList[12].chatIndex = 7;
        _chatList[12].stage = 2;
        _chatList[12].chatBar = greyChatBar;
        _chatList[12].animator = harryAnimator;
        _chatList[12].anim = "lv2_8";

        _chatList[13] = new ChatInfo();
        _chatList[13].audioPath = "VO/Story/Harry/lv2/9 - Can you accept my love";
        _chatList[13].charactor = ChatInfo.EnumCharactor.Harry;
        _chatList[13].chatIndex = 8;
        _chatList[13].stage = 2;
        _chatList[13].chatBar = greyChatBar;
        _chatList[13].animator = harryAnimator;
        _chatList[13].anim = "lv2_9";

        _chatList[14] = new ChatInfo();
        _chatList[14].audioPath = "VO/Story/Kylie/lv2/6 - I...Yes..";
        _chatList[14].charactor = ChatInfo.EnumCharactor.Kylie;
        _chatList[14].chatIndex = 5;
        _chatList[14].stage = 2;
        _chatList[14].chatBar = redChatBar;
        _chatList[14].animator = kylieAnimator;
        _chatList[14].anim = "0016_lv2_06";

        _chatList[15] = new ChatInfo();
        _chatList[15].audioPath = "VO/Story/Kylie/lv2/7 - Lets go. You're supposed to check out";
        _chatList[15].charactor = ChatInfo.EnumCharactor.Kylie;
        _chatList[15].chatIndex = 6;
        _chatList[15].stage = 2;
        _chatList[15].chatBar = redChatBar;
        _chatList[15].animator = kylieAnimator;
        _chatList[15].anim = "0016_lv2_07";

        _chatList[16] = new ChatInfo();
        _chatList[16].audioPath = "VO/Story/Harry/lv2/10 - So...Girlfriend, Can we go on an official DATE this weekend";
        _chatList[16].charactor = ChatInfo.EnumCharactor.Harry;
        _chatList[16].chatIndex = 9;
        _chatList[16].stage = 2;
        _chatList[16].chatBar = greyChatBar;
        _chatList[16].animator = harryAnimator;
        _chatList[16].anim = "lv2_10";
        // Only the last two entries set leftOrRight, with 1 on Harry's line and 2 on Kylie's
        // reply. All earlier entries leave it as ChatInfo sets it.
        _chatList[16].leftOrRight = 1;

        _chatList[17] = new ChatInfo();
        _chatList[17].audioPath = "VO/Story/Kylie/lv2/8 - Whatever my Boyfriend wishes!";
        _chatList[17].charactor = ChatInfo.EnumCharactor.Kylie;
        _chatList[17].chatIndex = 7;
        _chatList[17].stage = 2;
        _chatList[17].chatBar = redChatBar;
        _chatList[17].animator = kylieAnimator;
        _chatList[17].anim = "0016_lv2_08";
        _chatList[17].leftOrRight = 2;
      
    }
    /// <summary>
    /// Moves to the next line unless the base has flagged the chat as over. Before advancing, it
    /// checks whether the next index would pass the current cap, and if so it notifies the stage
    /// object by message name.
    /// </summary>
    public void OnNext()
    {
        if (_isOver)
        {
            return;
        }

        // Example: after Stage2.PlayStart sets the cap to 15, a _currentIndex of 15 gives 16 > 15,
        // so the stage's OnStartGame runs. With a cap of 14 the same test sends OnMoveHarry
        // instead. Any other cap, such as 100 at the end, sends neither message.
        if(_maxIndex == 15 && (_currentIndex + 1) > _maxIndex)
        {
            stage.SendMessage("OnStartGame");
        }else if(_maxIndex == 14 && (_currentIndex + 1) > _maxIndex)
        {
            stage.SendMessage("OnMoveHarry");
        }
        // The messages are sent before the base advance, so the stage reacts before the base
        // handles the capped position.
        OnNext(true);
    }
    /// <summary>
    /// Unity calls the Start declared on this class, so the base call keeps the base setup running,
    /// and it runs first. Init then fills the list from the assigned fields.
    /// </summary>
    void Start()
    {
        base.Start();
        Init();
    }
    /// <summary>
    /// Declaring Update here hides the base one from Unity, so this forwarding call is what keeps
    /// the base per-frame logic running.
    /// </summary>
    void Update()
    {
        base.Update();
    }
}
