using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// The one engine world all tests share, with the server stand-in on this machine answering each
/// test's own replies, and the console (logs, opened URLs, Android calls, server requests) kept.
/// </summary>
public abstract class World
{
    protected static readonly string Data = Directory.CreateTempSubdirectory("game-replies").FullName;
    private static readonly StringWriter output = new StringWriter();

    // The console writes under this writer's own lock, so reads take the same one.
    private static readonly TextWriter console = TextWriter.Synchronized(output);

    static World()
    {
        TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        int port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        GameServer.Start(Data, port);
        Environment.SetEnvironmentVariable("GAME_SERVER_URL", "http://127.0.0.1:" + port + "/");
        Console.SetOut(console);
        Player.BuildScene = Scenes.Build;
    }

    protected World()
    {
        // The last test's scene goes, and its late replies land before this test starts.
        SceneManager.LoadScene("none");
        Settle();
        Directory.Delete(Data, true);
        Directory.CreateDirectory(Data);
        lock (console)
        {
            output.GetStringBuilder().Clear();
        }
        ApplicationData.Instance.Check = 0;
        ApplicationData.Instance.UID = "";
        ApplicationData.Instance.isLogin = 0;
    }

    protected static string Output
    {
        get
        {
            lock (console)
            {
                return output.ToString();
            }
        }
    }

    protected static string Url => Environment.GetEnvironmentVariable("GAME_SERVER_URL");

    protected static void Reply(string path, string json)
    {
        string file = Path.Combine(Data, path + ".json");
        Directory.CreateDirectory(Path.GetDirectoryName(file));
        if (json == null)
        {
            File.Delete(file);
        }
        else
        {
            File.WriteAllText(file, json);
        }
    }

    /// <summary>Builds the scene at a frame's end, then runs its first frame, where its scripts start.</summary>
    protected static void Load(string scene)
    {
        SceneManager.LoadScene(scene);
        Player.RunFrame(0);
        Player.RunFrame(0);
    }

    /// <summary>Runs frames until the condition holds; fails after five seconds.</summary>
    protected static void Until(Func<bool> condition, float deltaTime = 1 / 60f)
    {
        Stopwatch watch = Stopwatch.StartNew();
        while (!condition())
        {
            Assert.True(watch.Elapsed < TimeSpan.FromSeconds(5), "timed out; output:\n" + Output);
            Player.RunFrame(deltaTime);
            Thread.Sleep(1);
        }
    }

    /// <summary>Runs frames until no request is out and no answer waits.</summary>
    protected static void Settle()
    {
        do
        {
            Player.RunFrame(0);
            Thread.Sleep(2);
        }
        while (BestHTTP.HTTPRequest.inFlight > 0 || !Player.Idle);
    }

    protected static Transform Find(string path)
    {
        return GameObject.Find("Canvas").transform.Find(path);
    }

    protected static bool Shown(string path)
    {
        return Find(path).gameObject.activeInHierarchy;
    }

    protected static void Click(string path)
    {
        Find(path).GetComponent<Button>().Click();
    }

    protected static string TextOf(string path)
    {
        return Find(path).GetComponent<Text>().text;
    }

    protected static string SpriteOf(string path)
    {
        return Find(path).GetComponent<Image>().sprite?.name;
    }

    protected static string DialogText => DialogPanel.Instance.transform.Find("Text").GetComponent<Text>().text;

    /// <summary>The main scene, past the login screen's Play as uid u1, with the home screen's replies in.</summary>
    protected static void OpenHome(int check = 0)
    {
        ApplicationData.Instance.Check = check;
        Reply("login/uid", "{\"uid\": \"u1\"}");
        Load("main");
        Click("login/Login");
        Settle();
    }
}
