using UnityEngine;
using System.Collections;
using System;
using JsonFx.Json;

public abstract class TorlatraRequest : MonoBehaviour {

	protected const string TAG_UUID = "uuid";
	protected const string TAG_APPID = "appid";
	protected const string TAG_PID = "pid";

	protected GameObject m_requestObject;

	protected Action<TorlatraRequest> m_successAction;
	protected Action<string> m_failureAction;

	//=========================================================
	// Monobehaviour

	protected virtual void Awake() {
	}

	protected virtual void Start() {
	}

	protected virtual void OnDestroy() {
	}

	//=========================================================
	// TORLATRA REQUEST
	protected virtual WWW _Request(string url, WWWForm data) {
		// Both overloads add appid and pid to the caller's form, so reusing a form adds them
		// again. pid is sent empty when none is set.
		data.AddField(TAG_APPID, TorlatraConfig.APP_ID);
		if(string.IsNullOrEmpty(Torlatra.Instance.PID)) {
			data.AddField(TAG_PID, string.Empty);
		} else {
			data.AddField(TAG_PID, Torlatra.Instance.PID);
		}
		
		return new WWW(url, data);
	}

	protected virtual WWW _Request(string url, WWWForm data, Hashtable cookie) {
		data.AddField(TAG_APPID, TorlatraConfig.APP_ID);
		if(string.IsNullOrEmpty(Torlatra.Instance.PID)) {
			data.AddField(TAG_PID, string.Empty);
		} else {
			data.AddField(TAG_PID, Torlatra.Instance.PID);
		}

		// Posts the raw form bytes, with cookie passed as the request headers.
		return new WWW(url, data.data, cookie);
	}

	public virtual IEnumerator Do(GameObject go, Action<TorlatraRequest> onSuccess, Action<string> onFailure) {
		m_requestObject = go;
		return null;
	}

	public virtual bool Request(Action<TorlatraRequest> onSuccess, Action<string> onFailure) {
		m_successAction = onSuccess;
		m_failureAction = onFailure;
		return true;
	}

	/// <summary>
	/// Calls Request with no callbacks, so success and failure are not reported to anyone.
	/// </summary>
	public virtual bool Report() {
		return Request(null, null);
	}

	protected void SetCookieInfo(WWW www) {
		if (www.responseHeaders.ContainsKey("SET-COOKIE")) {
			char[] separator = {';'};
			string[] tokens = www.responseHeaders["SET-COOKIE"].Split (separator);
			foreach (string item in tokens) {
				if (string.IsNullOrEmpty (item)) {
					continue;
				}

				// Keeps only the session pair: "PHPSESSID=abc; path=/" is split on ';' and
				// "PHPSESSID=abc" goes to SetSession. The match ignores case but needs the name at
				// the start of the token, so a token with a leading space doesn't match. The
				// length check keeps Substring from throwing on short tokens.
				if (item.Length >= 9 && item.Substring (0, 9).ToUpper ().Equals ("PHPSESSID")) {
					Torlatra.Instance.SetSession (item);
					break;
				}
			}
		}
	}

	protected virtual void OnRequestSuccess(WWW www) {
		if (m_successAction != null) {
			m_successAction(this);
		}
	}

	protected virtual void OnRequestFailed(string error) {
		if (m_failureAction != null) {
			m_failureAction(error);
		}
	}

	protected virtual void OnResult(WWW www) {
		if (www != null) {
			if (string.IsNullOrEmpty (www.error)) {
				Torlatra.Result result = JsonReader.Deserialize<Torlatra.Result> (www.text);
				if (result != null) {
					// Any WU_RESULT other than WU_SUCCESSFUL counts as a failure and passes
					// WU_CAUSE on. A reply that deserializes to null reports UNKNOWN ERROR.
					if (result.WU_RESULT.Equals ("WU_SUCCESSFUL")) {
						OnRequestSuccess (www);
					} else {
						OnRequestFailed (result.WU_CAUSE);
					}
				} else {
					OnRequestFailed ("UNKNOWN ERROR");
				}
			} else {
				OnRequestFailed (www.error);
			}
		} else {
			Debug.LogError ("REQUEST IS NULL!!!");
		}

		// Runs on every path, including a null WWW, so the component can't be used again after a
		// result.
		GameObject.Destroy(this.gameObject);
	}
}
