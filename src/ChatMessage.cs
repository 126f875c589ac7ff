/*
 * A chat entry serialized by Newtonsoft.Json under one-letter keys. time and isMe are left out of
 * the JSON, and the constructor starts time as an empty string.
 */
using Newtonsoft.Json;

public class ChatMessage
{
	
	public ChatMessage ()
	{
		time = string.Empty;
	}
	
	[JsonProperty("n")]
	public string name {
		get;
		set;
	}
	
	[JsonProperty("m")]
	public string message {
		get;
		set;
	}
	
	[JsonIgnore]
	public string time;
	
	[JsonProperty("s")]
	public int soldier {
		get;
		set;
	}
	
	[JsonProperty("r")]
	public int rank {
		get;
		set;
	}
	
	[JsonProperty("t")]
	public int isTerrorist {
		get;
		set;
	}
	
	[JsonIgnore]
	public bool isMe;
}
