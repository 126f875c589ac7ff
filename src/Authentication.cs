/*
 * Logs a player in over HTTP POST with a guest, Facebook, Google or Game Center account and keeps
 * the returned access token. Each login method fills a model whose properties serialize under
 * short JSON keys and encrypts that JSON with GameManager's dataEncryption. It wraps the cipher
 * text in an InputModel and posts it to a path under baseUrl. All four requests share LoginResult,
 * which stores access_token in authenToken. LoginResult reports the outcome to the EventManager
 * given to the constructor, as ActionType.LOGIN with a ResponseCode. baseUrl must be set before
 * any login call.
 */
using BestHTTP;
using Newtonsoft.Json;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;

public class Authentication
{
    /// <summary>
    /// Injected through the constructor, so LoginResult reports to whichever manager was passed in
    /// rather than to EventManager.Instance.
    /// </summary>
    EventManager eventManager;

    public Authentication(EventManager manager)
    {
        eventManager = manager;
    }

    /// <summary>
    /// Joined to each relative endpoint by plain string concatenation, so it must end in "/" for
    /// "api/Account/..." to form a separate path segment.
    /// </summary>
    public string baseUrl { get; set; }

    public string userAccessID { get; set; }

    /// <summary>
    /// Written only by a successful LoginResult; a failed login leaves any earlier value in place.
    /// </summary>
    public string authenToken { get; set; }
   
    public void LoginGuest(string userName,string deviceID)
    {
        string url = "api/Account/GuestLogin";
        HTTPRequest request = new HTTPRequest(new Uri(baseUrl + url), HTTPMethods.Post, LoginResult);
        request.AddHeader("Content-Type", "application/json");

        GuestLoginModel guestLoginModel = new GuestLoginModel();
        // The OS enum is narrowed to a byte to match the model's userOS type.
        guestLoginModel.userOS = (byte)DeviceUtils.GetMobileOS();
        guestLoginModel.deviceID = deviceID;
        guestLoginModel.userName = userName;
      
        // The body is wrapped twice: the model JSON is encrypted, the cipher text becomes property
        // d of a second JSON object, and that object is what the endpoint receives as ASCII bytes.
        string data = GameManager.Instance.dataEncryption.Encrypt(JsonConvert.SerializeObject(guestLoginModel));
        InputModel inputModel = new InputModel();
        inputModel.d = data;
        request.RawData = Encoding.ASCII.GetBytes(JsonConvert.SerializeObject(inputModel));
        request.Send();
    }

    /// <summary>
    /// Same request shape as the guest login, differing only in endpoint and model fields.
    /// </summary>
    public void LoginFacebook(string accessToken, string userID,string deviceID)
    {
        string url = "api/Account/FacebookLogin";
        HTTPRequest request = new HTTPRequest(new Uri(baseUrl + url), HTTPMethods.Post, LoginResult);
        request.AddHeader("Content-Type", "application/json");
        FacebookLoginModel facebookLoginModel = new FacebookLoginModel();
        facebookLoginModel.token = accessToken;
        facebookLoginModel.userID = userID;
        facebookLoginModel.userOS = (byte)DeviceUtils.GetMobileOS();
        facebookLoginModel.deviceID = deviceID;

        string data = GameManager.Instance.dataEncryption.Encrypt(JsonConvert.SerializeObject(facebookLoginModel));
        InputModel inputModel = new InputModel();
        inputModel.d = data;
        request.RawData = Encoding.ASCII.GetBytes(JsonConvert.SerializeObject(inputModel));
        request.Send();
    }

    public void LoginGoogle(string accessToken,string userID, string deviceID, string userName)
    {
        string url = "api/Account/GoogleLogin";
        HTTPRequest request = new HTTPRequest(new Uri(baseUrl + url), HTTPMethods.Post, LoginResult);
        request.AddHeader("Content-Type", "application/json");
        GoogleLoginModel googleLoginModel = new GoogleLoginModel();
        googleLoginModel.token = accessToken;
        googleLoginModel.userID = userID;
        googleLoginModel.userName = userName;
        googleLoginModel.userOS = (byte)DeviceUtils.GetMobileOS();
        googleLoginModel.deviceID = deviceID;

        string data = GameManager.Instance.dataEncryption.Encrypt(JsonConvert.SerializeObject(googleLoginModel));
        InputModel inputModel = new InputModel();
        inputModel.d = data;
        request.RawData = Encoding.ASCII.GetBytes(JsonConvert.SerializeObject(inputModel));
        request.Send();
    }

    public void LoginGameCenter(string accessToken, string userID, string deviceID, string userName)
    {
        string url = "api/Account/GameCenterLogin";
        HTTPRequest request = new HTTPRequest(new Uri(baseUrl + url), HTTPMethods.Post, LoginResult);
        request.AddHeader("Content-Type", "application/json");
        GameCenterLoginModel gameCenterLoginModel = new GameCenterLoginModel();
        gameCenterLoginModel.token = accessToken;
        gameCenterLoginModel.userID = userID;
        gameCenterLoginModel.userName = userName;
        gameCenterLoginModel.userOS = (byte)DeviceUtils.GetMobileOS();
        gameCenterLoginModel.deviceID = deviceID;

        string data = GameManager.Instance.dataEncryption.Encrypt(JsonConvert.SerializeObject(gameCenterLoginModel));
        InputModel inputModel = new InputModel();
        inputModel.d = data;
        request.RawData = Encoding.ASCII.GetBytes(JsonConvert.SerializeObject(inputModel));
        request.Send();
    }

    private void LoginResult(HTTPRequest request, HTTPResponse response)
    {
        try
        {
            // A null response means no reply was received and is reported as TIME_OUT, separately
            // from server errors.
            if (response == null)
            {
                eventManager.Invoke(ActionType.LOGIN, ResponseCode.TIME_OUT);
                return;
            }
            if (response.IsSuccess)
            {
                // A success status whose body lacks access_token makes the token read throw, which
                // the catch below reports as UNKNOWN_ERROR, the same code as a non-success status.
                var jsonResponse = JsonConvert.DeserializeObject<IDictionary>(response.DataAsText);
                authenToken = jsonResponse["access_token"].ToString();
                eventManager.Invoke(ActionType.LOGIN, ResponseCode.SUCCESS);
            }
            else
            {
                eventManager.Invoke(ActionType.LOGIN, ResponseCode.UNKNOWN_ERROR);
            }
        }
        catch (Exception)
        {
            eventManager.Invoke(ActionType.LOGIN, ResponseCode.UNKNOWN_ERROR);
        }

    }
}

/// <summary>
/// Property names are not sent; each is serialized under the single letter in its JsonProperty
/// attribute, so the letter, not the C# name, is what the server sees.
/// </summary>
public class FacebookLoginModel
{
    [JsonProperty("a")]
    public string token { get; set; }

    [JsonProperty("b")]
    public string userID { get; set; }

    [JsonProperty("c")]
    public byte userOS { get; set; }

    [JsonProperty("d")]
    public string deviceID { get; set; }
}

/// <summary>
/// Uses the same letters as the Facebook model for a to d, plus e for the user name.
/// </summary>
public class GameCenterLoginModel
{
    [JsonProperty("a")]
    public string token { get; set; }

    [JsonProperty("b")]
    public string userID { get; set; }
    [JsonProperty("c")]
    public byte userOS { get; set; }

    [JsonProperty("d")]
    public string deviceID { get; set; }
    [JsonProperty("e")]
    public string userName { get; set; }
}

public class GoogleLoginModel
{
    [JsonProperty("a")]
    public string token { get; set; }

    [JsonProperty("b")]
    public string userID { get; set; }
    [JsonProperty("c")]
    public byte userOS { get; set; }

    [JsonProperty("d")]
    public string deviceID { get; set; }

    [JsonProperty("e")]
    public string userName { get; set; }
}

/// <summary>
/// Has no token, so its letters shift: a is the OS byte, b the device id and c the user name.
/// </summary>
public class GuestLoginModel
{
    [JsonProperty("a")]
    public byte userOS { get; set; }

    [JsonProperty("b")]
    public string deviceID { get; set; }

    [JsonProperty("c")]
    public string userName { get; set; }
}

/// <summary>
/// Outer envelope for every login body; d holds the encrypted model JSON and is serialized under
/// its own name.
/// </summary>
public class InputModel
{
    public string d { get; set; }
}
