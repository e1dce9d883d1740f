/*
 * Each instance of this component carries one request to the game server. SendRequest packs device
 * and user info plus the caller's data into two base64-encoded JSON form fields and posts them to
 * the base url plus path. WaitForRequest then base64-decodes the reply, parses it as JSON and
 * passes it to the callback, and passes null on a transport or decoding error. Afterwards the
 * component destroys itself, so each request needs a new instance.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using SimpleJSON;
using System.Security.Cryptography;
using System.Text;

public class NetworkWWW : MonoBehaviour {

    /// <summary>
    /// Read from GAME_SERVER_URL, with a fixed fallback; request paths such as
    /// "index.php?api=payment&amp;f=startPurchase" are appended to it directly.
    /// </summary>
    private string url = Environment.GetEnvironmentVariable("GAME_SERVER_URL") ?? "https://game-server.example/api/api/";

    [SerializeField]
	private Action<JSONNode> callback;
	[SerializeField]
	private bool showError;
    [SerializeField]
    private bool showLoader;
	private WWWForm form;
	private WWW www;

    void Start() {
    }
		
	/// <summary>
	/// Stores cb and both flags on the component for WaitForRequest, so a second call on the same
	/// instance would replace those of the first request.
	/// </summary>
	public void SendRequest(string path, Dictionary<string, object> data = null, Action<JSONNode> cb = null, bool showLoader = false, bool showError = false) {
		
        // add json users specific data
        callback = cb;
        this.showError = showError;
        this.showLoader = showLoader;

        JSONClass userinfo = new JSONClass();
        // Any field lookup that throws is swallowed, and the request goes out with whatever
        // userinfo fields were added before the failure.
        try {
            userinfo.Add("env", AppControl.i.env.ToString());
            userinfo.Add("os", AppControl.i.GetOS());
            userinfo.Add("language", SettingsModel.i.GetField("Language", 1).ToString());
            userinfo.Add("app_id", SettingsModel.i.GetField("AppID", 1).ToString());
            userinfo.Add("uuid", SettingsModel.i.GetField("UUID", 1).ToString());
            userinfo.Add("premium", SettingsModel.i.GetField("Premium", 1).ToString());
            userinfo.Add("device_string", AppControl.i.GetDeviceInfo());
            userinfo.Add("app_version", AppControl.i.AppVersion.ToString());
        }
        catch (Exception) {
        }

        JSONClass jsonData = new JSONClass();
        if (data != null) {
            foreach (KeyValuePair<string, object> entry in data) {
                if (AppControl.i.env == AppControl.Environment.dev) {
                    Debug.Log("SENDValue " + entry.Value);
                }
                // Each value is flattened to a string, and Convert.ToString turns a null object
                // into an empty string, as with a null pay_hash.
                jsonData.Add(entry.Key, Convert.ToString(entry.Value));
            }
        }
        
        if (AppControl.i.env == AppControl.Environment.dev) {
            Debug.Log("SEND userinfo " + userinfo.ToString());
        }
        if (AppControl.i.env == AppControl.Environment.dev) {
            Debug.Log("SEND data " + jsonData.ToString());
        }

        form = new WWWForm();
        // Both fields carry their JSON as UTF-8 bytes encoded in base64.
        form.AddField("userinfo", System.Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(userinfo.ToString())));
        form.AddField("data", System.Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(jsonData.ToString())));
        
		www = new WWW(url + path, form);
		if (showLoader) {
			Loading.i.StartLoading();
		}
		// The coroutine runs on this component and finishes by destroying it.
		StartCoroutine(WaitForRequest(www));
	}
	
	// esperar pelos dados do server
	IEnumerator WaitForRequest(WWW www) {
		// Suspends until the request completes, whether it succeeded or failed.
		yield return www;
		// check for errors
		if (www.error == null)
		{
            try {
                if (AppControl.i.env == AppControl.Environment.dev) {
                    Debug.Log("WWW Ok!: " + www.text);
                }

                // A body that isn't valid base64 throws FormatException, which the catch below
                // treats like a connection error.
                string answer = System.Text.Encoding.UTF8.GetString(System.Convert.FromBase64String(www.text));

                if (AppControl.i.env == AppControl.Environment.dev) {
                    Debug.Log("WWW Ok!: " + answer);
                }

                JSONNode data = JSON.Parse(answer);
                if (callback != null) {
                    callback(data);
                }
            } catch (FormatException) {
                if (AppControl.i.env == AppControl.Environment.dev) {
					Debug.Log("WWW FormatException: " + www.error);
                }
                // A FormatException gets the same handling as a network error: an optional popup
                // and null passed to the callback.
                if (showError) {
					Popup.i.Show(LocaleModel.i.GetText("connection_error"));
                }
                if (callback != null)
                {
                    callback(null);
                    callback = null;
                }
            }
		}
		else {
			if (AppControl.i.env == AppControl.Environment.dev) {
                Debug.Log("WWW Error: " + www.error);
			}

			if (showError)
            {
                Popup.i.Show(LocaleModel.i.GetText("connection_error"));
            }
            if (callback != null)
            {
                callback(null);
                callback = null;
            }
        }

        // Stops the loader only if SendRequest started it.
        if (showLoader)
        {
            Loading.i.StopLoading();
        }

        // Destroy can't be used in edit mode, hence DestroyImmediate there; only this component is
        // removed, not its GameObject.
        if (Application.isEditor && !Application.isPlaying) {
			DestroyImmediate(this);
		}
		else {
			Destroy(this);
		}
	}
		
}
