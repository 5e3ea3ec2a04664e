using System;

namespace Pelteto
{
    /// <summary>
    /// Server addresses, each from an environment variable, or this machine by default.
    /// </summary>
    public static class Url
    {
        static string setting(string name, string defaultValue)
        {
            string value = Environment.GetEnvironmentVariable(name);
            return string.IsNullOrEmpty(value) ? defaultValue : value;
        }

        static public string getGameServerUrl()
        {
            return setting("PELTETO_GAME_SERVER_URL", "http://127.0.0.1:8080");
        }

        static public string getMatchServerUrl()
        {
            return setting("PELTETO_MATCH_SERVER_URL", "ws://127.0.0.1:8081");
        }

        static public string getBaseUpdateUrl()
        {
            return setting("PELTETO_UPDATE_SERVER_URL", "http://127.0.0.1:8082");
        }

        /// <summary>
        /// (host, port) of the chat server's connector.
        /// </summary>
        static public KeyValue getChatServerAddress()
        {
            return new KeyValue(setting("PELTETO_CHAT_SERVER_HOST", "127.0.0.1"), setting("PELTETO_CHAT_SERVER_PORT", "3010"));
        }
    }
}
