/*
 * Connects the game to the Facebook SDK for login, account linking, purchase analytics and the
 * profile picture. Call init() once first: login() refuses to proceed until FB.IsInitialized is
 * true. A login either reuses an existing token or opens the SDK login and continues in
 * onLoginResult. Both paths end in logInWithAccessToken, which logs into the game or links the
 * account depending on _linkCallback. The _isLoggingIn flag and _linkCallback are the state shared
 * across these calls, and logout() clears both.
 */
using Facebook.Unity;
using Pelteto.Protocol;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Pelteto
{
    public class FacebookService : MonoSingleton<FacebookService>
    {
        public static event Action<bool> OnChangeProfileImage;

        public bool IsLogginIn { get { return _isLoggingIn; } }
        /// <summary>
        /// Set when a login starts and cleared only by logout(), a failed login result or an
        /// exception from the SDK call. It stays true after a successful login, so a later login()
        /// shows the "already logged in" message, and OnChangeFacebookProfileImage uses it as its
        /// logged-in check.
        /// </summary>
        private bool _isLoggingIn = false;
        /// <summary>
        /// When non-null at token time, the token links Facebook to the current account instead of
        /// starting a game login. It is cleared once consumed.
        /// </summary>
        private Action _linkCallback = null;

        public bool initialized { get { return FB.IsInitialized; } }

        private bool _isProfileValue;

        /// <summary>
        /// The singleton hook only keeps the object alive across scenes; SDK initialization is left
        /// to init().
        /// </summary>
        public override void Init()
        {
            DontDestroyOnLoad(this);
        }

        /// <summary>
        /// Can be called repeatedly: once the SDK is initialized it returns at once, so FB.Init
        /// runs at most until it succeeds, and onInit then activates the app.
        /// </summary>
        public void init()
        {
            if (FB.IsInitialized)
            { return; }

            FB.Init(onInit);
        }

        public void login(Action linkCallback = null)
        {
            if (_isLoggingIn)
            {
                MonoSingleton<CommonMessageBox>.instance.showOk(L10n.getText("txt_msg_facebook_logined"));
                return;
            }

            // Without an initialized SDK there is nothing to log in with. After the message, the
            // cached picture is dropped and the application is reset.
            if (FB.IsInitialized == false)
            {
                string msg = L10n.getText("txt_ui_facebook_initialize_fail");
                PlatFormService.showMessage(msg, () =>
                {
                    ProfilePic = null;
                    Pelteto.GameManager.resetApplication();
                });
                return;
            }

            // The GUI stays locked while the login is in flight; the failure paths below and in
            // onLoginResult unlock it.
            PlatFormService.lockGui(true);

            _isLoggingIn = true;
            _linkCallback = linkCallback;
            AccessToken accessToken = AccessToken.CurrentAccessToken;
            // An existing session with a token skips the login dialog. A session reported as
            // logged in but without a token is logged out first, so the SDK login below starts
            // fresh.
            if (FB.IsLoggedIn)
            {
                if (null != accessToken)
                {
                    facebookLoggedIn(accessToken);
                    return;
                }
                else
                {
                    FB.LogOut();
                }
            }
            try
            {
                // A synchronous throw from the SDK undoes the lock and the flag, then offers a
                // game logout.
                FB.LogInWithReadPermissions(null, onLoginResult);
            }
            catch (Exception)
            {
                PlatFormService.lockGui(false);
                _isLoggingIn = false;
                string msg = L10n.getText("txt_msg_facebook_fail_login");
                PlatFormService.showMessage(msg, () =>
                {
                    MonoSingleton<GameManager>.instance.logout();
                });
            }
        }

        /// <summary>
        /// Clearing _linkCallback here means a pending link request is abandoned along with the
        /// session.
        /// </summary>
        public void logout()
        {
            _isLoggingIn = false;
            _linkCallback = null;
            FB.LogOut();
        }

        public void link(Action linkCallback)
        {
            login(linkCallback);
        }

        /// <summary>
        /// pauseStatus false means the app is resuming, which is reported as an activation only
        /// when the SDK is ready.
        /// </summary>
        public void onApplicationPause(bool pauseStatus)
        {
            if (!pauseStatus && FB.IsInitialized)
            {
                FB.ActivateApp();
            }
        }

        /// <summary>
        /// 결제 완료 통계
        /// https://developers.facebook.com/docs/marketing-api-tools/facebook-analytics-for-unity/facebook-analytics-for-unity-purchases/
        /// </summary>
        /// <param name="logPurchase">should be the value of the purchase</param>
        /// <param name="currency">ISO-4217 currency code, e.g. "USD"</param>
        /// <param name="parameters">You can attach up to 25</param>
        public void logPurchase(float logPurchase, string currency, Dictionary<string, object> parameters)
        {
            // Purchases logged before the SDK is initialized are dropped without any error.
            if (!FB.IsInitialized)
            {
                return;
            }

            FB.LogPurchase(logPurchase, currency, parameters);
        }

        /// <summary>
        /// The token's user id and token string are the platform credentials. With a pending link
        /// callback they go to linkPlatform and the callback is used once; otherwise they start a
        /// game login.
        /// </summary>
        private void logInWithAccessToken(AccessToken accessToken)
        {
            string accountId = accessToken.UserId;
            string tokenString = accessToken.TokenString;

            if (null != _linkCallback)
            {
                PlatFormService.linkPlatform("facebook"
                    , Rs2AppInfo.PlatformCode.Facebook
                    , accountId
                    , tokenString
                    , _linkCallback
                    , null);
                _linkCallback = null;
            }
            else
            {
                PlatFormService.gameLogin("facebook"
                    , Rs2AppInfo.PlatformCode.Facebook
                    , accountId
                    , tokenString
                    , null);
            }
        }

        private void facebookLoggedIn(AccessToken aToken)
        {
            logInWithAccessToken(aToken);
        }

        private void onInit()
        {
            if (FB.IsInitialized)
            {
                FB.ActivateApp();
            }
        }

        /// <summary>
        /// Success needs both a logged-in SDK and a current token. It records UserID, continues the
        /// login and requests the profile picture in the background. Any other outcome logs out,
        /// unlocks the GUI and shows a message. A cancel only closes its dialog, but an error
        /// resets the application.
        /// </summary>
        private void onLoginResult(ILoginResult result)
        {
            AccessToken accessToken = AccessToken.CurrentAccessToken;
            if (FB.IsLoggedIn && null != accessToken)
            {
                UserID = accessToken.UserId;

                facebookLoggedIn(accessToken);

                FB.API("/me/picture", HttpMethod.GET, ProfilePhotoCallback);
                return;
            }

            logout();

            PlatFormService.lockGui(false);

            if (result.Cancelled)
            {
                string msg = L10n.getText("txt_msg_facebook_cancel_login");
                PlatFormService.showMessage(msg, () =>
                {
                    // cancel
                });
            }
            else
            {
                string msg = L10n.getText("txt_msg_facebook_fail_login");
                if (!string.IsNullOrEmpty(result.Error))
                {
                    // The SDK error is appended on its own line in parentheses, for example
                    // "<failure text>\n(timeout)".
                    msg += string.Format("\n({0})", result.Error);
                }
                PlatFormService.showMessage(msg, () =>
                {
                    GameManager.resetApplication();
                });
            }
        }

        public void SaveProfileImageToggle()
        {
            // The toggle is sent as byte 1 or 0. Only failures are handled, by passing them to
            // requestErrorAction with the retry callback; a successful reply needs no further
            // work.
            MonoSingleton<SessionManager>.instance.setFacebookProfile(Singleton<Account>.instance.id, byte.Parse(string.Format("{0}", (IsProfileImageToggle == true ? "1" : "0"))),
                (RequestResultCode requestResultCode, PublicResult result, Action retryCallback) =>
                {
                    if (!SessionManager.isOK(requestResultCode))
                    {
                        MonoSingleton<SessionManager>.instance.requestErrorAction(requestResultCode, retryCallback);
                        return;
                    }
                });
        }

        void ProfilePhotoCallback(IGraphResult result)
        {
            // The texture is kept only when there is no error and a texture was returned;
            // otherwise the previous ProfilePic stays.
            if (string.IsNullOrEmpty(result.Error) && result.Texture != null)
            {
                ProfilePic = result.Texture;
            }
        }

        public Texture2D ProfilePic { get; private set; }
        public string UserID { get; private set; }

        /// <summary>
        /// Does nothing unless logged in and all three widget references are set. The Facebook
        /// picture is shown only when requested and already downloaded; otherwise the account's
        /// active avatar sprite is shown instead.
        /// </summary>
        public void OnChangeFacebookProfileImage(FacebookProfile avatarPortraitFb, bool isFacebookProfile)
        {
            if (!IsLogginIn)
                return;

            if (null == avatarPortraitFb.avatarFbProtrait)
                return;

            if (null == avatarPortraitFb.avatarPortrait)
                return;

            if (null == avatarPortraitFb.avatarTextureProfile)
                return;

            if (isFacebookProfile && null != ProfilePic)
            {
                avatarPortraitFb.avatarFbProtrait.gameObject.SetActive(true);
                avatarPortraitFb.avatarPortrait.gameObject.SetActive(false);
                avatarPortraitFb.avatarTextureProfile.mainTexture = ProfilePic;
            }
            else
            {
                avatarPortraitFb.avatarFbProtrait.SetActive(false);
                avatarPortraitFb.avatarPortrait.gameObject.SetActive(true);
                avatarPortraitFb.avatarPortrait.spriteName = Singleton<Account>.instance.activeAvatar.portaitName;
            }
        }

        public bool IsProfileImageToggle
        {
            get { return _isProfileValue; }
            // Every assignment raises OnChangeProfileImage with the new value, even when the value
            // is unchanged.
            set { _isProfileValue = value; if (OnChangeProfileImage != null) OnChangeProfileImage(value); }
        }

        [Serializable]
        public struct FacebookProfile
        {
            public GameObject avatarFbProtrait;
            public UITexture avatarTextureProfile;
            public UISprite avatarPortrait;
        }
    }
}
