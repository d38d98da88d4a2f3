/*
 * Holds every line of dialogue as hard-coded string arrays and hands them out one at a time by
 * speaker, stage and index. A single lazily created instance is filled by Init on first access
 * through Instance, after which the get methods only read the arrays. Kylie and Harry have one
 * array per story stage, chosen by a switch, while the doctor, Janny and Nicki each have one flat
 * array. Each getter returns string.Empty for an index at or beyond the length of its array, which
 * gives callers a way to detect the end of a script.
 */
using UnityEngine;

public class ChatManager  {
    /// <summary>
    /// Shared instance; stays null until Instance is first read, and is never replaced after that.
    /// </summary>
    private static ChatManager _ins;

    /// <summary>
    /// Kylie's lines per stage, numbered 1 to 6 to match the stage argument of getKylieChatInfo;
    /// each array's length is the count of lines for that stage.
    /// </summary>
    private string[] stage1ChatInfoForKylie;
    private string[] stage2ChatInfoForKylie;
    private string[] stage3ChatInfoForKylie;
    private string[] stage4ChatInfoForKylie;
    private string[] stage5ChatInfoForKylie;
    private string[] stage6ChatInfoForKylie;

    /// <summary>
    /// Harry's lines, laid out the same way as Kylie's and read by getharryChatInfo.
    /// </summary>
    private string[] stage1ChatInfoForHarry;
    private string[] stage2ChatInfoForHarry;
    private string[] stage3ChatInfoForHarry;
    private string[] stage4ChatInfoForHarry;
    private string[] stage5ChatInfoForHarry;
    private string[] stage6ChatInfoForHarry;

    /// <summary>
    /// Lines for the three side speakers; these are not split by stage, so one index runs through
    /// the whole of each speaker's script.
    /// </summary>
    private string[] _doctor;
    private string[] _janny;
    private string[] _nicki;

    /// <summary>
    /// Leaves every array null; Init is called only from Instance, so an object built here directly
    /// cannot serve any lines.
    /// </summary>
    public ChatManager()
    {
       
    }

    /// <summary>
    /// Creates and fills the instance on the first read, so the string tables are built at the
    /// moment of first use; every later read returns that same object.
    /// </summary>
    public static ChatManager Instance
    {
        get
        {
            if(_ins == null)
            {
                _ins = new ChatManager();
                _ins.Init();
            }

            return _ins;
        }
    }

    /// <summary>
    /// Picks Kylie's array for the given stage, then returns the line at index if it lies below
    /// that array's length. A stage outside 1 to 6 matches only the default case and falls to the
    /// empty return. Example: stage 2 holds 8 lines, so index 7 gives its last line and index 8
    /// gives string.Empty.
    /// </summary>
    public string getKylieChatInfo(int stage,int index)
    {
        switch (stage)
        {
            case 1:
                // Only the upper bound is checked here; the caller is expected to pass an index of
                // zero or more.
                if(stage1ChatInfoForKylie.Length > index)
                {
                    return stage1ChatInfoForKylie[index];
                }
                break;
            case 2:
                if (stage2ChatInfoForKylie.Length > index)
                {
                    return stage2ChatInfoForKylie[index];
                }
                break;
            case 3:
                if (stage3ChatInfoForKylie.Length > index)
                {
                    return stage3ChatInfoForKylie[index];
                }
                break;
            case 4:
                if (stage4ChatInfoForKylie.Length > index)
                {
                    return stage4ChatInfoForKylie[index];
                }
                break;
            case 5:
                if (stage5ChatInfoForKylie.Length > index)
                {
                    return stage5ChatInfoForKylie[index];
                }
                break;
            case 6:
                if (stage6ChatInfoForKylie.Length > index)
                {
                    return stage6ChatInfoForKylie[index];
                }
                break;
            default:
                break;
        }
        // Reached by every case whose index was too large and by the default case.
        return string.Empty;
    }

    /// <summary>
    /// Same lookup as getKylieChatInfo against Harry's arrays; for instance stage 1 holds 9 lines,
    /// so indices 0 to 8 return text and 9 returns string.Empty.
    /// </summary>
    public string getharryChatInfo(int stage, int index)
    {
        switch (stage)
        {
            case 1:
                if (stage1ChatInfoForHarry.Length > index)
                {
                    return stage1ChatInfoForHarry[index];
                }
                break;
            case 2:
                if (stage2ChatInfoForHarry.Length > index)
                {
                    return stage2ChatInfoForHarry[index];
                }
                break;
            case 3:
                if (stage3ChatInfoForHarry.Length > index)
                {
                    return stage3ChatInfoForHarry[index];
                }
                break;
            case 4:
                if (stage4ChatInfoForHarry.Length > index)
                {
                    return stage4ChatInfoForHarry[index];
                }
                break;
            case 5:
                if (stage5ChatInfoForHarry.Length > index)
                {
                    return stage5ChatInfoForHarry[index];
                }
                break;
            case 6:
                if (stage6ChatInfoForHarry.Length > index)
                {
                    return stage6ChatInfoForHarry[index];
                }
                break;
            default:
                break;
        }
        return string.Empty;
    }

     /// <summary>
     /// Returns the doctor's line at index, or string.Empty once index reaches the array's length;
     /// with 6 lines, 6 and above give empty.
     /// </summary>
     public string getDoctorChatInfo(int index)
    {
        if(index < _doctor.Length)
        {
            return _doctor[index];
        }

        return string.Empty;
    }

     /// <summary>
     /// Janny's script has 4 lines; index 4 or more returns string.Empty.
     /// </summary>
     public string getJannyChatInfo(int index)
     {
         if (index < _janny.Length)
         {
             return _janny[index];
         }

         return string.Empty;
     }

      /// <summary>
      /// Nicki's script has 8 lines; index 8 or more returns string.Empty.
      /// </summary>
      public string getNickiChatInfo(int index)
     {
         if (index < _nicki.Length)
         {
             return _nicki[index];
         }

         return string.Empty;
     }

    /// <summary>
    /// Builds each script by allocating an array of fixed size and assigning lines by position. The
    /// size must equal the number of assignments that follow: a larger size leaves null entries
    /// that the getters would return instead of string.Empty, and a smaller size throws when an
    /// assignment runs past the end.
    /// </summary>
    private void Init()
    {
        stage1ChatInfoForKylie = new string[6];
        stage1ChatInfoForKylie[0] = "Hi Doctor, how was Harry?";
        stage1ChatInfoForKylie[1] = "That's too bad!";
        stage1ChatInfoForKylie[2] = "Harry, Harry, are you okay?";
        stage1ChatInfoForKylie[3] = "Don't move, Harry. You had a car accident.";
        stage1ChatInfoForKylie[4] = "I'm here now. It's okay.";
        stage1ChatInfoForKylie[5] = "I'll come tomorrow to help you get discharged.";

        // Each array keeps only its own speaker's order; nothing in this class records how lines
        // from different speakers follow each other.
        stage1ChatInfoForHarry = new string[9];
        stage1ChatInfoForHarry[0] = "Kylie? Why are you here? Why am I here?";
        stage1ChatInfoForHarry[1] = "Ouch...";
        stage1ChatInfoForHarry[2] = "I was rushing to see you.";
        stage1ChatInfoForHarry[3] = "Sure, thanks doctor.";
        stage1ChatInfoForHarry[4] = "Thanks, doctor.";
        stage1ChatInfoForHarry[5] = "Thanks, Kylie.";
        stage1ChatInfoForHarry[6] = "I'm such a fool. I didn't even see how important Kylie was to me.";
        stage1ChatInfoForHarry[7] = "I can't lose her again.";
        stage1ChatInfoForHarry[8] = "I'll definitely confess to her tomorrow.";

        // The doctor's lines are filled alongside stage 1 but are read through getDoctorChatInfo,
        // which takes no stage.
        _doctor = new string[6];
        _doctor[0] = "He’ll be okay, but he’s pretty banged up.";
        _doctor[1] = "He broke his arm and knocked his head in the accident.";
        _doctor[2] = "I think he’s just waking up now if you want to see him.";
        _doctor[3] = "OK, since you're awake, I need to do some basic health check.";
        _doctor[4] = "You are pretty lucky that you didn’t end up in the emergency room. You can go home tomorrow...";
        _doctor[5] = "Take more rest at home.";

        stage2ChatInfoForKylie = new string[8];
        stage2ChatInfoForKylie[0] = "Where's Harry.. Maybe he went for a walk in the garden.";
        stage2ChatInfoForKylie[1] = "Oh, you're here!";
        stage2ChatInfoForKylie[2] = "Feeling better today?";
        stage2ChatInfoForKylie[3] = "Yes?";
        stage2ChatInfoForKylie[4] = "Harry...";
        stage2ChatInfoForKylie[5] = "I...Yes...";
        stage2ChatInfoForKylie[6] = "Lets go. You're supposed to check out.";
        stage2ChatInfoForKylie[7] = "Whatever my Boyfriend wishes!";

        stage2ChatInfoForHarry = new string[10];
        stage2ChatInfoForHarry[0] = "Hi Kylie.";
        stage2ChatInfoForHarry[1] = "I’m pretty sore, but I’m better now.";
        stage2ChatInfoForHarry[2] = "And...Kylie..";
        stage2ChatInfoForHarry[3] = "Kylie, I should have said this a long time ago.";
        stage2ChatInfoForHarry[4] = "I'm an idiot. I thought I wasn’t good enough to be with you, and that made me almost lose you.";
        stage2ChatInfoForHarry[5] = "But actually I can't stop myself from thinking about you.";
        stage2ChatInfoForHarry[6] = "I like you... No...I think I'm falling in love with you.";
        stage2ChatInfoForHarry[7] = "Can you forgive me?";
        stage2ChatInfoForHarry[8] = "Can you accept my love?";
        stage2ChatInfoForHarry[9] = "So...Girlfriend, Can we go on an official DATE this weekend!";
       

        // Janny and Nicki are filled between stages 2 and 3 but, like the doctor, are indexed
        // without a stage.
        _janny = new string[4];
        _janny[0] = "Wait, what?";
        _janny[1] = "I thought he rejected you on that movie night.";
        _janny[2] = "Awo..";
        _janny[3] = "Aaaaa~! Amazing!";

        _nicki = new string[8];
        _nicki[0] = "Oh my god, what happened?";
        _nicki[1] = "You said you have some big news for us!";
        _nicki[2] = "Hah, You really got some skills, girl!";
        _nicki[3] = "By the way, you didn't update us on what happened after the movie night.";
        _nicki[4] = "Come on, we want to know!";
        _nicki[5] = "Oh...No...";
        _nicki[6] = "It's so cool.";
        _nicki[7] = "Sure! Come on...Let's go.";

        stage3ChatInfoForKylie = new string[10];
        stage3ChatInfoForKylie[0] = "OK...I'm with Harry now!";
        stage3ChatInfoForKylie[1] = "Ok, ok... The day after the movie night, Harry asked me to go to dinner.";
        stage3ChatInfoForKylie[2] = "But he had a bad car accident on that day.";
        stage3ChatInfoForKylie[3] = "I rushed to the hospital and took care of him.";
        stage3ChatInfoForKylie[4] = "Then...he asked me to be his girlfriend in the hospital garden!";          
        stage3ChatInfoForKylie[5] = "And I said yes!";
        stage3ChatInfoForKylie[6] = "Yea, thanks girls. And we are on an official date this weekend.";
        stage3ChatInfoForKylie[7] = "I want to buy a new dress for that day.";
        stage3ChatInfoForKylie[8] = "Can you help me pick one?";
        stage3ChatInfoForKylie[9] = "I think this outfit is cute! Done! Let's go.";


        // Harry's stage 4 script is three lines long, so getharryChatInfo(4, 3) already returns
        // string.Empty.
        stage4ChatInfoForHarry = new string[3];
        stage4ChatInfoForHarry[0] = "Thanks to Kylie, I’m feeling better. I'm so happy I finally expressed my feelings to her.";
        stage4ChatInfoForHarry[1] = "I want to look good for our first official date.";
        stage4ChatInfoForHarry[2] = "Time to freshen up.";

        // Stage 5 is split across both speakers: Harry has 2 lines and Kylie, filled next, has 6.
        stage5ChatInfoForHarry = new string[2];
        stage5ChatInfoForHarry[0] = "Hi Kylie, I'm going to pick you up. Just wait for me at home.";
        stage5ChatInfoForHarry[1] = "I'm about to arrive, is everything ready?";


        stage5ChatInfoForKylie = new string[6];
        stage5ChatInfoForKylie[0] = "Umm...Okay.";
        stage5ChatInfoForKylie[1] = "Harry's about to come, but I'm still making his chocolate gift box!";
        stage5ChatInfoForKylie[2] = "I need to hurry!";
        stage5ChatInfoForKylie[3] = "Oh...wait, real quick.";
        stage5ChatInfoForKylie[4] = "I need to change my clothes.";
        stage5ChatInfoForKylie[5] = "Now I’m ready!";

        // Stage 6 closes the tables: Harry has 4 lines and Kylie 5.
        stage6ChatInfoForHarry = new string[4];
        stage6ChatInfoForHarry[0] = "Hi..";
        stage6ChatInfoForHarry[1] = "Umm... I recorded a song for you.";
        stage6ChatInfoForHarry[2] = "You're so sweet.";
        stage6ChatInfoForHarry[3] = "Sure.";

        stage6ChatInfoForKylie = new string[5];
        stage6ChatInfoForKylie[0] = "Hi Harry.";
        stage6ChatInfoForKylie[1] = "Oh...really?";
        stage6ChatInfoForKylie[2] = "Wow，you are really talented.";
        stage6ChatInfoForKylie[3] = "And guess what..I made you some chocolate.";
        stage6ChatInfoForKylie[4] = "Wanna try one?"; 
    }
}
