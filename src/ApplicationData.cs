/// <summary>
/// The state the screens share while the game runs.
/// </summary>
public class ApplicationData : Singleton<ApplicationData>
{
    /// <summary>
    /// The app's package; the Android side's ControlManager sits under it.
    /// </summary>
    public static string packageName = "com.example.quiz";

    public string UID = "";

    /// <summary>
    /// The review switch that HomeScene.OnCheck sets from the server: 1 hides the cash features.
    /// </summary>
    public int Check;

    public int isLogin;

    /// <summary>
    /// 0 lets the home screen open the daily red bag when it starts.
    /// </summary>
    public int isOpen;

    /// <summary>
    /// Sent as kill_pass with each reward video.
    /// </summary>
    public int CURRENT_LEVEL;

    /// <summary>
    /// The seconds the game has been running, sent as online_time.
    /// </summary>
    public int Time => (int)UnityEngine.Time.time;
}
