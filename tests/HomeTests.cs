/*
 * Drives the home screen in its two modes against canned server replies. Each test sets replies
 * with Reply, opens the screen with OpenHome, then acts by Click, RunFrame or a RefreshInfo event,
 * and calls Settle before checking anything that waits on a request. Results come from shown
 * objects, texts and sprites, and from Output, the log of server GET lines and Android calls,
 * where request order is checked by position.
 */
using System;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

public class HomeTests : World
{
    /// <summary>
    /// Shared core/info reply: time 90 drives the countdown, five_curr 2 of five_count 5 leaves
    /// three answers to go, and is_five 1 shows the progress tip.
    /// </summary>
    private const string Info = "{\"tcash\": \"1500\", \"cash\": \"0.15\", \"nickname\": \"Ann\", \"dot_mogu\": 1, \"dot_shanhu\": 0, \"is_box_red\": 1, \"kuaishou\": 1, \"time\": 90, \"num\": 2, \"five_count\": 5, \"five_curr\": 2, \"is_five\": 1}";

    [Fact]
    public void InfoFillsTheScreenInEachModeAndAgainOnRefresh()
    {
        Reply("core/info", Info);
        OpenHome(0);
        Assert.Equal("u1", ApplicationData.Instance.UID);
        Assert.Equal("1500\n≈<size=20>0.15元</size>", TextOf("home/avatar/count"));
        Assert.True(Shown("home/tiantiantixian/0"));
        Assert.False(Shown("home/zhuanqian/0"));
        Assert.True(Shown("home/drawBtn/0"));
        // One second of frames takes the 90-second countdown to 89, shown as 00:01:29.
        Player.RunFrame(1);
        Assert.Equal("00:01:29", TextOf("home/getBtn/time"));
        Assert.Equal("答到第5题后可提现哟~还差3题", TextOf("home/tips/tips"));
        Assert.Equal("2/5", TextOf("home/tips/bag/1"));
        Assert.True(Shown("home/tips"));
        Assert.True(Shown("everyDayRedBagPanel"));
        Assert.True(Shown("home/practiceBtn") && Shown("home/getBtn") && Shown("home/manybagBtn"));
        Assert.True(Find("home/man/Image").GetComponent<Animation>().isPlaying);
        Assert.Contains("Android reportDeviceInfo()", Output);

        Reply("core/info", Info.Replace("1500", "1600").Replace("\"is_five\": 1", "\"is_five\": 0"));
        EventManager.Instance.Send("RefreshInfo");
        Settle();
        Assert.StartsWith("1600", TextOf("home/avatar/count"));
        Assert.False(Shown("home/tips"));

        // Mode 1 shows the nickname at size 22 instead of the balance, hides the red-bag panel and
        // each shortcut, and leaves the figure's animation idle. A refresh still asks core/info
        // exactly once more.
        OpenHome(1);
        Assert.Equal("Ann", TextOf("home/avatar/count"));
        Assert.Equal(22, Find("home/avatar/count").GetComponent<UnityEngine.UI.Text>().fontSize);
        Assert.False(Shown("everyDayRedBagPanel"));
        foreach (string button in new[] { "practiceBtn", "getBtn", "signBtn", "tenBtn", "everyBtn", "manybagBtn" })
        {
            Assert.False(Shown("home/" + button), button);
        }
        Assert.False(Find("home/man/Image").GetComponent<Animation>().isPlaying);
        int asked = Regex.Matches(Output, "GET /core/info").Count;
        EventManager.Instance.Send("RefreshInfo");
        Settle();
        Assert.Equal(asked + 1, Regex.Matches(Output, "GET /core/info").Count);
    }

    [Fact]
    public void ProgressBagOpensTheWithdrawalOnceTheAnswersAreReached()
    {
        Reply("core/info", Info);
        OpenHome(0);
        // Below five_count the bag does nothing. Once five_curr reaches 5, it shows its ready mark
        // and opens the withdrawal panel, along with an interstitial video and the is_five
        // request.
        Click("home/tips/bag");
        Assert.False(Shown("tixianPanel"));
        Reply("core/info", Info.Replace("\"five_curr\": 2", "\"five_curr\": 5"));
        EventManager.Instance.Send("RefreshInfo");
        Settle();
        Assert.True(Shown("home/tips/bag/0"));
        Click("home/tips/bag");
        Settle();
        Assert.True(Shown("tixianPanel"));
        Assert.Contains("Android showInsertVideo()", Output);
        Assert.Contains("GET /core/is_five?uid=u1", Output);
    }

    [Fact]
    public void AnswerButtonOpensFinishContinueGameOrPractice()
    {
        OpenHome(0);
        // is_end 1 leads to the finish screen, default_num 0 to the continue screen without the
        // game, and a default_num above zero to the game itself. In mode 1 the same button opens
        // practice before any Settle.
        Reply("dati/getTi", "{\"is_end\": 1}");
        Click("home/answerBtn");
        Settle();
        Assert.True(Shown("finish"));
        Reply("dati/getTi", "{\"is_end\": 0, \"default_num\": 0}");
        Click("home/answerBtn");
        Settle();
        Assert.True(Shown("continue"));
        Assert.False(Shown("game"));
        Reply("dati/getTi", "{\"is_end\": 0, \"default_num\": 2}");
        Click("home/answerBtn");
        Settle();
        Assert.True(Shown("game"));

        OpenHome(1);
        Click("home/answerBtn");
        Assert.True(Shown("practicePanel"));
        Assert.False(Shown("home"));
    }

    [Fact]
    public void VoiceButtonMutesAndUnmutesAndSwapsTheIcon()
    {
        OpenHome(0);
        AudioSource music = AudioManager.Instance.GetComponent<AudioSource>();
        Click("home/voice");
        Assert.True(music.mute);
        Assert.Equal("voiceClose", SpriteOf("home/voice"));
        Click("home/voice");
        Assert.False(music.mute);
        Assert.Equal("voiceOpen", SpriteOf("home/voice"));
    }

    [Fact]
    public void ShortcutsOpenThePanelsAndTheAndroidPages()
    {
        // With kuaishou 0 the invite button opens nothing; after a refresh with kuaishou 1, the
        // figure opens the invite panel.
        Reply("core/info", "{\"kuaishou\": 0, \"is_box_red\": 1}");
        OpenHome(0);
        Click("home/inviteBtn");
        Assert.False(Shown("invitePanel"));
        foreach ((string button, string panel) in new[] { ("avatar", "tixianPanel"), ("everyBtn1", "everyDayRedBagPanel"), ("signBtn", "signPanel"), ("signBtn1", "signPanel"), ("tenBtn", "tenRedBagPanel"), ("manybagBtn", "manybagPanel") })
        {
            // Each panel is hidden before its click, because signBtn and signBtn1 share signPanel
            // and an already open panel would prove nothing.
            Find(panel).gameObject.SetActive(false);
            Click("home/" + button);
            Assert.True(Shown(panel), button);
        }
        Reply("core/info", "{\"kuaishou\": 1}");
        EventManager.Instance.Send("RefreshInfo");
        Settle();
        Click("home/man");
        Assert.True(Shown("invitePanel"));

        // The six clicks are checked through the log after one Settle: the Android calls, the two
        // boxver dot requests, and the draw button's cleared red mark.
        foreach (string button in new[] { "activeBtn", "drawBtn", "tiantiantixian", "flybag", "zhuanqian", "Button" })
        {
            Click("home/" + button);
        }
        Settle();
        foreach (string call in new[] { "showInsertVideo()", "showActiveTixian()", "showDrawer()", "openMokuActivity()", "showShanHuActivity()", "getDeviceInfo()" })
        {
            Assert.Contains("Android " + call, Output);
        }
        Assert.Contains("server GET /boxver/to_dot", Output);
        Assert.Contains("server GET /boxver/shto_dot", Output);
        Assert.False(Shown("home/drawBtn/0"));

        Click("home/practiceBtn");
        Assert.True(Shown("practicePanel"));
        Assert.False(Shown("home"));
    }

    [Fact]
    public void TimedRewardWaitsForTheVideoThenShowsTheServersMessage()
    {
        // With num 0 the claim text shows, but a click gives only a dialog and no reward video.
        // With num 1 the click plays the video and sends core/ling.
        Reply("core/info", "{\"time\": 0, \"num\": 0}");
        OpenHome(0);
        Player.RunFrame(0.1f);
        Assert.Equal("点击领取", TextOf("home/getBtn/time"));
        Click("home/getBtn");
        Assert.Equal("明日再来！", DialogText);
        Assert.DoesNotContain("showRewardVideo", Output);

        Reply("core/info", "{\"time\": 0, \"num\": 1}");
        Reply("core/ling", "{\"time\": 3600, \"num\": 0}");
        EventManager.Instance.Send("RefreshInfo");
        Settle();
        Click("home/getBtn");
        Settle();
        Assert.Contains("Android showRewardVideo()", Output);
        // The claim query carries six digits, a 32-digit hex MD5 and two trailing digits. The MD5
        // must match the hash of the prefix used here, those two digits and uid u1.
        Match code = Regex.Match(Output, "type=12&online_time=[0-9]+&kill_pass=0&code=[0-9]{6}([0-9a-f]{32})([0-9]{2})");
        Assert.Equal(Convert.ToHexStringLower(MD5.HashData(Encoding.UTF8.GetBytes("sb12" + code.Groups[2].Value + "u1"))), code.Groups[1].Value);
        Assert.Equal("ok", DialogText);
        // core/info must be asked again after core/ling, so the screen refreshes after the claim.
        Assert.True(Output.LastIndexOf("GET /core/info") > Output.IndexOf("GET /core/ling"));
    }
}
