/*
 * Invite-friends panel that, on every activation, fetches share/info for the current uid. The
 * reply fills the balance, earnings and reward texts, and the withdrawable amount is kept in
 * count. Rules, withdrawal records and the friend list are child objects switched on and off.
 * Records and friend rows are rebuilt from Resources prefabs on each fetch. The friend list has
 * three tabs driven by btnList, and it remembers the last loaded tab and numbers its requests, so
 * repeat taps and stale replies add no rows. Withdrawal, sharing and row buttons all call the
 * server through APIRequest with the uid from ApplicationData.
 */
using System.Collections.Generic;
using BestHTTP;
using DG.Tweening;
using SimpleJSON;
using UnityEngine;
using UnityEngine.UI;

public class invitePanel : MonoBehaviour
{
    private Button closeBtn;
    private Button recordBtn;
    private Button inviteBtn;
    private Button tixianBtn;
    private Button ruleBtn;
    private Button teamCloseBtn;
    private Button ruleCloseBtn;
    private Button recordCloseBtn;
    private Button teamBtn;
    private Button readyactiveBtn;
    /// <summary>
    /// Three tab buttons for friend-list types 1, 2 and 3 in that order; their x positions also
    /// decide where the tab underline slides.
    /// </summary>
    public Button[] btnList;
    private Text noActiveCount;
    private Text realCount;
    private Text tdCount;
    private Text tsCount;
    private Text personCount;
    private GameObject ruleObj;
    private GameObject teamObj;
    private GameObject recordObj;
    private GameObject teamItem;
    private GameObject recordItem;
    private GameObject textTipObj;
    private Transform contentTrans;
    private Transform teamContentTrans;
    private Transform lineObj;
    private Transform textContent;
    private Transform imageTrans;

    public Sprite[] tipsSprite;

    /// <summary>
    /// Reward figures and share text kept as the strings the server sent, then pasted into the rule
    /// and banner texts.
    /// </summary>
    private string inviteMoney;
    private string tudiVideoMoney;
    private string tusunVideoMoney;
    private string shareText;

    public Text _str1;
    public Text _str2;
    public Text _str3;
    public Text _str4;
    public Text _str5;

    /// <summary>
    /// Withdrawable balance from share/info; OnClickTixian sends no withdrawal while it is at or
    /// below 0.3.
    /// </summary>
    private float count;

    /// <summary>
    /// Friend-list tab type last filled from a successful reply; a tap on that same tab reopens the
    /// list without a new request.
    /// </summary>
    private string lasttype;

    /// <summary>Number of the latest friend-list request; the reply to an earlier one is dropped.</summary>
    private int teamRequest;

    // Start is called before the first frame update
    void Start()
    {
        // All lookups are by hierarchy path, so renaming or moving any of these children makes
        // Find fail for that field.
        closeBtn = transform.Find("Scroll View/Viewport/Content/top/close").GetComponent<Button>();
        recordBtn = transform.Find("Scroll View/Viewport/Content/middle/record").GetComponent<Button>();
        inviteBtn = transform.Find("Scroll View/Viewport/Content/main/invite").GetComponent<Button>();
        tixianBtn = transform.Find("Scroll View/Viewport/Content/main/tixian").GetComponent<Button>();
        ruleBtn = transform.Find("Scroll View/Viewport/Content/middle/rule").GetComponent<Button>();
        teamCloseBtn = transform.Find("team/Scroll View/Viewport/Content/Image/back").GetComponent<Button>();
        recordCloseBtn = transform.Find("record/Image/back").GetComponent<Button>();
        ruleCloseBtn = transform.Find("rule/Image/Scroll View/Viewport/Content/GameObject/back").GetComponent<Button>();
        teamBtn = transform.Find("Scroll View/Viewport/Content/main/invitecount").GetComponent<Button>();
        readyactiveBtn = transform.Find("Scroll View/Viewport/Content/main/readactive").GetComponent<Button>();

        realCount = transform.Find("Scroll View/Viewport/Content/main/count").GetComponent<Text>();
        noActiveCount = transform.Find("Scroll View/Viewport/Content/main/readactive/count").GetComponent<Text>();
        tdCount = transform.Find("Scroll View/Viewport/Content/middle/tudi").GetComponent<Text>();
        tsCount = transform.Find("Scroll View/Viewport/Content/middle/tusun").GetComponent<Text>();
        // This is the same object as teamBtn: the label showing the invite count is itself the
        // button that opens the friend list.
        personCount = transform.Find("Scroll View/Viewport/Content/main/invitecount").GetComponent<Text>();
        imageTrans = transform.Find("Scroll View/Viewport/Content/main/Text (7)").transform;

        ruleObj = transform.Find("rule").gameObject;
        teamObj = transform.Find("team").gameObject;
        recordObj = transform.Find("record").gameObject;
        contentTrans = transform.Find("record/Scroll View/Viewport/Content");
        teamContentTrans = transform.Find("team/Scroll View/Viewport/Content/Image (1)/Scroll View/Viewport/Content");
        lineObj = transform.Find("team/Scroll View/Viewport/Content/Image (1)/Image (1)/line");
        textContent = transform.Find("Scroll View/Viewport/Content/Scroll View/Viewport/Content");

        // The prefabs are loaded once here, and each reply instantiates its rows from them.
        teamItem = Resources.Load<GameObject>("Prefabs/Items/teamItem");
        recordItem = Resources.Load<GameObject>("Prefabs/Items/recordItem");
        textTipObj = Resources.Load<GameObject>("Prefabs/Items/textObj");

        closeBtn.onClick.AddListener(OnClickClose);
        recordBtn.onClick.AddListener(OnClickRecord);
        inviteBtn.onClick.AddListener(OnClickInvite);
        tixianBtn.onClick.AddListener(OnClickTixian);
        ruleBtn.onClick.AddListener(OnClickRule);
        teamCloseBtn.onClick.AddListener(OnClickTeamClose);
        teamBtn.onClick.AddListener(() =>
        {
            // Type 0 loads tab 1, but it never equals lasttype, so opening from the count label
            // always reloads the list.
            OnClickTeam("0");
        });
        ruleCloseBtn.onClick.AddListener(OnClickCloseRule);
        recordCloseBtn.onClick.AddListener(OnClickCloseRecord);
        btnList[0].onClick.AddListener(() =>
        {
            OnClickTeam("1");
        });
        btnList[1].onClick.AddListener(() =>
        {
            OnClickTeam("2");
        });
        btnList[2].onClick.AddListener(() =>
        {
            OnClickTeam("3");
        });
        // Moves the ticker to local x -4450 over 60 seconds at constant speed; SetLoops(-1)
        // restarts it from its starting x forever.
        textContent.DOLocalMoveX(-4450, 60).SetLoops(-1).SetEase(Ease.Linear);
    }

    private void OnEnable()
    {
        // Runs on every activation, so the figures are refetched each time the panel is reopened.
        Init();
    }

    private void Init()
    {
        Dictionary<string, string> param = new Dictionary<string, string>();
        param.Add("uid", Singleton<ApplicationData>.Instance.UID);
        APIRequest.Create("").Send(HTTPMethods.Get, "share/info", param, (apiRequest, isSuccess, responseText) =>
        {
            if (isSuccess)
            {
                JSONNode jsonNode = JSON.Parse(responseText);
                JSONNode dataJson = jsonNode["data"];
                // The JSON values are concatenated as text, and rich-text size tags shrink the
                // unit and the link hint.
                personCount.text = "已邀请的人数：" + dataJson["count"] + "人  <size=24>查看好友列表</size>";
                noActiveCount.text = dataJson["ready_activate_money"] + "<size=12>元</size>";
                realCount.text = dataJson["money"] + "<size=30>元</size>";
                tdCount.text = dataJson["td_money"] + "<size=24>元</size>";
                tsCount.text = dataJson["ts_money"] + "<size=24>元</size>";

                // The balance is also parsed as a float so the withdrawal threshold can be checked
                // without another request.
                count = dataJson["money"].AsFloat;

                inviteMoney = dataJson["share_text_money"];
                tudiVideoMoney = dataJson["share_text_tudi"];
                tusunVideoMoney = dataJson["share_text_tusun"];
                shareText = dataJson["share_text"];
                _str1.text = "每邀请一名好友即可获得<color=#753432>" + inviteMoney + "元</color>提现红包";
                _str2.text = "邀好友必得<color=#FFFF00>" + inviteMoney + "元</color>";
                _str3.text = shareText;
                _str4.text = "每邀请1位好友<color=#FF7842>必得" + inviteMoney + "元</color>的现金\n徒弟每看一次视频<color=#FF7842>你得" + tudiVideoMoney + "元</color>\n徒孙每看一次视频<color=#FF7842>你得" + tusunVideoMoney + "元</color>\n邀请的徒弟徒孙越多，ta们为你赚钱的速度越快，赚钱的金额越多，奖励以实际到账为准提现到账微信零钱，已实际到账为准";

                // The activate button shows only for a positive pending amount. Its listeners are
                // cleared first because Init runs on each enable and would otherwise stack
                // duplicate handlers.
                if (dataJson["ready_activate_money"].AsFloat > 0)
                {
                    readyactiveBtn.gameObject.SetActive(true);
                    readyactiveBtn.onClick.RemoveAllListeners();
                    readyactiveBtn.onClick.AddListener(() =>
                    {
                        OnClickTeam("3");
                    });
                }
                else
                {
                    readyactiveBtn.gameObject.SetActive(false);
                }
            }
            else
            {
                Debug.LogError("APIRquest Error");
            }
        });
    }

    private void OnClickClose()
    {
        MonoSingleton<AudioManager>.Instance.PlayEffectAudio("click");
        gameObject.SetActive(false);
        // Background music returns to full volume only when the home panel reports voice playback
        // as on.
        if (HomePanel.Instance.isVoicePlay)
        {
            MonoSingleton<AudioManager>.Instance.SetBgVolum(1f);

        }
        // Broadcasts RefreshInfo through the EventManager once the panel has closed.
        MonoSingleton<EventManager>.Instance.Send("RefreshInfo");
    }

    private void OnClickRecord()
    {
        MonoSingleton<AudioManager>.Instance.PlayEffectAudio("click");
        // Old rows are cleared before the request. Destroy takes effect at the end of the frame,
        // so childCount stays fixed during the loop and every index stays valid.
        for (int i = 0; i < contentTrans.childCount; i++)
        {
            Destroy(contentTrans.GetChild(i).gameObject);
        }
        Dictionary<string, string> param = new Dictionary<string, string>();
        param.Add("uid", Singleton<ApplicationData>.Instance.UID);
        param.Add("type", "2");
        APIRequest.Create("").Send(HTTPMethods.Get, "tuixy/order", param, (apiRequest, isSuccess, responseText) =>
        {

            if (isSuccess)
            {
                JSONNode jsonNode = JSON.Parse(responseText);
                JSONNode dataJson = jsonNode["data"];
                // The record panel opens only on a successful reply, so a failed request leaves it
                // closed with no rows.
                recordObj.SetActive(true);
                for (int i = 0; i < dataJson.Count; i++)
                {
                    GameObject item = Instantiate(recordItem, contentTrans);
                    // The record prefab keeps the date, amount and status in children 1 to 3.
                    Text timeText = item.transform.GetChild(1).GetComponent<Text>();
                    Text priceText = item.transform.GetChild(2).GetComponent<Text>();
                    Text stateText = item.transform.GetChild(3).GetComponent<Text>();
                    timeText.text = dataJson[i]["created_at"];
                    priceText.text = dataJson[i]["tx_price"];

                    // States 3 and 4 get the same label; any other state leaves the prefab's own
                    // status text.
                    switch (dataJson[i]["state"].AsInt)
                    {
                        case 1:
                            stateText.text = "<color=#FF8A00FF>审核中</color>";
                            break;
                        case 2:
                            stateText.text = "<color=#009B3DFF>已打款</color>";
                            break;
                        case 3:
                            stateText.text = "<color=#D43336FF>审核未通过</color>";
                            break;
                        case 4:
                            stateText.text = "<color=#D43336FF>审核未通过</color>";
                            break;
                    }
                }
            }
            else
            {
                Debug.LogError("APIRquest Error");
            }
        });
    }

    private void OnClickCloseRecord()
    {
        MonoSingleton<AudioManager>.Instance.PlayEffectAudio("click");
        recordObj.SetActive(false);
    }

    private void OnClickRule()
    {
        MonoSingleton<AudioManager>.Instance.PlayEffectAudio("click");
        ruleObj.SetActive(true);
    }

    private void OnClickCloseRule()
    {
        MonoSingleton<AudioManager>.Instance.PlayEffectAudio("click");
        ruleObj.SetActive(false);
    }

    private void OnClickInvite()
    {
        MonoSingleton<AudioManager>.Instance.PlayEffectAudio("click");
        Dictionary<string, string> param = new Dictionary<string, string>();
        param.Add("uid", Singleton<ApplicationData>.Instance.UID);
        param.Add("from", "0");
        param.Add("qd", "1");
        APIRequest.Create("").Send(HTTPMethods.Get, "tuixy/url", param, (apiRequest, isSuccess, responseText) =>
        {

            if (isSuccess)
            {
                JSONNode jsonNode = JSON.Parse(responseText);
                JSONNode dataJson = jsonNode["data"];
                // Passes the server's link, title, description and image straight to the native
                // share call.
                NativeHelper.OnWechatShare(dataJson["url"], dataJson["share_title"], dataJson["share_desc"], dataJson["share_img"]);
            }
            else
            {
                Debug.LogError("APIRquest Error");
            }
        });
    }

    private void OnClickTixian()
    {
        MonoSingleton<AudioManager>.Instance.PlayEffectAudio("click");
        // The amount must be above 0.3, so exactly 0.3 is refused too: count 0.3 shows the dialog
        // and sends nothing. count changes only when Init's reply arrives.
        if (count <= 0.3f)
        {
            MonoSingleton<DialogPanel>.Instance.showDialog("满0.3元可提现，秒到账");
            return;
        }

        Dictionary<string, string> param = new Dictionary<string, string>();
        param.Add("uid", Singleton<ApplicationData>.Instance.UID);
        APIRequest.Create("").Send(HTTPMethods.Get, "share/fetch", param, (apiRequest, isSuccess, responseText) =>
        {

            // The body is parsed before the success check so the failure branch can show the
            // server's code.
            JSONNode jsonNode = JSON.Parse(responseText);
            if (isSuccess)
            {
                MonoSingleton<DialogPanel>.Instance.showDialog(jsonNode["message"]);

                // Refetches share/info so the balances and count reflect the withdrawal.
                Init();
            }
            else
            {
                MonoSingleton<DialogPanel>.Instance.showDialog(jsonNode["code"]);
                Debug.LogError("APIRquest Error");
            }
        });
    }

    /// <summary>
    /// Opens the friend list and loads tab type 1 to 3 into it. A tap on the tab already loaded
    /// only opens the list. Otherwise the old rows are cleared and the underline slides before the
    /// request, and a reply is used only if no newer request has been sent since.
    /// </summary>
    private void OnClickTeam(string type = "1")
    {
        MonoSingleton<AudioManager>.Instance.PlayEffectAudio("click");
        teamObj.SetActive(true);
        if (type == lasttype)
        {
            return;
        }
        if (type == "0")
        {
            type = "1";
        }
        for (int i = 0; i < teamContentTrans.childCount; i++)
        {
            Destroy(teamContentTrans.GetChild(i).gameObject);
        }
        // type minus one indexes btnList, so type must be 1, 2 or 3 here; e.g. "3" slides the line
        // to btnList[2]'s x in 0.2 seconds.
        lineObj.DOLocalMoveX(btnList[int.Parse(type) - 1].transform.localPosition.x, 0.2f);
        Dictionary<string, string> param = new Dictionary<string, string>();
        param.Add("uid", Singleton<ApplicationData>.Instance.UID);
        param.Add("type", type);
        // Each request takes the next number. A reply whose number is no longer the latest is
        // dropped, so quick tab switching cannot mix rows from two tabs.
        int request = ++teamRequest;
        APIRequest.Create("").Send(HTTPMethods.Get, "share/share_list", param, (apiRequest, isSuccess, responseText) =>
        {
            if (request != teamRequest)
            {
                return;
            }

            if (isSuccess)
            {
                JSONNode jsonNode = JSON.Parse(responseText);
                JSONNode dataJson = jsonNode["data"];
                // An empty list gets a single "no more data" tip and no footer.
                if (dataJson.Count == 0)
                {
                    GameObject tipObj = Instantiate(textTipObj, teamContentTrans);
                    tipObj.GetComponent<Text>().text = "没有更多数据";
                }
                else
                {
                    for (int i = 0; i < dataJson.Count; i++)
                    {
                        GameObject item = Instantiate(teamItem, teamContentTrans);
                        // The team prefab holds avatar, name and date under child 0, the status
                        // under child 1 and an invite button under child 2.
                        Image headImg = item.transform.GetChild(0).GetChild(0).GetComponent<Image>();
                        Text name = item.transform.GetChild(0).GetChild(1).GetComponent<Text>();
                        Text time = item.transform.GetChild(0).GetChild(2).GetComponent<Text>();
                        Text status = item.transform.GetChild(1).GetComponent<Text>();
                        Singleton<ImageLoader>.Instance.LoadImage(dataJson[i]["user_info"]["avatar"], headImg, false);
                        name.text = dataJson[i]["user_info"]["nickname"];
                        time.text = dataJson[i]["created_at"];
                        // Tab 3 rows show video progress toward activation; the other tabs show
                        // videos watched and money contributed.
                        if (type == "3")
                        {
                            status.text = "看" + dataJson[i]["kill_video"] + "个视频为你激活金额,<color=#FF530FFF>已看" + dataJson[i]["already_video"] + "个</color>";
                        }
                        else
                        {
                            status.text = "共看" + dataJson[i]["already_video"] + "个视频,有贡献的广告数" + dataJson[i]["one_video"] + "个,<color=#FF530FFF>已贡献" + dataJson[i]["one_money"] + "元</color>";

                        }
                        item.transform.GetChild(2).gameObject.SetActive(true);
                        // Listeners are cleared before adding, so each row button calls
                        // OnClickInvite once per tap.
                        item.transform.GetChild(2).GetComponent<Button>().onClick.RemoveAllListeners();
                        item.transform.GetChild(2).GetComponent<Button>().onClick.AddListener(OnClickInvite);

                    }
                    // A footer tip follows the rows, telling the user that activated balance can
                    // be withdrawn.
                    GameObject lastTipObj = Instantiate(textTipObj, teamContentTrans);
                    lastTipObj.GetComponent<Text>().text = "已激活的余额可提现（如未激活请先激活）";
                }
                // lasttype is set only after a successful reply, so a failed load can be retried
                // on the same tab.
                lasttype = type;
            }
            else
            {
                Debug.LogError("APIRquest Error");
            }
        });
    }

    private void OnClickTeamClose()
    {
        MonoSingleton<AudioManager>.Instance.PlayEffectAudio("click");
        // Only hides the list. Rows and lasttype are kept, so reopening the same tab shows the old
        // rows without a request.
        teamObj.SetActive(false);
    }
}
