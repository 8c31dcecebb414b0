/*
 * Calls NativeHelper's bridge methods directly and reads the Android call lines they print to the
 * captured console. The interactive ad path first fetches core/ad_list and passes on the entry at
 * the given index. The remaining calls forward their arguments unchanged.
 */
using Xunit;

public class NativeTests : World
{
    [Fact]
    public void InteractiveAdShowsTheEntryAtTheIndex()
    {
        // There are two entries, so index 1 selects the second one, with its URL and title
        // "second".
        Reply("core/ad_list", "[{\"url\": \"http://ad/0\", \"title\": \"first\"}, {\"url\": \"http://ad/1\", \"title\": \"second\"}]");
        NativeHelper.OnShowInteractiveAD(1);
        // Settling waits for the ad_list request and its handling, after which the Android call is
        // logged.
        Settle();
        Assert.Contains("GET /core/ad_list?uid=", Output);
        Assert.Contains("Android showInteractiveAD(http://ad/1, second)", Output);
    }

    [Fact]
    public void TheOtherBridgeCallsReachTheAndroidSide()
    {
        NativeHelper.checkSaveApkPermission();
        NativeHelper.RefreshTaskList("tasks");
        NativeHelper.exitDownloadPage("t1");
        NativeHelper.CheckApplicationStatus("com.other", "t1", "http://apk", "Other");
        NativeHelper.OnWeShareImage("http://img");
        NativeHelper.OnRequestPermission();
        NativeHelper.OnRequestAdInit();
        // The logged call ends with a third argument, False, that the caller never passed.
        NativeHelper.OnShowBottomBanner(true, 2);
        NativeHelper.OnShowTenSecondsDialog(10, 3, 1);
        foreach (string call in new[] { "checkSaveApkPermission()", "refreshTaskList(tasks)", "exitDownloadPage(t1)", "checkApplicationStatus(com.other, t1, http://apk, Other)", "weShareImage(http://img)", "requestPermission()", "requestAdInit()", "showBottomBanner(True, 2, False)", "showTenSecondsDialog(10, 3, 1)" })
        {
            // The trailing newline makes each expected call match a whole line, not just the start
            // of a longer one.
            Assert.Contains("Android " + call + "\n", Output);
        }
    }
}
