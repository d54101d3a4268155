/*
 * Posts the user's records to the server under the current session, following the same base check,
 * coroutine and OnResult path as the player-info update.
 */
using UnityEngine;
using System.Collections;
using System;

public class WUUpdateRecords : TorlatraRequest {
    private const string REQUEST_URL = "player/wu_update_records.php";
    public WUUpdateRecords() {
    }

    private IEnumerator Request() {
        WWWForm data = new WWWForm();
        // Passed by ref so the user object adds the record fields to this form.
        Torlatra.Instance.User.SetDataFieldsWithRecords(ref data);
        WWW request = _Request(TorlatraConfig.HOST_ADDRESS + REQUEST_URL, data, Torlatra.Instance.Session);
        yield return request;
        OnResult(request);
    }

    override public bool Request(Action<TorlatraRequest> onSuccess, Action<string> onFailure) {
        if (!base.Request(onSuccess, onFailure)) {
            return false;
        }
        StartCoroutine(Request());
        return true;
    }
}
