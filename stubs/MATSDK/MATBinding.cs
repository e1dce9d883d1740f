// Stands in for the MAT (Mobile App Tracking) Unity plugin, namespace MATSDK. A plain stand-in
// written for this project: each call is recorded and logged; nothing is sent.
using System.Collections.Generic;
using UnityEngine;

namespace MATSDK
{
    public static class MATBinding
    {
        // The stand-in's own, host-facing (not the SDK's): each call, as "Name(arg, ...)", in order.
        public static readonly List<string> StandInCalls = new List<string>();
        static MATBinding() { StandIn.Resetting += StandInCalls.Clear; }

        static void Call(string name, params object[] args)
        {
            string call = name + "(" + string.Join(", ", args) + ")";
            StandInCalls.Add(call);
            Debug.Log("MAT stand-in: " + call);
        }

        public static void Init(string advertiserId, string conversionKey) => Call("Init", advertiserId, conversionKey);
        public static void SetPackageName(string packageName) => Call("SetPackageName", packageName);
        public static void CheckForDeferredDeeplink() => Call("CheckForDeferredDeeplink");
        public static void AutomateIapEventMeasurement(bool automate) => Call("AutomateIapEventMeasurement", automate);
        public static void SetDebugMode(bool debug) => Call("SetDebugMode", debug);
        public static void SetAllowDuplicates(bool allow) => Call("SetAllowDuplicates", allow);
        public static void SetCurrencyCode(string currencyCode) => Call("SetCurrencyCode", currencyCode);
        public static void MeasureSession() => Call("MeasureSession");
    }
}
