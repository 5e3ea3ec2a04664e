using Pelteto.Protocol;
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Text;
using UnityEngine;

namespace Pelteto
{
	//------------------------------------------------------------------------
	// Permission Manager
	//------------------------------------------------------------------------
	public class AndroidManager : MonoSingleton<AndroidManager>
	{
		public const string mainClassName = "com.unity3d.player.UnityPlayer";
        public const string permissionClassName = "kr.co.zalbefen.pelteto.PermissionManager";
        private static AndroidJavaObject activity;
        private static AndroidJavaClass permissionManager;

        /// <summary>
        /// Permission List
        /// https://developer.android.com/reference/android/Manifest.permission
        /// </summary>
        public enum Permission
        {
            /// <summary> Allows an app to access approximate location. </summary>
            ACCESS_COARSE_LOCATION,
            /// <summary> Allows an app to access precise location. </summary>
            ACCESS_FINE_LOCATION,
            /// <summary> Allows an application to modify the current voicemail indicator and invoke visual voicemail. </summary>
            ADD_VOICEMAIL,
            /// <summary> Allows an application to access data from sensors that the user uses to measure what is happening inside his/her body, such as heart rate. </summary>
            BODY_SENSORS,
            /// <summary> Allows an application to initiate a phone call without going through the Dialer user interface for the user to confirm the call. </summary>
            CALL_PHONE,
            /// <summary> Required to be able to access the camera device. </summary>
            CAMERA,
            /// <summary> Allows access to the list of accounts in the Accounts Service. </summary>
            GET_ACCOUNTS,
            /// <summary> Allows an application to see the number being dialed during an outgoing call with the option to redirect the call to a different number or abort the call altogether. </summary>
            PROCESS_OUTGOING_CALLS,
            /// <summary> Allows an application to read the user's calendar data. </summary>
            READ_CALENDAR,
            /// <summary> Allows an application to read the user's call log. </summary>
            READ_CALL_LOG,
            /// <summary> Allows an application to read the user's contacts data. </summary>
            READ_CONTACTS,
            /// <summary> Allows an application to read from external storage. </summary>
            READ_EXTERNAL_STORAGE,
            /// <summary> Allows read only access to phone state, including the phone number of the device, current cellular network information, the status of any ongoing calls, and a list of any PhoneAccounts registered on the device. </summary>
            READ_PHONE_STATE,
            /// <summary> Allows an application to read SMS messages. </summary>
            READ_SMS,
            /// <summary> Allows an application to monitor incoming MMS messages, to record or perform processing on them. </summary>
            RECEIVE_MMS,
            /// <summary> Allows an application to monitor incoming SMS messages, to record or perform processing on them. </summary>
            RECEIVE_SMS,
            /// <summary> Allows an application to monitor incoming WAP push messages. </summary>
            RECEIVE_WAP_PUSH,
            /// <summary> Allows an application to record audio. </summary>
            RECORD_AUDIO,
            /// <summary> Allows an application to send SMS messages. </summary>
            SEND_SMS,
            /// <summary> Allows an application to use SIP service. </summary>
            USE_SIP,
            /// <summary> Allows an application to write the user's calendar data. </summary>
            WRITE_CALENDAR,
            /// <summary> Allows an application to write (but not read) the user's call log data. </summary>
            WRITE_CALL_LOG,
            /// <summary> Allows an application to write the user's contacts data. </summary>
            WRITE_CONTACTS,
            /// <summary> Allows an application to write to external storage. </summary>
            WRITE_EXTERNAL_STORAGE,
        };

        public static readonly Permission[] requiredPermissions = new Permission[] {
            Permission.WRITE_EXTERNAL_STORAGE,
        };

        private static Action<string> permitCallBack = null;
        private static Action<string> notPermitCallBack = null;

		// Singleton implementation.  ---------------------
		public override void Init()
		{
			gameObject.name = "AndroidManager";
			var unityPlayer = new AndroidJavaClass(AndroidManager.mainClassName);
			activity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
			permissionManager = new AndroidJavaClass(AndroidManager.permissionClassName);
			
			DontDestroyOnLoad(this);
        }

        //------------------------------------------------------------------------
        // Xign Code
        //------------------------------------------------------------------------

        /// <summary>
        /// 사용가능 여부
        /// </summary>
        /// <returns>true : 가능, false : 불가능</returns>
        public static bool shouldUseXignCode()
        {
#if PELTETO_USE_XIGNCODE
			return true;
#else
			return false;
#endif
        }

        /// <summary>
        /// 사용자 고유 식별 번호를 설정합니다.
        /// </summary>
        /// <param name="usn">식별번호</param>
		[System.Diagnostics.Conditional("PELTETO_USE_XIGNCODE")]
		public void xignCodeSetUserInfo(string usn)
		{
			androidCall("xignCodeSetUserInfo", usn);
		}

        /// <summary>
        /// xigncode를 사용한 인증
        /// </summary>
		[System.Diagnostics.Conditional("PELTETO_USE_XIGNCODE")]
        public void xignCodeHandshake()
        {
            // 시드값을 받아옴.
            MonoSingleton<SessionManager>.instance.getXignCodeSeed((RequestResultCode requestResultCode, XignCodeSeed seed, Action retryCallback) =>
            {
                if (!SessionManager.isOK(requestResultCode))
                {
                    return;
                }

                string cookie = androidCall<string>("xignCodeGenerateCookie", seed.seed);

                MonoSingleton<SessionManager>.instance.xignCodeCookieValidation(cookie, (RequestResultCode requestResultCode2, PublicResult result, Action retryCallback2) =>
                {
                    if (!SessionManager.isOK(requestResultCode2))
                    {
                        return;
                    }

					if(0 != result.result)
					{
	                    return;
					}

					string msg = L10n.getText("txt_msg_xigncode_falsification_app");
					showMessageAndQuit(msg);
                });
            });
        }

        /// <summary>
        /// 핵사용자 확인
        /// </summary>
        /// <param name="param">
        /// hack번호 + "|" + 핵 이름
        /// </param>
		[Obfuscation(Exclude = true)]
		public void xignCodeHackDetected(string param)
		{
            string[] arr = param.Split('|');
			int hackId = int.Parse(arr[0]);
			string hackMsg = arr[1];

			string template = L10n.getText("txt_msg_xigncode_perceive_hack");
			string msg = string.Format(template, hackId, hackMsg);
			showMessageAndQuit(msg);
        }

        //------------------------------------------------------------------------
        // Permission Check
        //------------------------------------------------------------------------
        /// <summary>
        /// 게임에 필요한 권한들을 요청
        /// 앱접근권한 처리
        /// https://developer.android.com/training/permissions/requesting.html
        /// </summary>
        public static List<string> getInitialRequiredPermissions()
        {
            if (getSdkLevel() < 23)
                return null;

            List<string> permissions = null;
            for (int i = 0, iend = requiredPermissions.Length; i < iend; i++)
            {
                string permission = getPermissionString(requiredPermissions[i]);
                if (isPermitted(permission))
                {
                    // 권한이 승인 되었음.
                    Settings.clearDirty(permission);
                }
                else if (false == Settings.isDirty(permission) || shouldShowRequestPermissionRationale(permission))
                {
                    // 최초로 받는거 이거나 거부 후 다시 물을 수 있는 경우

                    if (null == permissions)
                        permissions = new List<string>();
                    permissions.Add(permission);
                }
            }
            return permissions;
        }

        public static bool shouldShowRequestPermissionRationale(string permission)
        {
            return permissionManager.CallStatic<bool>("shouldShowRequestPermissionRationale", permission);
        }

        /// <summary>
        /// 권한 체크
        /// </summary>
        /// <param name="permission">권한</param>
        /// <returns>성공여부</returns>
        public static bool isPermitted(string permission)
        {
            return permissionManager.CallStatic<bool>("hasPermission", permission);
        }

        /// <summary>
        /// 권한 요청
        /// </summary>
        /// <param name="permissions">권한 목록</param>
        public static void requestPermissions(List<string> permissions)
        {
            var builder = new StringBuilder();
            for (int i = 0, tail = permissions.Count; i < tail; i++)
            {
                builder.Append(permissions[i]);
                if (i + 1 < tail)
                    builder.Append('|');
            }
            requestPermissions(builder.ToString());
        }

        /// <summary>
        /// 권한 요청
        /// </summary>
        /// <param name="permissions">권한 목록</param>
        public static void requestPermissions(string permissions, Action<string> onPermit = null, Action<string> notPermit = null)
        {
            resetPermissionCallBacks();

            if (false == string.IsNullOrEmpty(permissions))
            {
                permissionManager.CallStatic("requestPermissions", permissions);

                permitCallBack = onPermit;
                notPermitCallBack = notPermit;
            }
        }

		[Obfuscation(Exclude = true)]
		private void onPermited(string permission)
		{
			Settings.setDirty(permission);

			if (null != permitCallBack)
				permitCallBack(permission);
		}
		[Obfuscation(Exclude = true)]
		private void onNotPermited(string permission)
		{
			Settings.setDirty(permission);

			if (null != notPermitCallBack)
				notPermitCallBack(permission);
		}

		/// <summary>
		/// 모든 권힘 요청 콜백함수 제거
		/// </summary>
		private static void resetPermissionCallBacks()
		{
			notPermitCallBack = null;
			permitCallBack = null;
		}

		/// <summary>
		/// 권한 스래그 생성
		/// </summary>
		/// <param name="p"></param>
		/// <returns></returns>
		public static string getPermissionString(Permission p)
		{
			return "android.permission." + p.ToString();
		}
        /// <summary>
        /// 빌드 버젼 가져오기
        /// https://source.android.com/setup/build-numbers
        /// https://developer.android.com/preview/versions
        /// </summary>
        /// <returns>빌드버젼 번호</returns>
        public static int getSdkLevel()
        {
#if !UNITY_EDITOR
            using (var version = new AndroidJavaClass("android.os.Build$VERSION"))
            {
                return version.GetStatic<int>("SDK_INT");
            }
#else
			return int.MaxValue;
#endif
        }

        //------------------------------------------------------------------------
        // Android Call 구현
        //------------------------------------------------------------------------

        public static void androidCall(string method, params object[] args)
        {
            activity.Call(method, args);
        }

        public static ReturnType androidCall<ReturnType>(string method, params object[] args)
        {
            return activity.Call<ReturnType>(method, args);
        }

        public void nop()
        {
        }

		private void showMessageAndQuit(string msg)
		{
			CommonMessageBox.showNativeOkPoup(msg
				, () =>
				{
					GameManager.quitApplication();
				}
			);
		}
	}
}
