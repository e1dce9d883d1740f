/*
 * Lazily creates one tracking helper. Its constructor sets up the MATSDK binding with the
 * advertiser id, conversion key and package name, checks for a deferred deep link, turns on
 * automatic IAP event measurement, sets EUR as the currency and records a session. The dev
 * environment also gets debug mode and allows duplicate events.
 */
using System;
using UnityEngine;
using MATSDK;

public class MobileAppTracking
{
    public const string MAT_ADVERTISER_ID = "YOUR_MAT_ADVERTISER_ID";
    public const string MAT_CONVERSION_KEY = "YOUR_MAT_CONVERSION_KEY";
    public const string MAT_PACKAGE_NAME = "eu.dalvelia.booms";
    

    #region Singleton
    private static MobileAppTracking instance;

    private MobileAppTracking() {
        Init();
    }

    public static MobileAppTracking i {
        get {
            if (instance == null) {
                instance = new MobileAppTracking();
            }
            return instance;
        }
    }
    #endregion

    private void Init() {
        MATBinding.Init(MobileAppTracking.MAT_ADVERTISER_ID, MobileAppTracking.MAT_CONVERSION_KEY);
        MATBinding.SetPackageName(MobileAppTracking.MAT_PACKAGE_NAME);
        MATBinding.CheckForDeferredDeeplink();

        MATBinding.AutomateIapEventMeasurement(true);

        if (AppControl.i.env == AppControl.Environment.dev) {
            MATBinding.SetDebugMode(true);
            MATBinding.SetAllowDuplicates(true);
        }
        MATBinding.SetCurrencyCode("EUR");
        MeasureSession();
    }

    /// <summary>
    /// Construction already records one session, and each further call records another.
    /// </summary>
    public void MeasureSession() {
        MATBinding.MeasureSession();
    }

}
