/*
 * Opens the invite panel from the home screen with canned share/info figures and checks the texts
 * built from them. It also covers sharing, withdrawal, the rule page, the record list and the
 * friend tabs. After each reply, click and Settle, child texts are read by index, so the order of
 * children in each list is part of what is checked.
 */
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class InviteTests : World
{
    private const string Main = "invitePanel/Scroll View/Viewport/Content/";
    private const string Info = "{\"count\": 3, \"ready_activate_money\": \"0.5\", \"money\": \"0.3\", \"td_money\": \"0.2\", \"ts_money\": \"0.1\", \"share_text_money\": \"1\", \"share_text_tudi\": \"0.1\", \"share_text_tusun\": \"0.05\", \"share_text\": \"Come and play\"}";

    private static void OpenInvite()
    {
        // kuaishou 1 is needed, since without it the invite button opens nothing.
        Reply("core/info", "{\"kuaishou\": 1}");
        Reply("share/info", Info);
        OpenHome(0);
        Click("home/inviteBtn");
        Settle();
    }

    [Fact]
    public void ShowsTheFiguresSharesAndWithdrawsAboveTheThreshold()
    {
        OpenInvite();
        Assert.Equal("已邀请的人数：3人  <size=24>查看好友列表</size>", TextOf(Main + "main/invitecount"));
        Assert.Equal("0.3<size=30>元</size>", TextOf(Main + "main/count"));
        Assert.Equal("0.5<size=12>元</size>", TextOf(Main + "main/readactive/count"));
        Assert.Equal("邀好友必得<color=#FFFF00>1元</color>", TextOf("invitePanel/str2"));
        Assert.Equal("Come and play", TextOf("invitePanel/str3"));
        Assert.Contains("徒孙每看一次视频<color=#FF7842>你得0.05元</color>", TextOf("invitePanel/str4"));
        Assert.True(Shown(Main + "main/readactive"));

        Reply("tuixy/url", "{\"url\": \"http://share/u\", \"share_title\": \"T\", \"share_desc\": \"D\", \"share_img\": \"http://share/i.png\"}");
        Click(Main + "main/invite");
        Settle();
        Assert.Contains("Android wechatShare(http://share/u, T, D, http://share/i.png)", Output);

        // Money 0.3 fails the withdrawal check, so only a dialog shows and no fetch is sent. With
        // 0.31 the fetch goes out: with no reply the server's 404 reaches the dialog, and a reply
        // of {} gives ok followed by a fresh share/info.
        Click(Main + "main/tixian");
        Settle();
        Assert.Equal("满0.3元可提现，秒到账", DialogText);
        Assert.DoesNotContain("/share/fetch", Output);

        Reply("share/info", Info.Replace("\"money\": \"0.3\"", "\"money\": \"0.31\""));
        // Closing and reopening the panel is what loads the changed share/info reply.
        Click(Main + "top/close");
        Click("home/inviteBtn");
        Settle();
        Click(Main + "main/tixian");
        Settle();
        Assert.Contains("GET /share/fetch?uid=u1", Output);
        Assert.Equal("404", DialogText);
        Reply("share/fetch", "{}");
        Click(Main + "main/tixian");
        Settle();
        Assert.Equal("ok", DialogText);
        Assert.True(Output.LastIndexOf("GET /share/info") > Output.LastIndexOf("GET /share/fetch"));

        Click(Main + "middle/rule");
        Assert.True(Shown("invitePanel/rule"));
        Click("invitePanel/rule/Image/Scroll View/Viewport/Content/GameObject/back");
        Assert.False(Shown("invitePanel/rule"));
    }

    [Fact]
    public void ListsTheRecordsAndEachFriendTab()
    {
        OpenInvite();
        Reply("tuixy/order", "[{\"created_at\": \"day1\", \"tx_price\": \"0.3\", \"state\": 1}, {\"state\": 2}, {\"state\": 3}, {\"state\": 4}]");
        // Two clicks still leave four rows for four records, so opening the list again does not
        // add rows.
        for (int i = 0; i < 2; i++)
        {
            Click(Main + "middle/record");
            Settle();
        }
        Transform records = Find("invitePanel/record/Scroll View/Viewport/Content");
        Assert.Equal(4, records.childCount);
        // Row children by index are 1 date, 2 amount and 3 state; rows 0, 1 and 3 hold states 1, 2
        // and 4 with their colours.
        Assert.Equal("day1", records.GetChild(0).GetChild(1).GetComponent<Text>().text);
        Assert.Equal("0.3", records.GetChild(0).GetChild(2).GetComponent<Text>().text);
        Assert.Equal("<color=#FF8A00FF>审核中</color>", records.GetChild(0).GetChild(3).GetComponent<Text>().text);
        Assert.Equal("<color=#009B3DFF>已打款</color>", records.GetChild(1).GetChild(3).GetComponent<Text>().text);
        Assert.Equal("<color=#D43336FF>审核未通过</color>", records.GetChild(3).GetChild(3).GetComponent<Text>().text);

        // A 24-byte PNG header with 4 in its width and height fields is enough for the stub's
        // LoadImage, and the avatar texture's width of 4 proves it came from this served file.
        File.WriteAllBytes(Path.Combine(Data, "face.png"), new byte[] { 0x89, (byte)'P', (byte)'N', (byte)'G', 13, 10, 26, 10, 0, 0, 0, 13, (byte)'I', (byte)'H', (byte)'D', (byte)'R', 0, 0, 0, 4, 0, 0, 0, 4 });
        Reply("share/share_list", "[{\"user_info\": {\"avatar\": \"" + Url + "face.png\", \"nickname\": \"Bo\"}, \"created_at\": \"day2\", \"kill_video\": 10, \"already_video\": 4, \"one_video\": 3, \"one_money\": \"0.3\"}]");
        const string Team = "invitePanel/team/Scroll View/Viewport/Content/Image (1)/";
        Click(Main + "main/invitecount");
        Settle();
        Transform friends = Find(Team + "Scroll View/Viewport/Content");
        // One friend gives two children: the friend's row and a closing note.
        Assert.Equal(2, friends.childCount);
        Assert.Equal("Bo", friends.GetChild(0).GetChild(0).GetChild(1).GetComponent<Text>().text);
        Assert.Equal("共看4个视频,有贡献的广告数3个,<color=#FF530FFF>已贡献0.3元</color>", friends.GetChild(0).GetChild(1).GetComponent<Text>().text);
        Assert.Equal(4, friends.GetChild(0).GetChild(0).GetChild(0).GetComponent<Image>().sprite.texture.width);
        Assert.Equal("已激活的余额可提现（如未激活请先激活）", friends.GetChild(1).GetComponent<Text>().text);

        // tab3 switches the row text to activation progress, 10 videos needed and 4 watched; after
        // 0.3 s of frames the tab line sits at x 200.
        Click(Team + "Image (1)/tab3");
        Settle();
        Assert.Equal("看10个视频为你激活金额,<color=#FF530FFF>已看4个</color>", friends.GetChild(0).GetChild(1).GetComponent<Text>().text);
        Player.RunFrame(0.3f);
        Assert.Equal(200, Find(Team + "Image (1)/line").localPosition.x, 1);

        // An empty list leaves a single row holding the no-more-data text.
        Reply("share/share_list", "[]");
        Click(Team + "Image (1)/tab2");
        Settle();
        Assert.Equal(1, friends.childCount);
        Assert.Equal("没有更多数据", friends.GetChild(0).GetComponent<Text>().text);
    }
}
