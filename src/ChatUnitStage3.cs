/*
 * Builds the third stage's scripted group chat as a fixed table of spoken lines, and decides when
 * the chat hands control back to the stage. Start runs the base setup and then Init, which fills
 * _chatList with one ChatInfo per line. Each entry pairs a voice clip path with a speaker, a chat
 * bar, an animator and an animation state. OnNext forwards each advance to the base overload.
 * Before that, while the chat limit is 20 and the next index would pass it, it messages the stage
 * so the stage can switch to the shop scene.
 */
using UnityEngine;
using DG.Tweening;


public class ChatUnitStage3 : ChatUnit {

    /// <summary>
    /// Init copies these three animator references into every ChatInfo it builds, so they must be
    /// assigned before Start runs; a reference assigned later is not picked up by entries already
    /// built.
    /// </summary>
    public Animator kylieAnimator;
    public Animator jannyAnimator;
    public Animator nickiAnimator;

    public ChatUnitStage3()
    {

    }

    /// <summary>
    /// Fills the table in play order. The array slot i is the overall order, while chatIndex counts
    /// lines per speaker: Nicki 0 to 7, Kylie 0 to 9, Janny 0 to 3. Inserting a line therefore
    /// means shifting later slots and renumbering that speaker's later chatIndex values.
    /// </summary>
    public void Init()
    {
        // The table holds 22 entries, slots 0 to 21. Stage3 first caps the chat at 20 and later
        // raises the cap to 100, so slot 21, Kylie's closing line, is the only entry beyond the
        // first cap.
        _chatList = new ChatInfo[22];
        // Running slot number, raised after each entry except the last, so it ends at 21, the
        // final slot.
        int i = 0;
        _chatList[i] = new ChatInfo();
        // audioPath is stored exactly as written. The Nicki and Janny entries point into lv2
        // folders while Kylie's point into lv3, and none of the paths carries a file extension.
        _chatList[i].audioPath = "VO/Story/Nicki/lv2/1 - Oh my god, what happened";
        _chatList[i].charactor = ChatInfo.EnumCharactor.Nicki;
        _chatList[i].chatIndex = 0;
        _chatList[i].stage = 3;
        _chatList[i].chatBar = greyChatBar;
        _chatList[i].animator = nickiAnimator;
        _chatList[i].anim = "nicki_lv3_1";
        // leftOrRight is 1 for every Nicki line and 2 for every Janny line. Kylie's entries leave
        // it unset, except the final one.
        _chatList[i].leftOrRight = 1;
        i++;

        _chatList[i] = new ChatInfo();
        _chatList[i].audioPath = "VO/Story/Nicki/lv2/2 - You said you have a big news for us!";
        _chatList[i].charactor = ChatInfo.EnumCharactor.Nicki;
        _chatList[i].chatIndex = 1;
        _chatList[i].stage = 3;
        _chatList[i].chatBar = greyChatBar;
        _chatList[i].animator = nickiAnimator;
        _chatList[i].anim = "nicki_lv3_2";
        _chatList[i].leftOrRight = 1;
        i++;

        _chatList[i] = new ChatInfo();
        _chatList[i].audioPath = "VO/Story/Kylie/lv3/1 - OK...I'm with Harry now!";
        _chatList[i].charactor = ChatInfo.EnumCharactor.Kylie;
        _chatList[i].chatIndex = 0;
        _chatList[i].stage = 3;
        // Every Kylie line takes redChatBar and kylieAnimator, and every Nicki and Janny line
        // takes greyChatBar, so the speaker and the bar colour always change together.
        _chatList[i].chatBar = redChatBar;
        _chatList[i].animator = kylieAnimator;
        _chatList[i].anim = "0016_lv3_01";
        i++;

        _chatList[i] = new ChatInfo();
        _chatList[i].audioPath = "VO/Story/Janny/lv2/1 - Wait, what";
        _chatList[i].charactor = ChatInfo.EnumCharactor.Janny;
        _chatList[i].chatIndex = 0;
        _chatList[i].stage = 3;
        _chatList[i].chatBar = greyChatBar;
        _chatList[i].animator = jannyAnimator;
        _chatList[i].anim = "janny_lv3_1";
        _chatList[i].leftOrRight = 2;
        i++;

        _chatList[i] = new ChatInfo();
        _chatList[i].audioPath = "VO/Story/Nicki/lv2/3 - Hah, You really got some skills, girl!";
        _chatList[i].charactor = ChatInfo.EnumCharactor.Nicki;
        _chatList[i].chatIndex = 2;
        _chatList[i].stage = 3;
        _chatList[i].chatBar = greyChatBar;
        _chatList[i].animator = nickiAnimator;
        _chatList[i].anim = "nicki_lv3_3";
        _chatList[i].leftOrRight = 1;
        i++;

        _chatList[i] = new ChatInfo();
        _chatList[i].audioPath = "VO/Story/Janny/lv2/2 - I thought he rejected you on that movie night";
        _chatList[i].charactor = ChatInfo.EnumCharactor.Janny;
        _chatList[i].chatIndex = 1;
        _chatList[i].stage = 3;
        _chatList[i].chatBar = greyChatBar;
        _chatList[i].animator = jannyAnimator;
        _chatList[i].anim = "janny_lv3_2";
        _chatList[i].leftOrRight = 2;
        i++;

        _chatList[i] = new ChatInfo();
        _chatList[i].audioPath = "VO/Story/Nicki/lv2/4 - By the way, you didn't update us on what happened after the movie night";
        _chatList[i].charactor = ChatInfo.EnumCharactor.Nicki;
        _chatList[i].chatIndex = 3;
        _chatList[i].stage = 3;
        _chatList[i].chatBar = greyChatBar;
        _chatList[i].animator = nickiAnimator;
        _chatList[i].anim = "nicki_lv3_4";
        _chatList[i].leftOrRight = 1;
        i++;

        _chatList[i] = new ChatInfo();
        _chatList[i].audioPath = "VO/Story/Nicki/lv2/5 - Come on, we want to know!";
        _chatList[i].charactor = ChatInfo.EnumCharactor.Nicki;
        _chatList[i].chatIndex = 4;
        _chatList[i].stage = 3;
        _chatList[i].chatBar = greyChatBar;
        _chatList[i].animator = nickiAnimator;
        _chatList[i].anim = "nicki_lv3_5";
        _chatList[i].leftOrRight = 1;
        i++;

        _chatList[i] = new ChatInfo();
        _chatList[i].audioPath = "VO/Story/Kylie/lv3/2 - Ok, ok... The day after the movie night, Harry asked me to go to dinner";
        _chatList[i].charactor = ChatInfo.EnumCharactor.Kylie;
        _chatList[i].chatIndex = 1;
        _chatList[i].stage = 3;
        _chatList[i].chatBar = redChatBar;
        _chatList[i].animator = kylieAnimator;
        _chatList[i].anim = "0016_lv3_02";
        i++;

        _chatList[i] = new ChatInfo();
        _chatList[i].audioPath = "VO/Story/Kylie/lv3/3 - But he had a bad car accident on that day";
        _chatList[i].charactor = ChatInfo.EnumCharactor.Kylie;
        _chatList[i].chatIndex = 2;
        _chatList[i].stage = 3;
        _chatList[i].chatBar = redChatBar;
        _chatList[i].animator = kylieAnimator;
        _chatList[i].anim = "0016_lv3_03";
        i++;

        _chatList[i] = new ChatInfo();
        _chatList[i].audioPath = "VO/Story/Nicki/lv2/6 - Oh...No..";
        _chatList[i].charactor = ChatInfo.EnumCharactor.Nicki;
        _chatList[i].chatIndex = 5;
        _chatList[i].stage = 3;
        _chatList[i].chatBar = greyChatBar;
        _chatList[i].animator = nickiAnimator;
        _chatList[i].anim = "nicki_lv3_6";
        _chatList[i].leftOrRight = 1;
        i++;

        _chatList[i] = new ChatInfo();
        _chatList[i].audioPath = "VO/Story/Janny/lv2/3 - Awo..";
        _chatList[i].charactor = ChatInfo.EnumCharactor.Janny;
        _chatList[i].chatIndex = 2;
        _chatList[i].stage = 3;
        _chatList[i].chatBar = greyChatBar;
        _chatList[i].animator = jannyAnimator;
        _chatList[i].anim = "janny_lv3_3";
        _chatList[i].leftOrRight = 2;
        i++;

        _chatList[i] = new ChatInfo();
        _chatList[i].audioPath = "VO/Story/Kylie/lv3/4 - I rushed to the hospital and took care of him";
        _chatList[i].charactor = ChatInfo.EnumCharactor.Kylie;
        _chatList[i].chatIndex = 3;
        _chatList[i].stage = 3;
        _chatList[i].chatBar = redChatBar;
        _chatList[i].animator = kylieAnimator;
        _chatList[i].anim = "0016_lv3_04";
        i++;

        _chatList[i] = new ChatInfo();
        _chatList[i].audioPath = "VO/Story/Kylie/lv3/5 - Then...he asked me to be his girlfriend in the hospital garden!";
        _chatList[i].charactor = ChatInfo.EnumCharactor.Kylie;
        _chatList[i].chatIndex = 4;
        _chatList[i].stage = 3;
        _chatList[i].chatBar = redChatBar;
        _chatList[i].animator = kylieAnimator;
        _chatList[i].anim = "0016_lv3_05";
        i++;

        _chatList[i] = new ChatInfo();
        // Clip numbers in a path need not match chatIndex: here Kylie's clip 7 is paired with
        // chatIndex 5, and no clip 6 is listed.
        _chatList[i].audioPath = "VO/Story/Kylie/lv3/7 - And I said yes!";
        _chatList[i].charactor = ChatInfo.EnumCharactor.Kylie;
        _chatList[i].chatIndex = 5;
        _chatList[i].stage = 3;
        _chatList[i].chatBar = redChatBar;
        _chatList[i].animator = kylieAnimator;
        _chatList[i].anim = "0016_lv3_07";
        i++;

        _chatList[i] = new ChatInfo();
        _chatList[i].audioPath = "VO/Story/Janny/lv2/4 - Aaaaa~! Amazing";
        _chatList[i].charactor = ChatInfo.EnumCharactor.Janny;
        _chatList[i].chatIndex = 3;
        _chatList[i].stage = 3;
        _chatList[i].chatBar = greyChatBar;
        _chatList[i].animator = jannyAnimator;
        _chatList[i].anim = "janny_lv3_4";
        _chatList[i].leftOrRight = 2;
        i++;

        _chatList[i] = new ChatInfo();
        _chatList[i].audioPath = "VO/Story/Nicki/lv2/7 - It's so cool";
        _chatList[i].charactor = ChatInfo.EnumCharactor.Nicki;
        _chatList[i].chatIndex = 6;
        _chatList[i].stage = 3;
        _chatList[i].chatBar = greyChatBar;
        _chatList[i].animator = nickiAnimator;
        _chatList[i].anim = "nicki_lv3_7";
        _chatList[i].leftOrRight = 1;
        i++;

        _chatList[i] = new ChatInfo();
        _chatList[i].audioPath = "VO/Story/Kylie/lv3/8 - Yea, thanks girls. And we are on an official date this weekend";
        _chatList[i].charactor = ChatInfo.EnumCharactor.Kylie;
        _chatList[i].chatIndex = 6;
        _chatList[i].stage = 3;
        _chatList[i].chatBar = redChatBar;
        _chatList[i].animator = kylieAnimator;
        _chatList[i].anim = "0016_lv3_08";
        i++;

        _chatList[i] = new ChatInfo();
        _chatList[i].audioPath = "VO/Story/Kylie/lv3/9 - I want to buy a new dress for that day";
        _chatList[i].charactor = ChatInfo.EnumCharactor.Kylie;
        _chatList[i].chatIndex = 7;
        _chatList[i].stage = 3;
        _chatList[i].chatBar = redChatBar;
        _chatList[i].animator = kylieAnimator;
        _chatList[i].anim = "0016_lv3_09";
        i++;

        _chatList[i] = new ChatInfo();
        _chatList[i].audioPath = "VO/Story/Kylie/lv3/10 - Can you help me pick one";
        _chatList[i].charactor = ChatInfo.EnumCharactor.Kylie;
        _chatList[i].chatIndex = 8;
        _chatList[i].stage = 3;
        _chatList[i].chatBar = redChatBar;
        _chatList[i].animator = kylieAnimator;
        _chatList[i].anim = "0016_lv3_10";
        i++;

        _chatList[i] = new ChatInfo();
        _chatList[i].audioPath = "VO/Story/Nicki/lv2/8 - Sure! Come on...Let's go";
        _chatList[i].charactor = ChatInfo.EnumCharactor.Nicki;
        _chatList[i].chatIndex = 7;
        _chatList[i].stage = 3;
        _chatList[i].chatBar = greyChatBar;
        _chatList[i].animator = nickiAnimator;
        _chatList[i].anim = "nicki_lv3_8";
        _chatList[i].leftOrRight = 1;
        i++;

        _chatList[i] = new ChatInfo();
        _chatList[i].audioPath = "VO/Story/Kylie/lv3/11 - I think this outfit is cute! Done! Let's go";
        _chatList[i].charactor = ChatInfo.EnumCharactor.Kylie;
        _chatList[i].chatIndex = 9;
        _chatList[i].stage = 3;
        _chatList[i].chatBar = redChatBar;
        _chatList[i].animator = kylieAnimator;
        _chatList[i].anim = "0016_lv3_xijierqi";
        // The only Kylie entry that sets leftOrRight, giving it the same value 1 as Nicki's lines.
        _chatList[i].leftOrRight = 1;
    }

    /// <summary>
    /// Advances the chat. Once _isOver is set the call does nothing; otherwise it always ends by
    /// calling the base OnNext(true), after the optional scene-change message.
    /// </summary>
    public void OnNext()
    {
        if (_isOver)
        {
            return;
        }
        // Only while the limit is 20 does passing it trigger the scene change. With _currentIndex
        // at 20, 20 + 1 > 20 holds and the stage's OnChangeScene runs. After Stage3.OnEndShow sets
        // the limit to 100, this branch no longer matches.
        if (_maxIndex == 20 && _currentIndex+1 > _maxIndex)
        {
            // SendMessage looks up OnChangeScene by name on the stage's components, so renaming
            // Stage3.OnChangeScene leaves this message without a receiver.
            stage.SendMessage("OnChangeScene");
        }
        // Runs even right after the scene-change message, so the chat still moves on in the same
        // call.
        OnNext(true);
    }

    // Use this for initialization
    void Start()
    {
        // Base setup runs first, then Init builds the table from the chat bars and animators.
        base.Start();
        Init();
    }

    // Update is called once per frame
    void Update()
    {
        base.Update();
    }
}
