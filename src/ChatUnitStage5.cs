/// <summary>
/// Scripts the stage 5 exchange between Harry and Kylie and hooks two gameplay breaks into it. Init
/// fills _chatList with Harry's lines on the grey bar and Kylie's on the red bar, each tied to that
/// speaker's animator and animation state. Start runs base.Start before Init. OnNext checks whether
/// the chat is held at one of two stop points and tells the stage to start the food step or the
/// outfit change. Only then does it hand over to the inherited OnNext(true).
/// </summary>
public class ChatUnitStage5 : ChatUnit
{
    #region 时序相关的对象
    public UnityEngine.Animator harryAnimator;
    public UnityEngine.Animator kylieAnimator;
    #endregion

    #region 公共方法
    public void Init()
    {
        // Eight entries: Harry sits at slots 0 and 4, and Kylie at slots 1 to 3 and 5 to 7.
        _chatList = new ChatInfo[8];
        // Harry：Hi Kylie,我五分钟之内到。你要温习好我的功课再下来啊！
        // Kylie：嗯……好的
        int i = 0;
        _chatList[i] = new ChatInfo();
        _chatList[i].audioPath = "VO/Story/Harry/lv5/1 - Hi Kylie, I'm going to pick you up. Just wait for me at home";
        _chatList[i].charactor = ChatInfo.EnumCharactor.Harry;
        // chatIndex numbers each speaker's lines separately. Harry's two lines are 0 and 1 and
        // Kylie's six are 0 to 5, so slot 4 below is Harry's chatIndex 1 and slot 5 is Kylie's
        // chatIndex 3.
        _chatList[i].chatIndex = 0;
        _chatList[i].stage = 5;
        _chatList[i].chatBar = greyChatBar;
        _chatList[i].animator = harryAnimator;
        _chatList[i].anim = "lv5_1";

        ++i;
        _chatList[i] = new ChatInfo();
        _chatList[i].audioPath = "VO/Story/Kylie/lv5/1 - Umm...Okay";
        _chatList[i].charactor = ChatInfo.EnumCharactor.Kylie;
        _chatList[i].chatIndex = 0;
        _chatList[i].stage = 5;
        _chatList[i].chatBar = redChatBar;
        _chatList[i].animator = kylieAnimator;
        _chatList[i].anim = "0016_lv5_01";

        // 糟糕 Harry快到了，我还在整理给Harry的巧克力礼物盒！
        ++i;
        _chatList[i] = new ChatInfo();
        _chatList[i].audioPath = "VO/Story/Kylie/lv5/2 - Harry's about to come, but I'm still making his chocolate gift box!";
        _chatList[i].charactor = ChatInfo.EnumCharactor.Kylie;
        _chatList[i].chatIndex = 1;
        _chatList[i].stage = 5;
        _chatList[i].chatBar = redChatBar;
        _chatList[i].animator = kylieAnimator;
        _chatList[i].anim = "0016_lv5_02";

        ++i;
        _chatList[i] = new ChatInfo();
        _chatList[i].audioPath = "VO/Story/Kylie/lv5/3 - I need to hurry!";
        _chatList[i].charactor = ChatInfo.EnumCharactor.Kylie;
        _chatList[i].chatIndex = 2;
        _chatList[i].stage = 5;
        _chatList[i].chatBar = redChatBar;
        _chatList[i].animator = kylieAnimator;
        _chatList[i].anim = "0016_lv5_03";

        ++i;
        _chatList[i] = new ChatInfo();
        _chatList[i].audioPath = "VO/Story/Harry/lv5/2 - I'm about to arrive, is everything ready";
        _chatList[i].charactor = ChatInfo.EnumCharactor.Harry;
        _chatList[i].chatIndex = 1;
        _chatList[i].stage = 5;
        _chatList[i].chatBar = greyChatBar;
        _chatList[i].animator = harryAnimator;
        // Harry's second line reuses the lv5_1 animation state from his first line.
        _chatList[i].anim = "lv5_1";

        // Kylie：呃······哎呀
        ++i;
        _chatList[i] = new ChatInfo();
        _chatList[i].audioPath = "VO/Story/Kylie/lv5/4 - Oh...wait, real quick";
        _chatList[i].charactor = ChatInfo.EnumCharactor.Kylie;
        _chatList[i].chatIndex = 3;
        _chatList[i].stage = 5;
        _chatList[i].chatBar = redChatBar;
        _chatList[i].animator = kylieAnimator;
        _chatList[i].anim = "0016_lv5_04";

        // 我……我想换身衣服！
        ++i;
        _chatList[i] = new ChatInfo();
        _chatList[i].audioPath = "VO/Story/Kylie/lv5/5 - I need to change my clothes";
        _chatList[i].charactor = ChatInfo.EnumCharactor.Kylie;
        _chatList[i].chatIndex = 4;
        _chatList[i].stage = 5;
        _chatList[i].chatBar = redChatBar;
        _chatList[i].animator = kylieAnimator;
        _chatList[i].anim = "0016_lv5_05";

        // 好了， 现在看起来就好多啦
        ++i;
        _chatList[i] = new ChatInfo();
        _chatList[i].audioPath = "VO/Story/Kylie/lv5/6 - Now I’m ready!";
        _chatList[i].charactor = ChatInfo.EnumCharactor.Kylie;
        _chatList[i].chatIndex = 5;
        _chatList[i].stage = 5;
        _chatList[i].chatBar = redChatBar;
        _chatList[i].animator = kylieAnimator;
        _chatList[i].anim = "0016_lv5_06";
    }
    #endregion

    #region 生命周期函数
    // Use this for initialization
    private void Start()
    {
        base.Start();
        Init();
    }

    // Update is called once per frame
    private void Update()
    {
        base.Update();
    }
    #endregion

    public void OnNext()
    {
        if (_isOver)
        {
            return;
        }

        // With the stop point at 3, reaching it asks the stage to start the food step. For
        // example, _currentIndex 3 gives 3 + 1 > 3.
        if (_maxIndex == 3 && _currentIndex + 1 > _maxIndex)
        {
            stage.SendMessage("OnFoodStart");
        }

        // The same check for the stop point at 6 requests the outfit change. SendMessage calls
        // OnChangeCloth on every script of the stage's GameObject that defines it.
        if (_maxIndex == 6 && _currentIndex + 1 > _maxIndex)
        {
            stage.SendMessage("OnChangeCloth");
        }

        // Runs after any message above, so the stage has already reacted when the inherited
        // advance happens.
        OnNext(true);
    }
}
