/*
 * Keeps one persistent AdControl that plays a rewarded video from whichever configured ad network
 * has one ready. PlayAd mutes music and freezes time, then walks up to three per-OS network slots
 * read from settings through GetNextNetwork, handing PlayAdFinished to the first network with an
 * ad available. PlayAdFinished restores volume and time and reports the outcome to the caller's
 * callback. NetworkCounter is the shared state: PlayAd resets it, GetNextNetwork advances it, and
 * GetCurrentNetwork reads the slot last handed out.
 */
using System;
using UnityEngine;
using UnityEngine.Advertisements;

public class AdControl : MonoBehaviour
{
    private static AdControl instance;

    private UnityAds unityAds;
    private VungleAds vungleAds;
    private AdcAds adcAds;

    /// <summary>
    /// Holds only the most recent PlayAd callback, so a second PlayAd before the first finishes
    /// replaces it.
    /// </summary>
    private Action<bool> callback;
    /// <summary>
    /// Next settings slot to read, from 1 to 4; slot numbers themselves stop at 3.
    /// </summary>
    private int NetworkCounter = 1;

    public static AdControl i
    {
        get
        {
            if (instance == null)
            {
                // The getter then returns whatever instance holds, which only Awake or the setter
                // assigns.
                GameObject adControlObj = Instantiate(Resources.Load("Prefabs/Controls/AdControl", typeof(GameObject))) as GameObject;
                adControlObj.name = "AdControl";
            }

            return instance;
        }
        set
        {
            instance = value;
        }
    }

    void Awake()
    {
        // The first copy survives scene loads and caches the three network wrappers; any later
        // copy destroys itself.
        if (instance == null)
        {
            DontDestroyOnLoad(gameObject);
            instance = this;

            this.unityAds = UnityAds.i;
            this.vungleAds = VungleAds.i;
            this.adcAds = AdcAds.i;

        }
        else if (instance != this)
        {
            Destroy(gameObject);
        }
    }


    public void PlayAd(Action<bool> cb = null)
    {
        this.callback = cb;

        SoundControl.i.SetMusicVolume(0);
        // Pausing must come before any early exit, because every path ends in PlayAdFinished,
        // which undoes it.
        Time.timeScale = 0f;

        // Resetting makes each PlayAd start again at slot 1.
        NetworkCounter = 1;

        if (this.unityAds == null && this.vungleAds == null && this.adcAds == null)
        {
            PlayAdFinished(false);
            return;
        }

        for(int i = 1; i <= 3; i++)
        {
            string network = GetNextNetwork();
            if(network == "unity" && this.unityAds != null)
            {
                if (this.unityAds.AdAvailable(true))
                {
                    this.unityAds.PlayIncentivizedAd(PlayAdFinished);
                    break;
                }
            }
            else if (network == "vungle" && this.vungleAds != null)
            {
                if (this.vungleAds.AdAvailable())
                {
                    this.vungleAds.PlayIncentivizedAd(PlayAdFinished);
                    break;
                }
            }
            else if (network == "adc" && this.adcAds != null)
            {
                if (this.adcAds.AdAvailable(false))
                {
                    this.adcAds.ShowVideoAd(PlayAdFinished);
                    break;
                }
            }

            // Reached on the third pass only when no slot played an ad, so the caller still gets
            // false and the pause is undone.
            if(i == 3)
            {
                PlayAdFinished(false);
            }
        }
		
    }

    private void  PlayAdFinished(bool success = false)
    {
        // Restores the stored music setting, defaulting to 1, rather than the volume before
        // PlayAd.
        float musicVol = (float)SettingsModel.i.GetField("Music", 1);
        SoundControl.i.SetMusicVolume(musicVol);
        Time.timeScale = 1;

        if(callback != null) callback(success);
    }

    /// <summary>
    /// Any name other than the three known ones gives false, as does a missing wrapper.
    /// </summary>
    public bool IsAdAvailable(string network)
    {
        if (network == "unity")
        {
            if (this.unityAds == null)
                return false;

            if (this.unityAds.AdAvailable(true))
                return true;
            else
                return false;
        }
        else if (network == "vungle")
        {
            if (this.vungleAds == null)
                return false;

            if (this.vungleAds.AdAvailable())
                return true;
            else
                return false;
        }
        else if (network == "adc")
        {
            if (this.adcAds == null)
                return false;

            if (this.adcAds.AdAvailable(false))
                return true;
            else
                return false;
        }
       

        return false;
    }


    public string GetCurrentNetwork()
    {
        if (AppControl.i.GetOS() == "ios")
        {
            // Reads the slot before the counter: after GetNextNetwork moves the counter from 2 to
            // 3, this reads slot 2. With the counter still at 1 it reads slot 1.
            return (string)SettingsModel.i.GetField("AdnetworkIOS" + Mathf.Max(1, this.NetworkCounter-1), 1);
        }
        else
        {
            return (string)SettingsModel.i.GetField("AdnetworkAndroid" + Mathf.Max(1, this.NetworkCounter-1), 1);
        }
    }

    public string GetNextNetwork()
    {
        string network;
        if (AppControl.i.GetOS() == "ios")
        {
            network = (string)SettingsModel.i.GetField("AdnetworkIOS" + Mathf.Min(3, this.NetworkCounter), 1);
        }
        else
        {
            network = (string)SettingsModel.i.GetField("AdnetworkAndroid" + Mathf.Min(3, this.NetworkCounter), 1);
        }

        // The counter stops at 4, one past slot 3, so calls past the third keep reading slot 3 and
        // GetCurrentNetwork gives slot 3. With the counter at 1 this reads slot 1 and leaves it at 2.
        this.NetworkCounter = Mathf.Min(4, this.NetworkCounter + 1);
        return network;
    }
}
