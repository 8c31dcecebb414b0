/*
 * Checks the start scene for each of three server replies to core/a. For each one, the slider's
 * label shows loading progress, reaches 100% once the login screen exists, and
 * ApplicationData.Check ends at the expected value.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class LoadingTests : World
{
    [Fact]
    public void FillsTheBarTakesCheckFromTheServerAndSwitchesToMain()
    {
        // A null reply deletes the reply file, so the request fails and Check stays at the seeded
        // 7.
        foreach ((string reply, int check) in new[] { ("{\"a\": 1, \"b\": 2}", 0), ("{\"a\": 1, \"b\": 3}", 1), (null, 7) })
        {
            Reply("core/a", reply);
            // Seeding 7, a value no case expects from a reply, lets the wait below notice when the
            // reply has been applied.
            ApplicationData.Instance.Check = 7;
            Load("start");
            Text progress = Find("Slider/Text").GetComponent<Text>();
            Until(() => progress.text != null);
            Assert.Matches("^加载中\\.\\.\\.[0-9]+%$", progress.text);
            // Either Check changes or, with no reply, the request error is logged; both end the
            // wait.
            Until(() => ApplicationData.Instance.Check != 7 || Output.Contains("APIRquest Error"));
            // A 0.1 frame delta moves scene time along faster than the default sixtieth.
            Until(() => GameObject.Find("Canvas/login") != null, 0.1f);
            Assert.Equal("加载中...100%", progress.text);
            Assert.True(check == ApplicationData.Instance.Check, Output);
        }
    }
}
