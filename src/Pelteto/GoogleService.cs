/*
 * Runs Google Play sign-in for a scene-persistent singleton and registers the device for push
 * messages. login clears any previous session, subscribes to connection events and connects. Once
 * the player connects, a server auth code is requested, and its arrival ends the flow with either
 * a platform link (when a callback was supplied) or a game login. Failed connections log out and
 * show a localized message. sendGcmId forwards the push registration id to the session server.
 */
using Pelteto;
using System;

namespace Pelteto
{
    public class GoogleService : MonoSingleton<GoogleService>
    {
        /// <summary>
        /// Blocks re-entrant login calls. It is set after logout inside login, and cleared by
        /// logout, by a disconnect while authenticated, and by the auth code arriving.
        /// </summary>
        private bool _isLoggingIn;
        /// <summary>
        /// A non-null value when the auth code arrives selects the link path over gameLogin. It is
        /// cleared after use so later logins default to gameLogin.
        /// </summary>
        private Action _linkCallback;
        public bool isAuthenticated { get; private set; }

        /// <summary>
        /// Keeps the singleton alive across scene loads; the lowercase init below is a separate
        /// step that does the service setup.
        /// </summary>
        public override void Init()
        {
            DontDestroyOnLoad(this);
        }

        public void init()
        {
            GoogleCloudMessageService.Instance.Init();
            GoogleCloudMessageService.Instance.RgisterDevice();

            // Drops any existing connection so the next login starts with a fresh Connect.
            if(GooglePlayConnection.CheckState())
            {
                GooglePlayConnection.Instance.Disconnect();
            }
            _isLoggingIn = false;
        }

        public void login(Action linkCallback = null)
        {
            if(_isLoggingIn)
            {
                return;
            }

            _linkCallback = linkCallback;
            PlatFormService.lockGui(true);
            // Clearing the previous session first also detaches old handlers, so setCallbacks
            // below never subscribes the same handler twice; the flag is set after it, as logout
            // clears it.
            logout();
            _isLoggingIn = true;
            setCallbacks();
            GooglePlayConnection.Instance.Connect();
        }

        public void logout()
        {
            _isLoggingIn = false;
            isAuthenticated = false;
            resetCallbacks();
            AN_GMSGeneralProxy.signOut();
            GooglePlusAPI.Instance.ClearDefaultAccount();
        }

        /// <summary>
        /// Because login returns early while one is in progress, a callback passed during an active
        /// login is discarded.
        /// </summary>
        public void link(Action callback)
        {
            login(callback);
        }

        public void sendGcmId()
        {
            string registrationId = GoogleCloudMessageService.Instance.registrationId;
            // With no registration id yet, nothing is sent.
            if(null == registrationId || registrationId.Equals(string.Empty))
            {
                return;
            }

            MonoSingleton<SessionManager>.instance.send_push_token(Singleton<Account>.instance.id, registrationId, (requestResultCode, result, retryCallback) => {
                // Only failures are surfaced, as a message whose close action does nothing;
                // success is silent.
                if(false == SessionManager.isOK(requestResultCode))
                {
                    string errorMessage = MonoSingleton<SessionManager>.instance.getErrorMessage(requestResultCode);
                    PlatFormService.showMessage(errorMessage, ()=>{ });
                }
            });
        }

        private void setCallbacks()
        {
            GooglePlayConnection.ActionConnectionResultReceived += onConnectionResultReceived;
            GooglePlayConnection.ActionPlayerConnected += onPlayerConnected;
            GooglePlayConnection.ActionPlayerDisconnected += onPlayerDisconnected;
            GooglePlayManager.ActionServerAuthCodeLoaded += onServerAuthCodeLoaded;
        }

        private void resetCallbacks()
        {
            GooglePlayConnection.ActionConnectionResultReceived -= onConnectionResultReceived;
            GooglePlayConnection.ActionPlayerConnected -= onPlayerConnected;
            GooglePlayConnection.ActionPlayerDisconnected -= onPlayerDisconnected;
            GooglePlayManager.ActionServerAuthCodeLoaded -= onServerAuthCodeLoaded;
        }

        private void onPlayerConnected()
        {
            GooglePlayerTemplate player = GooglePlayManager.Instance.player;
            // The result comes back through onServerAuthCodeLoaded, which setCallbacks subscribed.
            AN_GMSGeneralProxy.GetGamesServerAuthCode((string)AppSettings.instance.androidWebClientId );
        }

        private void onPlayerDisconnected()
        {
            // Handlers are torn down only after authentication, so a disconnect during an
            // unfinished login keeps them attached; the lobby is notified in both cases.
            if(isAuthenticated)
            {
                resetCallbacks();
                _isLoggingIn = false;
                isAuthenticated = false;
            }

            if(null != DialogLobby.instance)
            {
                DialogLobby.instance.googleLoggedOut();
            }
        }

        private void onConnectionResultReceived(GooglePlayConnectionResult result)
        {
            // On success the flow continues in onPlayerConnected.
            if(GP_ConnectionResultCode.SUCCESS == result.code)
            {
                return;
            }

            PlatFormService.lockGui(false);
            logout();

            string errorMessage = null;
            if(GP_ConnectionResultCode.CANCELED == result.code)
            {
                errorMessage = L10n.getText("txt_msg_googleplay_link_cancelled");
            }
            else
            {
                errorMessage = string.Format(L10n.getText("txt_msg_googleplay_link_failed"), result.code);
            }

            PlatFormService.showMessage(errorMessage, () => {
                // A cancel only closes the message. Any other failure code, with no platform
                // linked to the account (Unknown), also logs out of the whole game.
                if(GP_ConnectionResultCode.CANCELED != result.code)
                {
                    Rs2AppInfo.PlatformCode _platform = Singleton<Account>.instance.getCurrentLinkedPlatform();
                    if(Rs2AppInfo.PlatformCode.Unknown == _platform)
                    {
                        MonoSingleton<GameManager>.instance.logout();
                    }
                }
            });
        }

        private void onServerAuthCodeLoaded(GooglePlayResult result, string authCode)
        {
            _isLoggingIn = false;

            // Only the first auth code after a login is acted on; repeats are ignored until logout
            // or disconnect resets the flag.
            if(isAuthenticated)
            {
                return;
            }

            isAuthenticated = true;

            // An empty code is reported to the server, but the link or login below still runs with
            // it.
            if(null == authCode || string.IsNullOrEmpty(authCode))
            {
                string reason = "token is null or empty";
                string detail = "response : " + result.Response + " message " + result.Message;
                MonoSingleton<SessionManager>.instance.sendError(Singleton<Account>.instance.id, reason, detail);
            }

            string googlePlayId = GooglePlayManager.Instance.player.playerId;

            if(null != _linkCallback)
            {
                PlatFormService.linkPlatform("google", Rs2AppInfo.PlatformCode.googlePlus, googlePlayId, authCode, _linkCallback);
                _linkCallback = null;
            }
            else
            {
                PlatFormService.gameLogin("google", Rs2AppInfo.PlatformCode.googlePlus, googlePlayId, authCode);
            }
        }
    }
}
