/*
 * Push notification request body: a device id and nullable OS and type bytes, serialized under
 * short keys n0 to n2.
 */
using System;

using Newtonsoft.Json;

public class PushNotificationRequest {

    [JsonProperty("n0")]
    public string DeviceID {
        get;
        set;
    }

    [JsonProperty("n1")]
    public byte? UserOS {
        get;
        set;
    }

    [JsonProperty("n2")]
    public byte? Type {
        get;
        set;
    }
}
