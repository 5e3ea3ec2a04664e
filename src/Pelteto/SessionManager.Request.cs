/*
 * Sends the session's HTTP requests through BestHTTP and turns each response into a
 * RequestResultCode and a JSON-parsed value for a callback. The RequestGet, RequestPost,
 * RequestPut and RequestDelete overloads all lead into request<T>. request<T> builds the URI once
 * and wraps the send in a closure that can be called again as a retry. answer<T> then reads the
 * status, session cookie and body before calling back. Requests that lock the UI share _lockCount,
 * so one waiting overlay covers any number of overlapping requests. requestErrorAction and
 * getErrorMessage turn a failed result into a logout, a retry prompt or a plain message box.
 */
using System;
using System.Collections.Generic;
using System.Text;
using BestHTTP;
using Ionic.Zlib;
using Pelteto.Protocol;
using UnityEngine;

namespace Pelteto
{
    public partial class SessionManager
    {
        /// <summary>
        /// Number of UI-locking requests in flight; lockUI and unlockUI keep _guiWaiting shown
        /// while it is above zero.
        /// </summary>
        int _lockCount;

        /// <summary>
        /// The typed overloads only pick the HTTP method; a null fields list means no query string
        /// and no body.
        /// </summary>
        void RequestGet<T>( string url, Action<RequestResultCode, T, Action> callback, bool shouldLockUI )
        {
            request (HTTPMethods.Get, url, null, callback, shouldLockUI);
        }

        void RequestGet<T>( string url, List<KeyValue> fields, Action<RequestResultCode, T, Action> callback, bool shouldLockUI )
        {
            request (HTTPMethods.Get, url, fields, callback, shouldLockUI);
        }

        /// <summary>
        /// Overloads without a result type go through the non-generic request, which still parses
        /// the body as ErrorResult.
        /// </summary>
        void RequestGet( string url, Action<RequestResultCode, Action> callback, bool shouldLockUI )
        {
            request (HTTPMethods.Get, url, null, callback, shouldLockUI);
        }

        void RequestPost<T>( string url, List<KeyValue> fields, Action<RequestResultCode, T, Action> callback, bool shouldLockUI )
        {
            request (HTTPMethods.Post, url, fields, callback, shouldLockUI);
        }

        void RequestPut<T>( string url, List<KeyValue> fields, Action<RequestResultCode, T, Action> callback, bool shouldLockUI )
        {
            request (HTTPMethods.Put, url, fields, callback, shouldLockUI);
        }

        void RequestPut( string url, List<KeyValue> fields, Action<RequestResultCode, Action> callback, bool shouldLockUI )
        {
            request (HTTPMethods.Put, url, fields, callback, shouldLockUI);
        }

        void RequestDelete<T>( string url, List<KeyValue> fields, Action<RequestResultCode, T, Action> callback, bool shouldLockUI )
        {
            request (HTTPMethods.Delete, url, fields, callback, shouldLockUI);
        }

        void RequestDelete( string url, List<KeyValue> fields, Action<RequestResultCode, Action> callback, bool shouldLockUI )
        {
            request (HTTPMethods.Delete, url, fields, callback, shouldLockUI);
        }

        /// <summary>
        /// Adapts a callback that wants no value: the body is parsed as ErrorResult so errorCode
        /// still reaches the RequestResultCode, and the parsed value is dropped. A null callback is
        /// tolerated.
        /// </summary>
        void request( HTTPMethods method, string url, List<KeyValue> fields, Action<RequestResultCode, Action> callback, bool shouldLockUI )
        {
            request<ErrorResult> (method, url, fields, (RequestResultCode result, ErrorResult value, Action retry) =>
            {
                if (callback != null)
                    callback (result, retry);
            }, shouldLockUI);
        }

        /// <summary>
        /// GET and DELETE carry the fields in the query string, POST and PUT as a form body. The
        /// retry handed to the callback sends the same request again.
        /// </summary>
        void request<T>( HTTPMethods method, string url, List<KeyValue> fields, Action<RequestResultCode, T, Action> callback, bool shouldLockUI )
        {
            // _formFields is refilled by the next request, so the retry keeps its own copy.
            List<KeyValue> sentFields = fields == null ? new List<KeyValue> () : new List<KeyValue> (fields);
            // Only POST and PUT send a body; for GET and DELETE the fields go into the URL
            // instead, e.g. url "/a" with field (k, "x y") becomes "/a?k=x%20y". With no fields
            // the URL is used unchanged.
            bool inBody = method == HTTPMethods.Post || method == HTTPMethods.Put;
            Uri uri = new Uri (inBody || sentFields.Count == 0 ? url : url + "?" + toQueryString (sentFields));
            // send refers to itself through this variable, so it is declared before it is
            // assigned; the same delegate is handed to answer as the retry.
            Action send = null;
            send = () =>
            {
                // Each send builds a new HTTPRequest, so every retry is a fresh request that
                // reuses the first attempt's URI and fields.
                HTTPRequest httpRequest = new HTTPRequest (uri, method, (HTTPRequest req, HTTPResponse response) =>
                {
                    // Unlocking before answer runs means the callback or the retry prompt starts
                    // from a count that no longer includes this request.
                    if (shouldLockUI)
                        unlockUI ();
                    answer (url, req, response, callback, send, shouldLockUI);
                });
                // Headers are read from _httpHeader at every send, so a retry carries whatever
                // values are current then; empty or null values are left out.
                foreach (KeyValuePair<string, string> header in _httpHeader)
                {
                    if (!string.IsNullOrEmpty (header.Value))
                        httpRequest.AddHeader (header.Key, header.Value);
                }
                if (inBody)
                {
                    for (int i = 0; i < sentFields.Count; ++i)
                        httpRequest.AddField (sentFields[i].key, sentFields[i].value ?? string.Empty);
                }
                // The lock is taken only once the request is fully built, just before Send, and is
                // balanced by the unlock in the response callback.
                if (shouldLockUI)
                    lockUI ();
                httpRequest.Send ();
            };
            send ();
        }

        /// <summary>
        /// Builds the result in a fixed order. A failure status is chosen from the request state
        /// and replaced by the real status when a response exists. Then the session cookie is
        /// handled, and then the body.
        /// </summary>
        void answer<T>( string url, HTTPRequest req, HTTPResponse response, Action<RequestResultCode, T, Action> callback, Action retry, bool shouldLockUI )
        {
            T value = default(T);
            int errorCode = 0;
            // Without a response, a timed-out state yields RequestTimeout and any other state
            // yields ConnectionFailed.
            int statusCode = (int)(isTimedOut (req.State) ? HttpStatus.Code.RequestTimeout : HttpStatus.Code.ConnectionFailed);
            if (response != null)
            {
                statusCode = response.StatusCode;
                List<string> cookies;
                // Only cookies whose text starts with the session cookie name are handed to
                // setSessionCookie; others are ignored.
                if (response.Headers.TryGetValue ("set-cookie", out cookies))
                {
                    foreach (string cookie in cookies)
                    {
                        if (cookie.StartsWith ("_rs2m_sess"))
                            setSessionCookie (cookie);
                    }
                }
                // An absent or empty body leaves value as default(T) and errorCode as 0. Otherwise
                // the same text is parsed twice: once for the shared errorCode and once as T.
                string text = response.Data == null ? string.Empty : Encoding.UTF8.GetString (response.Data);
                if (text.Length > 0)
                {
                    errorCode = JsonUtil.fromJson<ErrorResult> (text).errorCode;
                    value = JsonUtil.fromJson<T> (text);
                }
            }

            RequestResultCode result = new RequestResultCode (statusCode, errorCode, req.State, url);
            // A timed-out request that locked the UI is offered for retry here, so callers skip it.
            if (isTimedOut (req.State) && shouldLockUI)
                showNetworkError (retry, null);
            if (callback != null)
                callback (result, value, retry);
        }

        public bool isTimedOut( HTTPRequestStates state )
        {
            return state == HTTPRequestStates.ConnectionTimedOut || state == HTTPRequestStates.TimedOut;
        }

        /// <summary>
        /// Chooses one reaction per failed result, in this order. Timeouts return at once without
        /// logging. A logout-worthy result shows its message and logs out on OK. An unfinished
        /// request offers a retry. Anything else shows the message and then runs closeCallback.
        /// </summary>
        public void requestErrorAction( RequestResultCode requestResultCode, Action retryCallback, Action closeCallback = null )
        {
            if (isTimedOut (requestResultCode.state))
                return;

            logErrorMessage (requestResultCode);
            if (requestResultCode.shouldLogout ())
            {
                CommonMessageBox.instance.showOk (getErrorMessage (requestResultCode), (MessageBoxAction action) => MonoSingleton<GameManager>.instance.logout ());
                return;
            }
            if (requestResultCode.state != HTTPRequestStates.Finished)
            {
                showNetworkError (retryCallback, closeCallback);
                return;
            }
            CommonMessageBox.instance.showOk (getErrorMessage (requestResultCode), (MessageBoxAction action) =>
            {
                if (closeCallback != null)
                    closeCallback ();
            });
        }

        /// <summary>
        /// Yes runs retryCallback, which therefore must not be null; any other answer runs
        /// closeCallback if one was given.
        /// </summary>
        void showNetworkError( Action retryCallback, Action closeCallback )
        {
            CommonMessageBox.instance.showYesNo (L10n.getText ("txt_msg_check_network"), (MessageBoxAction action) =>
            {
                if (action == MessageBoxAction.Yes)
                    retryCallback ();
                else if (closeCallback != null)
                    closeCallback ();
            });
        }

        /// <summary>
        /// A server errorCode wins over the HTTP state and gives the localized description, with
        /// ErrorCode.getIndex on a second line. Failing that, an unfinished request gives the
        /// network text. A finished one gives getErrorString of the status followed by the status
        /// in parentheses, e.g. "&lt;text&gt; (404)".
        /// </summary>
        public string getErrorMessage( RequestResultCode requestResultCode )
        {
            if (requestResultCode.errorCode != 0)
            {
                DataCode.Value code = (DataCode.Value)requestResultCode.errorCode;
                return string.Format ("{0}\n({1})", L10n.getDataCodeDesc (code), ErrorCode.getIndex (code));
            }
            if (requestResultCode.state != HTTPRequestStates.Finished)
                return L10n.getText ("txt_msg_check_network");
            return string.Format ("{0} ({1})", getErrorString (requestResultCode.statusCode), requestResultCode.statusCode);
        }

        public void logErrorMessage( RequestResultCode requestResultCode )
        {
            Debug.LogWarningFormat ("{0} {1} {2}: {3}", requestResultCode.key, requestResultCode.state, requestResultCode.statusCode, getErrorMessage (requestResultCode));
        }

        /// <summary>
        /// Only the step from 0 to 1 shows the overlay; e.g. two overlapping locked requests show
        /// it once, and it stays up until both have answered.
        /// </summary>
        void lockUI()
        {
            if (_lockCount++ == 0)
                _guiWaiting = MonoSingleton<WaitingController>.instance.show (GuiWaiting.TextType.waiting);
        }

        void unlockUI()
        {
            // The overlay is hidden and destroyed only when the count drops to zero; a null
            // _guiWaiting returns early.
            if (--_lockCount > 0 || _guiWaiting == null)
                return;
            _guiWaiting.hide ();
            Destroy (_guiWaiting.gameObject);
            _guiWaiting = null;
        }

        /// <summary>
        /// Packs every form field into one "data" field: the url-encoded fields, zlib-compressed
        /// and base64-encoded.
        /// </summary>
        void compressAndReplaceFormFields()
        {
            // The query string is built before Clear empties the list; e.g. fields (a, 1) and (b,
            // 2) become "a=1&b=2", which is then compressed and encoded.
            byte[] packed = ZlibStream.CompressString (toQueryString (_formFields));
            _formFields.Clear ();
            _formFields.Add (new KeyValue ("data", Convert.ToBase64String (packed)));
        }

        /// <summary>
        /// Joins key=value pairs with '&amp;', escaping both sides with Uri.EscapeDataString; a
        /// null value becomes empty. E.g. (a, "x y") and (b, null) give "a=x%20y&amp;b=", and an
        /// empty list gives an empty string.
        /// </summary>
        static string toQueryString( List<KeyValue> fields )
        {
            StringBuilder text = new StringBuilder ();
            for (int i = 0; i < fields.Count; ++i)
            {
                if (i > 0)
                    text.Append ('&');
                text.Append (Uri.EscapeDataString (fields[i].key)).Append ('=').Append (Uri.EscapeDataString (fields[i].value ?? string.Empty));
            }
            return text.ToString ();
        }
    }
}
