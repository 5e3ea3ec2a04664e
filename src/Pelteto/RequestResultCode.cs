/*
 * Bundles an HTTP request's status code, server error code, request state and key, and classifies
 * the outcome. Success needs a success status together with error code 0, and two specific error
 * codes are singled out for logout and for an unrecoverable purchase.
 */
using BestHTTP;

namespace Pelteto
{
    public struct RequestResultCode
    {
        public int statusCode;
        public int errorCode;
        public HTTPRequestStates state;
        public string key;

        public RequestResultCode(int statusCode, int errorCode, HTTPRequestStates state, string key)
        {
            this.statusCode = statusCode;
            this.errorCode = errorCode;
            this.state = state;
            this.key = key;
        }

        public bool isSucceeded()
        {
            return (Protocol.HttpStatus.isSucceeded(statusCode) && errorCode == 0);
        }

        public bool shouldLogout()
        {
            return errorCode == 119;
        }

        public bool isUnrecoverablePurchase()
        {
            return errorCode == 2009;
        }
    }
}
