/*
 * Checks that the game's requests reach a local server and that the answers come back. Each test
 * starts from a fresh world and points the game at a free loopback port where a GameServer
 * listens, and Dispose stops that server. A test calls AppControl.i.SendRequest or SendError, then
 * runs StandIn.Step so the request can complete. It then compares what server.Requests recorded
 * with what the callback, the popup and the loader show.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SimpleJSON;
using UnityEngine;
using Xunit;

public class ServerRequestTests : IDisposable
{
    private GameServer server;

    public ServerRequestTests()
    {
        World.Fresh();
        Scenes.RegisterAll();
        server = Services.Server();
    }

    public void Dispose()
    {
        server.Stop();
    }

    [Fact]
    public void ARequestSendsUserinfoAndDataAndTheAnswerReachesTheCallback()
    {
        JSONNode answer = null;
        var data = new Dictionary<string, object> { { "productId", "p1" }, { "count", 5 }, { "flag", true } };
        AppControl.i.SendRequest("index.php?api=payment&f=startPurchase", data, a => answer = a, showLoader: true);

        Assert.True(Services.Loader);
        // The loader shows while the request is pending and must be hidden again once Step has let
        // the request finish.
        StandIn.Step();

        GameServer.Request got = Assert.Single(server.Requests);
        Assert.Equal(("/api/api/index.php", "payment", "startPurchase"), (got.Path, got.Api, got.F));
        JSONNode userinfo = JSON.Parse(got.UserInfo);
        Assert.Equal(new[] { "env", "os", "language", "app_id", "uuid", "premium", "device_string", "app_version" }, userinfo.AsObject.Keys);
        Assert.Equal(("live", "android", "0", "1"), ((string)userinfo["env"], (string)userinfo["os"], (string)userinfo["premium"], (string)userinfo["app_version"]));
        Assert.Equal(SystemInfo.deviceUniqueIdentifier, (string)userinfo["uuid"]);
        // Every data value arrives as a string, so the int 5 becomes "5" and the bool true becomes
        // "True".
        Assert.Equal("{\"productId\":\"p1\",\"count\":\"5\",\"flag\":\"True\"}", got.Data);
        Assert.Equal(got.Answer, answer.ToString());
        Assert.Equal(32, ((string)answer["data"]["pay_hash"]).Length);
        Assert.False(Services.Loader);
        Assert.Null(AppControl.i.GetComponent<NetworkWWW>());
        Assert.Empty(StandIn.Errors);
    }

    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void WithNothingListeningTheCallbackGetsNull(bool showError)
    {
        // Points the game at another free port with nothing listening, so the constructor's server
        // keeps running but gets no request, which the last assertion checks.
        Services.Server(listen: false);
        JSONNode answer = JSON.Parse("{}");
        AppControl.i.SendRequest("index.php?api=payment&f=startPurchase", null, a => answer = a, showLoader: true, showError: showError);
        StandIn.Step();

        Assert.Null((object)answer);
        Assert.Equal(showError ? LocaleModel.i.GetText("connection_error") : null, Services.PopupText);
        Assert.False(Services.Loader);
        Assert.Empty(server.Requests);
    }

    [Fact]
    public void SendErrorArrivesAtTheServer()
    {
        AppControl.i.SendError("it broke");
        StandIn.Step();

        GameServer.Request got = Assert.Single(server.Requests);
        Assert.Equal(("error", "sendError", "{\"error\":\"it broke\"}"), (got.Api, got.F, got.Data));
    }
}
