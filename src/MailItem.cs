/*
 * Mail record serialized with numeric string keys; sentTime uses "4" and senderType "6", so key
 * order differs from declaration order. Deserialized values replace the constructor defaults.
 */
using Newtonsoft.Json;

public class MailItem {

    [JsonProperty("0")]
    public long id {
        get;
        set;
    }

    [JsonProperty("1")]
    public string subject {
        get;
        set;
    }

    [JsonProperty("2")]
    public string message {
        get;
        set;
    }
    [JsonProperty("3")]
    public string sender {
        get;
        set;
    }
    [JsonProperty("6")]
    public int senderType {
        get;
        set;
    }
    [JsonProperty("4")]
    public int sentTime {
        get;
        set;
    }
    [JsonProperty("5")]
    public int isRead {
        get;
        set;
    }
    [JsonProperty("7")]
    public int mailType {
        get;
        set;
    }
    [JsonProperty("8")]
    public string data {
        get;
        set;
    }
    /// <summary>
    /// A new mail gets the current time in milliseconds as its id and starts unread (0).
    /// </summary>
    public MailItem () {
        id = TimeUtils.GetCurrentTimeInMilisecond ();
        isRead = 0;
    }

}
