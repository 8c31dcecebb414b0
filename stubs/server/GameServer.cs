// Stand-in for the game's server (not rebuilt): a small HTTP server on 127.0.0.1 that answers each
// path with the JSON file of that name under its data folder, in the envelope
// {"code":200,"message":"ok","data":...}; other files of the folder (the avatars' PNG) go out as
// they are, and a path with no file gets 404 with a JSON body that has its code.
// Run: dotnet run --project stubs/server -- [data folder] [port]
using System;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

public static class GameServer
{
    public static HttpListener Start(string dataFolder, int port)
    {
        HttpListener listener = new HttpListener();
        listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
        listener.Start();
        Task.Run(async () =>
        {
            while (listener.IsListening)
            {
                Answer(await listener.GetContextAsync(), dataFolder);
            }
        });
        return listener;
    }

    private static void Answer(HttpListenerContext context, string dataFolder)
    {
        string path = context.Request.Url.AbsolutePath.Trim('/');
        string file = Path.Combine(dataFolder, path);
        Console.WriteLine("server " + context.Request.HttpMethod + " " + context.Request.Url.PathAndQuery);
        byte[] body;
        if (path != "" && File.Exists(file))
        {
            body = File.ReadAllBytes(file);
        }
        else if (File.Exists(file + ".json"))
        {
            body = Encoding.UTF8.GetBytes("{\"code\":200,\"message\":\"ok\",\"data\":" + File.ReadAllText(file + ".json") + "}");
        }
        else
        {
            context.Response.StatusCode = 404;
            body = Encoding.UTF8.GetBytes("{\"code\":404,\"message\":\"no reply for " + path + "\"}");
        }
        context.Response.OutputStream.Write(body, 0, body.Length);
        context.Response.Close();
    }

    private static void Main(string[] args)
    {
        string dataFolder = args.Length > 0 ? args[0] : Path.Combine("stubs", "server", "data");
        int port = args.Length > 1 ? int.Parse(args[1]) : 8765;
        Start(dataFolder, port);
        Console.WriteLine("server listening on http://127.0.0.1:" + port + "/ with " + dataFolder);
        Thread.Sleep(Timeout.Infinite);
    }
}
