/*
 * Shows a loading bar that a tween fills over two seconds and then loads the "main" scene.
 * Meanwhile a GET to "core/a" sets the shared Check flag on ApplicationData. The scene change does
 * not wait for that reply, and a failed request only logs.
 */
using System.Collections.Generic;
using BestHTTP;
using DG.Tweening;
using SimpleJSON;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class HomeScene : MonoBehaviour
{
    private Slider slider;
    private Text text;

    private void Awake()
    {
        Application.targetFrameRate = 60;
    }

    void Start()
    {
        OnCheck();
        slider = transform.Find("Slider").GetComponent<Slider>();
        text = transform.Find("Slider/Text").GetComponent<Text>();
        // The tween moves the slider from its current value to 1 over 2 seconds; the scene loads
        // only when it completes.
        slider.DOValue(1, 2).OnComplete(() => { SceneManager.LoadScene("main"); });
    }

    public void ShowProcess()
    {
        // Truncates the 0–1 slider value to a whole percent, e.g. 0.456 gives 45.
        text.text = "加载中..." + (int)(slider.value * 100) + "%";
    }

    void OnCheck()
    {
        Dictionary<string, string> parames = new Dictionary<string, string>();
        APIRequest.Create("").Send(HTTPMethods.Get, "core/a", parames, (apiRequest, isSuccess, responseText) =>
        {
            if (isSuccess)
            {
                JSONNode jsonNode = JSON.Parse(responseText);
                JSONNode dataJson = jsonNode["data"];
                // Check becomes 0 only when data.a is 1 and data.b is 2 together; any other values
                // give 1.
                if (dataJson["a"].AsInt == 1 && dataJson["b"].AsInt == 2)
                {
                    Singleton<ApplicationData>.Instance.Check = 0;
                }
                else
                {
                    Singleton<ApplicationData>.Instance.Check = 1;
                }
            }
            else
            {
                Debug.LogError("APIRquest Error");
            }
        });
    }
}
