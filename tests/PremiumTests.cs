/*
 * Runs premium purchases and restores through IAPPurchaser against a GameServer, checking the
 * callback result, the stored Premium setting, the popup and loader, and the requests sent to the
 * server. A new server is created for each test and Dispose stops it again. Purchases finish only
 * after frames are run, so the helper runs three of them before any result is read.
 */
using System;
using System.Linq;
using System.Text;
using SimpleJSON;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

public class PremiumTests : IDisposable
{
    private GameServer server;
    /// <summary>
    /// Null means the purchase callback was never called; true or false is the last value it
    /// passed.
    /// </summary>
    private bool? result;

    public PremiumTests()
    {
        World.Fresh();
        Scenes.RegisterAll();
        server = Services.Server();
    }

    public void Dispose()
    {
        server.Stop();
    }

    private void Buy()
    {
        IAPPurchaser.i.InitPurchase(IAPPurchaser.IAP_ID.premium, ok => result = ok);
        // The purchase completes over later frames; three are run before the result is read.
        StandIn.RunFrames(3);
    }

    private int Premium => (int)SettingsModel.i.GetField("Premium");

    [Fact]
    public void APaidPurchaseUnlocksPremiumAndReportsTheReceipt()
    {
        UnityPurchasing.StandInPays = true;
        IAPPurchaser.i.InitPurchase(IAPPurchaser.IAP_ID.premium, ok => result = ok);
        // A second purchase started while the first is pending inverts its result; result ending
        // true shows that this callback never reports a success.
        IAPPurchaser.i.InitPurchase(IAPPurchaser.IAP_ID.premium, ok => result = !ok);
        StandIn.RunFrames(3);

        Assert.True(result);
        Assert.False(Services.Loader);
        JSONNode start = JSON.Parse(Assert.Single(server.Requests, r => r.F == "startPurchase").Answer);
        JSONNode verify = Assert.Single(server.Sent("verifyReceipt"));
        // The receipt is tied to the purchase by the pay_hash from the startPurchase answer.
        Assert.Equal((string)start["data"]["pay_hash"], (string)verify["pay_hash"]);
        // The receipt is sent base64-encoded JSON, and its TransactionID must match the one sent
        // alongside it.
        JSONNode receipt = JSON.Parse(Encoding.UTF8.GetString(Convert.FromBase64String(verify["receipt"])));
        Assert.Equal((string)receipt["TransactionID"], (string)verify["TransactionID"]);
        Assert.Empty(StandIn.Errors);

        // After a restart Premium is still 1, so the unlock is saved and not only held in memory.
        World.Restart();
        Assert.Equal(1, Premium);
    }

    [Theory]
    [InlineData(false, null, "OnPurchaseFailed")]
    [InlineData(true, null, "ServerCancelled")]
    [InlineData(false, "{\"Store\":\"GooglePlay\",\"Payload\":\"forged\"}", "security_error")]
    public void AFailedPurchaseReportsItsStatusAndLeavesPremiumLocked(bool serverRefuses, string forgedReceipt, string status)
    {
        server.RefusePurchases = serverRefuses;
        UnityPurchasing.StandInForgedReceipt = forgedReceipt;
        Buy();

        Assert.False(result);
        Assert.Equal(LocaleModel.i.GetText("buy_error"), Services.PopupText);
        Assert.Equal(0, Premium);
        Assert.False(Services.Loader);
        JSONNode sent = Assert.Single(server.Sent("setPurchaseStatus"));
        Assert.Equal(status, (string)sent["pay_status"]);
        // When the server refused, there is no startPurchase answer with a pay_hash to compare
        // against.
        if (!serverRefuses)
            Assert.Equal((string)JSON.Parse(server.Requests[0].Answer)["data"]["pay_hash"], (string)sent["pay_hash"]);
        Assert.Equal(forgedReceipt != null, server.Requests.Any(r => r.F == "sendError"));
        Assert.Empty(StandIn.Errors);
    }

    [Fact]
    public void WithoutBillingPurchaseAndRestoreAreUnavailable()
    {
        UnityPurchasing.StandInAvailable = false;
        IAPPurchaser.i.InitPurchase(IAPPurchaser.IAP_ID.premium, ok => result = ok);
        Assert.Equal(LocaleModel.i.GetText("iap_unavailable"), Services.PopupText);
        // The popup is hidden so the assert below shows that the restore attempt brings it up
        // again.
        Popup.i.popupObject.SetActive(false);
        IAPPurchaser.i.InitRestore(ok => result = ok);
        StandIn.RunFrames(3);

        Assert.Equal(LocaleModel.i.GetText("iap_unavailable"), Services.PopupText);
        Assert.Null(result);
        Assert.Empty(server.Requests);
    }

    [Theory]
    [InlineData(RuntimePlatform.IPhonePlayer, true)]
    [InlineData(RuntimePlatform.Android, false)]
    public void ARestoreUnlocksAPaidPurchaseOnApplePlatformsOnly(RuntimePlatform platform, bool restores)
    {
        StandIn.Platform = platform;
        UnityPurchasing.StandInPays = true;
        Buy();
        // Premium is locked again and the result cleared, so anything set afterwards comes from
        // the restore alone.
        SettingsModel.i.SetField("Premium", 0);
        result = null;

        IAPPurchaser.i.InitRestore(ok => result = ok);

        // On Android the restore neither calls back nor shows a popup, and Premium stays 0.
        Assert.Equal(restores ? true : null, result);
        Assert.Equal(restores ? 1 : 0, Premium);
        Assert.Equal(restores ? LocaleModel.i.GetText("restore_successful") : null, Services.PopupText);
        Assert.False(Services.Loader);
        Assert.Empty(StandIn.Errors);
    }
}
