using UnityEngine;

/// <summary>
/// Minimal prefabs of the ad controls as Resources holds them: Prefabs/Controls/AdControl and
/// Prefabs/AdcManager, each a GameObject with its script.
/// </summary>
public static class AdPrefabs
{
    public static void Register()
    {
        GameObject ad = StandIn.NewPrefab("AdControl");
        ad.AddComponent<AdControl>();
        StandIn.RegisterAsset("Prefabs/Controls/AdControl", ad);
        GameObject adc = StandIn.NewPrefab("AdcManager");
        adc.AddComponent<AdcAds>();
        StandIn.RegisterAsset("Prefabs/AdcManager", adc);
    }
}
