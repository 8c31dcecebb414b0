/*
 * Runs a timed quiz screen backed by server calls. On enable it fetches a question from
 * dati/getTi, builds up to four option buttons, and counts the time limit down in Update. A click
 * or a timeout marks the options and posts the result to dati/result. That response picks the
 * popup to show next and stores closeType, which every popup's close handler reads to choose
 * between the next question, the accumulated-reward panel and the finish panel. Reward and
 * doubling steps show a video through NativeHelper and make their server call inside
 * onVideoCloseAction, also logging the view through video/in.
 */
using SimpleJSON;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
/// <summary>
/// Screen controller for the quiz. Its UI parts are found by child path in Awake, and most handlers
/// then address sub-elements by child index, so reordering children in the scene hierarchy changes
/// which object each handler touches.
/// </summary>
public class GamePanel : MonoBehaviour
{
    /// <summary>
    /// Assigned in Awake, so it stays null until this panel has awoken.
    /// </summary>
    public static GamePanel Instance;
    /// <summary>
    /// Option button backgrounds: normalSpr for an unanswered option, rightSpr for the correct
    /// option, wrongSpr for the option the player picked wrongly.
    /// </summary>
    public Sprite normalSpr,rightSpr, wrongSpr;
    /// <summary>
    /// Button sprite sets indexed by state. For the two doubling buttons, [0] means a double is
    /// available, [1] means a double just succeeded and [2] means no double is left (button
    /// disabled). For the finish button, [0] means the reward can be claimed and [1] means it is
    /// claimed or disabled.
    /// </summary>
    public Sprite[] passbagBtnSpr, leijiBtnSpr, finishBtnSpr;
    Button tixianBtn, backBtn;
    Text countText, timeText, numberText, rightCountText, questionText;
    Transform optionTrans, passBagTrans, passBagTrans1, loseTrans, leijiTrans, continueTrans, finishTrans;
    /// <summary>
    /// Option text colors: normalcolor is RGB (205, 87, 0) for unanswered options; answercolor is
    /// opaque white for options drawn with the right or wrong sprite.
    /// </summary>
    Color normalcolor = new Color(205 / 255f, 87 / 255f, 0, 1);
    Color answercolor = new Color(255 / 255f, 255 / 255f, 255 / 255f, 1);
    /// <summary>
    /// Time limit per question in seconds, taken from kill_time. It is reused when the lose panel's
    /// retry restarts the same question.
    /// </summary>
    private float totalTime;
    /// <summary>
    /// One-based number of the correct option from the server; the matching child of optionTrans is
    /// rightNum - 1. For example, result 3 means child 2.
    /// </summary>
    private int rightNum;
    /// <summary>
    /// Remaining seconds for the current question. It starts at 30 and is overwritten with
    /// kill_time once a question arrives.
    /// </summary>
    private float time = 30;
    /// <summary>
    /// Reward amount from the dati/result response, shown on the passBag popup before it is opened.
    /// </summary>
    float passbagMoney;
    /// <summary>
    /// True while no question is accepting answers. It stops the countdown, makes both answer
    /// handlers return at once, and stops the ticking audio. It starts true so nothing counts down
    /// before the first question loads. Only GetQuestion and the lose-panel retry set it back to
    /// false.
    /// </summary>
    public bool hasFinished = true;
    /// <summary>
    /// Tokens returned by the server for the next doubling request of the passBag/passBag1 reward
    /// and of the accumulated reward. A null or empty token after a double means no more doubling,
    /// and the button is then disabled.
    /// </summary>
    string passbagDoubleID, leijiDoubleID;
    /// <summary>
    /// currentNum is the question number shown to the player. closeType tells the popup close
    /// handlers where to go next: -1 means the next question, 1 means the accumulated-reward panel
    /// and 3 means the finish panel. Any other value leads nowhere.
    /// </summary>
    int currentNum, closeType = -1;
    /// <summary>
    /// From is_video. When true, closing the passBag, passBag1 or lose popups first plays a
    /// full-screen video and runs the follow-up only from that video's close callback.
    /// </summary>
    bool isSeeVideo = false;
    /// <summary>
    /// Transform.Rotate with an axis and an angle uses only the axis direction, so the length of 30
    /// does not matter. Update spins passBag1's child 1 about negative z at 50 degrees per second.
    /// </summary>
    Vector3 rotaVec = new Vector3(0, 0, -30);
    /// <summary>
    /// Red-packet amount from dati/result, sent back to dati/r_draw when passBag1 closes. It is
    /// assigned only when a question result is handled, so a later double does not change the value
    /// that is sent.
    /// </summary>
    float r_money;
    bool isShowInsertVideo = false;
    bool isDou = false;
    /// <summary>
    /// Doublings left today (stop_num), read when passBag1 opens. When it is zero, the doubling
    /// button is shown disabled.
    /// </summary>
    int douTime;
    Transform tipstextTrans, errorPanelTrans;
    Button errorBackBtn;
    /// <summary>
    /// Assigned in the inspector. close1 and close2 close passBag1 through OnClickClose; close3 and
    /// close4 close the lose panel through OnClickClose1. OnEnable only switches them on, according
    /// to HomePanel flags.
    /// </summary>
    public Button close1,close2,close3,close4;
    /// <summary>
    /// Caches every UI reference by path. A missing path makes Find return null, and the chained
    /// GetComponent call then throws, so renaming objects in the scene breaks this method.
    /// </summary>
    private void Awake()
    {
        Instance = this;
        backBtn = transform.Find("back").GetComponent<Button>();
        tixianBtn = transform.Find("tixian/tixian").GetComponent<Button>();
        countText = transform.Find("tixian/count").GetComponent<Text>();
        numberText = transform.Find("broad/number").GetComponent<Text>();
        rightCountText = transform.Find("broad/Text (1)").GetComponent<Text>();
        timeText = transform.Find("broad/time/time").GetComponent<Text>();
        questionText = transform.Find("broad/questionbg/question").GetComponent<Text>();
        tipstextTrans = transform.Find("passBag1/Text (2)");
        errorPanelTrans = transform.Find("errorPanel");
        errorBackBtn = transform.Find("errorPanel/Image/Button").GetComponent<Button>();
        optionTrans = transform.Find("broad/optionbg");
        passBagTrans = transform.Find("passBag");
        passBagTrans1 = transform.Find("passBag1");
        loseTrans = transform.Find("lose");
        leijiTrans = transform.Find("leiji");
        continueTrans = transform.Find("continue");
        finishTrans = transform.Find("finish");
        backBtn.onClick.AddListener(OnClickBackBtn);
        tixianBtn.onClick.AddListener(OnClickTixian);
        // The error panel opens when a required reward video fails to play. Its button hides the
        // panel and leaves the quiz screen the same way the back button does.
        errorBackBtn.onClick.AddListener(()=> {
            errorPanelTrans.gameObject.SetActive(false);
            OnClickBackBtn();
        });
        // When ApplicationData's Check equals 1, the whole cash-out group (the parent of the
        // tixian button) is hidden; otherwise it is shown.
        if(ApplicationData.Instance.Check == 1)
        {
            tixianBtn.transform.parent.gameObject.SetActive(false);
        }
        else
            tixianBtn.transform.parent.gameObject.SetActive(true);
        close1.onClick.AddListener(OnClickClose);
        close2.onClick.AddListener(OnClickClose);
        close3.onClick.AddListener(OnClickClose1);
        close4.onClick.AddListener(OnClickClose1);
    }

    /// <summary>
    /// Per-frame countdown and timeout detection; it also keeps the passBag1 decoration spinning
    /// even while that popup is hidden.
    /// </summary>
    private void Update()
    {
        if (!hasFinished)
        {
            time -= Time.deltaTime;
        }
        // Rotation runs every frame, independent of hasFinished.
        passBagTrans1.GetChild(1).transform.Rotate(rotaVec, Time.deltaTime * 50);
        // Casting to int truncates, so 19.7 seconds shows as "19" and the last partial second
        // shows as "0".
        timeText.text = ((int)time).ToString();
        // A timeout counts as a wrong answer. istimeout = true skips the wrong-choice marking, so
        // only the correct option lights up. OnAnswerWrong sets hasFinished, so time stays clamped
        // at 0 and the timeout is not reported again on later frames.
        if (time < 0)
        {
            time = 0;
            OnAnswerWrong(rightNum - 1, true);
            AudioManager.Instance.StoptimeAudio();
        }
        else if(time < 20)
        {
            if (hasFinished)
            {
                AudioManager.Instance.StoptimeAudio();
                return;
            }
            AudioManager.Instance.PlaytimeAudio("time");
        }
    }

    /// <summary>
    /// Each time the panel is shown, the timer is reset to 30 and a fresh question is requested.
    /// The first request passes is_add_ti "0"; every later load in this class passes "1".
    /// </summary>
    private void OnEnable()
    {
        time = 30f;
        AudioManager.Instance.PlayGameAudio("game");
        GetQuestion("0"); 
        NativeHelper.OnShowNativeBanner(true);
        if (HomePanel.Instance.isTipsopen)
        {
            tipstextTrans.gameObject.SetActive(true);
        }
        else
            tipstextTrans.gameObject.SetActive(false);
        // These flags only ever switch the close buttons on here; nothing in this method hides
        // them.
        if (HomePanel.Instance.closeOpen)
        {
            close2.gameObject.SetActive(true);
            close4.gameObject.SetActive(true);
        }
        if (HomePanel.Instance.closeOpen1)
        {
            close1.gameObject.SetActive(true);
            close3.gameObject.SetActive(true);
        }
    }
    /// <summary>
    /// Loads a question and rebuilds the option buttons. The native banner is hidden and then shown
    /// again before the request goes out. On success it resets time from kill_time and sets
    /// hasFinished to false, which restarts the countdown in Update.
    /// </summary>
    void GetQuestion(string isAddTi = "1")
    {
        NativeHelper.OnShowNativeBanner(false);
        NativeHelper.OnShowNativeBanner(true);
        var param = new Dictionary<string, string>();
        param.Add("uid", ApplicationData.Instance.UID);
        param.Add("is_add_ti", isAddTi);
        APIRequest.Create("").Send(BestHTTP.HTTPMethods.Get, "dati/getTi", param, (apiRequest, isSuccess, responseText) =>
        {
            if (isSuccess)
            {
                // Every field below comes from the "data" object of the response; ti holds the
                // question text (issue), the correct option (result), the option count (count) and
                // the option labels (check).
                JSONNode jsonData = JSON.Parse(responseText)["data"];
                currentNum = jsonData["curr_ti"];
                // Shows tcash on the first line and, under it, "≈" plus cash in yuan at rich-text
                // size 20.
                countText.text = (string)(jsonData["tcash"]) + "\n≈<size=20>" + (string)(jsonData["cash"]) + "元</size>";
                numberText.text = "第" + currentNum + "题";
                rightCountText.text = "今日累计答对:" + (string)(jsonData["ok_ti"]) + "题";
                totalTime = jsonData["kill_time"].AsFloat;
                isSeeVideo = jsonData["is_video"].AsInt == 1;
                time = totalTime;
                hasFinished = false;
                questionText.text = (string)jsonData["ti"]["issue"];
                rightNum = (int)jsonData["ti"]["result"];
                // When is_video_cha is 1, an interstitial video is shown as soon as the question
                // arrives; the countdown is already running at that point.
                isShowInsertVideo = jsonData["is_video_cha"].AsInt == 1;
                if (isShowInsertVideo)
                {
                    NativeHelper.OnShowInsertVideo();
                }
                // All four options are hidden first, so a question with fewer options does not
                // leave buttons from the previous one visible. The layout assumes optionTrans has
                // at least four children and count is at most four.
                for (int i = 0; i < 4; i++)
                {
                    optionTrans.GetChild(i).gameObject.SetActive(false);
                }
                for (int i = 0; i < (int)jsonData["ti"]["count"]; i++)
                {
                    optionTrans.GetChild(i).gameObject.SetActive(true);
                    optionTrans.GetChild(i).GetComponent<Image>().sprite = normalSpr;
                    optionTrans.GetChild(i).GetChild(0).GetComponent<Text>().color = normalcolor;
                    optionTrans.GetChild(i).GetChild(0).GetComponent<Text>().text = (string)jsonData["ti"]["check"][i];
                    // Listeners are cleared before rebinding, otherwise handlers from earlier
                    // questions would pile up on the same buttons.
                    optionTrans.GetChild(i).GetComponent<Button>().onClick.RemoveAllListeners();
                    // Example: count 3 and result 2 show children 0 to 2, wire child 1 to
                    // OnAnswerRight(1) and children 0 and 2 to OnAnswerWrong, and leave child 3
                    // hidden.
                    if (i == rightNum - 1)
                    {
                        // The loop variable is copied because a C# for-loop variable is shared
                        // across iterations; without the copy, every lambda would see its final
                        // value.
                        var index = i;
                        
                        optionTrans.GetChild(i).GetComponent<Button>().onClick.AddListener(() =>
                        {
                            AudioManager.Instance.PlayEffectAudio("click");
                            OnAnswerRight(index);
                        });
                    }
                    else
                    {
                        var index = i;
                        optionTrans.GetChild(i).GetComponent<Button>().onClick.AddListener(() =>
                        {
                            AudioManager.Instance.PlayEffectAudio("click");
                            OnAnswerWrong(index);
                        });
                    }
                }
            }
            else
            {
                // On failure only an error is logged: the old question stays on screen and
                // hasFinished is not changed.
                Debug.LogError("APIRquest Error");
            }
        });
    }

    /// <summary>
    /// Leaves the quiz screen: hides the panel, stops the timer audio, clears the game track,
    /// restores background volume when HomePanel has voice on, and raises "RefreshInfo" so
    /// listeners can refresh their data. It does not change hasFinished.
    /// </summary>
    private void OnClickBackBtn()
    {
        AudioManager.Instance.PlayEffectAudio("click");
        NativeHelper.OnShowNativeBanner(false);
        AudioManager.Instance.StoptimeAudio();
        gameObject.SetActive(false);
        AudioManager.Instance.PlayGameAudio("");
        if (HomePanel.Instance.isVoicePlay)
        {
            AudioManager.Instance.SetBgVolum(1);
        }
        EventManager.Instance.Send("RefreshInfo");
    }

    /// <summary>
    /// Opens the sibling tixianPanel. Setting hasFinished first freezes the countdown, and the
    /// current question ignores answers until GetQuestion or the lose retry resets it.
    /// </summary>
    private void OnClickTixian()
    {
        hasFinished = true;
        AudioManager.Instance.PlayEffectAudio("click");
        AudioManager.Instance.PlayGameAudio("");
        NativeHelper.OnShowNativeBanner(false);
        transform.parent.Find("tixianPanel").gameObject.SetActive(true);
    }

    /// <summary>
    /// Ignored once the question is closed, so a double click or a click after a timeout reports
    /// nothing more. Otherwise it marks the chosen option and reports "ok".
    /// </summary>
    void OnAnswerRight(int index)
    {
        if (hasFinished)
            return;
        optionTrans.GetChild(index).GetComponent<Image>().sprite = rightSpr;
        optionTrans.GetChild(index).GetChild(0).GetComponent<Text>().color = answercolor;
        hasFinished = true;
        OnReportResult("ok");
    }

    /// <summary>
    /// The correct option is always highlighted. The picked option gets the wrong sprite only for a
    /// real click, because on a timeout index is the correct option itself.
    /// </summary>
    void OnAnswerWrong(int index, bool istimeout = false)
    {
        if (hasFinished)
            return;
        optionTrans.GetChild(rightNum - 1).GetComponent<Image>().sprite = rightSpr;
        optionTrans.GetChild(rightNum - 1).GetChild(0).GetComponent<Text>().color = answercolor;
        if (!istimeout)
        {
            optionTrans.GetChild(index).GetComponent<Image>().sprite = wrongSpr;
            optionTrans.GetChild(index).GetChild(0).GetComponent<Text>().color = answercolor;
        }
        hasFinished = true;
        OnReportResult("no");

    }

    /// <summary>
    /// Reports the outcome to dati/result and, from the response, decides what comes next. Fields
    /// read: money, defalut_num, red, r_money, r_double_id, stop_double, stop_num, is_red and
    /// is_end.
    /// </summary>
    void OnReportResult(string result)
    {
        var param = new Dictionary<string, string>();
        param.Add("uid", ApplicationData.Instance.UID);
        param.Add("is", result);
        APIRequest.Create("").Send(BestHTTP.HTTPMethods.Get, "dati/result", param, (apiRequest, isSuccess, responseText) =>
        {
            if (isSuccess)
            {
                JSONNode jsonData = JSON.Parse(responseText)["data"];
                passbagMoney = jsonData["money"];
                // closeType is reset and then set again from is_red and is_end below. Because
                // is_end is checked last, when both are 1 closeType ends up as 3 and the finish
                // panel wins.
                closeType = -1;
                // When defalut_num is 0, the outcome popup only appears after a reward video
                // closes and dati/add_num succeeds. The closure keeps result and jsonData from
                // this response, so the same branching runs later.
                if (jsonData["defalut_num"].AsInt == 0)
                {
                    NativeHelper.OnShowRewardVideo();
                    // Assignment replaces any callback set earlier. Whichever handler requested a
                    // video last decides what runs when a video errors or closes.
                    MonoSingleton<NativeHelperCallBack>.Instance.onVideoErrorAction = () => { errorPanelTrans.gameObject.SetActive(true); };
                    MonoSingleton<NativeHelperCallBack>.Instance.onVideoCloseAction = delegate ()
                    {
                        var videoParam = new Dictionary<string, string>();
                        videoParam.Add("uid", ApplicationData.Instance.UID);
                        videoParam.Add("type", "1");
                        videoParam.Add("online_time", ApplicationData.Instance.Time.ToString());
                        videoParam.Add("kill_pass", ApplicationData.Instance.CURRENT_LEVEL.ToString());
                        var code = UnityEngine.Random.Range(10, 100);
                        // The code parameter is a random number from 100000 to 999999, then
                        // UtilTools.EncryptString of a prefix plus a two-digit random number (10
                        // to 99) plus the UID, then that two-digit number again. The digit in the
                        // prefix matches the type value sent with it.
                        videoParam.Add("code", UnityEngine.Random.Range(100000, 1000000) + UtilTools.EncryptString("sb1" + code + ApplicationData.Instance.UID) + code);
                        // The video/in response is not used on success; failure is only logged and
                        // does not block the reward call that follows.
                        APIRequest.Create("").Send(BestHTTP.HTTPMethods.Get, "video/in", videoParam, (apiRequest, isSuccess, responseText) =>
                        {
                            if (isSuccess)
                            {

                            }
                            else
                            {
                                Debug.LogError("APIRquest Error");
                            }
                        });
                        var param = new Dictionary<string, string>();
                        param.Add("uid", ApplicationData.Instance.UID);
                        APIRequest.Create("").Send(BestHTTP.HTTPMethods.Get, "dati/add_num", param, (apiRequest, isSuccess, responseText) =>
                        {
                            if (isSuccess)
                            {
                                // red selects the popup: 1 opens passBag1 with an already-known
                                // amount, 2 opens passBag to be opened by video, and 3 goes
                                // straight to the next question. Any other value shows nothing. A
                                // wrong answer or a timeout always ends at the lose panel.
                                if (result == "ok")
                                {
                                    if (jsonData["red"].AsInt == 1)
                                    {
                                        isDou = jsonData["stop_double"];
                                        douTime = jsonData["stop_num"];

                                        r_money = jsonData["r_money"];
                                        passbagDoubleID = jsonData["r_double_id"];
                                        passBagTrans1.GetChild(3).GetComponent<Text>().text = "+<size=72>" + (string)jsonData["r_money"] + "</size>";
                                        OnShowPassBag1();
                                    }
                                    else if (jsonData["red"].AsInt == 2)
                                    {
                                        OnShowPassBag();
                                    }
                                    else if (jsonData["red"].AsInt == 3)
                                    {
                                        GetQuestion("1");
                                    }
                                }
                                else
                                {
                                    OnShowLose();
                                }

                            }
                            else
                            {
                                Debug.LogError("APIRquest Error");
                            }
                        });
                    };
                }
                else
                {
                    // The same branching as inside the video callback, run at once when no video
                    // is required.
                    if (result == "ok")
                    {
                        if (jsonData["red"].AsInt == 1)
                        {
                            isDou = jsonData["stop_double"];
                            douTime = jsonData["stop_num"];
                            print(jsonData["stop_num"]);
                            r_money = jsonData["r_money"];
                            passbagDoubleID = jsonData["r_double_id"];
                            passBagTrans1.GetChild(3).GetComponent<Text>().text = "+<size=72>" + (string)jsonData["r_money"] + "</size>";
                            OnShowPassBag1();
                        }
                        else if (jsonData["red"].AsInt == 2)
                        {
                            OnShowPassBag();
                        }
                        else if (jsonData["red"].AsInt == 3)
                        {
                            GetQuestion("1");
                        }
                    }
                    else
                    {
                        OnShowLose();
                    }
                }
                // Both flags are set right after the branch above, before any popup is closed, so
                // the close handlers always see the final closeType, even on the path that waits
                // for a video.
                if (jsonData["is_red"].AsInt == 1)
                {
                    //待领取 关闭 看红包提现领取钱 显示视频
                    closeType = 1;

                }
                if (jsonData["is_end"].AsInt == 1)
                {
                    //最后一题 关闭显示结束面板 完成答题赚钱红包消失
                    closeType = 3;
                }
            }
            else
            {
                Debug.LogError("APIRquest Error");
            }
        });
    }
    /// <summary>
    /// Shows the passBag1 reward popup. Child 3 holds the amount, and child 5 is the 10x doubling
    /// button, which pulses while doubling is available.
    /// </summary>
    void OnShowPassBag1()
    {
        AudioManager.Instance.PlayEffectAudio("bag");
        // Any running tween is killed before a new one starts, so opening the popup repeatedly
        // does not stack scale loops. SetLoops(-1) repeats the 0.8-second grow forever.
        passBagTrans1.GetChild(5).transform.DOKill();
        passBagTrans1.GetChild(5).transform.DOScale(1.1f, 0.8f).SetLoops(-1);
        passBagTrans1.GetChild(5).GetComponent<Image>().sprite = passbagBtnSpr[0];
        passBagTrans1.gameObject.SetActive(true);
        NativeHelper.OnShowBanner(true);
        NativeHelper.OnShowNativeBanner(false);
        
        print(douTime);
        // douTime comes from stop_num in the dati/result response and is not updated after a
        // double; the label below is refreshed from the dati/r_double response instead.
        if(douTime != 0)
        {
            passBagTrans1.GetChild(5).GetChild(0).gameObject.SetActive(true);
            passBagTrans1.GetChild(5).GetChild(0).GetComponent<Text>().text = "点击翻10倍\n<size=24>今日剩余" + douTime + "次</size>";
            passBagTrans1.GetChild(5).GetComponent<Button>().enabled = true;
            passBagTrans1.GetChild(5).GetComponent<Button>().onClick.RemoveAllListeners();
            passBagTrans1.GetChild(5).GetComponent<Button>().onClick.AddListener(() =>
            {
                AudioManager.Instance.PlayEffectAudio("click");
                NativeHelper.OnShowRewardVideo();
                MonoSingleton<NativeHelperCallBack>.Instance.onVideoCloseAction = () =>
                {
                    var videoParam = new Dictionary<string, string>();
                    videoParam.Add("uid", ApplicationData.Instance.UID);
                    videoParam.Add("type", "8");//开层通过答题获得红包翻10倍按钮广告
                    videoParam.Add("online_time", ApplicationData.Instance.Time.ToString());
                    videoParam.Add("kill_pass", ApplicationData.Instance.CURRENT_LEVEL.ToString());
                    var code = UnityEngine.Random.Range(10, 100);
                    videoParam.Add("code", UnityEngine.Random.Range(100000, 1000000) + UtilTools.EncryptString("sb8" + code + ApplicationData.Instance.UID) + code);
                    APIRequest.Create("").Send(BestHTTP.HTTPMethods.Get, "video/in", videoParam, (apiRequest, isSuccess, responseText) =>
                    {
                        if (isSuccess)
                        {

                        }
                        else
                        {
                            Debug.LogError("APIRquest Error");
                        }
                    });
                    var param = new Dictionary<string, string>();
                    param.Add("uid", ApplicationData.Instance.UID);
                    param.Add("type", "1");
                    // passbagDoubleID is replaced by each response, so every double sends the
                    // token from the previous one.
                    param.Add("id", passbagDoubleID);
                    APIRequest.Create("").Send(BestHTTP.HTTPMethods.Get, "dati/r_double", param, (apiRequest, isSuccess, responseText) =>
                    {
                        if (isSuccess)
                        {
                            JSONNode jsonData = JSON.Parse(responseText)["data"];
                            passbagDoubleID = jsonData["r_double_id"];
                            passBagTrans1.GetChild(5).GetComponent<Image>().sprite = passbagBtnSpr[1];
                            passBagTrans1.GetChild(3).GetComponent<Text>().text = "+<size=72>" + (string)jsonData["r_money"] + "</size>";
                            passBagTrans1.GetChild(5).GetChild(0).gameObject.SetActive(true);
                            passBagTrans1.GetChild(5).GetChild(0).GetComponent<Text>().text = "点击翻10倍\n<size=24>今日剩余" + (string)jsonData["stop_num"] + "次</size>";
                            // An empty token ends doubling: the pulse stops, and DOScale to 1 over
                            // 0 seconds snaps the button back to normal size before it is greyed
                            // out and disabled.
                            if (string.IsNullOrEmpty(passbagDoubleID))
                            {
                                passBagTrans1.GetChild(5).GetChild(0).gameObject.SetActive(false);
                                passBagTrans1.GetChild(5).transform.DOKill();
                                passBagTrans1.GetChild(5).transform.DOScale(1, 0).SetLoops(-1);
                                passBagTrans1.GetChild(5).GetComponent<Image>().sprite = passbagBtnSpr[2];
                                passBagTrans1.GetChild(5).GetComponent<Button>().enabled = false;
                            }
                        }
                        else
                        {
                            Debug.LogError("APIRquest Error");
                        }
                    });
                };
            });
        }
        else
        {
            // No doublings left today: the button is shown static, disabled and without its label.
            passBagTrans1.GetChild(5).transform.DOKill();
            passBagTrans1.GetChild(5).transform.DOScale(1, 0).SetLoops(-1);
            passBagTrans1.GetChild(5).GetComponent<Button>().enabled = false;
            passBagTrans1.GetChild(5).GetComponent<Image>().sprite = passbagBtnSpr[2];
            passBagTrans1.GetChild(5).GetChild(0).gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Closes passBag1 by claiming r_money through dati/r_draw, first playing a full-screen video
    /// when isSeeVideo is set. Only a successful claim hides the popup and moves on according to
    /// closeType; on failure the popup stays open.
    /// </summary>
    private void OnClickClose()
    {
        AudioManager.Instance.PlayEffectAudio("click");
        if (isSeeVideo)
        {
            NativeHelper.OnShowFullScreenVideo();
            MonoSingleton<NativeHelperCallBack>.Instance.onVideoCloseAction = () =>
            {
                var param = new Dictionary<string, string>();
                param.Add("uid", ApplicationData.Instance.UID);
                param.Add("r_money", r_money.ToString());
                APIRequest.Create("").Send(BestHTTP.HTTPMethods.Get, "dati/r_draw", param, (apiRequest, isSuccess, responseText) =>
                {
                    if (isSuccess)
                    {
                        passBagTrans1.gameObject.SetActive(false);
                        NativeHelper.OnShowBanner(false);
                        NativeHelper.OnShowNativeBanner(true);
                        // Example: after a correct last question with is_end 1, closeType is 3, so
                        // closing here opens the finish panel instead of loading another question.
                        if (closeType == -1)
                        {
                            GetQuestion("1");
                        }
                        else if (closeType == 3)
                        {
                            OnShowFinish();
                        }
                        else if (closeType == 1)
                        {
                            OnShowLeiji();
                        }
                    }
                    else
                    {
                        Debug.LogError("APIRquest Error");
                    }
                });
               
            };
        }
        else
        {
            var param = new Dictionary<string, string>();
            param.Add("uid", ApplicationData.Instance.UID);
            param.Add("r_money", r_money.ToString());
            APIRequest.Create("").Send(BestHTTP.HTTPMethods.Get, "dati/r_draw", param, (apiRequest, isSuccess, responseText) =>
            {
                if (isSuccess)
                {
                    passBagTrans1.gameObject.SetActive(false);
                    NativeHelper.OnShowBanner(false);
                    NativeHelper.OnShowNativeBanner(true);
                    if (closeType == -1)
                    {
                        GetQuestion("1");
                    }
                    else if (closeType == 3)
                    {
                        OnShowFinish();
                    }
                    else if (closeType == 1)
                    {
                        OnShowLeiji();
                    }
                }
                else
                {
                    Debug.LogError("APIRquest Error");
                }
            });
        }
    }
    /// <summary>
    /// Shows the passBag popup in its unopened state: child 1 is the closed packet with the amount
    /// and open button, child 2 is the opened view, and child 4 is shown alongside the closed
    /// packet. Child 0 closes it without claiming.
    /// </summary>
    void OnShowPassBag()
    {
        AudioManager.Instance.PlayEffectAudio("bag");
        passBagTrans.gameObject.SetActive(true);
        passBagTrans.GetChild(4).gameObject.SetActive(true);
        passBagTrans.GetChild(1).gameObject.SetActive(true);
        passBagTrans.GetChild(2).gameObject.SetActive(false);
        passBagTrans.GetChild(0).GetComponent<Button>().onClick.RemoveAllListeners();
        passBagTrans.GetChild(0).GetComponent<Button>().onClick.AddListener(() =>
        {
            AudioManager.Instance.PlayEffectAudio("click");
            // The close path mirrors OnClickClose, but no server call is made, so nothing is
            // claimed when closing this way.
            if (isSeeVideo)
            {
                NativeHelper.OnShowFullScreenVideo();
                MonoSingleton<NativeHelperCallBack>.Instance.onVideoCloseAction = () =>
                {
                    passBagTrans.gameObject.SetActive(false);
                    if (closeType == -1)
                    {
                        GetQuestion("1");
                    }
                    else if (closeType == 3)
                    {
                        OnShowFinish();
                    }
                    else if (closeType == 1)
                    {
                        OnShowLeiji();
                    }
                };
            }
            else
            {
                passBagTrans.gameObject.SetActive(false);
                if (closeType == -1)
                {
                    GetQuestion("1");
                }
                else if (closeType == 3)
                {
                    OnShowFinish();
                }
                else if (closeType == 1)
                {
                    OnShowLeiji();
                }
            }
           
        });
        // The amount shown before opening is passbagMoney from dati/result; the amount after
        // opening comes from dati/draw.
        passBagTrans.GetChild(1).GetChild(2).GetComponent<Text>().text = "+" + passbagMoney.ToString() + "<size=48></size>";
        passBagTrans.GetChild(1).GetChild(3).GetComponent<Button>().enabled = true;
        passBagTrans.GetChild(1).GetChild(3).GetComponent<Button>().onClick.RemoveAllListeners();
        passBagTrans.GetChild(1).GetChild(3).GetComponent<Button>().onClick.AddListener(OnPassBagGet);
    }

    /// <summary>
    /// Opening the packet requires a reward video. Only its close callback logs the view as type 7,
    /// claims through dati/draw and switches the popup to the opened view with the doubling button.
    /// </summary>
    void OnPassBagGet()
    {
        // 看奖励视频
        AudioManager.Instance.PlayEffectAudio("click");
        NativeHelper.OnShowRewardVideo();
        MonoSingleton<NativeHelperCallBack>.Instance.onVideoCloseAction = () => {
            var videoParam = new Dictionary<string, string>();
            videoParam.Add("uid", ApplicationData.Instance.UID);
            videoParam.Add("type", "7");//开层通过答题获得红包开按钮广告
            videoParam.Add("online_time", ApplicationData.Instance.Time.ToString());
            videoParam.Add("kill_pass", ApplicationData.Instance.CURRENT_LEVEL.ToString());
            var code = UnityEngine.Random.Range(10, 100);
            videoParam.Add("code", UnityEngine.Random.Range(100000, 1000000) + UtilTools.EncryptString("sb7" + code + ApplicationData.Instance.UID) + code);
            APIRequest.Create("").Send(BestHTTP.HTTPMethods.Get, "video/in", videoParam, (apiRequest, isSuccess, responseText) =>
            {
                if (isSuccess)
                {

                }
                else
                {
                    Debug.LogError("APIRquest Error");
                }
            });
            var param = new Dictionary<string, string>();
            param.Add("uid", ApplicationData.Instance.UID);
            APIRequest.Create("").Send(BestHTTP.HTTPMethods.Get, "dati/draw", param, (apiRequest, isSuccess, responseText) =>
            {
                if (isSuccess)
                {
                    JSONNode jsonData = JSON.Parse(responseText)["data"];
                    passBagTrans.GetChild(1).gameObject.SetActive(false);
                    passBagTrans.GetChild(4).gameObject.SetActive(false);
                    // The open button is disabled as well as hidden, so a second claim cannot
                    // start from it.
                    passBagTrans.GetChild(1).GetChild(3).GetComponent<Button>().enabled = false;
                    passBagTrans.GetChild(2).gameObject.SetActive(true);
                    passbagDoubleID = jsonData["double_id"];
                    passBagTrans.GetChild(2).GetChild(0).GetComponent<Text>().text = "+" + (string)jsonData["money"] + "<size=48></size>";
                    // stop_double false means doubling is still available; the label then shows
                    // stop_num, the doublings left today.
                    if (!(bool)jsonData["stop_double"])
                    {
                        passBagTrans.GetChild(2).GetChild(2).GetChild(0).gameObject.SetActive(true);
                        passBagTrans.GetChild(2).GetChild(2).GetChild(0).GetComponent<Text>().text = "点击翻10倍\n<size=24>今日剩余" + (string)jsonData["stop_num"] + "次</size>";
                        passBagTrans.GetChild(2).GetChild(2).GetComponent<Button>().enabled = true;
                        passBagTrans.GetChild(2).GetChild(2).GetComponent<Image>().sprite = passbagBtnSpr[0];
                        passBagTrans.GetChild(2).GetChild(2).GetComponent<Button>().onClick.RemoveAllListeners();
                        passBagTrans.GetChild(2).GetChild(2).GetComponent<Button>().onClick.AddListener(OnPassBagDouble);
                    }
                    else
                    {
                        passBagTrans.GetChild(2).GetChild(2).GetChild(0).gameObject.SetActive(false);
                        passBagTrans.GetChild(2).GetChild(2).GetComponent<Button>().enabled = false;
                        passBagTrans.GetChild(2).GetChild(2).GetComponent<Image>().sprite = passbagBtnSpr[2];
                        passBagTrans.GetChild(2).GetChild(2).GetComponent<Button>().onClick.RemoveAllListeners();
                    }
                }
                else
                {
                    Debug.LogError("APIRquest Error");
                }
            });
        };
    }

    /// <summary>
    /// Each double costs one reward video. It sends the current passbagDoubleID to dati/double and
    /// shows the new amount and the remaining count from the response.
    /// </summary>
    void OnPassBagDouble()
    {
        // 看视频去翻倍
        AudioManager.Instance.PlayEffectAudio("click");
        NativeHelper.OnShowRewardVideo();
        MonoSingleton<NativeHelperCallBack>.Instance.onVideoCloseAction = () =>
        {
            var videoParam = new Dictionary<string, string>();
            videoParam.Add("uid", ApplicationData.Instance.UID);
            videoParam.Add("type", "8");//开层通过答题获得红包翻10倍按钮广告
            videoParam.Add("online_time", ApplicationData.Instance.Time.ToString());
            videoParam.Add("kill_pass", ApplicationData.Instance.CURRENT_LEVEL.ToString());
            var code = UnityEngine.Random.Range(10, 100);
            videoParam.Add("code", UnityEngine.Random.Range(100000, 1000000) + UtilTools.EncryptString("sb8" + code + ApplicationData.Instance.UID) + code);
            APIRequest.Create("").Send(BestHTTP.HTTPMethods.Get, "video/in", videoParam, (apiRequest, isSuccess, responseText) =>
            {
                if (isSuccess)
                {

                }
                else
                {
                    Debug.LogError("APIRquest Error");
                }
            });
            var param = new Dictionary<string, string>();
            param.Add("uid", ApplicationData.Instance.UID);
            param.Add("type", "1");
            param.Add("id", passbagDoubleID);
            APIRequest.Create("").Send(BestHTTP.HTTPMethods.Get, "dati/double", param, (apiRequest, isSuccess, responseText) =>
            {
                if (isSuccess)
                {
                    JSONNode jsonData = JSON.Parse(responseText)["data"];
                    passbagDoubleID = jsonData["double_id"];
                    passBagTrans.GetChild(2).GetChild(2).GetComponent<Image>().sprite = passbagBtnSpr[1];
                    passBagTrans.GetChild(2).GetChild(0).GetComponent<Text>().text = "+" + (string)jsonData["money"] + "<size=48></size>";
                    passBagTrans.GetChild(2).GetChild(2).GetChild(0).gameObject.SetActive(true);
                    passBagTrans.GetChild(2).GetChild(2).GetChild(0).GetComponent<Text>().text = "点击翻10倍\n<size=24>今日剩余" + (string)jsonData["stop_num"] + "次</size>";
                    // As with passBag1, an empty token means no further double: the button is
                    // greyed out, disabled and its label hidden.
                    if (string.IsNullOrEmpty(passbagDoubleID))
                    {
                        passBagTrans.GetChild(2).GetChild(2).GetComponent<Image>().sprite = passbagBtnSpr[2];
                        passBagTrans.GetChild(2).GetChild(2).GetComponent<Button>().enabled = false;
                        passBagTrans.GetChild(2).GetChild(2).GetChild(0).gameObject.SetActive(false);
                    }
                }
                else
                {
                    Debug.LogError("APIRquest Error");
                }
            });

        };
    }

    /// <summary>
    /// Shows the lose panel with the number of the failed question. Child 4 offers a retry of the
    /// same question after a reward video.
    /// </summary>
    void OnShowLose()
    {
        AudioManager.Instance.PlayEffectAudio("wrong");
        loseTrans.gameObject.SetActive(true);
        NativeHelper.OnShowBanner(true);
        NativeHelper.OnShowNativeBanner(false);
        loseTrans.GetChild(3).GetComponent<Text>().text = "本轮失败在第" + currentNum + "题";
        loseTrans.GetChild(4).GetComponent<Button>().onClick.RemoveAllListeners();
        loseTrans.GetChild(4).GetComponent<Button>().onClick.AddListener(() =>
        {
            AudioManager.Instance.PlayEffectAudio("click");
            NativeHelper.OnShowRewardVideo();
            MonoSingleton<NativeHelperCallBack>.Instance.onVideoCloseAction = () =>
            {
                var videoParam = new Dictionary<string, string>();
                videoParam.Add("uid", ApplicationData.Instance.UID);
                videoParam.Add("type", "9");//开层通过答题失败的三倍金币广告
                videoParam.Add("online_time", ApplicationData.Instance.Time.ToString());
                videoParam.Add("kill_pass", ApplicationData.Instance.CURRENT_LEVEL.ToString());
                var code = UnityEngine.Random.Range(10, 100);
                videoParam.Add("code", UnityEngine.Random.Range(100000, 1000000) + UtilTools.EncryptString("sb9" + code + ApplicationData.Instance.UID) + code);
                APIRequest.Create("").Send(BestHTTP.HTTPMethods.Get, "video/in", videoParam, (apiRequest, isSuccess, responseText) =>
                {
                    if (isSuccess)
                    {

                    }
                    else
                    {
                        Debug.LogError("APIRquest Error");
                    }
                });
                // The retry makes no server call for the question: it resets the timer to
                // totalTime and restores all four option styles. Setting hasFinished back to false
                // reactivates the listeners already bound to the options.
                loseTrans.gameObject.SetActive(false);
                NativeHelper.OnShowBanner(false);
                NativeHelper.OnShowNativeBanner(true);
                time = totalTime;
                for (int i = 0; i < 4; i++)
                {
                    optionTrans.GetChild(i).GetComponent<Image>().sprite = normalSpr;
                    optionTrans.GetChild(i).GetChild(0).GetComponent<Text>().color = normalcolor;
                }
                hasFinished = false;
            };
        });
    }

    /// <summary>
    /// Closes the lose panel without retrying and moves on by closeType, through a full-screen
    /// video first when isSeeVideo is set. With closeType -1 this loads the next question even
    /// after a wrong answer.
    /// </summary>
    private void OnClickClose1()
    {
        AudioManager.Instance.PlayEffectAudio("click");
        if (isSeeVideo)
        {
            NativeHelper.OnShowFullScreenVideo();
            MonoSingleton<NativeHelperCallBack>.Instance.onVideoCloseAction = () =>
            {
                loseTrans.gameObject.SetActive(false);
                NativeHelper.OnShowBanner(false);
                NativeHelper.OnShowNativeBanner(true);
                if (closeType == -1)
                {
                    GetQuestion("1");
                }
                else if (closeType == 3)
                {
                    OnShowFinish();
                }
                else if (closeType == 1)
                {
                    OnShowLeiji();
                }
            };
        }
        else
        {
            loseTrans.gameObject.SetActive(false);
            NativeHelper.OnShowBanner(false);
            NativeHelper.OnShowNativeBanner(true);
            if (closeType == -1)
            {
                GetQuestion("1");
            }
            else if (closeType == 3)
            {
                OnShowFinish();
            }
            else if (closeType == 1)
            {
                OnShowLeiji();
            }
        }
    }

    /// <summary>
    /// Shows the accumulated-reward panel: child 1 is the unclaimed view and child 2 the claimed
    /// view. Its close button always loads the next question, whatever closeType holds.
    /// </summary>
    void OnShowLeiji()
    {
        AudioManager.Instance.PlayEffectAudio("bag");
        leijiTrans.gameObject.SetActive(true);
        leijiTrans.GetChild(1).gameObject.SetActive(true);
        leijiTrans.GetChild(2).gameObject.SetActive(false);
        leijiTrans.GetChild(0).GetComponent<Button>().onClick.RemoveAllListeners();
        leijiTrans.GetChild(0).GetComponent<Button>().onClick.AddListener(() =>
        {
            AudioManager.Instance.PlayEffectAudio("click");
            leijiTrans.gameObject.SetActive(false);
            GetQuestion("1");
        });
        // Children 7 and 8 of the unclaimed view both claim through the same handler, so either
        // one starts the reward video.
        leijiTrans.GetChild(1).GetChild(7).GetComponent<Button>().onClick.RemoveAllListeners();
        leijiTrans.GetChild(1).GetChild(7).GetComponent<Button>().onClick.AddListener(OnLeijiGet);
        leijiTrans.GetChild(1).GetChild(8).GetComponent<Button>().onClick.RemoveAllListeners();
        leijiTrans.GetChild(1).GetChild(8).GetComponent<Button>().onClick.AddListener(OnLeijiGet);
    }

    /// <summary>
    /// After a reward video, logs type 10, claims through dati/five_draw, stores double_id for
    /// OnLeijiDouble and switches to the claimed view.
    /// </summary>
    void OnLeijiGet()
    {
        // 看奖励视频
        AudioManager.Instance.PlayEffectAudio("click");
        NativeHelper.OnShowRewardVideo();
        MonoSingleton<NativeHelperCallBack>.Instance.onVideoCloseAction = () => {
            var videoParam = new Dictionary<string, string>();
            videoParam.Add("uid", ApplicationData.Instance.UID);
            videoParam.Add("type", "10");//开层通过答题5次领取红包按钮间距广告
            videoParam.Add("online_time", ApplicationData.Instance.Time.ToString());
            videoParam.Add("kill_pass", ApplicationData.Instance.CURRENT_LEVEL.ToString());
            var code = UnityEngine.Random.Range(10, 100);
            videoParam.Add("code", UnityEngine.Random.Range(100000, 1000000) + UtilTools.EncryptString("sb10" + code + ApplicationData.Instance.UID) + code);
            APIRequest.Create("").Send(BestHTTP.HTTPMethods.Get, "video/in", videoParam, (apiRequest, isSuccess, responseText) =>
            {
                if (isSuccess)
                {

                }
                else
                {
                    Debug.LogError("APIRquest Error");
                }
            });
            var param = new Dictionary<string, string>();
            param.Add("uid", ApplicationData.Instance.UID);
            APIRequest.Create("").Send(BestHTTP.HTTPMethods.Get, "dati/five_draw", param, (apiRequest, isSuccess, responseText) =>
            {
                if (isSuccess)
                {
                    JSONNode jsonData = JSON.Parse(responseText)["data"];
                    leijiDoubleID = jsonData["double_id"];
                    leijiTrans.GetChild(1).gameObject.SetActive(false);
                    leijiTrans.GetChild(2).gameObject.SetActive(true);
                    leijiTrans.GetChild(2).GetChild(1).GetComponent<Text>().text = "+" + (string)jsonData["money"] + "<size=48></size>";
                    if (!(bool)jsonData["stop_double"])
                    {
                        leijiTrans.GetChild(2).GetChild(7).GetChild(0).gameObject.SetActive(true);
                        leijiTrans.GetChild(2).GetChild(7).GetChild(0).GetComponent<Text>().text = "点击翻10倍\n<size=24>今日剩余" + (string)jsonData["stop_num"] + "次</size>";
                        leijiTrans.GetChild(2).GetChild(7).GetComponent<Button>().enabled = true;
                        leijiTrans.GetChild(2).GetChild(7).GetComponent<Image>().sprite = leijiBtnSpr[0];
                        leijiTrans.GetChild(2).GetChild(7).GetComponent<Button>().onClick.RemoveAllListeners();
                        leijiTrans.GetChild(2).GetChild(7).GetComponent<Button>().onClick.AddListener(OnLeijiDouble);
                    }
                    else
                    {
                        // When doubling has stopped, the button is disabled and greyed out but its
                        // existing listeners are left in place.
                        leijiTrans.GetChild(2).GetChild(7).GetChild(0).gameObject.SetActive(false);
                        leijiTrans.GetChild(2).GetChild(7).GetComponent<Button>().enabled = false;
                        leijiTrans.GetChild(2).GetChild(7).GetComponent<Image>().sprite = leijiBtnSpr[2];
                    }
                }
                else
                {
                    Debug.LogError("APIRquest Error");
                }
            });
        };
    }

    /// <summary>
    /// Like OnPassBagDouble, but for the accumulated reward: it logs type 11 and sends
    /// leijiDoubleID to dati/five_double.
    /// </summary>
    void OnLeijiDouble()
    {
        // 看视频去翻倍
        AudioManager.Instance.PlayEffectAudio("click");
        NativeHelper.OnShowRewardVideo();
        MonoSingleton<NativeHelperCallBack>.Instance.onVideoCloseAction = () =>
        {
            var videoParam = new Dictionary<string, string>();
            videoParam.Add("uid", ApplicationData.Instance.UID);
            videoParam.Add("type", "11");//开层通过答题5次领取红包按钮翻10倍广告
            videoParam.Add("online_time", ApplicationData.Instance.Time.ToString());
            videoParam.Add("kill_pass", ApplicationData.Instance.CURRENT_LEVEL.ToString());
            var code = UnityEngine.Random.Range(10, 100);
            videoParam.Add("code", UnityEngine.Random.Range(100000, 1000000) + UtilTools.EncryptString("sb11" + code + ApplicationData.Instance.UID) + code);
            APIRequest.Create("").Send(BestHTTP.HTTPMethods.Get, "video/in", videoParam, (apiRequest, isSuccess, responseText) =>
            {
                if (isSuccess)
                {

                }
                else
                {
                    Debug.LogError("APIRquest Error");
                }
            });
            var param = new Dictionary<string, string>();
            param.Add("uid", ApplicationData.Instance.UID);
            param.Add("id", leijiDoubleID);
            APIRequest.Create("").Send(BestHTTP.HTTPMethods.Get, "dati/five_double", param, (apiRequest, isSuccess, responseText) =>
            {
                if (isSuccess)
                {
                    JSONNode jsonData = JSON.Parse(responseText)["data"];
                    leijiDoubleID = jsonData["double_id"];
                    leijiTrans.GetChild(2).GetChild(7).GetComponent<Image>().sprite = leijiBtnSpr[1];
                    leijiTrans.GetChild(2).GetChild(1).GetComponent<Text>().text = "+" + (string)jsonData["money"] + "<size=48></size>";
                    leijiTrans.GetChild(2).GetChild(7).GetChild(0).gameObject.SetActive(true);
                    leijiTrans.GetChild(2).GetChild(7).GetChild(0).GetComponent<Text>().text = "点击翻10倍\n<size=24>今日剩余" + (string)jsonData["stop_num"] + "次</size>";
                    // An empty double_id from the server ends doubling for this reward.
                    if (string.IsNullOrEmpty(leijiDoubleID))
                    {
                        leijiTrans.GetChild(2).GetChild(7).GetComponent<Image>().sprite = leijiBtnSpr[2];
                        leijiTrans.GetChild(2).GetChild(7).GetComponent<Button>().enabled = false;
                        leijiTrans.GetChild(2).GetChild(7).GetChild(0).gameObject.SetActive(false);
                    }
                }
                else
                {
                    Debug.LogError("APIRquest Error");
                }
            });

        };
    }

    /// <summary>
    /// Starts the continue flow directly; the continue panel itself is never made active here.
    /// </summary>
    void OnShowContinue()
    {
        OnContinueGet();
    }

    /// <summary>
    /// Plays a reward video. On close it logs type 1 and calls dati/add_num, and only on success
    /// hides the continue panel and loads the next question.
    /// </summary>
    void OnContinueGet()
    {
        // 看奖励视频
        NativeHelper.OnShowRewardVideo();
      
        MonoSingleton<NativeHelperCallBack>.Instance.onVideoCloseAction = () =>
        {
            var videoParam = new Dictionary<string, string>();
            videoParam.Add("uid", ApplicationData.Instance.UID);
            videoParam.Add("type", "1");
            videoParam.Add("online_time", ApplicationData.Instance.Time.ToString());
            videoParam.Add("kill_pass", ApplicationData.Instance.CURRENT_LEVEL.ToString());
            var code = UnityEngine.Random.Range(10, 100);
            videoParam.Add("code", UnityEngine.Random.Range(100000, 1000000) + UtilTools.EncryptString("sb1" + code + ApplicationData.Instance.UID) + code);
            APIRequest.Create("").Send(BestHTTP.HTTPMethods.Get, "video/in", videoParam, (apiRequest, isSuccess, responseText) =>
            {
                if (isSuccess)
                {

                }
                else
                {
                    Debug.LogError("APIRquest Error");
                }
            });
            var param = new Dictionary<string, string>();
            param.Add("uid", ApplicationData.Instance.UID);
            APIRequest.Create("").Send(BestHTTP.HTTPMethods.Get, "dati/add_num", param, (apiRequest, isSuccess, responseText) =>
            {
                if (isSuccess)
                {
                    continueTrans.gameObject.SetActive(false);
                    GetQuestion("1");
                }
                else
                {
                    Debug.LogError("APIRquest Error");
                }
            });

        };
    }

    /// <summary>
    /// Shows the end-of-quiz panel. The close and share buttons are bound at once, but the main
    /// button (child 4) is bound only after dati/end replies, so it does nothing until then.
    /// </summary>
    void OnShowFinish()
    {
        AudioManager.Instance.PlayEffectAudio("finish");
        finishTrans.gameObject.SetActive(true);
        NativeHelper.OnShowBanner(true);
        NativeHelper.OnShowNativeBanner(false);
        var param = new Dictionary<string, string>();
        param.Add("uid", ApplicationData.Instance.UID);
        APIRequest.Create("").Send(BestHTTP.HTTPMethods.Get, "dati/end", param, (apiRequest, isSuccess, responseText) =>
        {
            if (isSuccess)
            {
                JSONNode jsonData = JSON.Parse(responseText)["data"];
                finishTrans.GetChild(1).GetChild(2).GetComponent<Text>().text = "+" + (string)jsonData["money"] + "<size=48></size>";
                // The watched count is count_video minus video, so video is the number still to
                // watch. Example: count_video 5 and video 2 show "已看3条".
                finishTrans.GetChild(1).GetChild(3).GetComponent<Text>().text = "看" + (string)jsonData["count_video"] + "条视频领最高100现金 <color=#F03838FF>(已看" + ((int)jsonData["count_video"] - (int)jsonData["video"]) + "条)</color>";
                finishTrans.GetChild(1).GetChild(4).GetComponent<Button>().onClick.RemoveAllListeners();
                // While videos remain, the button leads to another video. After that it claims the
                // reward, unless is_end_get says it was already claimed, in which case it is shown
                // disabled.
                if ((int)jsonData["video"] > 0)
                {
                    finishTrans.GetChild(1).GetChild(4).GetComponent<Button>().onClick.AddListener(OnClickFinishSeeVideo);
                }
                else
                {
                    if (!jsonData["is_end_get"].AsBool)
                    {
                        finishTrans.GetChild(1).GetChild(4).GetComponent<Image>().sprite = finishBtnSpr[0];
                        finishTrans.GetChild(1).GetChild(4).GetComponent<Button>().enabled = true;
                        finishTrans.GetChild(1).GetChild(4).GetComponent<Button>().onClick.AddListener(OnClickFinishGet);
                    }
                    else
                    {
                        finishTrans.GetChild(1).GetChild(4).GetComponent<Image>().sprite = finishBtnSpr[1];
                        finishTrans.GetChild(1).GetChild(4).GetComponent<Button>().enabled = false;
                    }

                }
            }
            else
            {
                Debug.LogError("APIRquest Error");
            }
        });
        // Closing the finish panel also leaves the quiz screen through OnClickBackBtn.
        finishTrans.GetChild(0).GetComponent<Button>().onClick.RemoveAllListeners();
        finishTrans.GetChild(0).GetComponent<Button>().onClick.AddListener(() =>
        {
            finishTrans.gameObject.SetActive(false);
            NativeHelper.OnShowBanner(false);
            NativeHelper.OnShowNativeBanner(true);
            OnClickBackBtn();
        });
        finishTrans.GetChild(1).GetChild(5).GetComponent<Button>().onClick.RemoveAllListeners();
        finishTrans.GetChild(1).GetChild(5).GetComponent<Button>().onClick.AddListener(OnClickShare);
    }

    /// <summary>
    /// Asks tuixy/url for the share link, title, description and image, then passes them to the
    /// native WeChat share.
    /// </summary>
    void OnClickShare()
    {
        AudioManager.Instance.PlayEffectAudio("click");
        var param = new Dictionary<string, string>();
        param.Add("uid", ApplicationData.Instance.UID);
        param.Add("from", "0");
        param.Add("qd", "1");
        APIRequest.Create("").Send(BestHTTP.HTTPMethods.Get, "tuixy/url", param, (apiRequest, isSuccess, responseText) =>
        {
            if (isSuccess)
            {
                JSONNode jsonData = JSON.Parse(responseText)["data"];
                NativeHelper.OnWechatShare((string)(jsonData["url"]), (string)(jsonData["share_title"]), (string)(jsonData["share_desc"]), (string)jsonData["share_img"]);
            }
            else
            {
                Debug.LogError("APIRquest Error");
            }
        });
    }

    /// <summary>
    /// Each call watches one video, logs type 5 and reports it to dati/video. The response
    /// refreshes the count, and the button rebinds to itself while video is above zero, otherwise
    /// to OnClickFinishGet.
    /// </summary>
    void OnClickFinishSeeVideo()
    {
        AudioManager.Instance.PlayEffectAudio("click");
        NativeHelper.OnShowRewardVideo();
        MonoSingleton<NativeHelperCallBack>.Instance.onVideoCloseAction = () =>
        {
            var videoParam = new Dictionary<string, string>();
            videoParam.Add("uid", ApplicationData.Instance.UID);
            videoParam.Add("type", "5");//结束答题看视频最高100现金 5次以后变经验值提示按钮广告
            videoParam.Add("online_time", ApplicationData.Instance.Time.ToString());
            videoParam.Add("kill_pass", ApplicationData.Instance.CURRENT_LEVEL.ToString());
            var code = UnityEngine.Random.Range(10, 100);
            videoParam.Add("code", UnityEngine.Random.Range(100000, 1000000) + UtilTools.EncryptString("sb5" + code + ApplicationData.Instance.UID) + code);
            APIRequest.Create("").Send(BestHTTP.HTTPMethods.Get, "video/in", videoParam, (apiRequest, isSuccess, responseText) =>
            {
                if (isSuccess)
                {

                }
                else
                {
                    Debug.LogError("APIRquest Error");
                }
            });
            var param = new Dictionary<string, string>();
            param.Add("uid", ApplicationData.Instance.UID);
            APIRequest.Create("").Send(BestHTTP.HTTPMethods.Get, "dati/video", param, (apiRequest, isSuccess, responseText) =>
            {
                if (isSuccess)
                {
                    JSONNode jsonData = JSON.Parse(responseText)["data"];
                    finishTrans.GetChild(1).GetChild(3).GetComponent<Text>().text = "看" + (string)jsonData["count_video"] + "条视频领最高100现金 <color=#F03838FF>(已看" + ((int)jsonData["count_video"] - (int)jsonData["video"]) + "条)</color>";
                    // The listener is cleared before rebinding, otherwise each watched video would
                    // add another handler and a single click would trigger several.
                    finishTrans.GetChild(1).GetChild(4).GetComponent<Button>().onClick.RemoveAllListeners();
                    if ((int)jsonData["video"] > 0)
                    {
                        finishTrans.GetChild(1).GetChild(4).GetComponent<Button>().onClick.AddListener(OnClickFinishSeeVideo);
                    }
                    else
                    {
                        finishTrans.GetChild(1).GetChild(4).GetComponent<Button>().onClick.AddListener(OnClickFinishGet);
                    }

                }
                else
                {
                    Debug.LogError("APIRquest Error");
                }
            });
        };
    }

    /// <summary>
    /// Claims the end reward after one more reward video: it logs type 6 and calls dati/end_draw.
    /// Only on success is the button disabled, the finish panel closed, a confirmation dialog shown
    /// and the quiz screen left.
    /// </summary>
    void OnClickFinishGet()
    {
        AudioManager.Instance.PlayEffectAudio("click");
        NativeHelper.OnShowRewardVideo();
        
        MonoSingleton<NativeHelperCallBack>.Instance.onVideoCloseAction = () =>
        {
            var videoParam = new Dictionary<string, string>();
            videoParam.Add("uid", ApplicationData.Instance.UID);
            videoParam.Add("type", "6");//结束答题看视频后领取奖励按钮广告
            videoParam.Add("online_time", ApplicationData.Instance.Time.ToString());
            videoParam.Add("kill_pass", ApplicationData.Instance.CURRENT_LEVEL.ToString());
            var code = UnityEngine.Random.Range(10, 100);
            videoParam.Add("code", UnityEngine.Random.Range(100000, 1000000) + UtilTools.EncryptString("sb6" + code + ApplicationData.Instance.UID) + code);
            APIRequest.Create("").Send(BestHTTP.HTTPMethods.Get, "video/in", videoParam, (apiRequest, isSuccess, responseText) =>
            {
                if (isSuccess)
                {

                }
                else
                {
                    Debug.LogError("APIRquest Error");
                }
            });
            var param = new Dictionary<string, string>();
            param.Add("uid", ApplicationData.Instance.UID);
            APIRequest.Create("").Send(BestHTTP.HTTPMethods.Get, "dati/end_draw", param, (apiRequest, isSuccess, responseText) =>
            {
                if (isSuccess)
                {
                    finishTrans.GetChild(1).GetChild(4).GetComponent<Image>().sprite = finishBtnSpr[1];
                    finishTrans.GetChild(1).GetChild(4).GetComponent<Button>().enabled = false;
                    finishTrans.gameObject.SetActive(false);
                    NativeHelper.OnShowBanner(false);
                    NativeHelper.OnShowNativeBanner(true);
                    DialogPanel.Instance.showDialog("奖励已领取!");
                    OnClickBackBtn();
                }
                else
                {
                    Debug.LogError("APIRquest Error");
                }
            });
        };
    }
}
