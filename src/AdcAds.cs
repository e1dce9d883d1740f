using UnityEngine;
using System.Collections.Generic;


/// <summary>
/// Singleton MonoBehaviour built from a Resources prefab. It survives scene loads.
/// </summary>
public class AdcAds : MonoBehaviour
{
	public const string AppId = "YOUR_ADCOLONY_APP_ID";

	private static AdcAds instance;
	/// <summary>
	/// Only one callback is held, so each ShowVideoAd replaces the previous one.
	/// </summary>
	private System.Action<bool> callback;

	/// <summary>
	/// Keys are stored lower-case.
	/// </summary>
	public Dictionary<string, ADCVideoZone> videoZones = new Dictionary<string, ADCVideoZone> ();

	public AdcAds ()
	{ 
	}

	public static AdcAds i
	{
		get {
			if (instance == null) {
				// Instantiate runs the prefab's Awake at once, and Awake sets instance, so the
				// getter returns the new object.
				GameObject adcManager = Instantiate(Resources.Load("Prefabs/AdcManager",
					typeof(GameObject))) as GameObject;
				adcManager.name = "AdcManager";
			}
			return instance; 
		}
		set { instance = value; }
	}

	// Use this for initialization
	void Awake ()
	{
		if (instance == null) {
			DontDestroyOnLoad (this.gameObject);
			// instance must be set before Init. Init reaches the dictionary through i, and while
			// instance is null that would instantiate another prefab.
			instance = this;
			Init ();
		}else if(instance != this) {
			// A second copy, for example from a reloaded scene, removes itself. This keeps a
			// single set of AdColony handlers.
			Destroy(this.gameObject);
		}
	}

	void Init ()
	{
		// Zones must be added before Configure, because Configure receives the zone id array.
		AddZoneToManager("VideoZone1", "YOUR_ADCOLONY_ZONE_ID",
			ADCVideoZoneType.Interstitial);		
		AdColony.Configure("1.0", AppId, 
			GetVideoZoneIdsAsStringArray());
		Enable ();
	}

	/// <summary>
	/// Each call adds the handlers again. Calling it twice without Disable makes every event fire
	/// twice.
	/// </summary>
	public void Enable ()
	{
		AdColony.OnVideoStarted += OnVideoStarted; 					// VIDEO AD PADDED - onVideoStarted()
		AdColony.OnVideoFinished += OnVideoFinished; 				// VIDEO AD PADDED - onVideoFinished()
		AdColony.OnVideoFinishedWithInfo += OnVideoFinishedWithInfo;		// All Ad Formats - onVideoFinishedWithInfo()
		AdColony.OnV4VCResult += OnV4VCResult; 						// REWARD PADDED - onV4VCResult()
		AdColony.OnAdAvailabilityChange += OnAdAvailabilityChange; 	// VIDEO AD PADDED - onAdAvailabilityChange()
	}

	public void Disable ()
	{
		AdColony.OnVideoStarted -= OnVideoStarted; 					// VIDEO AD PADDED - onVideoStarted()
		AdColony.OnVideoFinished -= OnVideoFinished; 				// VIDEO AD PADDED - onVideoFinished()
		AdColony.OnVideoFinishedWithInfo -= OnVideoFinishedWithInfo;		// All Ad Formats - onVideoFinishedWithInfo()
		AdColony.OnV4VCResult -= OnV4VCResult; 						// REWARD PADDED - onV4VCResult()
		AdColony.OnAdAvailabilityChange -= OnAdAvailabilityChange; 	// VIDEO AD PADDED - onAdAvailabilityChange()
	}

	public void Pause ()
	{
	}

	public void Resume ()
	{
	}

	public bool AdAvailable (bool isIncentivized = false)
	{
		// Any exception gives false. For example, an unknown zone key returns null, and reading
		// zoneId then throws.
		try { 
			if (isIncentivized) {
				return AdColony.IsV4VCAvailable (GetVideoZoneObjectByKey ("VideoZone1").zoneId);
			} else {
				return AdColony.IsVideoAvailable (GetVideoZoneObjectByKey ("VideoZone1").zoneId);
			}
		} catch (System.Exception) {
			return false;
		}
	}



	#region AdColony Delegates

	// ---------------------------------------
	// AdColony Delegate events

	/// <summary>
	/// Raises the video started event.
	/// </summary>
	void OnVideoStarted()
	{
		Pause ();
	}

	/// <summary>
	/// Raises the video finished event.
	/// </summary>
	/// <param name='adWasShown'>
	/// If true,the ad completed successfully.
	/// </param>
	void OnVideoFinished(bool adWasShown)
	{
		if(AppControl.i.env == AppControl.Environment.dev){
			Debug.Log ("On Video Finished, and Ad was shown: " + adWasShown);
		}
		Resume ();
		if (this.callback != null) {
			this.callback (adWasShown);
		}
	}

	/// <summary>
	/// Raises the video finished with info event.
	/// </summary>
	/// <param name='ad'>
	/// Information about the ad video shown.
	/// </param>
	void OnVideoFinishedWithInfo (AdColonyAd ad)
	{
		if(AppControl.i.env == AppControl.Environment.dev){
			Debug.Log ("On Video Finished With Info, ad Played: " + ad.toString ());
		}

		if (ad.iapEnabled) { // Notify AdColony when an IAP has occurred
			AdColony.NotifyIAPComplete ("ProductID", "TransactionID", null, 0, 1);
		}
		Resume ();
	}

	/// <summary>
	/// Raises the V4VC result event.
	/// </summary>
	/// <param name='success'>
	/// If the reward was successful.
	/// </param>
	/// <param name='name'>
	/// Name of the currency.
	/// </param>
	/// <param name='amount'>
	/// The amount rewarded.
	/// </param>
	void OnV4VCResult (bool success, string name, int amount)
	{
		// Only logged. The caller's bool comes from OnVideoFinished, not from this result.
		if (success) {
			if(AppControl.i.env == AppControl.Environment.dev){
				Debug.Log ("V4VC SUCCESS: name = " + name + ", amount = " + amount);
			}
		} else {
			if(AppControl.i.env == AppControl.Environment.dev){
				Debug.LogWarning ("V4VC FAILED!");
			}
		}
	}

	/// <summary>
	/// Raises the ad availability change event.
	/// </summary>
	/// <param name='avail'>
	/// Whether an ad is now available.
	/// </param>
	/// <param name='zoneId'>
	/// the zone identifier of the ad.
	/// </param>
	void OnAdAvailabilityChange (bool avail, string zoneId)
	{

		if(AppControl.i.env == AppControl.Environment.dev){
			Debug.Log ("Ad Availability Changed to available=" + avail + " In zone: " + zoneId);
		}
	}


	#endregion AdColony SDK Delegates
			

	#region AdColony Zone Manager

	public static void ResetADCAdManagerZones ()
	{
		GetVideoZonesDictionary ().Clear ();
	}

	public static void AddZoneToManager (string zoneKey, string zoneId, 
		ADCVideoZoneType videoZoneType)
	{
		// Lower-casing makes keys case-insensitive, so "VideoZone1" and "videozone1" name the same
		// zone.
		zoneKey = zoneKey.ToLower ();
		// On a duplicate key the existing entry is kept and the new zone id is dropped. Only a dev
		// warning is written.
		if (ContainsZoneKey (zoneKey)) {
			if(AppControl.i.env == AppControl.Environment.dev){
				Debug.LogWarning ("The ad manager overwrote the previous video zoneId: " + 
					GetZoneIdByKey (zoneKey) + " for the video zone named " + zoneKey + 
					" with the new video zoneId of: " + zoneId);
			}
			return;
		} else {
			if(AppControl.i.env == AppControl.Environment.dev){
				Debug.LogWarning ("The ad manager has added the video zone named " + zoneKey + 
					" with the video zoneId of: " + zoneId);
			}
		}

		GetVideoZonesDictionary ().Add (zoneKey, new ADCVideoZone (zoneId, videoZoneType));
	}

	public static ADCVideoZone GetVideoZoneObjectByKey (string key)
	{
		key = key.ToLower ();
		if (ContainsZoneKey (key)) {
			return GetVideoZonesDictionary () [key];
		}
		// Returns null for an unknown key.
		return null;
	}

	public static string GetZoneIdByKey (string key)
	{
		key = key.ToLower ();
		if (ContainsZoneKey (key)) {
			return GetVideoZonesDictionary () [key].zoneId;
		}
		// Returns an empty string for an unknown key.
		return string.Empty;
	}

	public static bool ContainsZoneKey (string key)
	{
		key = key.ToLower ();
		if (GetVideoZonesDictionary ().ContainsKey (key)) {
			return true;
		}
		return false;
	}

	public static void RemoveZoneFromManager (string zoneKey)
	{
		zoneKey = zoneKey.ToLower ();
		GetVideoZonesDictionary ().Remove (zoneKey);
	}



	public static string[] GetVideoZoneIdsAsStringArray ()
	{
		Dictionary<string, ADCVideoZone> videosDictionary = GetVideoZonesDictionary ();
		string[] zoneIds = new string[GetVideoZonesDictionary ().Count];
		int j = 0;
		foreach(KeyValuePair<string, ADCVideoZone> entry in videosDictionary)
		{	
			// Ids come out in the dictionary's enumeration order.
			zoneIds [j] = entry.Value.zoneId;
			j++;
		}
		return zoneIds;
	}


	public static Dictionary<string, ADCVideoZone> GetVideoZonesDictionary ()
	{
		// Goes through i, so the first call may instantiate the prefab.
		return i.videoZones;
	}
			
	#endregion AdColony Zone Manager

	public void ShowVideoAd(System.Action<bool> cb = null){
		this.callback = cb;
		ShowVideoAdByZoneKey("VideoZone1");
	}

	public void ShowVideoAdByZoneKey (string zoneIdKey, 
		bool offerV4VCBeforePlay = false, bool showPopUpAfter = false)
	{
		ADCVideoZone adcVideoZone = GetVideoZoneObjectByKey (zoneIdKey); 
		string zoneIdToPlay = GetZoneIdByKey (zoneIdKey);
		// zoneIdKey must already have been added. An unknown key makes adcVideoZone null here.
		if (adcVideoZone.zoneType == ADCVideoZoneType.Interstitial
		    && AdColony.IsVideoAvailable (zoneIdToPlay)) {
			AdColony.ShowVideoAd (zoneIdToPlay);
		} else if (adcVideoZone.zoneType == ADCVideoZoneType.V4VC
		           && AdColony.IsV4VCAvailable (zoneIdToPlay)) {
			// Offer shows a pop-up before the reward video. Show plays the video straight away.
			if (offerV4VCBeforePlay) {
				AdColony.OfferV4VC (showPopUpAfter, zoneIdToPlay);
			} else {
				AdColony.ShowV4VC (showPopUpAfter, zoneIdToPlay);
			}
		} else {
			if(AppControl.i.env == AppControl.Environment.dev){
				Debug.Log ("AdColony ---- The zone '" + zoneIdToPlay + "' was requested to play, " +
					"but it is NOT ready to play yet.");
			}

			// When nothing is ready, the callback gets false at once, before this method returns.
			if (this.callback != null) {
				this.callback (false);
			}
		}
	}
}
