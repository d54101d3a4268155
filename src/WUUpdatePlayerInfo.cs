/*
 * Posts the user's archived level, experience and coin to the server under the current session.
 * The coroutine waits for the response, then hands it to OnResult.
 */
using UnityEngine;
using System.Collections;
using System;

public class WUUpdatePlayerInfo : TorlatraRequest {
    private const string REQUEST_URL = "player/wu_update_playerinfo.php";
    public WUUpdatePlayerInfo() {
    }

    private IEnumerator Request() {
        WWWForm data = new WWWForm();
        data.AddField("level", Torlatra.Instance.User.archive.level);
        data.AddField("exp", Torlatra.Instance.User.archive.exp);
        data.AddField("coin", Torlatra.Instance.User.archive.coin);
        WWW request = _Request(TorlatraConfig.HOST_ADDRESS + REQUEST_URL, data, Torlatra.Instance.Session);
        yield return request;
        OnResult(request);
    }

    override public bool Request(Action<TorlatraRequest> onSuccess, Action<string> onFailure) {
        // When the base call refuses, no coroutine starts and the caller gets false.
        if (!base.Request(onSuccess, onFailure)) {
            return false;
        }
        StartCoroutine(Request());
        return true;
    }
}
