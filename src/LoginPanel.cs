/*
 * Login screen that picks its layout from the Check flag, then either opens the home panel
 * directly or runs a WeChat login first. The WeChat path sends the stored uid to "login/uid" and
 * stores the uid the server returns. It then starts the native login and registers a callback that
 * marks the user logged in and swaps this panel for its sibling "home". Two inspector buttons open
 * the terms and privacy pages.
 */
using System.Collections.Generic;
using BestHTTP;
using SimpleJSON;
using UnityEngine;
using UnityEngine.UI;

public class LoginPanel : MonoBehaviour
{
    private Button wxLoginBtn;
    private Button playBtn;
    public Button btn1;
    public Button btn2;
    // Start is called before the first frame update
    void Start()
    {
        wxLoginBtn = transform.Find("wxLogin").GetComponent<Button>();
        playBtn = transform.Find("Login").GetComponent<Button>();

        // Check 1 hides the WeChat button and moves the play button up into its place; any other
        // value shows both buttons at their lower positions.
        if (Singleton<ApplicationData>.Instance.Check == 1)
        {
            wxLoginBtn.gameObject.SetActive(false);
            playBtn.transform.localPosition = new Vector3(0, -370, 0);
        }
        else
        {
            wxLoginBtn.gameObject.SetActive(true);
            playBtn.transform.localPosition = new Vector3(0, -527.5f, 0);
        }

        wxLoginBtn.onClick.AddListener(OnClickWxLoginBtn);
        playBtn.onClick.AddListener(OnClickPlayBtn);

        btn1.onClick.AddListener(() =>
        {
            MonoSingleton<AudioManager>.Instance.PlayEffectAudio("click");
            Application.OpenURL("http://apigame.example/xiaoxiaole_az/web/fuwutiaokuan?app=%E5%85%A8%E6%B0%91%E7%88%B1%E7%AD%94%E9%A2%98");
        });

        btn2.onClick.AddListener(() =>
        {
            MonoSingleton<AudioManager>.Instance.PlayEffectAudio("click");
            Application.OpenURL("http://apigame.example/xiaoxiaole_az/web/app_privacy_policy?app=%E5%85%A8%E6%B0%91%E7%88%B1%E7%AD%94%E9%A2%98&gs=");
        });


    }

    private void OnClickWxLoginBtn()
    {
        MonoSingleton<AudioManager>.Instance.PlayEffectAudio("click");
        Dictionary<string, string> param = new Dictionary<string, string>();
        param.Add("uid", Singleton<ApplicationData>.Instance.UID);
        APIRequest.Create("").Send(HTTPMethods.Get, "login/uid", param, (apiRequest, isSuccess, responseText) =>
        {

            if (isSuccess)
            {
                JSONNode jsonNode = JSON.Parse(responseText);
                JSONNode dataJson = jsonNode["data"];
                Singleton<ApplicationData>.Instance.UID = dataJson["uid"];
                NativeHelper.OnWeChatLogin();
                // The callback is assigned with =, so it replaces any earlier one, and repeated
                // taps leave only the latest.
                MonoSingleton<NativeHelperCallBack>.Instance.onWechatLoginAction = delegate ()
                {
                    Singleton<ApplicationData>.Instance.isLogin = 1;
                    transform.gameObject.SetActive(false);
                    // "home" is found by name under the same parent, so this panel and home must
                    // stay siblings.
                    transform.parent.Find("home").gameObject.SetActive(true);
                };
            }
            else
            {
                Debug.LogError("APIRquest Error");
            }
        });
    }

    private void OnClickPlayBtn()
    {
        MonoSingleton<AudioManager>.Instance.PlayEffectAudio("click");
        // Skips the server and native login entirely, so isLogin keeps whatever value it had.
        transform.gameObject.SetActive(false);
        transform.parent.Find("home").gameObject.SetActive(true);
    }
}
