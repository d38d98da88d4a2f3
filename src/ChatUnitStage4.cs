/// <summary>
/// Builds stage 4's fixed three-line chat script and feeds it to the inherited ChatUnit playback.
/// Each entry pairs a voice clip path with the speaker, the grey chat bar, Harry's animator and an
/// animation state name. Start runs base.Start and then Init, so _chatList is filled only after the
/// base setup. OnNext ignores calls once _isOver is set and otherwise forwards to the inherited
/// OnNext(true).
/// </summary>
public class ChatUnitStage4 : ChatUnit
{
    #region 时序相关的对象
    public UnityEngine.Animator harryAnimator;
    #endregion

    #region 公共方法
    public void Init()
    {
        // Three entries, all spoken by Harry; chatIndex runs 0 to 2, matching the slot, and each
        // line plays its own lv4 animation state.
        _chatList = new ChatInfo[3];
        // Harry：今天Kylie和我表白了！我之前还觉得会被拒绝呢，没想到是这样啊，哈哈。Kylie，我喜欢你。
        int i = 0;
        _chatList[i] = new ChatInfo();
        _chatList[i].audioPath = "VO/Story/Harry/lv4/1 - Thanks to Kylie, I’m feeling better. I'm so happy I finally expressed my feelings to her";
        _chatList[i].charactor = ChatInfo.EnumCharactor.Harry;
        _chatList[i].chatIndex = 0;
        _chatList[i].stage = 4;
        _chatList[i].chatBar = greyChatBar;
        _chatList[i].animator = harryAnimator;
        _chatList[i].anim = "lv4_1";

        // Harry：太好啦！期待我们的第一次正式约会，为了见你，我要稍微收拾一下。
        ++i;
        _chatList[i] = new ChatInfo();
        _chatList[i].audioPath = "VO/Story/Harry/lv4/2 - I want to look good for our first official date";
        _chatList[i].charactor = ChatInfo.EnumCharactor.Harry;
        _chatList[i].chatIndex = 1;
        _chatList[i].stage = 4;
        _chatList[i].chatBar = greyChatBar;
        _chatList[i].animator = harryAnimator;
        _chatList[i].anim = "lv4_2";

        ++i;
        _chatList[i] = new ChatInfo();
        _chatList[i].audioPath = "VO/Story/Harry/lv4/3 - Time to freshen up";
        _chatList[i].charactor = ChatInfo.EnumCharactor.Harry;
        _chatList[i].chatIndex = 2;
        _chatList[i].stage = 4;
        _chatList[i].chatBar = greyChatBar;
        _chatList[i].animator = harryAnimator;
        _chatList[i].anim = "lv4_3";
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

        OnNext(true);
    }
}
