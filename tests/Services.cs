using System;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using SimpleJSON;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The game server stand-in on a free loopback port that GAME_SERVER_URL points at, and what the
/// tests read of the popup and the loader.
/// </summary>
public static class Services
{
    /// <summary>Points the game at a free loopback port; starts the server stand-in there unless listen is false.</summary>
    public static GameServer Server(bool listen = true)
    {
        TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        int port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        Environment.SetEnvironmentVariable("GAME_SERVER_URL", "http://127.0.0.1:" + port + "/api/api/");
        if (!listen) return null;
        GameServer server = new GameServer();
        server.Start("http://127.0.0.1:" + port + "/");
        return server;
    }

    /// <summary>The decoded data of the requests the server got for f.</summary>
    public static JSONNode[] Sent(this GameServer server, string f) =>
        server.Requests.Where(r => r.F == f).Select(r => JSON.Parse(r.Data)).ToArray();

    public static string PopupText => Popup.i.popupObject.activeSelf ? Popup.i.popupText.text : null;
    public static bool Loader => Loading.i.Container.activeSelf;
}
