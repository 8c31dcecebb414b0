/*
 * Plays the quiz opened from home against canned replies, one test per route after an answer. A
 * right answer opens passBag or passBag1 and a wrong or late one opens lose. passBag leads to
 * leiji or finish depending on the question's and answer's flags. Each reward or double step is
 * checked through its server request, its logged video call, and the text or sprite it leaves
 * behind. OpenQuiz writes both quiz replies before clicking, so every test starts at question 3
 * with three options.
 */
using UnityEngine;
using Xunit;

public class QuizTests : World
{
    /// <summary>
    /// curr_ti 3 gives the question number, ok_ti 2 the count of right answers today, kill_time 10
    /// the time limit, and count 3 the number of options shown. In these tests option 1 ("4") is
    /// the right one.
    /// </summary>
    private const string Question = "{\"is_end\": 0, \"default_num\": 3, \"curr_ti\": 3, \"tcash\": \"100\", \"cash\": \"0.01\", \"ok_ti\": 2, \"kill_time\": 10, \"is_video\": 0, \"is_video_cha\": 0, \"ti\": {\"issue\": \"2+2?\", \"result\": 2, \"count\": 3, \"check\": [\"3\", \"4\", \"5\"]}}";

    /// <summary>The quiz opened from home with the question above; the answer's reply has red and the fields given.</summary>
    private static void OpenQuiz(string result, string question = Question)
    {
        Reply("dati/getTi", question);
        // Each test adds its own fields after money 0.05; the key "defalut_num" is kept as the
        // server spells it.
        Reply("dati/result", "{\"money\": \"0.05\", \"defalut_num\": 2, " + result + "}");
        // OpenHome logs in as uid u1, which is why every request below carries uid=u1.
        OpenHome(0);
        Click("home/answerBtn");
        Settle();
    }

    [Fact]
    public void RightAnswerIsReportedAndOpensTheBag()
    {
        OpenQuiz("\"red\": 2");
        Assert.Equal("2+2?", TextOf("game/broad/questionbg/question"));
        Assert.Equal("第3题", TextOf("game/broad/number"));
        Assert.Equal("今日累计答对:2题", TextOf("game/broad/Text (1)"));
        Assert.Equal("4", TextOf("game/broad/optionbg/1/0"));
        // count is 3, so only options 0 to 2 are shown and the fourth slot stays hidden.
        Assert.False(Shown("game/broad/optionbg/3"));
        Click("game/broad/optionbg/1");
        Settle();
        Assert.Contains("GET /dati/result?uid=u1&is=ok", Output);
        Assert.Equal("right", SpriteOf("game/broad/optionbg/1"));
        Assert.True(Shown("game/passBag"));
        Assert.Equal("+0.05<size=48></size>", TextOf("game/passBag/1/2"));
    }

    [Fact]
    public void WrongAnswerIsReportedAndShowsTheLoss()
    {
        OpenQuiz("\"red\": 2");
        Click("game/broad/optionbg/0");
        Settle();
        Assert.Contains("GET /dati/result?uid=u1&is=no", Output);
        Assert.Equal("wrong", SpriteOf("game/broad/optionbg/0"));
        Assert.Equal("right", SpriteOf("game/broad/optionbg/1"));
        Assert.True(Shown("game/lose"));
        Assert.Equal("本轮失败在第3题", TextOf("game/lose/3"));
    }

    [Fact]
    public void TimeOutIsReportedAsWrong()
    {
        // kill_time 1 with two 0.6 frames: after 0.6 no result has been sent, and after 1.2 the
        // limit has passed.
        OpenQuiz("\"red\": 2", Question.Replace("\"kill_time\": 10", "\"kill_time\": 1"));
        Player.RunFrame(0.6f);
        Assert.DoesNotContain("/dati/result", Output);
        Player.RunFrame(0.6f);
        Settle();
        Assert.Contains("GET /dati/result?uid=u1&is=no", Output);
        // A timeout marks no option wrong, so option 0 keeps its normal sprite.
        Assert.Equal("normal", SpriteOf("game/broad/optionbg/0"));
        Assert.True(Shown("game/lose"));
    }

    [Fact]
    public void PassBagOpensAndDoublesAfterTheirVideos()
    {
        OpenQuiz("\"red\": 2");
        Click("game/broad/optionbg/1");
        Settle();
        // The draw reply is written before the click on passBag/1/3, because that click plays the
        // reward video and then requests dati/draw.
        Reply("dati/draw", "{\"double_id\": \"d1\", \"money\": \"0.5\", \"stop_double\": false, \"stop_num\": 2}");
        Click("game/passBag/1/3");
        Settle();
        Assert.Contains("Android showRewardVideo()", Output);
        Assert.Contains("GET /video/in?uid=u1&type=7&", Output);
        Assert.Equal("+0.5<size=48></size>", TextOf("game/passBag/2/0"));
        // stop_num 2 from the draw reply fills in the remaining-uses count on the x10 button.
        Assert.Equal("点击翻10倍\n<size=24>今日剩余2次</size>", TextOf("game/passBag/2/2/0"));
        // An empty double_id ends doubling, so the button switches to passbagBtn2 and is disabled.
        Reply("dati/double", "{\"double_id\": \"\", \"money\": \"5\", \"stop_num\": 1}");
        Click("game/passBag/2/2");
        Settle();
        // The double request carries the id d1 given by the draw reply.
        Assert.Contains("GET /dati/double?uid=u1&type=1&id=d1", Output);
        Assert.Equal("+5<size=48></size>", TextOf("game/passBag/2/0"));
        Assert.Equal("passbagBtn2", SpriteOf("game/passBag/2/2"));
        Assert.False(Find("game/passBag/2/2").GetComponent<UnityEngine.UI.Button>().enabled);
    }

    [Fact]
    public void TenTimesDoubleThenCloseGoesOn()
    {
        // red 1 in the answer's reply opens passBag1 instead of passBag, with r_money 0.3 and
        // r_double_id r1.
        Reply("core/info", "{\"closexx_switch2\": 1}");
        OpenQuiz("\"red\": 1, \"stop_double\": false, \"stop_num\": 2, \"r_money\": \"0.3\", \"r_double_id\": \"r1\"");
        Click("game/broad/optionbg/1");
        Settle();
        Assert.True(Shown("game/passBag1"));
        Assert.Equal("+<size=72>0.3</size>", TextOf("game/passBag1/3"));
        // stop_num 0 and an empty r_double_id leave the button spent after one double.
        Reply("dati/r_double", "{\"r_double_id\": \"\", \"r_money\": \"3\", \"stop_num\": 0}");
        Click("game/passBag1/5");
        Settle();
        Assert.Contains("GET /video/in?uid=u1&type=8&", Output);
        Assert.Contains("GET /dati/r_double?uid=u1&type=1&id=r1", Output);
        Assert.Equal("+<size=72>3</size>", TextOf("game/passBag1/3"));
        Assert.Equal("passbagBtn2", SpriteOf("game/passBag1/5"));

        // An empty reply is enough. Closing still claims r_money 0.3, the amount from the answer,
        // and then asks for the next question with is_add_ti=1.
        Reply("dati/r_draw", "{}");
        Click("game/passBag1/close1");
        Settle();
        Assert.Contains("GET /dati/r_draw?uid=u1&r_money=0.3", Output);
        Assert.False(Shown("game/passBag1"));
        Assert.Contains("GET /dati/getTi?uid=u1&is_add_ti=1", Output);
    }

    [Fact]
    public void LoseRevivesAfterItsVideo()
    {
        OpenQuiz("\"red\": 2");
        Click("game/broad/optionbg/0");
        Settle();
        Click("game/lose/4");
        Settle();
        // Reviving plays the video with type 9, hides lose, resets option 0's sprite and clears
        // hasFinished.
        Assert.Contains("GET /video/in?uid=u1&type=9&", Output);
        Assert.False(Shown("game/lose"));
        Assert.Equal("normal", SpriteOf("game/broad/optionbg/0"));
        Assert.False(GamePanel.Instance.hasFinished);
    }

    [Fact]
    public void LeijiBagOpensAndDoublesAfterTheFullScreenVideo()
    {
        // is_video 1 in the question and is_red 1 in the answer send passBag/0 through a full
        // screen video into leiji/1.
        OpenQuiz("\"red\": 2, \"is_red\": 1", Question.Replace("\"is_video\": 0", "\"is_video\": 1"));
        Click("game/broad/optionbg/1");
        Settle();
        Click("game/passBag/0");
        Settle();
        Assert.Contains("Android showFullScreenVideo()", Output);
        Assert.False(Shown("game/passBag"));
        Assert.True(Shown("game/leiji/1"));
        Reply("dati/five_draw", "{\"double_id\": \"l1\", \"money\": \"1\", \"stop_double\": false, \"stop_num\": 3}");
        Click("game/leiji/1/7");
        Settle();
        Assert.Contains("GET /video/in?uid=u1&type=10&", Output);
        Assert.Equal("+1<size=48></size>", TextOf("game/leiji/2/1"));
        Reply("dati/five_double", "{\"double_id\": \"\", \"money\": \"10\", \"stop_num\": 2}");
        Click("game/leiji/2/7");
        Settle();
        // Unlike dati/double, this request carries only the id l1 and no type.
        Assert.Contains("GET /dati/five_double?uid=u1&id=l1", Output);
        Assert.Equal("+10<size=48></size>", TextOf("game/leiji/2/1"));
        Assert.Equal("leijiBtn2", SpriteOf("game/leiji/2/7"));
    }

    [Fact]
    public void FinishSharesThenTakesItsVideosAndReward()
    {
        // is_end 1 in the answer makes passBag/0 request dati/end and open the finish panel.
        OpenQuiz("\"red\": 2, \"is_end\": 1");
        Click("game/broad/optionbg/1");
        Settle();
        Reply("dati/end", "{\"money\": \"2\", \"count_video\": 2, \"video\": 1, \"is_end_get\": false}");
        Click("game/passBag/0");
        Settle();
        Assert.True(Shown("game/finish"));
        Assert.Equal("+2<size=48></size>", TextOf("game/finish/1/2"));
        // count_video 2 and video 1 from dati/end fill in the needed and watched counts.
        Assert.Equal("看2条视频领最高100现金 <color=#F03838FF>(已看1条)</color>", TextOf("game/finish/1/3"));

        // The share button fetches tuixy/url and passes its four fields to the Android share call
        // in order.
        Reply("tuixy/url", "{\"url\": \"http://share/u\", \"share_title\": \"T\", \"share_desc\": \"D\", \"share_img\": \"http://share/i.png\"}");
        Click("game/finish/1/5");
        Settle();
        Assert.Contains("Android wechatShare(http://share/u, T, D, http://share/i.png)", Output);

        // The first click on finish/1/4 plays a type 5 video and reports it through dati/video,
        // which updates the watched count.
        Reply("dati/video", "{\"count_video\": 2, \"video\": 0}");
        Click("game/finish/1/4");
        Settle();
        Assert.Contains("GET /video/in?uid=u1&type=5&", Output);
        Assert.Equal("看2条视频领最高100现金 <color=#F03838FF>(已看2条)</color>", TextOf("game/finish/1/3"));
        Reply("dati/end_draw", "{}");
        // The same button now claims the reward: a type 6 video, then dati/end_draw, a dialog
        // message, and the game panel closing.
        Click("game/finish/1/4");
        Settle();
        Assert.Contains("GET /video/in?uid=u1&type=6&", Output);
        Assert.Equal("奖励已领取!", DialogText);
        Assert.False(Shown("game"));
    }
}
