// The host that does the engine's part: it builds the scenes, runs frames at the frame rate the game
// sets and passes typed commands on:
//   click PATH      touches the button at PATH (as "Canvas/login/Login")
//   wait SECONDS    runs frames for that long
//   show [PATH]     prints the active objects under PATH with their texts and sprites
//   quit
using System;
using System.Globalization;
using System.Threading;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

Player.BuildScene = Scenes.Build;
SceneManager.LoadScene("start");
Player.RunFrame(0);
string line;
while ((line = Console.ReadLine()) != null)
{
    string[] words = line.Trim().Split(' ', 2);
    string argument = words.Length > 1 ? words[1] : "";
    GameObject target = argument == "" ? null : GameObject.Find(argument);
    switch (words[0])
    {
        case "click" when target is object && target.TryGetComponent(out Button button):
            button.Click();
            break;
        case "wait":
            int rate = Application.targetFrameRate > 0 ? Application.targetFrameRate : 30;
            for (int i = (int)(float.Parse(argument, CultureInfo.InvariantCulture) * rate); i > 0; i--)
            {
                Player.RunFrame(1f / rate);
                Thread.Sleep(1000 / rate);
            }
            break;
        case "show" when target is object:
            Show(target.transform, "");
            break;
        case "show" when argument == "":
            foreach (string root in new[] { "Canvas", "DialogPanel" })
            {
                if (GameObject.Find(root) is GameObject found)
                {
                    Show(found.transform, "");
                }
            }
            break;
        case "quit":
            return;
        default:
            Console.WriteLine("no such command or object: " + line + " (click PATH, wait SECONDS, show [PATH], quit)");
            break;
    }
}

static void Show(Transform transform, string indent)
{
    GameObject go = transform.gameObject;
    string text = go.TryGetComponent(out Text label) ? " \"" + label.text + "\"" : "";
    string sprite = go.TryGetComponent(out Image image) && image.sprite is object ? " [" + image.sprite.name + "]" : "";
    Console.WriteLine(indent + go.name + text + sprite + (go.TryGetComponent(out Button _) ? " (button)" : ""));
    for (int i = 0; i < transform.childCount; i++)
    {
        if (transform.GetChild(i).gameObject.activeSelf)
        {
            Show(transform.GetChild(i), indent + "  ");
        }
    }
}
