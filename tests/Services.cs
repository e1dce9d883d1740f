using System;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using SimpleJSON;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The Popup and Loading prefabs with the fields their scripts read, and the game server stand-in
/// on a free loopback port that GAME_SERVER_URL points at.
/// </summary>
public static class Services
{
    public static void RegisterPopupAndLoading()
    {
        GameObject popup = StandIn.NewPrefab("Popup");
        GameObject box = Child(popup, "PopupObject"), container = Child(box, "Container");
        GameObject text = Child(container, "Text"), close = Child(container, "Close"), no = Child(container, "No"), yes = Child(container, "Yes");
        box.AddComponent<Image>();
        Popup p = popup.AddComponent<Popup>();
        p.popupObject = box; p.popupContainer = container; p.popupText = text.AddComponent<TextMeshProUGUI>();
        p.closeButton = close.AddComponent<Button>(); p.negativeButton = no.AddComponent<Button>(); p.positiveButton = yes.AddComponent<Button>();
        StandIn.RegisterAsset("Prefabs/Popup", popup);

        GameObject loading = StandIn.NewPrefab("Loading");
        GameObject panel = Child(loading, "Container"), icon = Child(panel, "Icon");
        Loading l = loading.AddComponent<Loading>();
        l.Container = panel; l.LoadingIcon = icon;
        StandIn.RegisterAsset("Prefabs/Loading", loading);
    }

    static GameObject Child(GameObject parent, string name)
    {
        GameObject g = new GameObject(name);
        g.transform.SetParent(parent.transform);
        return g;
    }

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
