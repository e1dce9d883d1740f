using UnityEngine;

/// <summary>
/// Pairs an AdColony zone id with the kind of ad it plays.
/// </summary>
public class ADCVideoZone
{
	public ADCVideoZoneType zoneType;
	public string zoneId = string.Empty;

	public ADCVideoZone (string newZoneId, ADCVideoZoneType newVideoZoneType)
	{
		this.zoneId = newZoneId;
		this.zoneType = newVideoZoneType;
	}
}

/// <summary>
/// The kinds of AdColony zone: plain interstitial video or rewarded (V4VC) video.
/// </summary>
public enum ADCVideoZoneType
{
	Interstitial,
	V4VC
}
