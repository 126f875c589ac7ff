/*
 * JSON shape of a single ad. Short numeric keys map to the background and icon URLs, store link,
 * log id, name and description.
 */
using Newtonsoft.Json;

namespace ALLATRO.SDK.Ads.Responses
{
	public class AdsData
	{
		[JsonProperty("1")]
		public string UrlImgBackground { get; set; }

		[JsonProperty("2")]
		public string UrlImgIcon { get; set; }

		[JsonProperty("3")]
		public string UrlStore { get; set; }

        [JsonProperty("4")]
		public string AdLogId { get; set; }

		[JsonProperty("5")]
		public string Name { get; set; }

		[JsonProperty("6")]
		public string Description { get; set;
        }
    }
}
