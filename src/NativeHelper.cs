/// <summary>
/// Forwards app actions to a Java ControlManager class through Unity's Android bridge, with each
/// wrapper naming one static Java method and passing its arguments in order. The interactive ad is
/// the exception: it first fetches an ad list over HTTP with the user's UID, and a small request
/// object keeps the chosen index until the callback reads a url and title and calls the Java side
/// itself. A nested holder sets the shared ApplicationData login flag to 1. Each call needs an
/// Android runtime where that class exists under the app's package name.
/// </summary>
public class NativeHelper
{
    public static void OnWeChatLogin()
    {
        CallControlManager("weChatLogin");
    }

    public static void OnWechatShare(string url, string title, string content, string icon)
    {
        CallControlManager("wechatShare", url, title, content, icon);
    }

    public static void checkSaveApkPermission()
    {
        CallControlManager("checkSaveApkPermission");
    }

    public static void RefreshTaskList(string data)
    {
        CallControlManager("refreshTaskList", data);
    }

    public static void exitDownloadPage(string taskID)
    {
        CallControlManager("exitDownloadPage", taskID);
    }

    public static void CheckApplicationStatus(string packageName, string taskID, string url, string appName)
    {
        CallControlManager("checkApplicationStatus", packageName, taskID, url, appName);
    }

    public static void OnWeShareImage(string url)
    {
        CallControlManager("weShareImage", url);
    }

    public static void OnGetDeviceInfo()
    {
        CallControlManager("getDeviceInfo");
    }

    public static void OnReportDeviceInfo()
    {
        CallControlManager("reportDeviceInfo");
    }

    public static void OnRequestPermission()
    {
        CallControlManager("requestPermission");
    }

    public static void OnRequestAdInit()
    {
        CallControlManager("requestAdInit");
    }

    public static void OnShowRewardVideo()
    {
        CallControlManager("showRewardVideo");
    }

    public static void OnShowFullScreenVideo()
    {
        CallControlManager("showFullScreenVideo");
    }

    public static void OnShowActiveTixian()
    {
        CallControlManager("showActiveTixian");
    }

    public static void showDrawer()
    {
        CallControlManager("showDrawer");
    }

    public static void openMokuActivity()
    {
        CallControlManager("openMokuActivity");
    }

    public static void showShanHuActivity()
    {
        CallControlManager("showShanHuActivity");
    }

    public static void OnShowInsertVideo()
    {
        CallControlManager("showInsertVideo");
    }

    public static void OnShowBanner(bool isShow = false)
    {
        // A bare call sends false, because the default applies.
        CallControlManager("showBanner", isShow);
    }

    public static void OnShowNativeBanner(bool isShow = false)
    {
        CallControlManager("showNativeBanner", isShow);
    }

    /// <summary>
    /// Only isShow is required. A call like OnShowBottomBanner(true) sends true, 0, false in that
    /// order.
    /// </summary>
    public static void OnShowBottomBanner(bool isShow, int index = 0, bool trueShow = false)
    {
        CallControlManager("showBottomBanner", isShow, index, trueShow);
    }

    public static void OnShowTenSecondsDialog(int maxS, int swS, int type)
    {
        // The three ints go to Java in this order, so swapping maxS and swS on either side changes
        // their meaning without any error.
        CallControlManager("showTenSecondsDialog", maxS, swS, type);
    }

    public static void OnShowInteractiveAD(int index)
    {
        // The index cannot be passed through the HTTP call, so it lives on this object until
        // OnAdListResponse runs.
        InteractiveAdRequest request = new InteractiveAdRequest();
        request.index = index;
        var param = new System.Collections.Generic.Dictionary<string, string>();
        param.Add("uid", Singleton<ApplicationData>.Instance.UID);
        // The reply arrives later through the callback, so this method returns before any ad is
        // shown.
        APIRequest.Create("").Send(BestHTTP.HTTPMethods.Get, "core/ad_list", param, request.OnAdListResponse);
    }

    /// <summary>
    /// Calls the Android side's ControlManager, which sits under the app's package.
    /// </summary>
    private static void CallControlManager(string methodName, params object[] args)
    {
        // The class name is built from the package name at each call, and the Java object is
        // constructed and then disposed by using. The params array is expanded, so each value
        // becomes one Java argument.
        using (var controlManager = new UnityEngine.AndroidJavaObject(ApplicationData.packageName + ".control.ControlManager"))
        {
            controlManager.CallStatic(methodName, args);
        }
    }

    [System.Serializable]
    private sealed class LoginHandlers
    {
        public static readonly LoginHandlers Instance = new LoginHandlers();

        public static System.Action CachedSetLoggedInA;

        public static System.Action CachedIgnoreA;

        public static System.Action CachedIgnoreB;

        public static System.Action CachedSetLoggedInB;

        public static System.Action CachedSetLoggedInC;

        public static System.Action CachedSetLoggedInD;

        public static System.Action CachedSetLoggedInE;

        internal void SetLoggedInA()
        {
            // Sets the shared flag that marks the user as logged in. The other SetLoggedIn
            // handlers write the same value.
            Singleton<ApplicationData>.Instance.isLogin = 1;
        }

        internal void IgnoreA()
        {
        }

        internal void IgnoreB()
        {
        }

        internal void SetLoggedInB()
        {
            Singleton<ApplicationData>.Instance.isLogin = 1;
        }

        internal void SetLoggedInC()
        {
            Singleton<ApplicationData>.Instance.isLogin = 1;
        }

        internal void SetLoggedInD()
        {
            Singleton<ApplicationData>.Instance.isLogin = 1;
        }

        internal void SetLoggedInE()
        {
            Singleton<ApplicationData>.Instance.isLogin = 1;
        }
    }

    private sealed class InteractiveAdRequest
    {
        public int index;

        /// <summary>
        /// On failure only an error is logged, and the Java side is not called.
        /// </summary>
        internal void OnAdListResponse(APIRequest apiRequest, bool isSuccess, string responseText)
        {
            if (isSuccess)
            {
                // The reply is parsed again on each call, and the code reads only its "data" node.
                var adList = SimpleJSON.JSON.Parse(responseText)["data"];
                // index must fall inside the server's "data" list.
                string url = adList[index]["url"];
                // The url and title must come from the same entry, which is why both use the same
                // index.
                string title = adList[index]["title"];

                using (var controlManager = new UnityEngine.AndroidJavaObject(ApplicationData.packageName + ".control.ControlManager"))
                {
                    // The Java method's bool result is requested but not kept, so a false return
                    // goes unnoticed here.
                    controlManager.CallStatic<bool>("showInteractiveAD", url, title);
                }
            }
            else
            {
                UnityEngine.Debug.LogError("APIRquest Error");
            }
        }
    }
}
