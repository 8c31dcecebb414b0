using System;
using System.Collections.Generic;
using System.Linq;
using BestHTTP;

/// <summary>
/// A request to the game's server, whose address is the environment variable GAME_SERVER_URL, else
/// the game's own server.
/// </summary>
public class APIRequest
{
    private const string GameServer = "http://apigame.example/";

    private string host;

    /// <summary>
    /// An empty host means the game's server.
    /// </summary>
    public static APIRequest Create(string host)
    {
        return new APIRequest { host = host == "" ? Environment.GetEnvironmentVariable("GAME_SERVER_URL") ?? GameServer : host };
    }

    /// <summary>
    /// The parameters go in the query string; the callback gets the response's success and text.
    /// </summary>
    public void Send(HTTPMethods method, string path, Dictionary<string, string> parameters, Action<APIRequest, bool, string> callback)
    {
        string query = string.Join("&", parameters.Select(p => p.Key + "=" + Uri.EscapeDataString(p.Value ?? "")));
        Uri uri = new Uri(host.TrimEnd('/') + "/" + path + (query == "" ? "" : "?" + query));
        new HTTPRequest(uri, method, (request, response) => callback(this, response.IsSuccess, response.DataAsText)).Send();
    }
}
