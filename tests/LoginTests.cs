/*
 * Drives the login screen of the main scene through clicks. Its Play button opens home without
 * setting isLogin, while wxLogin sets it only after the server returns a uid. Check decides
 * whether wxLogin shows and where Play sits. The two text buttons log an OpenURL line each.
 */
using UnityEngine;
using Xunit;

public class LoginTests : World
{
    [Fact]
    public void PlayOpensHome()
    {
        Load("main");
        Click("login/Login");
        Assert.False(Shown("login"));
        Assert.True(Shown("home"));
        // Play leaves isLogin at 0; only the wxLogin path below sets it to 1.
        Assert.Equal(0, ApplicationData.Instance.isLogin);
    }

    [Fact]
    public void ReviewCheckHidesWeChatAndMovesPlay()
    {
        // Check must be set before Load, because the screen reads it while the scene starts.
        ApplicationData.Instance.Check = 1;
        Load("main");
        Assert.False(Shown("login/wxLogin"));
        // With wxLogin hidden, Play moves up to -370, compared with -527.5 when both buttons show.
        Assert.Equal(-370, Find("login/Login").localPosition.y);

        ApplicationData.Instance.Check = 0;
        Load("main");
        Assert.True(Shown("login/wxLogin"));
        Assert.True(Shown("login/Login"));
        Assert.Equal(-527.5f, Find("login/Login").localPosition.y);
    }

    [Fact]
    public void TermsAndPrivacyOpenTheirUrls()
    {
        Load("main");
        Click("login/btn1");
        Click("login/btn2");
        // Both URLs appear in Output because the console captures each OpenURL call as a line.
        Assert.Contains("OpenURL http://apigame.example/xiaoxiaole_az/web/fuwutiaokuan?", Output);
        Assert.Contains("OpenURL http://apigame.example/xiaoxiaole_az/web/app_privacy_policy?", Output);
    }

    [Fact]
    public void WeChatLoginTakesTheServersUidThenShowsHome()
    {
        // The reply file must exist before the click, since the uid request goes out as soon as
        // wxLogin is pressed.
        Reply("login/uid", "{\"uid\": \"w7\"}");
        Load("main");
        Click("login/wxLogin");
        // isLogin turns 1 only after the reply arrives, so frames are run until then.
        Until(() => ApplicationData.Instance.isLogin == 1);
        Assert.Equal("w7", ApplicationData.Instance.UID);
        Assert.Contains("Android weChatLogin()", Output);
        Assert.False(Shown("login"));
        Assert.True(Shown("home"));
    }
}
