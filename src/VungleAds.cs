using UnityEngine;
using System.Collections.Generic;

public class VungleAds
{
    /*
	 * The Vungle App IDs for the app.
	 */
	public const string VUNGLE_ANDROID = "YOUR_VUNGLE_ANDROID_APP_ID";
	public const string VUNGLE_IOS = "YOUR_VUNGLE_IOS_APP_ID";
	public const string VUNGLE_WNP = "";
    /// <summary>
    /// The two option sets differ only in the "incentivized" flag.
    /// </summary>
    internal Dictionary<string, object> optionsIncentivized;
    internal Dictionary<string, object> optionsInterstitial;
    private System.Action<bool> callback;
    static VungleAds instance;

    private VungleAds()
    {
        Init();
    }
    
    public static VungleAds i
    {
        get { if (instance == null) { instance = new VungleAds(); } return instance; }
    }

    void Init()
    {
        //VUNGLE
        optionsIncentivized = new Dictionary<string, object>();
        optionsIncentivized.Add("incentivized", true);
        optionsInterstitial = new Dictionary<string, object>();
        optionsInterstitial.Add("incentivized", false);

        Vungle.init(VUNGLE_ANDROID, VUNGLE_IOS, string.Empty);
        // Subscribes to the plugin events and resumes the plugin.
        Enable();
    }

    public bool AdAvailable()
    {
        // One check covers both ad kinds. It does not tell rewarded from interstitial.
        return Vungle.isAdvertAvailable();
    }

    public void PlayIncentivizedAd(System.Action<bool> cb = null)
    {
        this.callback = cb;
        // Each play replaces the stored callback, so only the latest caller is told the result.
        Vungle.playAdWithOptions(optionsIncentivized);
    }

    public void PlayInterstitialAd(System.Action<bool> cb = null)
    {
        this.callback = cb;
        Vungle.playAdWithOptions(optionsInterstitial);
    }


    /*
	 * Enable the component. You may have called Disable() earlier, so call Enable() before showing an ad.
	 */
    public void Enable()
    {
        // Handlers are added on every call. Pair each Enable with a Disable, or events will fire
        // more than once.
        Vungle.onAdStartedEvent += onAdStartedEvent;
        Vungle.onAdFinishedEvent += onAdFinishedEvent;

        Vungle.onResume();
    }

    /* 
	 * Unsubscribes from the plugin events and pauses it
	 */
    public void Disable()
    {
        Vungle.onAdStartedEvent -= onAdStartedEvent;
        Vungle.onAdFinishedEvent -= onAdFinishedEvent;

        Vungle.onPause();
    }

    /*
	 * Callback fires when advert starts
	 */
    private void onAdStartedEvent()
    {
        if (AppControl.i.env == AppControl.Environment.dev)
        {
            Debug.Log("onAdStartedEvent");
        }
    }

    /*
	 * Callback fires when advert is finished
	 * Warns how long an advert was played, and how long it is in seconds
	 * Also indicates whether you should reward the user for watching the advert.
	 */
    private void onAdFinishedEvent(AdFinishedEventArgs arg)
    {
        if (AppControl.i.env == AppControl.Environment.dev)
        {
            Debug.Log("onAdFinishedEvent. watched: " + arg.TimeWatched + ", length: " + arg.TotalDuration + ", isCompletedView: " + arg.IsCompletedView);
        }
        if (this.callback != null)
        {
            // Only a completed view counts as watched. A partly watched ad gives false.
            if (arg.IsCompletedView)
            {
                this.callback(true);
            }
            else
            {
                this.callback(false);
            }
        }
    }
}
