/*
 * Maps a status code to a short English error text. 408 and 599 get specific messages, and any
 * other code gets a generic one.
 */
using UnityEngine;

namespace Pelteto.Protocol
{
    public class httpStatusCodeMessages
    {
        public static string getErrorMessage(int statusCode)
        {
            if (statusCode == (int)HttpStatus.Code.RequestTimeout)
            { return "Request Timeout"; }
            else if (statusCode == (int)HttpStatus.Code.ConnectionFailed)
            { return "Connect Failed"; }
            return "Connection Error";
        }
    }
}
