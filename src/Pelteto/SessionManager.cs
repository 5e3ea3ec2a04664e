/*
 * Keeps the client's login session and turns game actions into HTTP requests to the game server.
 * Init sets BestHTTP's global connection options once. setSessionCookie fills the session id and
 * the "Cookie" entry of _httpHeader, and clearSession empties both. Each request method builds a
 * URL from Url.getGameServerUrl() and, where it sends fields, clears the pooled _formFields list,
 * refills it and passes it with the caller's callback and a bool to RequestGet, RequestPut,
 * RequestPost or RequestDelete. A successful selectAvatar starts sessionKeepTimer, which sends
 * periodic fatigue and roulette updates until the session is cleared.
 */
using UnityEngine;
using System;
using System.Security.Cryptography;
using System.Collections.Generic;

using BestHTTP;


namespace Pelteto
{
	public partial class SessionManager : MonoSingleton<SessionManager>
	{
		/// <summary>
		/// Seconds. Init reads it once into HTTPManager.ConnectTimeout, so changing it later in the
		/// inspector has no effect until Init runs again.
		/// </summary>
		[SerializeField]
		private float connectionTimeout = 5f;

		/// <summary>
		/// Seconds. Init copies it once into HTTPManager.RequestTimeout.
		/// </summary>
		[SerializeField]
		private float requestTimeout = 10f;

		/// <summary>
		/// 10 * 60 = 600 seconds of real time that must pass between fatigue updates sent by
		/// sessionKeepTimer.
		/// </summary>
		private const float minSessionKeepInterval = 10f * 60f;
		/// <summary>
		/// 5 * 60 = 300 seconds of real time between roulette accrue-time updates sent by
		/// sessionKeepTimer.
		/// </summary>
		private const float minConnectTimeInterval = 5f * 60f;


		/// <summary>
		/// The "Cookie" entry is written only by setSessionCookie, which stores the whole cookie
		/// string, and by clearSession, which empties it.
		/// </summary>
		private Dictionary<string, string> _httpHeader = new Dictionary<string, string> ();

		GuiWaiting _guiWaiting;
		/// <summary>
		/// A null or empty value means logged out; isLoggedIn and the keep timer both test only
		/// this field.
		/// </summary>
		string _sessionId;
		/// <summary>
		/// Both timestamps are Time.realtimeSinceStartup seconds. They start at 0, so each interval
		/// is first measured from application start and not from login.
		/// </summary>
		float _lastSessionUpdateTime;
		float _lastConnectUpdateTime;

		/* pooling */
		List<KeyValue> _formFields = new List<KeyValue>();


		/*
		 * Initialize
		 */
		public override void Init()
		{
			// These are static BestHTTP settings, so they apply to every request the process makes
			// and not only to this class.
			HTTPManager.MaxConnectionPerServer = 20;
			HTTPManager.ConnectTimeout = TimeSpan.FromSeconds(connectionTimeout);
			HTTPManager.RequestTimeout = TimeSpan.FromSeconds(requestTimeout);
			// With BestHTTP's own cookie handling off, the session cookie lives only in
			// _httpHeader, as set by setSessionCookie.
			HTTPManager.IsCookiesEnabled = false;
			HTTPManager.IsCachingDisabled = true;
			HTTPManager.KeepAliveDefaultValue = true;
			// Keep-alive is on, but a pooled connection is closed after 10 idle seconds.
			HTTPManager.MaxConnectionIdleTime = TimeSpan.FromSeconds ((double)10);

			// Example: with both stamps at 0, if a player logs in at t=700 the first timer tick at
			// t=710 finds 710 > 600 and sends a fatigue update right away.
			_lastSessionUpdateTime = 0f;
			_lastConnectUpdateTime = 0f;

			// Keeps this object alive across scene loads, so the session id, headers and any
			// running sessionKeepTimer coroutine survive scene changes.
			DontDestroyOnLoad (this);
		}

		/*
		 * Session
		 */
		public bool isLoggedIn
		{
			get
			{
				// True as soon as setSessionCookie finds a non-empty session value. Server-side
				// expiry is not reflected until clearSession runs.
				return !string.IsNullOrEmpty (_sessionId);
			}
		}

		public string getSessionId()
		{
			// Returns null before any login attempt and an empty string after clearSession.
			return _sessionId;
		}

		void clearSession()
		{
			// Callers are setSessionCookie, login_by_platform (before the request) and logout
			// (right after sending it).
			_sessionId = string.Empty;
            _httpHeader["Cookie"] = string.Empty;
		}

		void setSessionCookie( string s )
		{
			// Clearing first means that a cookie string without a session entry leaves the client
			// logged out.
			clearSession ();

			// Segments are not trimmed. The name must begin its segment, so for "a=1;
			// _rs2m_sess=x" the second segment starts with a space and does not match.
			foreach (string param in s.Split( ';' ))
			{
				// Fewer than 11 characters cannot hold the 10-character name plus a separator.
				// This also keeps Substring(0, 10) in range. A segment of exactly 11 characters
				// gives an empty id, which still counts as logged out.
				if (param.Length < 11)
					continue;

				string name = param.Substring (0, 10);

				// string.Equals(string) compares ordinally, so the name is case-sensitive.
				if (name.Equals ("_rs2m_sess"))
				{ 
					// The whole cookie string is stored as the header value, not just the matching
					// segment.
					_httpHeader["Cookie"] = s;
					// Skips the 10-character name and the one separator character after it.
					// Example: "_rs2m_sess=abc" gives "abc".
					_sessionId = param.Substring (11);
					// The first matching segment wins, and later segments are not examined.
					break;
				}
			}
		}

		public static bool isOK( RequestResultCode requestResultCode )
		{
			// Thin static wrapper so lambdas and other classes can test a RequestResultCode the
			// same way.
			return requestResultCode.isSucceeded ();
		}

		/*
		 * Error String
		 */
		static string getErrorString(int statusCode)
		{
			// The int is cast to the protocol status enum. Only Ok maps to a message, so every
			// other code, including values outside the enum, yields "unknown error".
			switch( (Pelteto.Protocol.HttpStatus.Code)statusCode )
			{
			case Pelteto.Protocol.HttpStatus.Code.Ok:               return "success";
			}

			return "unknown error";
		}
        /*
         * Timer
         */
        IEnumerator<WaitForSecondsRealtime> sessionKeepTimer()
        {
            // One WaitForSecondsRealtime instance is reused for every loop. Real time is used, so
            // Time.timeScale changes such as pausing do not stretch the 10-second tick.
            WaitForSecondsRealtime waiting = new WaitForSecondsRealtime( 10.0f );

            while (true)
            {
				// wait..
				yield return waiting;

                // Rearms the same instance for the next 10-second wait.
                waiting.reset( 10.0f );

                // The check comes after the wait, so after logout the coroutine still wakes once,
                // up to 10 seconds later, before it ends. Each successful selectAvatar starts
                // another instance. All instances share the two timestamp fields, so once one
                // instance sends an update, the others measure from that time.
                if (!isLoggedIn)
                    break;

                float now = Time.realtimeSinceStartup;
                float elapsed = now - _lastSessionUpdateTime;

                // Example: last update at t=100, tick at t=705: elapsed 605 > 600, so a fatigue
                // update is requested.
                if( elapsed > minSessionKeepInterval )
                {
                    if( GameManager.hasInstance() )
                    {
                        GameManager.instance.reqUpdateFatigue();
                        // The stamp advances only when the request is actually made. If
                        // GameManager is absent, the check repeats on every 10-second tick until
                        // it exists.
                        _lastSessionUpdateTime = now;
                    }
                }

                // Same pattern as above with the 300-second interval. Example: stamp 400, tick 705
                // gives elapsed 305 > 300.
                elapsed = now - _lastConnectUpdateTime;

                if( elapsed > minConnectTimeInterval )
                {
                    if( GameManager.hasInstance() )
                    {
                        Account.instance.reqRouletteAccrueTimeUpdate();
                        _lastConnectUpdateTime = now;
                    }
                }
            }
        }

        /// <summary>
        /// Does nothing unless there is a session, an Account singleton and an active avatar.
        /// Otherwise it asks the server for battle power, which also shows whether the session is
        /// still accepted.
        /// </summary>
        public void checkSession()
        {
            if (!isLoggedIn)
                return;

            if( !Account.hasInstance() )
                return;

            Account account = Account.instance;
            Avatar avatar = account.activeAvatar;
            if( avatar == null )
                return;

            // Goes through the singleton accessor rather than this. The final false is passed to
            // getBattlePower. The returned value is ignored, and only failures are acted on.
            MonoSingleton<SessionManager>.instance.getBattlePower(
                account.id, avatar.id,
                ( RequestResultCode requestResultCode, Pelteto.Protocol.PublicResult value, Action retryCallback ) =>
                {
                    // error
                    if( !isOK( requestResultCode ) )
                    {
                        if( !isTimedOut( requestResultCode.state ) ) // 타임아웃은 자동 재시도하고, 내부에서 이미 에러 처리 했음
                            requestErrorAction( requestResultCode, retryCallback, null );
                    }
                },
                false
            );
        }


        /*
         * Requset Functions
         */
        public void login_by_platform(  string type,
                                        string access_token,
                                        Rs2AppInfo.PlatformCode platform,
                                        List<KeyValue> keyValues,
                                        Action<RequestResultCode,Pelteto.Protocol.RS2M_LoginResult,Action> callback )
        {
            // The old session is dropped before the request, so a failed login leaves the client
            // logged out.
            clearSession();

            
            // Field order is fixed: base fields, then any caller keyValues, then market last, all
            // before compressAndReplaceFormFields processes the list.
            _formFields.Clear ();
            _formFields.Add (new KeyValue ("access_token", access_token));
            _formFields.Add (new KeyValue ("app_id", Application.bundleIdentifier));
            _formFields.Add (new KeyValue ("language", Settings.currentLanguage));
            _formFields.Add (new KeyValue ("login_type", type));
            _formFields.Add (new KeyValue ("platform", ((int)platform).ToString()));
            _formFields.Add (new KeyValue ("os_type", Rs2AppInfo.getOSType ()));
            // StandardName gives the standard-time name even while daylight saving is in effect.
            _formFields.Add (new KeyValue ("timezone", TimeZone.CurrentTimeZone.StandardName));
            _formFields.Add (new KeyValue ("user_id", FacebookService.instance.UserID ));
            // Sent as "1" or "0".
            _formFields.Add (new KeyValue ("visible", string.Format ("{0}", FacebookService.instance.IsProfileImageToggle ? 1 : 0)));
			// A null keyValues list is allowed and simply adds nothing.
			if (keyValues != null)
				_formFields.AddRange (keyValues);
			_formFields.Add (new KeyValue("market", Rs2AppInfo.market.ToString()));
            // Runs after every field, including market, has been added, so all of them pass
            // through it.
            compressAndReplaceFormFields ();


            string url = string.Format ("{0}/login", Url.getGameServerUrl ());
            RequestPost ( url, _formFields, callback, true );
        }

        public void platform_link(  AccountId accoutId,
                                    string type,
                                    string access_token,
                                    Rs2AppInfo.PlatformCode platform,
                                    List<KeyValue> keyValues,
                                    Action<RequestResultCode, Pelteto.Protocol.RS2M_PlatformLinkResult, Action> callback )
        {
            // Same base fields as login_by_platform without user_id and visible. The current
            // session is kept, because linking acts on an existing account.
            _formFields.Clear ();
            _formFields.Add (new KeyValue ("access_token", access_token));
            _formFields.Add (new KeyValue ("app_id", Application.bundleIdentifier));
            _formFields.Add (new KeyValue ("language", Settings.currentLanguage));
            _formFields.Add (new KeyValue ("login_type", type));
            _formFields.Add (new KeyValue ("platform", ((int)platform).ToString()));
            _formFields.Add (new KeyValue ("os_type", Rs2AppInfo.getOSType ()));
            _formFields.Add (new KeyValue ("timezone", TimeZone.CurrentTimeZone.StandardName));
            if (keyValues != null)
                _formFields.AddRange (keyValues);
            _formFields.Add (new KeyValue("market", Rs2AppInfo.market.ToString()));
            compressAndReplaceFormFields ();


            // accoutId is formatted with its ToString into the path.
            string url = string.Format ("{0}/game/accounts/{1}/platform", Url.getGameServerUrl (), accoutId);
            RequestPut ( url, _formFields, callback, true );
        }

        public void withdrawAccount( AccountId accountId,
                                     Action<RequestResultCode, Pelteto.Protocol.PublicResult, Action> callback )
        {
            string url = string.Format ("{0}/game/accounts/{1}/withdraw", Url.getGameServerUrl (), accountId);
            // A null form means no fields are sent.
            RequestPut ( url, null, callback, true );
        }

        public void restoreAccount( AccountId accountId,
                                    Action<RequestResultCode, Pelteto.Protocol.PublicResult, Action> callback )
        {
            // The path does not sit under /game/accounts, unlike the other account calls.
            string url = string.Format ("{0}/restore_account/{1}", Url.getGameServerUrl (), accountId);
            RequestPut ( url, null, callback, true );
        }

        public void logout( Action<RequestResultCode,Action> callback )
        {
            string url = string.Format ("{0}/logout", Url.getGameServerUrl ());
            // clearSession runs right after the request is handed off, not in the callback, so
            // isLoggedIn is false at once whatever the server answers.
            RequestGet ( url, callback, true );
            clearSession ();
        }

        public void getAccountInfo(
            AccountId accountId,
            string version,
            string signature,
            Action<RequestResultCode,Pelteto.Protocol.AccountInfo,Action> callback )
        {
            _formFields.Clear ();
            // version and signature are sent as given. Neither is checked here.
            _formFields.Add (new KeyValue ("version", version));
            _formFields.Add (new KeyValue ("signature", signature));


            string url = string.Format ("{0}/game/accounts/{1}", Url.getGameServerUrl (), accountId);
            RequestGet ( url, _formFields, callback, true );
        }

        public void getAccountBuffs(
            AccountId accountId,
            Action<RequestResultCode,Pelteto.Protocol.BuffList,Action> callback )
        {
            string url = string.Format ("{0}/game/accounts/{1}/buffs", Url.getGameServerUrl (), accountId);
			// false here, unlike most calls in this file.
			RequestGet (url, callback, false);
        }

        public void changeNickname( AccountId accountId,
                                    string nickname,
                                    Action<RequestResultCode,Pelteto.Protocol.NicknameInfo,Action> callback )
        {
            // The nickname is inserted into the URL path by string.Format exactly as given.
            string url = string.Format ("{0}/game/accounts/{1}/nickname/{2}", Url.getGameServerUrl (), accountId, nickname);
            RequestPut ( url, null, callback, true );
        }

        public void changeStatusMessage( AccountId accountId,
                                         string statusMessage,
                                         Action<RequestResultCode,Pelteto.Protocol.StatusMessageResult,Action> callback )
        {
            _formFields.Clear ();
            // Empty or null messages are forwarded unchanged.
            _formFields.Add (new KeyValue ("message", statusMessage));


            string url = string.Format ("{0}/game/accounts/{1}/status_message", Url.getGameServerUrl (), accountId);
            RequestPut ( url, _formFields, callback, true );
        }

		public void send_ad_id( AccountId accountId,
			string ad_id,
			Action<RequestResultCode,Pelteto.Protocol.PublicResult,Action> callback )
		{
			_formFields.Clear ();
			// os_type lets the server tell which platform the ad id belongs to.
			_formFields.Add (new KeyValue ("os_type", Rs2AppInfo.getOSType ()));
			_formFields.Add (new KeyValue ("ad_id", ad_id));


			string url = string.Format ("{0}/game/accounts/{1}/ad_id", Url.getGameServerUrl (), accountId);
			RequestPut ( url, _formFields, callback, true );
		}

		public void send_push_token( AccountId accountId, 
			string push_token,
									 Action<RequestResultCode,Pelteto.Protocol.PublicResult,Action> callback )
		{
			_formFields.Clear ();
			_formFields.Add (new KeyValue ("os_type", Rs2AppInfo.getOSType ()));
			// The token is sent under the key "gcm_token".
			_formFields.Add (new KeyValue ("gcm_token", push_token));


			string url = string.Format ("{0}/game/accounts/{1}/push_token", Url.getGameServerUrl (), accountId);
			RequestPut ( url, _formFields, callback, true );
		}

        public void setNormalPartySupporter(
            AccountId accountId,
            int supporterId,
            NormalPartySlot slot,
            Action<RequestResultCode,Pelteto.Protocol.SetMainSupporterResult,Action> callback )
        {
            _formFields.Clear ();
            // The slot enum is cast to byte, so its numeric value is sent rather than its name.
            _formFields.Add (new KeyValue ("slot", ((byte)slot).ToString () ));


            string url = string.Format ("{0}/game/accounts/{1}/supporters/{2}", Url.getGameServerUrl (), accountId, supporterId);
            RequestPut ( url, _formFields, callback, true );
        }

        public void loadSetting( AccountId accountId, Action< RequestResultCode, Pelteto.Protocol.SettingResult, Action > callback )
        {
            string url = string.Format("{0}/game/accounts/{1}/setting", Url.getGameServerUrl (), accountId );
            // Uses the four-argument RequestGet with a null form rather than the three-argument
            // overload used by other GETs.
            RequestGet(url, null, callback, true );
        }

        public void saveSetting( AccountId accountId, string values, Action< RequestResultCode, Pelteto.Protocol.PublicResult, Action > callback, bool shouldLockUI )
        {
            _formFields.Clear();
            _formFields.Add( new KeyValue( "values", values ) );

            string url = string.Format("{0}/game/accounts/{1}/setting", Url.getGameServerUrl (), accountId ); 
            // Unlike most methods, the caller chooses the final bool through shouldLockUI.
            RequestPut(url, _formFields, callback, shouldLockUI);
        }

        public void getRepresentSupporter(
            AccountId accountId,
            AccountId targetId,
            Action<RequestResultCode,Pelteto.Protocol.RepresentSupporterInfo,Action> callback )
        {
            _formFields.Clear();
            _formFields.Add (new KeyValue ("target_id", targetId.ToString()));


            string url = string.Format ("{0}/game/accounts/{1}/get_represent", Url.getGameServerUrl (), accountId);
            RequestGet( url, _formFields, callback, true );
        }

        public void getRepresentSupporterList(
            AccountId accountId,
            List<AccountId> friendList,
            Action<RequestResultCode,Pelteto.Protocol.RepresentSupporterList,Action> callback )
        {
            _formFields.Clear();
            // Adds one "friend_list[]" field per friend, in list order. An empty list sends no
            // fields. A null list throws when Count is read.
            for( int i = 0, count = friendList.Count; i < count; ++i  )
                _formFields.Add ( new KeyValue ("friend_list[]", friendList[i].ToString()) );


            string url = string.Format ("{0}/game/accounts/{1}/get_represent_list", Url.getGameServerUrl (), accountId);
            RequestGet( url, _formFields, callback, true );
        }

        public void setRepresentSupporter( AccountId accountId,
                                           DataCode.Value npcCode,
                                           int battlePower,
                                           Action<RequestResultCode,Pelteto.Protocol.PublicResult, Action> callback )
        {
            _formFields.Clear();
			_formFields.Add (new KeyValue ("npc_code", npcCode.ToString()));
            // Sent as a decimal string.
            _formFields.Add (new KeyValue ("battle_power", battlePower.ToString()));


            string url = string.Format ("{0}/game/accounts/{1}/set_represent", Url.getGameServerUrl (), accountId);
            RequestPut( url, _formFields, callback, true );
        }

        public void getCatalogList( AccountId accountId,
                                    Action<RequestResultCode,Pelteto.Protocol.CatalogList,Action> callback )
        {
            // Cleared so that an empty form is sent.
            _formFields.Clear();


            string url = string.Format ("{0}/game/accounts/{1}/catalog", Url.getGameServerUrl (), accountId);
            RequestGet( url, _formFields, callback, true );
        }

        public void getEquipmentCatalogReward(
            AccountId accountId,
            DataCode.Value datacode,
            Action<RequestResultCode,Pelteto.Protocol.CatalogReward,Action> callback )
        {
			// Both catalog reward calls share getCatalogReward. The code or supporter id is cast
			// to uint and tagged "equip" here or "supporter" below.
			getCatalogReward( accountId, (uint)datacode, "equip", callback );
        }

        public void getSupporterCatalogReward(
            AccountId accountId,
            int supporterId,
            Action<RequestResultCode,Pelteto.Protocol.CatalogReward,Action> callback )
        {
            getCatalogReward( accountId, (uint)supporterId, "supporter", callback );
        }

        protected void getCatalogReward(
            AccountId accountId,
            uint catalog_idx,
            string type,
            Action<RequestResultCode,Pelteto.Protocol.CatalogReward,Action> callback )
        {
            _formFields.Clear();
            // catalog_idx is uint, so a negative supporterId passed through the cast arrives as a
            // large positive number.
            _formFields.Add (new KeyValue ("idx", catalog_idx.ToString()));
            _formFields.Add (new KeyValue ("type", type));
            

            string url = string.Format ("{0}/game/accounts/{1}/catalog/reward", Url.getGameServerUrl (), accountId);
            RequestPut( url, _formFields, callback, true );
        }

        public void setFacebookProfile(
            AccountId accountId,
            byte isVisible,
            Action<RequestResultCode,Pelteto.Protocol.PublicResult,Action> callback )
        {
            _formFields.Clear();
            // byte.ToString gives the decimal value, e.g. 1 becomes "1".
            _formFields.Add(new KeyValue("is_visible", isVisible.ToString()));


            string url = string.Format("{0}/game/accounts/{1}/facebook/profile/set", Url.getGameServerUrl(), accountId);
            // Sent as a GET even though the path ends in "set".
            RequestGet( url, _formFields, callback, true );
        }

        public void clearAchievement( AccountId accountId,
                                      DataCode.Value achievementCode,
                                      Action<RequestResultCode,Pelteto.Protocol.AchievementClearResult,Action> callback )
        {
            // achievementCode is formatted into the path with its ToString.
            string url = string.Format ("{0}/game/accounts/{1}/achievements/{2}/clear", Url.getGameServerUrl (), accountId, achievementCode );
            RequestPut( url, null, callback, true );
        }

        public void getMissions( AccountId accountId,
                                 AvatarId avatarId,
                                 Action<RequestResultCode, Pelteto.Protocol.MissionListFromServer, Action> callback )
        {
            string url = string.Format ("{0}/game/accounts/{1}/avatars/{2}/missions", Url.getGameServerUrl(), accountId, avatarId );
            RequestGet( url, callback, true );
        }

        public void clearMission( AccountId accountId,
                                  AvatarId avatarId,
                                  DataCode.Value achievementCode,
                                  Action<RequestResultCode,Pelteto.Protocol.MissionClearResult,Action> callback )
        {
            string url = string.Format ("{0}/game/accounts/{1}/avatars/{2}/missions/{3}/clear", Url.getGameServerUrl (), accountId, avatarId, achievementCode );
            RequestPut( url, null, callback, true );
        }

        public void getAttendanceEvent( Action<RequestResultCode,Pelteto.Protocol.AttendanceEvent,Action> callback )
        {
            string url = string.Format ("{0}/attendance/event", Url.getGameServerUrl ());
            RequestGet( url, callback, true );
        }

        public void getAttendanceReward( AccountId accountId,
                                         Action<RequestResultCode,Pelteto.Protocol.AttendanceReward,Action> callback )
        {
            string url = string.Format ("{0}/game/accounts/{1}/attendance", Url.getGameServerUrl (), accountId);
            RequestGet( url, callback, true );
        }

        public void getAttendanceEventReward( AccountId accountId,
                                              Action<RequestResultCode,Pelteto.Protocol.AttendanceEventReward,Action> callback )
        {
            string url = string.Format ("{0}/game/accounts/{1}/attendance/event", Url.getGameServerUrl (), accountId);
            RequestGet( url, callback, true );
        }

        public void getAttainmentReward( AccountId accountId,
                                         DataCode.Value packageCode,
                                         DataCode.Value shopItemCode,
                                         Action<RequestResultCode,Pelteto.Protocol.AttainmentResultData,Action> callback )
        {
            // The URL is built first, then the two codes are sent as fields on a GET.
            string url = string.Format( "{0}/game/accounts/{1}/attainment", Url.getGameServerUrl (), accountId);
            _formFields.Clear();
            _formFields.Add( new KeyValue( "packageCode", packageCode.ToString() ) );
            _formFields.Add (new KeyValue ("shopItemCode", shopItemCode.ToString()));
            RequestGet( url, _formFields, callback, true );
        }

        public void updateFatigue(
            AccountId accountId,
            AvatarId avatarId,
            Action<RequestResultCode,Pelteto.Protocol.FatiguInfo,Action> callback )
        {
            // With an account id of 0, no request is made and the callback is never called, so
            // callers must not wait on it.
            if( accountId == 0 )
                return;

            string url = string.Format ("{0}/game/accounts/{1}/avatars/{2}/fatigue", Url.getGameServerUrl (), accountId, avatarId);
            // false here, so the periodic fatigue update runs without the true flag other calls
            // pass.
            RequestPut( url, null, callback, false );
        }

        public void selectAvatar( AccountId accountId,
                                  AvatarId avatarId,
                                  Action<RequestResultCode,Pelteto.Protocol.AvatarInfo,Action> callback )
        {
            string url = string.Format ("{0}/game/accounts/{1}/avatars/{2}", Url.getGameServerUrl (), accountId, avatarId);
            // Wraps the caller's callback. On success the keep timer is started before the
            // callback runs. The caller's callback is invoked on both success and failure.
            RequestGet( url, (RequestResultCode resultCode, Pelteto.Protocol.AvatarInfo avatarInfo, Action action ) =>
            {
                 if (resultCode.isSucceeded ())
                    StartCoroutine( sessionKeepTimer() );

                 callback(resultCode, avatarInfo, action);
             }
            , true );
        }

        public void createAvatar( AccountId accountId,
                                  string name,
                                  DataCode.Value playerCode,
                                  Action<RequestResultCode,Pelteto.Protocol.AvatarCreateInfo,Action> callback )
        {
            _formFields.Clear ();
            _formFields.Add (new KeyValue ("name", name ));
            // The player code is sent as its uint number.
            _formFields.Add (new KeyValue ("player_code", ((uint)playerCode).ToString () ));


            string url = string.Format ("{0}/game/accounts/{1}/avatars", Url.getGameServerUrl (), accountId);
            RequestPost( url, _formFields, callback, true );
        }

        public void buySlot( AccountId accountId,
                             bool payCash,
                             short slot,
                             Action<RequestResultCode,Pelteto.Protocol.PublicResult,Action> callback )
        {
            _formFields.Clear ();
            // "1" when paying with cash, otherwise "0".
            _formFields.Add (new KeyValue ("payment_type", payCash ? "1":"0" ));


            // The slot number goes in the path.
            string url = string.Format ("{0}/game/accounts/{1}/slot/{2}", Url.getGameServerUrl (), accountId, slot);
            RequestPost( url, _formFields, callback, true );
        }

        public void deleteAvatar( AccountId accountId,
                                  AvatarId avatarId,
                                  Action<RequestResultCode,Action> callback )
        {
            string url = string.Format ("{0}/game/accounts/{1}/avatars/{2}", Url.getGameServerUrl (), accountId, avatarId );
            // Passes a null body. The callback carries no result payload.
            RequestDelete (url, null, callback, true);
        }

        public void changeJob(
            AccountId accountId,
            AvatarId avatarId,
            DataCode.Value targetPlayerCode,
            Action<RequestResultCode,Pelteto.Protocol.JobChangeResult,Action> callback )
        {
            // The target code is cast to uint and placed in the path.
            string url = string.Format ("{0}/game/accounts/{1}/avatars/{2}/jobs/{3}/change", Url.getGameServerUrl (), accountId, avatarId, (uint)targetPlayerCode );
            RequestPut( url, null, callback, true );
        }

        public void initJob(
            AccountId accountId,
            AvatarId avatarId,
            bool payCash,
            Action<RequestResultCode,Pelteto.Protocol.JobChangeResult,Action> callback )
        {
            _formFields.Clear ();
            // Same payment_type encoding as buySlot.
            _formFields.Add (new KeyValue ("payment_type", payCash ? "1":"0" ));


            string url = string.Format ("{0}/game/accounts/{1}/avatars/{2}/jobs/initialize", Url.getGameServerUrl (), accountId, avatarId);
            RequestPut( url, _formFields, callback, true );
        }

        public void getAvatarEquip(
            AccountId accountId,
            AvatarId avatarId,
            Action<RequestResultCode,Pelteto.Protocol.InventoryInfo,Action> callback )
        {
            string url = string.Format ("{0}/game/accounts/{1}/avatars/{2}/equipments", Url.getGameServerUrl (), accountId, avatarId);
            RequestGet( url, callback, true );
        }

		public void getAvatarPassiveSkills(
			AccountId accountId,
			AvatarId avatarId,
			Action<RequestResultCode,Pelteto.Protocol.PassiveSkillList,Action> callback )
		{
			string url = string.Format ("{0}/game/accounts/{1}/avatars/{2}/passive", Url.getGameServerUrl (), accountId, avatarId);
			RequestGet( url, callback, false );
		}

        public void setDelegateAvatar( AccountId accountId,
            AvatarId avatarId,
            Action<RequestResultCode, Pelteto.Protocol.AvatarResult, Action> callback )
        {
            _formFields.Clear();
            // string.Format turns the avatar id into its string form.
            _formFields.Add (new KeyValue ("avatar_id", string.Format("{0}", avatarId) ));

            string url = string.Format("{0}/game/accounts/{1}/delegate_avatar", Url.getGameServerUrl(), accountId );
            RequestPut(url, _formFields, callback, true);
        }

        public void transformQuestUpdate(AccountId accountId, Action<RequestResultCode, Pelteto.Protocol.PublicResult, Action> callback )
        {
            // Cleared so an empty form is sent with the PUT.
            _formFields.Clear();

            string url = string.Format("{0}/game/accounts/{1}/transform", Url.getGameServerUrl(), accountId);
            RequestPut(url, _formFields, callback, true);
        }

        public void getCampfireList(
            AccountId accountId,
            uint channel,
            Action<RequestResultCode,Pelteto.Protocol.CampfireList,Action> callback )
        {
            _formFields.Clear();
            // Only the channel is sent. The single-campfire call below uses the same URL with a
            // slot added.
            _formFields.Add( new KeyValue( "channel", channel.ToString() ) );


            string url = string.Format ("{0}/game/accounts/{1}/campfires", Url.getGameServerUrl (), accountId);
            RequestGet( url, _formFields, callback, false );
        }

        public void getCampfire(
            AccountId accountId,
            uint channel,
            byte slot,
            Action<RequestResultCode,Pelteto.Protocol.CampfireList,Action> callback )
        {
            _formFields.Clear ();
            _formFields.Add( new KeyValue( "channel", channel.ToString() ) );
            _formFields.Add( new KeyValue( "slot", slot.ToString() ) );


            string url = string.Format ("{0}/game/accounts/{1}/campfires", Url.getGameServerUrl (), accountId);
            // Same URL and verb as getCampfireList. The added slot field is the only difference.
            RequestGet( url, _formFields, callback, false );
        }

        public void makeCampfire(
            AccountId accountId,
            uint channel,
            byte slot,
            Action<RequestResultCode,Pelteto.Protocol.CampfireInfo,Action> callback )
        {
            _formFields.Clear ();
            _formFields.Add( new KeyValue( "channel", channel.ToString() ) );
            _formFields.Add( new KeyValue( "slot", slot.ToString() ) );


            string url = string.Format ("{0}/game/accounts/{1}/campfires", Url.getGameServerUrl (), accountId);
            // POST to the campfire URL. Every campfire call in this file passes false.
            RequestPost( url, _formFields, callback, false );
        }

        public void getCampfireBuff( AccountId accountId,
                                     AvatarId avatarId,
                                     uint channel,
                                     byte slot,
                                     Action<RequestResultCode,Pelteto.Protocol.RecvCampfireBuff,Action> callback )
        {
            _formFields.Clear ();
            _formFields.Add( new KeyValue( "channel", channel.ToString() ) );
            _formFields.Add( new KeyValue( "slot", slot.ToString() ) );


            // Goes to the avatar's campfire path with a PUT rather than the account-level path.
            string url = string.Format ("{0}/game/accounts/{1}/avatars/{2}/campfires", Url.getGameServerUrl (), accountId, avatarId);
            RequestPut( url, _formFields, callback, false );
        }

        public void getCarrotFarm( AccountId accountId,
                                   Action<RequestResultCode,Pelteto.Protocol.CarrotFarmInfo,Action> callback )
        {
            string url = string.Format( "{0}/game/accounts/{1}/carrot_farm", Url.getGameServerUrl (), accountId );
            RequestGet( url, callback, true );
        }

        public void harvestCarrot( AccountId accountId,
                                   byte fieldNum,
                                   Action<RequestResultCode,Pelteto.Protocol.CarrotHarvestInfo,Action> callback )
        {
            _formFields.Clear();
            // The byte field number is sent as a decimal string.
            _formFields.Add( new KeyValue( "field_num", fieldNum.ToString() ) );


            string url = string.Format ("{0}/game/accounts/{1}/carrot_farm/harvest", Url.getGameServerUrl(), accountId );
            RequestPut( url, _formFields, callback, true );
        }

        public void buyCarrotField( AccountId accountId,
                                    Action<RequestResultCode,Pelteto.Protocol.CarrotFarmBuyResult,Action> callback  )
        {
            string url = string.Format( "{0}/game/accounts/{1}/carrot_farm/buy", Url.getGameServerUrl(), accountId );
            // A null form sends no fields.
            RequestPost( url, null, callback, true );
        }

        public void buyCarrotFarmFairy( AccountId accountId,
                                        Pelteto.Protocol.FariyBuyType type,
                                        Action<RequestResultCode,Pelteto.Protocol.CarrotFarmFariyBuyResult,Action> callback )
        {
            _formFields.Clear();
            // The fairy buy type is cast to byte and sent under the key "field_num".
            _formFields.Add( new KeyValue( "field_num", ( (byte)type ).ToString() ) );


            string url = string.Format( "{0}/game/accounts/{1}/carrot_farm/buy_carrot_farm_fairy", Url.getGameServerUrl(), accountId );
            RequestPost( url, _formFields, callback, true );
        }

        public void buyCarrotFarmSprinkler( AccountId accountId,
                                            Pelteto.Protocol.SprinklerBuyType type,
                                            Action<RequestResultCode,Pelteto.Protocol.CarrotFarmSprinklerBuyResult,Action> callback )
        {
            _formFields.Clear();
            // As with the fairy purchase, the sprinkler type travels under "field_num" as its byte
            // value.
            _formFields.Add( new KeyValue( "field_num", ( (byte)type ).ToString() ) );


            string url = string.Format( "{0}/game/accounts/{1}/carrot_farm/buy_carrot_farm_sprinkler", Url.getGameServerUrl(), accountId );
            RequestPost( url, _formFields, callback, true );
        }

        public void recvCashPoint( AccountId accountId,
                                   Action<RequestResultCode,Pelteto.Protocol.CashPointExchangeResult,Action> callback )
        {
            // Empty form. The account id in the path is the only input.
            _formFields.Clear();


            string url = string.Format ("{0}/game/accounts/{1}/cash_point", Url.getGameServerUrl(), accountId );
            RequestPut( url, _formFields, callback, true );
        }

        public void getCostumeList( AccountId accountId,
                                    Action<RequestResultCode,Pelteto.Protocol.costumeFromServer,Action> callback )
        {
            string url = string.Format ("{0}/game/accounts/{1}/costumes", Url.getGameServerUrl(), accountId );
            // Plain GET with no fields.
            RequestGet( url, callback, true );
        }



    }
}
