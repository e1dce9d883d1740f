/*
 * Wraps Unity Ads in a singleton that is built on first use of UnityAds.i. Building it initializes
 * the SDK with the Android game id, with test mode on only in the dev environment. Initialization
 * is skipped when the platform is unsupported, when the id is empty, or when the SDK is already
 * initialized. Both play methods store one callback and show a placement, and HandleAdResult turns
 * the outcome into true only for a finished view.
 */
using UnityEngine;
using System;
using UnityEngine.Advertisements;

public class UnityAds
{
	/// <summary>
	/// Placement ids, passed to both Advertisement.Show and Advertisement.IsReady.
	/// </summary>
	public const string ZONEID_INCENTIVIZED = "rewardedVideo";
	public const string ZONEID_INTERSTITIAL = "video";
	public string gameId;
	/// <summary>
	/// Both play methods share this one callback. A second play call made before the first result
	/// arrives replaces it.
	/// </summary>
	private System.Action<bool> callback;
	static UnityAds instance;

	// Use this for initialization
	UnityAds ()
	{
		Init ();
	}

	public static UnityAds i
	{
		get { if(instance == null) { instance = new UnityAds();} return instance; }
	}

	public string iosGameId = "YOUR_UNITY_ADS_IOS_GAME_ID";
	public string androidGameId = "YOUR_UNITY_ADS_ANDROID_GAME_ID";
	public bool enableTestMode = true;

	void Init(){

		// Field initializers run before the constructor body, so androidGameId is already set
		// here, even though it is declared below the constructor. This id is used on every
		// platform.
		gameId = androidGameId;

		if(AppControl.i.env == AppControl.Environment.dev){
			// This overrides the initializer value of true, so test mode follows the environment
			// only.
			enableTestMode = true;
		}else{
			enableTestMode = false;
		}

		if (!Advertisement.isSupported){
			if(AppControl.i.env == AppControl.Environment.dev){
				Debug.Log("Unable to initialize Unity Ads. Platform not supported.");
			}
			return;
		}

		if (string.IsNullOrEmpty (gameId)){
			if(AppControl.i.env == AppControl.Environment.dev){
				Debug.Log("Failed to initialize Unity Ads. Game ID is null or empty.");
			}
			return;
		}

		// This guard keeps a second initialization from running when the SDK was already started.
		if (Advertisement.isInitialized)
		{
			if(AppControl.i.env == AppControl.Environment.dev){
				Debug.Log("Unity Ads is already initialized.");
			}
			return;
		}
			
		if(AppControl.i.env == AppControl.Environment.dev){
			Debug.Log(string.Format("Initialize Unity Ads using Game ID {0} with Test Mode {1}.",
				gameId, enableTestMode ? "enabled" : "disabled"));
		}
		Advertisement.Initialize(gameId, enableTestMode);
	}

	public void PlayIncentivizedAd(System.Action<bool> cb = null)
	{
		this.callback = cb;
		// HandleAdResult receives the outcome of this show.
		var options = new ShowOptions{resultCallback = HandleAdResult};
		Advertisement.Show(ZONEID_INCENTIVIZED, options);
	}

	public void PlayInterstitialAd(System.Action<bool> cb = null)
	{
		this.callback = cb;
		var options = new ShowOptions{resultCallback = HandleAdResult};
		Advertisement.Show(ZONEID_INTERSTITIAL, options);
	}

	/// <summary>
	/// The parameter defaults to true, which checks the rewarded placement.
	/// </summary>
	public bool AdAvailable (bool isIncentivized = true)
	{
		if (isIncentivized) {
			return Advertisement.IsReady (ZONEID_INCENTIVIZED);
		} else {
			return Advertisement.IsReady (ZONEID_INTERSTITIAL);
		}
	}

	private void HandleAdResult(ShowResult result)
	{
		switch(result){
		
		// Only Finished reports true. Skipped and Failed both report false, so a skipped rewarded
		// video gives cb(false). Each callback runs before its log line.
		case ShowResult.Finished:
			if (this.callback != null) {
				this.callback (true);
			}
			if(AppControl.i.env == AppControl.Environment.dev){
				Debug.Log("Video completed. Offer a reward to the player.");
			}
			break;
		case ShowResult.Skipped:
			if (this.callback != null) {
				this.callback (false);
			}
			if(AppControl.i.env == AppControl.Environment.dev){
				Debug.LogWarning("Video was skipped.");
			}
			break;
		case ShowResult.Failed:
			if (this.callback != null) {
				this.callback (false);
			}
			if(AppControl.i.env == AppControl.Environment.dev){
				Debug.LogError("Video failed to show.");
			}
			break;
		}
	}
}
