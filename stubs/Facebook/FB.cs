// Stand-in for the Facebook SDK for Unity (Facebook.Unity.FB and its result types): it initialises, but no
// one is ever logged in; a login answers cancelled and a Graph call answers with an error.
using System.Collections.Generic;
using UnityEngine;

namespace Facebook.Unity
{
    public delegate void InitDelegate();
    public delegate void FacebookDelegate<T>(T result) where T : IResult;

    public enum HttpMethod
    {
        GET,
        POST,
        DELETE
    }

    public interface IResult
    {
        string Error { get; }
        bool Cancelled { get; }
    }

    public interface ILoginResult : IResult
    {
    }

    public interface IGraphResult : IResult
    {
        Texture2D Texture { get; }
    }

    public class AccessToken
    {
        // Null while no one is logged in, which with the stand-in is always.
        public static AccessToken CurrentAccessToken { get; private set; }
        public string UserId { get; }
        public string TokenString { get; }
    }

    public static class FB
    {
        public static bool IsInitialized { get; private set; }
        public static bool IsLoggedIn => AccessToken.CurrentAccessToken != null;

        public static void Init(InitDelegate onInitComplete = null)
        {
            IsInitialized = true;
            onInitComplete?.Invoke();
        }

        public static void LogInWithReadPermissions(IEnumerable<string> permissions = null, FacebookDelegate<ILoginResult> callback = null)
        {
            callback?.Invoke(new Result(null, true));
        }

        public static void LogOut()
        {
        }

        public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback = null)
        {
            callback?.Invoke(new Result("Not logged in", false));
        }

        // App events and purchase logging go nowhere in the stand-in.
        public static void ActivateApp()
        {
        }

        public static void LogPurchase(float logPurchase, string currency = null, Dictionary<string, object> parameters = null)
        {
        }

        sealed class Result : ILoginResult, IGraphResult
        {
            public string Error { get; }
            public bool Cancelled { get; }
            public Texture2D Texture => null;

            public Result(string error, bool cancelled)
            {
                Error = error;
                Cancelled = cancelled;
            }
        }
    }
}
