using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;

/// <summary>
/// Reads the result codes of server replies and picks their messages.
/// </summary>
public class ServiceResponse
{
    public const ResponseCode SUCCESS = ResponseCode.SUCCESS;

    /// <summary>
    /// The codes under the names older callers use; the numbers are ResponseCode's.
    /// </summary>
    public static class Code
    {
        public const ResponseCode Success = ResponseCode.SUCCESS;
    }

    /// <summary>
    /// A reply's code field ("0") is the code's number, e.g. "0" for SUCCESS or "8" for
    /// NOT_ENOUGH_DOLLAR. A missing field is RESPONSE_NULL; anything that is not a number is
    /// BAD_FORMAT_DATA.
    /// </summary>
    public static ResponseCode convertToCode(string code)
    {
        if (string.IsNullOrEmpty(code))
        {
            return ResponseCode.RESPONSE_NULL;
        }

        int value;
        if (int.TryParse(code.Trim(), out value))
        {
            return (ResponseCode)value;
        }
        return ResponseCode.BAD_FORMAT_DATA;
    }

    /// <summary>
    /// The message that DataLoader.responseMessage holds under the code's name; a code without
    /// one shows the unknown-error message.
    /// </summary>
    public static string getResponseErrorMessage(ResponseCode code)
    {
        string message;
        if (DataLoader.responseMessage != null)
        {
            if (DataLoader.responseMessage.TryGetValue(code.ToString(), out message))
            {
                return message;
            }
            if (DataLoader.responseMessage.TryGetValue(ResponseCode.UNKNOWN_ERROR.ToString(), out message))
            {
                return message;
            }
        }
        return code.ToString();
    }

    /// <summary>
    /// Critical codes mean the session cannot go on (no or unreadable reply, a client out of
    /// date, or a player the server does not know), so the dialog leads back to the log-in.
    /// </summary>
    public static bool IsCriticalError(ResponseCode code)
    {
        switch (code)
        {
            case ResponseCode.RESPONSE_NULL:
            case ResponseCode.BAD_FORMAT_DATA:
            case ResponseCode.TIME_OUT:
            case ResponseCode.VERSION_CODE_MISMATCH:
            case ResponseCode.PLAYER_NULL:
                return true;
            default:
                return false;
        }
    }

    /// <summary>
    /// The reply when its code is OK; otherwise null, with the error shown on the screen's dialog.
    /// </summary>
    public static Dictionary<string, string> ReadReply(string data, BaseNoticeDialog dialog)
    {
        try
        {
            Dictionary<string, string> reply = JsonConvert.DeserializeObject<Dictionary<string, string>>(data);
            if (convertToCode(reply["0"]) == ResponseCode.OK)
            {
                return reply;
            }
            dialog.ShowErrorDialog(reply);
        }
        catch (Exception ex)
        {
            Debug.Log(ex);
            dialog.ShowErrorDialog(ResponseCode.BAD_FORMAT_DATA);
        }
        return null;
    }
}
