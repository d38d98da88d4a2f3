/*
 * Holds the scripted stage-1 dialogue and steps through it. Init fills the inherited _chatList
 * with 21 lines spoken by Kylie, the doctor and Harry. Each line is tied to an audio clip path, a
 * chat bar, an animator and an animation name. Before each step, OnNext compares the inherited
 * _currentIndex with _maxIndex. When a set threshold has been reached, it sends a named message to
 * the stage object so the scene can react, then hands over to the base OnNext(true). Start runs
 * the base setup and then Init, so the list exists once Start has run.
 */
using UnityEngine;

public class ChatUnitStage1 : ChatUnit {

    /// <summary>
    /// Init copies these animator references into the entries when it runs, so each entry keeps
    /// whatever the field held at that moment, including null if it was unassigned.
    /// </summary>
    public Animator kylieAnimator;
    public Animator harryAnimator;
    public Animator doctorAnimator;

    /// <summary>
    /// Builds the script in play order by array index. chatIndex counts each speaker's lines
    /// separately: Kylie 0–5, doctor 0–5, Harry 0–8. The numeric prefix of each audioPath and the
    /// number in each anim name equal chatIndex + 1. For example, entry 9 is Harry's third line, so
    /// it has chatIndex 2, audio "3 - ..." and anim "lv1_3". Keep these in step when inserting or
    /// removing a line.
    /// </summary>
    public void Init() {
        // Calling Init again replaces the whole array with new entries. The length 21 must stay
        // one more than the highest index assigned below, which is 20.
        _chatList = new ChatInfo[21];
        _chatList[0] = new ChatInfo();
        _chatList[0].audioPath = "VO/Story/Kylie/lv1/1 - Hi Doctor, how is Harry";
        _chatList[0].charactor = ChatInfo.EnumCharactor.Kylie;
        _chatList[0].chatIndex = 0;
        _chatList[0].stage = 1;
        // Kylie's lines use redChatBar, and every doctor and Harry line uses greyChatBar.
        _chatList[0].chatBar = redChatBar;
        _chatList[0].animator = kylieAnimator;
        // Kylie's animation names carry the "0016_" prefix. The doctor and Harry share plain
        // "lv1_N" names and are told apart only by their animator.
        _chatList[0].anim = "0016_lv1_01";

        _chatList[1] = new ChatInfo();
        _chatList[1].audioPath = "VO/Story/Doctor/lv1/1 - He’ll be okay, but he’s pretty banged up";
        _chatList[1].charactor = ChatInfo.EnumCharactor.doctor;
        _chatList[1].chatIndex = 0;
        _chatList[1].stage = 1;
        _chatList[1].chatBar = greyChatBar;
        _chatList[1].animator = doctorAnimator;
        _chatList[1].anim = "lv1_1";
        // leftOrRight is set to 1 for doctor lines and 2 for Harry lines. Kylie's lines and
        // entries 4, 7 and 9 leave it unset, so they keep ChatInfo's default value.
        _chatList[1].leftOrRight = 1;

        _chatList[2] = new ChatInfo();
        _chatList[2].audioPath = "VO/Story/Doctor/lv1/2 - He broke his arm and knocked his head in the accident";
        _chatList[2].charactor = ChatInfo.EnumCharactor.doctor;
        _chatList[2].chatIndex = 1;
        _chatList[2].stage = 1;
        _chatList[2].chatBar = greyChatBar;
        _chatList[2].animator = doctorAnimator;
        _chatList[2].anim = "lv1_2";
        _chatList[2].leftOrRight = 1;

        _chatList[3] = new ChatInfo();
        _chatList[3].audioPath = "VO/Story/Kylie/lv1/2 - That's too bad";
        _chatList[3].charactor = ChatInfo.EnumCharactor.Kylie;
        _chatList[3].chatIndex = 1;
        _chatList[3].stage = 1;
        _chatList[3].chatBar = redChatBar;
        _chatList[3].animator = kylieAnimator;
        _chatList[3].anim = "0016_lv1_02";

        _chatList[4] = new ChatInfo();
        _chatList[4].audioPath = "VO/Story/Doctor/lv1/3 - I think he’s just waking up now if you want to see him";
        _chatList[4].charactor = ChatInfo.EnumCharactor.doctor;
        _chatList[4].chatIndex = 2;
        _chatList[4].stage = 1;
        _chatList[4].chatBar = greyChatBar;
        _chatList[4].animator = doctorAnimator;
        _chatList[4].anim = "lv1_3";

        _chatList[5] = new ChatInfo();
        _chatList[5].audioPath = "VO/Story/Kylie/lv1/3 - Harry, Harry, are you okay";
        _chatList[5].charactor = ChatInfo.EnumCharactor.Kylie;
        _chatList[5].chatIndex = 2;
        _chatList[5].stage = 1;
        _chatList[5].chatBar = redChatBar;
        _chatList[5].animator = kylieAnimator;
        _chatList[5].anim = "0016_lv1_03";

        _chatList[6] = new ChatInfo();
        // This is Harry's first line. From here his entries interleave with Kylie's and the
        // doctor's, with his own chatIndex counting from 0.
        _chatList[6].audioPath = "VO/Story/Harry/lv1/1 - Kylie Why are you here Why am I here";
        _chatList[6].charactor = ChatInfo.EnumCharactor.Harry;
        _chatList[6].chatIndex = 0;
        _chatList[6].stage = 1;
        _chatList[6].chatBar = greyChatBar;
        _chatList[6].animator = harryAnimator;
        _chatList[6].anim = "lv1_1";
        _chatList[6].leftOrRight = 2;

        _chatList[7] = new ChatInfo();
        _chatList[7].audioPath = "VO/Story/Harry/lv1/2 - Ouch..";
        _chatList[7].charactor = ChatInfo.EnumCharactor.Harry;
        _chatList[7].chatIndex = 1;
        _chatList[7].stage = 1;
        _chatList[7].chatBar = greyChatBar;
        _chatList[7].animator = harryAnimator;
        _chatList[7].anim = "lv1_2";

        _chatList[8] = new ChatInfo();
        _chatList[8].audioPath = "VO/Story/Kylie/lv1/4 - Don't move, Harry. You had a car accident";
        _chatList[8].charactor = ChatInfo.EnumCharactor.Kylie;
        _chatList[8].chatIndex = 3;
        _chatList[8].stage = 1;
        _chatList[8].chatBar = redChatBar;
        _chatList[8].animator = kylieAnimator;
        _chatList[8].anim = "0016_lv1_04";

        _chatList[9] = new ChatInfo();
        _chatList[9].audioPath = "VO/Story/Harry/lv1/3 - I was rushing to see you";
        _chatList[9].charactor = ChatInfo.EnumCharactor.Harry;
        _chatList[9].chatIndex = 2;
        _chatList[9].stage = 1;
        _chatList[9].chatBar = greyChatBar;
        _chatList[9].animator = harryAnimator;
        _chatList[9].anim = "lv1_3";

        _chatList[10] = new ChatInfo();
        _chatList[10].audioPath = "VO/Story/Kylie/lv1/5 - I'm here now. It's okay";
        _chatList[10].charactor = ChatInfo.EnumCharactor.Kylie;
        _chatList[10].chatIndex = 4;
        _chatList[10].stage = 1;
        _chatList[10].chatBar = redChatBar;
        _chatList[10].animator = kylieAnimator;
        _chatList[10].anim = "0016_lv1_05";

        _chatList[11] = new ChatInfo();
        _chatList[11].audioPath = "VO/Story/Doctor/lv1/4 - OK, since you're awake now, I need to do some basic health check";
        _chatList[11].charactor = ChatInfo.EnumCharactor.doctor;
        _chatList[11].chatIndex = 3;
        _chatList[11].stage = 1;
        _chatList[11].chatBar = greyChatBar;
        _chatList[11].animator = doctorAnimator;
        _chatList[11].anim = "lv1_4";
        _chatList[11].leftOrRight = 1;

        _chatList[12] = new ChatInfo();
        _chatList[12].audioPath = "VO/Story/Harry/lv1/4 - Sure, thanks doctor";
        _chatList[12].charactor = ChatInfo.EnumCharactor.Harry;
        _chatList[12].chatIndex = 3;
        _chatList[12].stage = 1;
        _chatList[12].chatBar = greyChatBar;
        _chatList[12].animator = harryAnimator;
        _chatList[12].anim = "lv1_4";
        _chatList[12].leftOrRight = 2;

        _chatList[13] = new ChatInfo();
        _chatList[13].audioPath = "VO/Story/Doctor/lv1/5 - You are pretty lucky that you didn’t end up in the emergency room. You can go home tomorrow..";
        _chatList[13].charactor = ChatInfo.EnumCharactor.doctor;
        _chatList[13].chatIndex = 4;
        _chatList[13].stage = 1;
        _chatList[13].chatBar = greyChatBar;
        _chatList[13].animator = doctorAnimator;
        _chatList[13].anim = "lv1_5";
        _chatList[13].leftOrRight = 1;

        _chatList[14] = new ChatInfo();
        _chatList[14].audioPath = "VO/Story/Doctor/lv1/6 - Take more rest at home";
        _chatList[14].charactor = ChatInfo.EnumCharactor.doctor;
        _chatList[14].chatIndex = 5;
        _chatList[14].stage = 1;
        _chatList[14].chatBar = greyChatBar;
        _chatList[14].animator = doctorAnimator;
        _chatList[14].anim = "lv1_6";
        _chatList[14].leftOrRight = 1;

        _chatList[15] = new ChatInfo();
        _chatList[15].audioPath = "VO/Story/Harry/lv1/5 - Thanks, doctor";
        _chatList[15].charactor = ChatInfo.EnumCharactor.Harry;
        _chatList[15].chatIndex = 4;
        _chatList[15].stage = 1;
        _chatList[15].chatBar = greyChatBar;
        _chatList[15].animator = harryAnimator;
        _chatList[15].anim = "lv1_5";
        _chatList[15].leftOrRight = 2;

        _chatList[16] = new ChatInfo();
        _chatList[16].audioPath = "VO/Story/Kylie/lv1/6 - I'll come tomorrow to help you get discharged";
        _chatList[16].charactor = ChatInfo.EnumCharactor.Kylie;
        _chatList[16].chatIndex = 5;
        _chatList[16].stage = 1;
        _chatList[16].chatBar = redChatBar;
        _chatList[16].animator = kylieAnimator;
        _chatList[16].anim = "0016_lv1_06";

        _chatList[17] = new ChatInfo();
        _chatList[17].audioPath = "VO/Story/Harry/lv1/6 - Thanks, Kylie";
        _chatList[17].charactor = ChatInfo.EnumCharactor.Harry;
        _chatList[17].chatIndex = 5;
        _chatList[17].stage = 1;
        _chatList[17].chatBar = greyChatBar;
        _chatList[17].animator = harryAnimator;
        _chatList[17].anim = "lv1_6";
        _chatList[17].leftOrRight = 2;

        _chatList[18] = new ChatInfo();
        _chatList[18].audioPath = "VO/Story/Harry/lv1/7 - I'm such a fool. I didn't even see how important Kylie was to me";
        _chatList[18].charactor = ChatInfo.EnumCharactor.Harry;
        _chatList[18].chatIndex = 6;
        _chatList[18].stage = 1;
        _chatList[18].chatBar = greyChatBar;
        _chatList[18].animator = harryAnimator;
        _chatList[18].anim = "lv1_7";
        _chatList[18].leftOrRight = 2;

        _chatList[19] = new ChatInfo();
        _chatList[19].audioPath = "VO/Story/Harry/lv1/8 - I can't lose her again";
        _chatList[19].charactor = ChatInfo.EnumCharactor.Harry;
        _chatList[19].chatIndex = 7;
        _chatList[19].stage = 1;
        _chatList[19].chatBar = greyChatBar;
        _chatList[19].animator = harryAnimator;
        _chatList[19].anim = "lv1_8";
        _chatList[19].leftOrRight = 2;

        // The last three entries are all Harry's, with chatIndex 6 to 8.
        _chatList[20] = new ChatInfo();
        _chatList[20].audioPath = "VO/Story/Harry/lv1/9 - I'll definitely confess to her tomorrow";
        _chatList[20].charactor = ChatInfo.EnumCharactor.Harry;
        _chatList[20].chatIndex = 8;
        _chatList[20].stage = 1;
        _chatList[20].chatBar = greyChatBar;
        _chatList[20].animator = harryAnimator;
        _chatList[20].anim = "lv1_9";
        _chatList[20].leftOrRight = 2;
    }

    /// <summary>
    /// Advances the dialogue one step unless the base _isOver flag is set. Each block below fires
    /// only when _currentIndex + 1 &gt; _maxIndex. With _maxIndex 4 and _currentIndex 4, 5 &gt; 4
    /// holds and "ChangeScene" is sent; with _currentIndex 3, 4 &gt; 4 fails and nothing is sent.
    /// Since _maxIndex holds one value, at most one message goes out per call.
    /// </summary>
    public void OnNext() {
        if (_isOver) {
            // Once over, neither a stage message nor the base step happens.
            return;
        }

        if (_maxIndex == 12)
        {
            if (_currentIndex + 1 > _maxIndex)
            {
                // SendMessage looks up the method by this string at run time, so renaming the
                // receiving method is not caught by the compiler.
                stage.SendMessage("OnStartGame");
            }
        }

        if (_maxIndex == 4)
        {
            if (_currentIndex + 1 > _maxIndex)
            {
                stage.SendMessage("ChangeScene");
            }
        }

        if (_maxIndex == 5)
        {
            if (_currentIndex + 1 > _maxIndex)
            {
                stage.SendMessage("HarryWakeUp");
            }
        }

        if (_maxIndex == 10)
        {
            if (_currentIndex + 1 > _maxIndex)
            {
                stage.SendMessage("DoctorComeIn");
            }
        }

        if (_maxIndex == 15)
        {
            if (_currentIndex + 1 > _maxIndex)
            {
                stage.SendMessage("KylieCook");
            }
        }

        if (_maxIndex == 17)
        {
            if (_currentIndex + 1 > _maxIndex)
            {
                stage.SendMessage("KylieGoHome");
            }
        }

        // The base step runs after any message has been sent, and also on calls where no threshold
        // matched.
        OnNext(true);
    }

    // Use this for initialization
    void Start () {
        base.Start();
        Init();
    }

    // Update is called once per frame
    void Update () {
        // Per-frame work is left entirely to the base Update.
        base.Update();
    }
}
