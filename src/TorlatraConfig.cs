/*
 * Holds fixed settings and picks the server base URL once, on first read, by whether
 * MELDATOPluginManager.IsELLARAVersion() returns true; later reads reuse the cached string.
 */
using UnityEngine;

public class TorlatraConfig {

    public const string APP_ID = "meldato";
    /// <summary>
    /// Slots 1 to this value are the ones SetDataFieldsWithEquipments always sends.
    /// </summary>
    public const int MAX_EQUIPMENT_SLOTS = 12;
    public const int MAX_OPTIONS = 5;

    private static string sHostAddress;
    private static bool sInitialized = false;

    public static string HOST_ADDRESS {
        get {
            if (!sInitialized) {
                sInitialized = true;
                if (MELDATOPluginManager.IsELLARAVersion()) {
                    sHostAddress = "http://publisher-server.example/meldato/";
                } else {
                    sHostAddress = "http://game-server.example/wu/";
                }
            }

            return sHostAddress;
        }
    }
}
