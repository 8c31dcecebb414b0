/*
 * Runs a home screen: Awake looks up child widgets by path, logs in with the stored uid and then
 * loads user info, and Start attaches click handlers that open sibling panels under the parent
 * transform, mute the background music, call NativeHelper or send GET requests. The `Check` value
 * in ApplicationData picks one of two layouts and changes what several buttons do. A countdown in
 * `time`, reset from server replies, controls the timed reward button on every frame. Reward flows
 * show a video and set a close callback on NativeHelperCallBack that reports the view to
 * "video/in" and then claims the reward. The "RefreshInfo" event runs the user info fetch again.
 */
using BestHTTP;
using DG.Tweening;
using SimpleJSON;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class HomePanel : MonoBehaviour
{

    /// <summary>
    /// Set in Awake, so the most recent instance to wake replaces any earlier one.
    /// </summary>
    public static HomePanel Instance;

    /// <summary>
    /// Assigned to voiceImg by OnClickVoiceBtn when audio is turned back on.
    /// </summary>
    public Sprite voiceOpenSpr;

    public Sprite voiceCloseSpr;

    /// <summary>
    /// Indexed 0, 1 and 2 by OnFirstBagGet and OnFirstBagDouble, so it needs at least three
    /// sprites.
    /// </summary>
    public Sprite[] firstbagBtnSpr;

    private Button answerBtn;

    private Button practiceBtn;

    private Button activeBtn;

    private Button voiceBtn;

    private Button tixianBtn;

    private Button everyDayRedBagBtn;

    private Button everyDayRedBagBtn1;

    private Button signBtn1;

    private Button signBtn;

    private Button tenBtn;

    private Button inviteBtn;

    private Button manybagBtn;

    private Button getBtn;

    private Button manBtn;

    private Button manBtn1;

    private Button getDevicInfoBtn;

    private Button bagBtn;

    private Text countText;

    private Text timeText;

    private Text tipsText;

    private Slider slider;

    private Image avatarImg;

    private Image voiceImg;

    private Animation manAni;

    private Button drawerBtn;

    private Transform tipsTrans;

    private Transform firstBagTrans;

    /// <summary>
    /// Seconds left before getBtn can be clicked; Update counts it down, and both core/info and
    /// core/ling replace it with their "time" field.
    /// </summary>
    private float time = 3600f;

    /// <summary>
    /// Claims left, taken from the server "num" field; at zero OnClickGetBtn shows a dialog and
    /// does not start a video.
    /// </summary>
    private int getNum;

    /// <summary>
    /// End rotation for the endless yoyo sway of manybagBtn set up in Start.
    /// </summary>
    private Vector3 rotaVec = new Vector3(0f, 0f, -10f);

    /// <summary>
    /// Filled from "kuaishou"; while false, OnClickInviteBtn does nothing, and that includes clicks
    /// on manBtn, which shares the handler.
    /// </summary>
    private bool isKuaishou;

    /// <summary>
    /// Public and filled from the "video_tip" field of each core/info reply.
    /// </summary>
    public bool isTipsopen;

    /// <summary>
    /// Public and filled from "closexx_switch1" of core/info.
    /// </summary>
    public bool closeOpen;

    /// <summary>
    /// Public and filled from "closexx_switch2" of core/info.
    /// </summary>
    public bool closeOpen1;

    private Button ttBtn;

    private Transform flybagTrans;

    /// <summary>
    /// True means the next voice click turns audio off and shows voiceCloseSpr.
    /// </summary>
    public bool isVoicePlay = true;

    private Button shanhuBtn;

    /// <summary>
    /// Controls the flybag trip: Update starts a trip only while this is true and clears it at
    /// once, so one tween chain runs at a time; the chain's last onComplete sets it back.
    /// </summary>
    private bool isarriveing = true;

    private void Awake()
    {
        Instance = this;
        // Each path must exist under this transform; Find returns null for a missing child and the
        // following GetComponent then throws.
        answerBtn = transform.Find("answerBtn").GetComponent<Button>();
        practiceBtn = transform.Find("practiceBtn").GetComponent<Button>();
        voiceBtn = transform.Find("voice").GetComponent<Button>();
        tixianBtn = transform.Find("avatar").GetComponent<Button>();
        everyDayRedBagBtn = transform.Find("everyBtn").GetComponent<Button>();
        everyDayRedBagBtn1 = transform.Find("everyBtn1").GetComponent<Button>();
        tenBtn = transform.Find("tenBtn").GetComponent<Button>();
        signBtn = transform.Find("signBtn").GetComponent<Button>();
        signBtn1 = transform.Find("signBtn1").GetComponent<Button>();
        activeBtn = transform.Find("activeBtn").GetComponent<Button>();
        drawerBtn = transform.Find("drawBtn").GetComponent<Button>();
        shanhuBtn = transform.Find("zhuanqian").GetComponent<Button>();
        inviteBtn = transform.Find("inviteBtn").GetComponent<Button>();
        manybagBtn = transform.Find("manybagBtn").GetComponent<Button>();
        getBtn = transform.Find("getBtn").GetComponent<Button>();
        manBtn = transform.Find("man").GetComponent<Button>();
        // Nested path, so manBtn1 comes from a grandchild, not a direct child.
        manBtn1 = transform.Find("man2/man1").GetComponent<Button>();
        ttBtn = transform.Find("tiantiantixian").GetComponent<Button>();
        getDevicInfoBtn = transform.Find("Button").GetComponent<Button>();
        slider = transform.Find("tips/Slider").GetComponent<Slider>();
        tipsText = transform.Find("tips/tips").GetComponent<Text>();
        bagBtn = transform.Find("tips/bag").GetComponent<Button>();
        tipsTrans = transform.Find("tips");
        countText = transform.Find("avatar/count").GetComponent<Text>();
        timeText = transform.Find("getBtn/time").GetComponent<Text>();
        avatarImg = transform.Find("avatar/avatar/avatarImg").GetComponent<Image>();
        voiceImg = transform.Find("voice").GetComponent<Image>();
        manAni = transform.Find("man/Image").GetComponent<Animation>();
        flybagTrans = transform.Find("flybag");
        firstBagTrans = transform.Find("firstBag");
        Dictionary<string, string> dic = new Dictionary<string, string>();
        dic.Add("uid", Singleton<ApplicationData>.Instance.UID);
        // The reply arrives asynchronously, possibly after Start has already run and wired the
        // buttons.
        APIRequest.Create("").Send(HTTPMethods.Get, "login/uid", dic, delegate (APIRequest apiRequest, bool isSuccess, string responseText)
        {
            if (isSuccess)
            {
                JSONNode node = JSON.Parse(responseText)["data"];
                // The server's uid replaces the stored one before the info fetch, so
                // OnRefreshUserInfo and every later request send the id the server issued.
                Singleton<ApplicationData>.Instance.UID = node["uid"];
                OnRefreshUserInfo();
                NativeHelper.OnReportDeviceInfo();
                // Opens the daily red bag panel on its own only when isOpen is 0 and Check is not
                // 1.
                if (Singleton<ApplicationData>.Instance.isOpen == 0 && Singleton<ApplicationData>.Instance.Check != 1)
                {
                    OnClickEveryDayRedBagBtn();
                }
            }
            else
            {
                Debug.LogError("APIRquest Error");
            }
        });
    }

    private void Start()
    {
        MonoSingleton<AudioManager>.Instance.PlayBgAudio("bg");
        // SetLoops(-1, Yoyo) repeats forever, swinging to -10 degrees and back once per second
        // each way.
        manybagBtn.transform.DORotate(rotaVec, 1f).SetLoops(-1, LoopType.Yoyo);
        // Restart loops jump the child back to its start every 0.5 s instead of returning
        // smoothly.
        bagBtn.transform.GetChild(0).DOLocalMoveY(55f, 0.5f).SetLoops(-1, LoopType.Restart);
        drawerBtn.onClick.AddListener(OnClickDrawBtn);
        answerBtn.onClick.AddListener(OnClickAnswerBtn);
        practiceBtn.onClick.AddListener(OnClickPracticeBtn);
        voiceBtn.onClick.AddListener(OnClickVoiceBtn);
        tixianBtn.onClick.AddListener(OnClickTixianBtn);
        everyDayRedBagBtn.onClick.AddListener(OnClickEveryDayRedBagBtn);
        // everyBtn and everyBtn1 share one handler; signBtn and signBtn1 below do the same.
        everyDayRedBagBtn1.onClick.AddListener(OnClickEveryDayRedBagBtn);
        signBtn.onClick.AddListener(OnClickSignBtn);
        signBtn1.onClick.AddListener(OnClickSignBtn);
        inviteBtn.onClick.AddListener(OnClickInviteBtn);
        tenBtn.onClick.AddListener(OnClickTenBtn);
        manybagBtn.onClick.AddListener(OnClickManyBagBtn);
        getBtn.onClick.AddListener(OnClickGetBtn);
        manBtn.onClick.AddListener(OnClickInviteBtn);
        // The tt button hides its red dot (child 0) before running the same flow that the flying
        // bag button starts without touching a dot.
        ttBtn.onClick.AddListener(delegate
        {
            ttBtn.transform.GetChild(0).gameObject.SetActive(false);
            OnClickMokuBtn();
        });
        flybagTrans.GetComponent<Button>().onClick.AddListener(OnClickMokuBtn);
        shanhuBtn.onClick.AddListener(OnClickShanHuBtn);
        getDevicInfoBtn.onClick.AddListener(ClickGetDevicInfoBtn);
        bagBtn.onClick.AddListener(OnClickBag);
        activeBtn.onClick.AddListener(OnClickActiveBtn);
        activeBtn.transform.GetChild(0).DOScale(1.1f, 0.5f).SetLoops(-1, LoopType.Restart);
        activeBtn.transform.GetChild(2).DOLocalMoveY(55f, 0.5f).SetLoops(-1, LoopType.Restart);
        // Paired with UnRegister in OnDestroy; any Send("RefreshInfo") makes a new core/info
        // request.
        MonoSingleton<EventManager>.Instance.Register("RefreshInfo", OnRefreshUserInfo);
        manBtn.transform.GetChild(2).DORotate(new Vector3(0f, 0f, 4f), 1f).SetLoops(-1, LoopType.Yoyo);
        tixianBtn.transform.GetChild(1).DOScale(1.15f, 1f).SetLoops(-1);
        // Applies the layout for the Check value known at Start time.
        OnCheck();
    }

    private void Update()
    {
        // At zero the label shows the claim text and the button is enabled. Otherwise the time is
        // counted down and the button stays disabled, so clicks only reach OnClickGetBtn after the
        // countdown ends.
        if (time <= 0f)
        {
            timeText.text = "点击领取";
            getBtn.enabled = true;
        }
        else
        {
            time -= Time.deltaTime;
            // Truncates before formatting: 3725.7 becomes 3725 and displays "01:02:05".
            timeText.text = FormatTime((int)time);
            getBtn.enabled = false;
        }
        if (isarriveing)
        {
            isarriveing = false;
            // Random.Range on ints excludes the upper bound, so y falls in -600..599. One leg
            // takes 15 s to x = -800 and the next 15 s to x = 800, so a new random trip starts
            // about every 30 s.
            flybagTrans.DOLocalMove(new Vector3(-800f, Random.Range(-600, 600), 0f), 15f).SetEase(Ease.Linear).onComplete = delegate
            {
                flybagTrans.DOLocalMove(new Vector3(800f, Random.Range(-600, 600), 0f), 15f).SetEase(Ease.Linear).onComplete = delegate
                {
                    isarriveing = true;
                };
            };
        }
    }

    private void OnCheck()
    {
        // Check 0 shows the reward widgets and plays the character animation. Any other value
        // hides those widgets plus signBtn, tenBtn and everyDayRedBagBtn, which the first branch
        // leaves in whatever state they already have.
        if (Singleton<ApplicationData>.Instance.Check == 0)
        {
            tixianBtn.transform.GetChild(1).gameObject.SetActive(true);
            practiceBtn.gameObject.SetActive(true);
            getBtn.gameObject.SetActive(true);
            manybagBtn.gameObject.SetActive(true);
            manAni.Play();
        }
        else
        {
            tixianBtn.transform.GetChild(1).gameObject.SetActive(false);
            practiceBtn.gameObject.SetActive(false);
            getBtn.gameObject.SetActive(false);
            signBtn.gameObject.SetActive(false);
            tenBtn.gameObject.SetActive(false);
            everyDayRedBagBtn.gameObject.SetActive(false);
            manybagBtn.gameObject.SetActive(false);
            manAni.Stop();
        }
    }

    /// <summary>
    /// The params array only fits the EventManager callback shape; its contents are ignored.
    /// </summary>
    private void OnRefreshUserInfo(params object[] para)
    {
        Dictionary<string, string> dic = new Dictionary<string, string>();
        dic.Add("uid", Singleton<ApplicationData>.Instance.UID);
        APIRequest.Create("").Send(HTTPMethods.Get, "core/info", dic, delegate (APIRequest apiRequest, bool isSuccess, string responseText)
        {
            if (isSuccess)
            {
                JSONNode node = JSON.Parse(responseText)["data"];
                if (Singleton<ApplicationData>.Instance.Check == 0)
                {
                    // Example: tcash 1200 and cash 0.12 show "1200" and, on a second line,
                    // "≈0.12元" in smaller type.
                    countText.text = node["tcash"] + "\n≈<size=20>" + node["cash"] + "元</size>";
                }
                else
                {
                    countText.text = node["nickname"];
                    countText.fontSize = 22;
                }
                // JSONNode converts implicitly to bool here and to float/int below, so a missing
                // field gives the default value.
                closeOpen = node["closexx_switch1"];
                closeOpen1 = node["closexx_switch2"];
                // Each red dot (child 0 of its button) is shown or hidden to match the server
                // flag, which can override local hiding done in click handlers.
                if (node["dot_mogu"])
                {
                    ttBtn.transform.GetChild(0).gameObject.SetActive(true);
                }
                else
                {
                    ttBtn.transform.GetChild(0).gameObject.SetActive(false);
                }
                if (node["dot_shanhu"])
                {
                    shanhuBtn.transform.GetChild(0).gameObject.SetActive(true);
                }
                else
                {
                    shanhuBtn.transform.GetChild(0).gameObject.SetActive(false);
                }
                if (node["is_box_red"])
                {
                    drawerBtn.transform.GetChild(0).gameObject.SetActive(true);
                }
                else
                {
                    drawerBtn.transform.GetChild(0).gameObject.SetActive(false);
                }
                isKuaishou = node["kuaishou"];
                isTipsopen = node["video_tip"];
                // Restarts the getBtn countdown from the server value on every refresh.
                time = node["time"];
                getNum = node["num"];
                // Example: five_count 5 and five_curr 3 give "还差2题", a slider value of 0.6 and a
                // bag label of "3/5".
                tipsText.text = "答到第" + node["five_count"] + "题后可提现哟~还差" + ((int)node["five_count"] - (int)node["five_curr"]) + "题";
                // The cast makes this a float division, so 3/5 gives 0.6 rather than 0.
                slider.value = node["five_curr"].AsFloat / (float)node["five_count"];
                bagBtn.transform.GetChild(1).GetComponent<Text>().text = node["five_curr"] + "/" + node["five_count"];
                // Exact comparison; the bag becomes clickable and its animated child appears only
                // when the slider reaches exactly 1, as when five_curr equals five_count.
                if (slider.value == 1f)
                {
                    bagBtn.enabled = true;
                    bagBtn.transform.GetChild(0).gameObject.SetActive(true);
                }
                else
                {
                    bagBtn.enabled = false;
                    bagBtn.transform.GetChild(0).gameObject.SetActive(false);
                }
                // is_five 0 hides the whole progress block, bag button included.
                if (node["is_five"].AsInt == 0)
                {
                    tipsTrans.gameObject.SetActive(false);
                }
                else
                {
                    tipsTrans.gameObject.SetActive(true);
                }
            }
            else
            {
                Debug.LogError("APIRquest Error");
            }
        });
    }

    private void OnDestroy()
    {
        // Removes the delegate so EventManager no longer calls into this destroyed component.
        MonoSingleton<EventManager>.Instance.UnRegister("RefreshInfo", OnRefreshUserInfo);
    }

    private void OnClickAnswerBtn()
    {
        MonoSingleton<AudioManager>.Instance.PlayEffectAudio("click");
        // Check 0 asks the server which screen to open; otherwise the practice panel replaces the
        // home panel without a request.
        if (Singleton<ApplicationData>.Instance.Check == 0)
        {
            Dictionary<string, string> dic = new Dictionary<string, string>();
            dic.Add("uid", Singleton<ApplicationData>.Instance.UID);
            APIRequest.Create("").Send(HTTPMethods.Get, "dati/getTi", dic, delegate (APIRequest apiRequest, bool isSuccess, string responseText)
            {
                if (isSuccess)
                {
                    JSONNode node = JSON.Parse(responseText)["data"];
                    // is_end is tested first, so a finished state wins even when default_num is
                    // nonzero; default_num 0 opens "continue" instead of the game.
                    if (node["is_end"].AsInt == 1)
                    {
                        transform.parent.Find("finish").gameObject.SetActive(true);
                    }
                    else if (node["default_num"].AsInt == 0)
                    {
                        transform.parent.Find("continue").gameObject.SetActive(true);
                    }
                    else
                    {
                        transform.parent.Find("game").gameObject.SetActive(true);
                        // Music is muted only when the game panel opens, not for the finish or
                        // continue panels.
                        MonoSingleton<AudioManager>.Instance.SetBgVolum(0f);
                    }
                }
                else
                {
                    Debug.LogError("APIRquest Error");
                }
            });
        }
        else
        {
            gameObject.SetActive(false);
            transform.parent.Find("practicePanel").gameObject.SetActive(true);
        }
    }

    private void OnClickBag()
    {
        // Opens the tixian panel first, with its click sound, insert video and mute, then notifies
        // core/is_five; the reply is only checked for failure.
        OnClickTixianBtn();
        Dictionary<string, string> dic = new Dictionary<string, string>();
        dic.Add("uid", Singleton<ApplicationData>.Instance.UID);
        // Nothing is refreshed locally after this call; the progress block changes only on the
        // next core/info.
        APIRequest.Create("").Send(HTTPMethods.Get, "core/is_five", dic, delegate (APIRequest apiRequest, bool isSuccess, string responseText)
        {
            if (!isSuccess)
            {
                Debug.LogError("APIRquest Error");
            }
        });
    }

    private void OnClickPracticeBtn()
    {
        MonoSingleton<AudioManager>.Instance.PlayEffectAudio("click");
        gameObject.SetActive(false);
        transform.parent.Find("practicePanel").gameObject.SetActive(true);
        MonoSingleton<AudioManager>.Instance.SetBgVolum(0f);
    }

    private void OnClickVoiceBtn()
    {
        // Flips isVoicePlay and tells AudioManager, keeping the icon in step with the flag.
        if (isVoicePlay)
        {
            isVoicePlay = false;
            MonoSingleton<AudioManager>.Instance.OnVoiceClose();
            voiceImg.sprite = voiceCloseSpr;
        }
        else
        {
            isVoicePlay = true;
            MonoSingleton<AudioManager>.Instance.OnVoiceOpen();
            voiceImg.sprite = voiceOpenSpr;
        }
    }

    private void OnClickTixianBtn()
    {
        // Shared by the avatar button and OnClickBag.
        MonoSingleton<AudioManager>.Instance.PlayEffectAudio("click");
        transform.parent.Find("tixianPanel").gameObject.SetActive(true);
        NativeHelper.OnShowInsertVideo();
        MonoSingleton<AudioManager>.Instance.SetBgVolum(0f);
    }

    /// <summary>
    /// Also called from Awake's login reply, so it can run before any user click.
    /// </summary>
    private void OnClickEveryDayRedBagBtn()
    {
        MonoSingleton<AudioManager>.Instance.PlayEffectAudio("click");
        transform.parent.Find("everyDayRedBagPanel").gameObject.SetActive(true);
        MonoSingleton<AudioManager>.Instance.SetBgVolum(0f);
    }

    private void OnClickSignBtn()
    {
        MonoSingleton<AudioManager>.Instance.PlayEffectAudio("click");
        transform.parent.Find("signPanel").gameObject.SetActive(true);
        MonoSingleton<AudioManager>.Instance.SetBgVolum(0f);
    }

    private void OnClickTenBtn()
    {
        MonoSingleton<AudioManager>.Instance.PlayEffectAudio("click");
        transform.parent.Find("tenRedBagPanel").gameObject.SetActive(true);
        NativeHelper.OnShowInsertVideo();
        MonoSingleton<AudioManager>.Instance.SetBgVolum(0f);
    }

    private void OnClickInviteBtn()
    {
        // When the flag is false the click does nothing, not even the click sound.
        if (isKuaishou)
        {
            MonoSingleton<AudioManager>.Instance.PlayEffectAudio("click");
            transform.parent.Find("invitePanel").gameObject.SetActive(true);
            NativeHelper.OnShowInsertVideo();
            MonoSingleton<AudioManager>.Instance.SetBgVolum(0f);
        }
    }

    private void OnClickManyBagBtn()
    {
        MonoSingleton<AudioManager>.Instance.PlayEffectAudio("click");
        transform.parent.Find("manybagPanel").gameObject.SetActive(true);
        NativeHelper.OnShowInsertVideo();
        MonoSingleton<AudioManager>.Instance.SetBgVolum(0f);
    }

    private void OnClickActiveBtn()
    {
        MonoSingleton<AudioManager>.Instance.PlayEffectAudio("click");
        // Shows no panel; the native side handles this flow.
        NativeHelper.OnShowActiveTixian();
        MonoSingleton<AudioManager>.Instance.SetBgVolum(0f);
    }

    private void OnClickDrawBtn()
    {
        MonoSingleton<AudioManager>.Instance.PlayEffectAudio("click");
        MonoSingleton<AudioManager>.Instance.SetBgVolum(0f);
        NativeHelper.showDrawer();
        // Hides the dot locally; the next core/info shows it again if "is_box_red" is still true.
        drawerBtn.transform.GetChild(0).gameObject.SetActive(false);
    }

    private void OnClickMokuBtn()
    {
        MonoSingleton<AudioManager>.Instance.PlayEffectAudio("click");
        MonoSingleton<AudioManager>.Instance.SetBgVolum(0f);
        Dictionary<string, string> dic = new Dictionary<string, string>();
        dic.Add("uid", Singleton<ApplicationData>.Instance.UID);
        // The request is not awaited: the native activity opens straight away, whatever the server
        // replies.
        APIRequest.Create("").Send(HTTPMethods.Get, "boxver/to_dot", dic, delegate (APIRequest apiRequest, bool isSuccess, string responseText)
        {
            if (!isSuccess)
            {
                Debug.LogError("APIRquest Error");
            }
        });
        NativeHelper.openMokuActivity();
    }

    private void OnClickShanHuBtn()
    {
        MonoSingleton<AudioManager>.Instance.PlayEffectAudio("click");
        MonoSingleton<AudioManager>.Instance.SetBgVolum(0f);
        Dictionary<string, string> dic = new Dictionary<string, string>();
        dic.Add("uid", Singleton<ApplicationData>.Instance.UID);
        // Same pattern as OnClickMokuBtn but with the shto_dot endpoint and the ShanHu activity.
        APIRequest.Create("").Send(HTTPMethods.Get, "boxver/shto_dot", dic, delegate (APIRequest apiRequest, bool isSuccess, string responseText)
        {
            if (!isSuccess)
            {
                Debug.LogError("APIRquest Error");
            }
        });
        NativeHelper.showShanHuActivity();
    }

    private void OnClickGetBtn()
    {
        MonoSingleton<AudioManager>.Instance.PlayEffectAudio("click");
        // Checked on every click; the countdown alone does not stop a claim once getNum is zero.
        if (getNum == 0)
        {
            MonoSingleton<DialogPanel>.Instance.showDialog("明日再来！");
            return;
        }
        NativeHelper.OnShowRewardVideo();
        // Assigned with =, so this replaces any earlier close handler, including one set by the
        // first bag flow.
        MonoSingleton<NativeHelperCallBack>.Instance.onVideoCloseAction = delegate
        {
            Dictionary<string, string> dictionary = new Dictionary<string, string>();
            dictionary.Add("uid", Singleton<ApplicationData>.Instance.UID);
            // The type value and the "sb12" prefix below go together; the first bag flows use 13
            // and 14 in both places.
            dictionary.Add("type", "12");
            dictionary.Add("online_time", Singleton<ApplicationData>.Instance.Time.ToString());
            dictionary.Add("kill_pass", Singleton<ApplicationData>.Instance.CURRENT_LEVEL.ToString());
            int num = Random.Range(10, 100);
            // Six random digits in 100000..999999, then EncryptString of "sb12" + num + UID, then
            // num itself. For num 42 the value ends in "42" and the hashed input starts "sb1242".
            dictionary.Add("code", Random.Range(100000, 1000000) + UtilTools.EncryptString("sb12" + num + Singleton<ApplicationData>.Instance.UID) + num);
            // The two requests are sent independently, so their replies may arrive in either
            // order.
            APIRequest.Create("").Send(HTTPMethods.Get, "video/in", dictionary, delegate (APIRequest apiRequest, bool isSuccess, string responseText)
            {
                if (!isSuccess)
                {
                    Debug.LogError("APIRquest Error");
                }
            });
            Dictionary<string, string> dic = new Dictionary<string, string>();
            dic.Add("uid", Singleton<ApplicationData>.Instance.UID);
            APIRequest.Create("").Send(HTTPMethods.Get, "core/ling", dic, delegate (APIRequest apiRequest, bool isSuccess, string responseText)
            {
                if (isSuccess)
                {
                    JSONNode node = JSON.Parse(responseText);
                    JSONNode data = node["data"];
                    // Updates the countdown and claim count right away, then the RefreshInfo event
                    // triggers a core/info fetch that sets them again.
                    time = data["time"];
                    getNum = data["num"];
                    MonoSingleton<DialogPanel>.Instance.showDialog(node["message"]);
                    MonoSingleton<EventManager>.Instance.Send("RefreshInfo");
                }
                else
                {
                    Debug.LogError("APIRquest Error");
                }
            });
        };
    }

    private void OnClickFirstBag()
    {
        // Shows the first bag popup unless Check is 1.
        if (Singleton<ApplicationData>.Instance.Check != 1)
        {
            firstBagTrans.gameObject.SetActive(true);
            // AddListener adds to any listeners already there, so each call to this method adds
            // another handler to each button.
            firstBagTrans.GetChild(0).GetComponent<Button>().onClick.AddListener(delegate
            {
                MonoSingleton<AudioManager>.Instance.PlayEffectAudio("click");
                firstBagTrans.gameObject.SetActive(false);
                MonoSingleton<EventManager>.Instance.Send("RefreshInfo");
            });
            // Child 1 is the offer page; its child 2 is the claim button, which pulses between
            // full size and 1.1.
            firstBagTrans.GetChild(1).GetChild(2).transform.DOScale(1.1f, 1f)
                .SetLoops(-1, LoopType.Yoyo);
            firstBagTrans.GetChild(1).GetChild(2).GetComponent<Button>()
                .onClick.AddListener(OnFirstBagGet);
        }
    }

    private void OnFirstBagGet()
    {
        MonoSingleton<AudioManager>.Instance.PlayEffectAudio("click");
        NativeHelper.OnShowRewardVideo();
        // Replaces any pending close handler with the type 13 flow.
        MonoSingleton<NativeHelperCallBack>.Instance.onVideoCloseAction = delegate
        {
            Dictionary<string, string> dictionary = new Dictionary<string, string>();
            dictionary.Add("uid", Singleton<ApplicationData>.Instance.UID);
            dictionary.Add("type", "13");
            dictionary.Add("online_time", Singleton<ApplicationData>.Instance.Time.ToString());
            dictionary.Add("kill_pass", Singleton<ApplicationData>.Instance.CURRENT_LEVEL.ToString());
            int num = Random.Range(10, 100);
            dictionary.Add("code", Random.Range(100000, 1000000) + UtilTools.EncryptString("sb13" + num + Singleton<ApplicationData>.Instance.UID) + num);
            APIRequest.Create("").Send(HTTPMethods.Get, "video/in", dictionary, delegate (APIRequest apiRequest, bool isSuccess, string responseText)
            {
                if (!isSuccess)
                {
                    Debug.LogError("APIRquest Error");
                }
            });
            Dictionary<string, string> dic = new Dictionary<string, string>();
            dic.Add("uid", Singleton<ApplicationData>.Instance.UID);
            APIRequest.Create("").Send(HTTPMethods.Get, "red_packet/today", dic, delegate (APIRequest apiRequest, bool isSuccess, string responseText)
            {
                if (isSuccess)
                {
                    JSONNode node = JSON.Parse(responseText)["data"];
                    // Swaps the offer page (child 1) for the result page (child 2), whose child 1
                    // shows the award and child 3 becomes the double button.
                    firstBagTrans.GetChild(1).gameObject.SetActive(false);
                    firstBagTrans.GetChild(2).gameObject.SetActive(true);
                    firstBagTrans.GetChild(2).GetChild(1).GetComponent<Text>()
                        .text = node["award"] + "<size=48>元</size>";
                    firstBagTrans.GetChild(2).GetChild(3).GetComponent<Image>()
                        .sprite = firstbagBtnSpr[0];
                    firstBagTrans.GetChild(2).GetChild(3).transform.DOScale(1.1f, 1f)
                        .SetLoops(-1, LoopType.Yoyo);
                    // The double button is wired only after the first award succeeds.
                    firstBagTrans.GetChild(2).GetChild(3).GetComponent<Button>()
                        .onClick.AddListener(OnFirstBagDouble);
                }
                else
                {
                    Debug.LogError("APIRquest Error");
                }
            });
        };
    }

    private void OnFirstBagDouble()
    {
        MonoSingleton<AudioManager>.Instance.PlayEffectAudio("click");
        NativeHelper.OnShowRewardVideo();
        // Replaces any pending close handler with the type 14 flow.
        MonoSingleton<NativeHelperCallBack>.Instance.onVideoCloseAction = delegate
        {
            Dictionary<string, string> dictionary = new Dictionary<string, string>();
            dictionary.Add("uid", Singleton<ApplicationData>.Instance.UID);
            dictionary.Add("type", "14");
            dictionary.Add("online_time", Singleton<ApplicationData>.Instance.Time.ToString());
            dictionary.Add("kill_pass", Singleton<ApplicationData>.Instance.CURRENT_LEVEL.ToString());
            int num = Random.Range(10, 100);
            dictionary.Add("code", Random.Range(100000, 1000000) + UtilTools.EncryptString("sb14" + num + Singleton<ApplicationData>.Instance.UID) + num);
            APIRequest.Create("").Send(HTTPMethods.Get, "video/in", dictionary, delegate (APIRequest apiRequest, bool isSuccess, string responseText)
            {
                if (!isSuccess)
                {
                    Debug.LogError("APIRquest Error");
                }
            });
            Dictionary<string, string> dic = new Dictionary<string, string>();
            dic.Add("uid", Singleton<ApplicationData>.Instance.UID);
            APIRequest.Create("").Send(HTTPMethods.Get, "red_packet/double_today", dic, delegate (APIRequest apiRequest, bool isSuccess, string responseText)
            {
                if (isSuccess)
                {
                    JSONNode node = JSON.Parse(responseText)["data"];
                    // The award text is replaced with the amount in this reply.
                    firstBagTrans.GetChild(2).GetChild(1).GetComponent<Text>()
                        .text = node["award"] + "<size=48>元</size>";
                    // double 1 stops the pulse, shows sprite 2 and turns the button off. Any other
                    // value shows sprite 1 and leaves the button clickable and pulsing.
                    if (node["double"].AsInt == 1)
                    {
                        firstBagTrans.GetChild(2).GetChild(3).transform.DOPause();
                        firstBagTrans.GetChild(2).GetChild(3).GetComponent<Image>()
                            .sprite = firstbagBtnSpr[2];
                        firstBagTrans.GetChild(2).GetChild(3).GetComponent<Button>().enabled = false;
                    }
                    else
                    {
                        firstBagTrans.GetChild(2).GetChild(3).GetComponent<Image>()
                            .sprite = firstbagBtnSpr[1];
                    }
                }
                else
                {
                    Debug.LogError("APIRquest Error");
                }
            });
        };
    }

    private void ClickGetDevicInfoBtn()
    {
        // Forwards to native code with no local handling of the result.
        NativeHelper.OnGetDeviceInfo();
    }

    private string FormatTime(int totalSeconds)
    {
        // Example: 3725 gives 1 hour, (3725 - 3600) / 60 = 2 minutes and 5 seconds, so "01:02:05".
        // Hours have no cap, so 360000 gives "100:00:00".
        int hours = totalSeconds / 3600;
        // Pads single digits with a leading zero; the same is done for minutes and seconds below.
        string hoursText = ((hours < 10) ? ("0" + hours) : hours.ToString());
        int minutes = (totalSeconds - hours * 3600) / 60;
        string minutesText = ((minutes < 10) ? ("0" + minutes) : minutes.ToString());
        int seconds = totalSeconds - hours * 3600 - minutes * 60;
        string secondsText = ((seconds < 10) ? ("0" + seconds) : seconds.ToString());
        return string.Format("{0}:{1}:{2}", hoursText, minutesText, secondsText);
    }
}
