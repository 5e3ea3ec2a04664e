using System;
using System.Collections.Generic;
using UnityEngine;
using SimpleJson;
using Pelteto;

namespace Pelteto.Protocol {
	/// <summary>
	/// 移動開始
	/// </summary>
    [Serializable]
    public class MoveTo {
        public ulong aid;	// アクター（アバター）ID
        public float x;		// 位置
        public float y;		// 位置
        public float z;		// 位置

        /// <summary>
        /// アバターIDの取得
        /// </summary>
		public AvatarId avatarId => (AvatarId)aid;

        /// <summary>
        /// 位置をVector3で取得
        /// </summary>
		public Vector3 getPosition() {
            return new Vector3(x, y, z);
        }
    }

    /// <summary>
    /// 回避
    /// </summary>
    [Serializable]
    public class Evade {
        public ulong aid;	// 回避したアクター（アバター）ID
        public int angle;	// 方向
        public bool backward;
        /// <summary>
        /// アバターIDの取得
        /// </summary>
		public AvatarId avatarId => (AvatarId)aid;
    }

    /// <summary>
    /// 位置と向きを表す構造体
    /// </summary>
    [Serializable]
    public class ChatTransform {
		public float x;
        public float y;
        public float z;
        public int angle;

        public void set(Transform t) {
            set(t.position, t.rotation);
        }

        public void set(Vector3 p, Quaternion r) {
            set(p);
            // Only yaw is kept, cut to whole degrees in 0 to 359; getRotation rebuilds a rotation
            // around Y alone, so pitch and roll are lost.
            angle = (int)r.eulerAngles.y;
        }

        public void set(Vector3 p) {
            x = p.x;
            y = p.y;
            z = p.z;
        }

        public Vector3 getPosition() {
            return new Vector3(x, y, z);
        }
        public Quaternion getRotation() {
            return Quaternion.Euler(0, angle, 0);
        }

        public JsonObject toJson() {
            JsonObject jsonObject = new JsonObject();
            jsonObject.Add("x", x);
            jsonObject.Add("y", y);
            jsonObject.Add("z", z);
            jsonObject.Add("angle", angle);
            return jsonObject;
        }
    }

    /// <summary>
    /// チャットの参加者情報
    /// </summary>
    [Serializable]
    public class Participant {
        public ulong uid;	// ユーザーID
        public string username;// ニックネーム
        public ulong aid;	// アバターID
        public UInt32 acode;// DataCode
        public ChatTransform transform;	// トランスフォーム

        /// <summary>
        /// アカウントIDの取得
        /// </summary>
		public AccountId accountId => (AccountId)uid;

        /// <summary>
        /// アカウント名の取得
        /// </summary>
		public string accountNickname => username;
        /// <summary>
        /// アバターIDの取得
        /// </summary>
		public AvatarId avatarId => (AvatarId)aid;
        /// <summary>
        /// アバターDataCodeの取得
        /// </summary>
		public DataCode.Value avatarCode => (DataCode.Value)acode;
        /// <summary>
        /// 姿勢を設定
        /// </summary>
		public void setTransform(ChatTransform t) {
            // Stores the given instance itself, so later changes to t also show here.
            transform = t;
        }

        /// <summary>
        /// 位置を設定
        /// </summary>
		public void setPosition(Vector3 position) {
            // transform must be set first; with no transform this call throws.
            transform.set(position);
        }
    }

    /// <summary>
    /// チャットの結果情報
    /// </summary>
    [Serializable]
    public class ChatChannelInfo {
        /// <summary>
        /// The default value counts as critical in isCritical, so a response with no code is
        /// treated as a failure.
        /// </summary>
        public ChatCode code;// nspのResultCode
        public int rid; 	//	cps が決めた room ID
		public List<Participant> users;	// チャットの参加者情報

        /// <summary>
        /// 成功したか確認
        /// </summary>
		public bool isSucceeded => (code == ChatCode.ok);

		/// <summary>
		/// チャットの利用に支障があるか確認
		/// </summary>
        public bool isCritical => (code == default(ChatCode) || code == ChatCode.chatServerDown || code == ChatCode.fatalError
            || code == ChatCode.sessionNotFound || code == ChatCode.accountNotFound);
    }
		
    /// <summary>
    /// ギルドチャットの結果情報
    /// </summary>
    [Serializable]
    public class GuildChannelInfo {
        public ChatCode code;
		public ulong gid;
		public List<Participant> users;
		public List<GuildChatEntry> chatHistory;

        /// <summary>
        /// 成功したか確認
        /// </summary>
		public bool isSucceeded => (code == ChatCode.ok);

		/// <summary>
		/// チャットの利用に支障があるか確認
		/// </summary>
        public bool isCritical => (code == default(ChatCode) || code == ChatCode.chatServerDown || code == ChatCode.fatalError
            || code == ChatCode.sessionNotFound || code == ChatCode.accountNotFound);
		
		/// <summary>
		/// GuildChannelInfoに含まれるChatHistoryの各エントリー情報
		/// </summary>
		[Serializable]
		public class GuildChatEntry {
			public ulong uid;		//	送信者ID
			public string username;	//	送信者名
			public ulong aid;		//	送信者アバターID
			public uint acode;		//	送信者アバターDataCode
			public string content;	//	ギルドチャット内容
			/// <summary>
			/// Milliseconds since 1970-01-01; time adds them to a DateTime of unspecified kind, for
			/// example 86400000 gives 1970-01-02 00:00.
			/// </summary>
			public ulong at;		//	送信時間

			/// <summary>
			/// アカウントIDの取得
			/// </summary>
			public AccountId accountId => (AccountId)uid;

			/// <summary>
			/// アバターIDの取得
			/// </summary>
			public AvatarId avatarId => (AvatarId)aid;

			/// <summary>
			/// アバターDataCodeの取得
			/// </summary>
			public DataCode.Value playerCode => (DataCode.Value)acode;

			/// <summary>
			/// 送信時間を1970年1月1日 0:0:0の時間情報へ変換
			/// </summary>
			public DateTime time => new DateTime(1970, 1, 1, 0, 0, 0).AddMilliseconds(at);
		}
				
	}

	/// <summary>
	/// 通常個人チャットメッセージ情報
	/// </summary>
    [Serializable]
    public class ChatMessageInfo {
        public ulong uid;		//	発信者
        public string content;	//	メッセージ内容

		/// <summary>
		/// アカウントIDの取得
		/// </summary>
        public AccountId accountId => (AccountId)uid;
    }

    /// <summary>
    /// 個人チャットメッセージ情報
    /// </summary>
    [Serializable]
    public class WhisperMessageInfo {
        public ulong fromAccountId;	// 発信者ID
        public string fromNickname;	// 発信者のプレーヤーネーム
        public ulong fromAvatarId;	// 発信者のアバターID
        public UInt32 fromAvatarCode;	// 発信者が利用中のアバターDataCode
        public string toNickname;	// アバター名前
        public string content;		// メッセージ内容

        /// <summary>
        /// アカウントIDの取得
        /// </summary>
		public AccountId accountIdFrom => (AccountId)fromAccountId;
        /// <summary>
        /// アバターIDの取得
        /// </summary>
		public AvatarId avatarIdFrom => (AvatarId)fromAvatarId;
        /// <summary>
        /// アバターDataCodeの取得
        /// </summary>
		public DataCode.Value avatarCodeFrom => (DataCode.Value)fromAvatarCode;
    }

	/// <summary>
	/// 個人チャットレスポンス
	///     送信すると相手のクライアントへ転送される確認ように使われるレスポンスメッセージ
	/// </summary>
    [Serializable]
    public class WhisperResponseInfo {
        public ulong fromAccountId;	//	発信者
        public string fromNickname;	//	発信者のプレーヤーネーム
        public ulong to;			//	受信者

        /// <summary>
        /// アカウントIDの取得
        /// </summary>
		public AccountId accountIdFrom => (AccountId)fromAccountId;
        /// <summary>
        /// 受信者のアカウントIDの取得
        /// </summary>
		public AccountId accountIdTo => (AccountId)to;
    }

	/// <summary>
	/// システムメッセージ
	/// </summary>
    [Serializable]
    public class ChatSystemMessaageInfo {
        public string msg;
    }

	/// <summary>
	/// 焚き火メッセージ
	///  (広場限定)
	/// </summary>
    [Serializable]
    public class CampfireMessageInfo {
        public ulong uid;	//	発信者ID
        public int slot;	//	めらめらの最終スロット
        public bool big;	//	点火か確認

		/// <summary>
		/// アカウントIDの取得
		/// </summary>
        public AccountId accountId => (AccountId)uid;
    }

	/// <summary>
	/// 招待メッセージ
	/// </summary>
    [Serializable]
    public class InvitationMessageInfo {
        /// <summary>
        /// When cancel is true this message withdraws an earlier invitation instead of sending a
        /// new one.
        /// </summary>
        public bool cancel;			// 招待の取り消しか
        public ulong fromAccountId;	// 発信者
        public string fromNickname;// 発信者のプレーヤーネーム
        public ulong fromAvatarId;	// 発信者のアバターID
        public ulong to;			// 受信者
        public UInt32 raidCode;	// 招待目的のレイドDataCode
        public ulong lobbyKey;		// LobbyKey（编队の場合）
		
        /// <summary>
        /// 送信者のアカウントIDの取得
        /// </summary>
		public AccountId asFromAccountId => (AccountId)fromAccountId;
        /// <summary>
        /// 送信者のアバターIDの取得
        /// </summary>
		public AvatarId asFromAvatarId => (AvatarId)fromAvatarId;
        /// <summary>
        /// レイドの場合のレイドDataCodeの取得
        /// </summary>
		public DataCode.Value asRaidCode => (DataCode.Value)raidCode;

        /// <summary>
        /// 受信者のアカウントIDの取得
        /// </summary>
        public AccountId accountIdTo => (AccountId)to;

        /// <summary>
        /// レイドの招待であるかを判断
        /// </summary>
		public bool isForRaid => DataCode.isValid(asRaidCode);

        /// <summary>
        /// デュアルの招待であるかを判断
        /// </summary>
		public bool isForDual => isForRaid == false;
    }

	/// <summary>
	/// 拒否メッセージ情報
	/// </summary>
    [Serializable]
    public class RejectMessageInfo {
        public ulong fromAccountId;	// 発信者
        public string fromNickname;	// 発信者のプレーヤーネーム
        public UInt32 raidCode;		// 招待目的のレイドDataCode
        public int reason;	// InvitationRejectReason型
        public ulong to;	// 受信者

        /// <summary>
        /// 送信者のアカウントIDの取得
        /// </summary>
		public AccountId asFromAccountId => (AccountId)fromAccountId;
        /// <summary>
        /// レイドの場合のレイドDataCodeの取得
        /// </summary>
		public DataCode.Value asRaidCode => (DataCode.Value)raidCode;

        /// <summary>
        /// 受信者のアカウントIDの取得
        /// </summary>
        public AccountId accountIdTo => (AccountId)to;

        /// <summary>
        /// 拒否メッセージの取得
        /// </summary>
        public string getMessage() {
            string fromAccountNickname = string.Format(Colors.accountNameColor, fromNickname);
            string message = null;
            // reason arrives as an int; any value with no case, including unknown ones, falls to
            // the generic refusal text.
            switch((InvitationRejectReason)reason) {
                case InvitationRejectReason.AlreadyInviting:
                    message = string.Format(L10n.getText("txt_msg_raid_outerparty_invite"), fromAccountNickname); // 既に招待中
                    break;
                case InvitationRejectReason.AlreadyEntered:
                message = string.Format(L10n.getText("txt_msg_raid_outerparty_join"), fromAccountNickname); // 同じパーティー・同じレイドに入室中
                    break;
                case InvitationRejectReason.MultiPlaying:
                message = string.Format(L10n.getText("txt_msg_raid_playing"), fromAccountNickname); // 協力プレイ中
                    break;
                case InvitationRejectReason.LowLevel:
                message = string.Format(L10n.getText("txt_msg_raid_level_low_player"), fromAccountNickname); // レベル不足
                    break;
                default:
                message = string.Format(L10n.getText("txt_msg_raid_refusal"), fromAccountNickname); // そのほか：招待に答えていない
                    break;
            }
            return message;
        }
    }
   
	/// <summary>
	/// 承諾メッセージ情報
	/// </summary>
    [Serializable]
    public class AcceptMessageInfo {
        public ulong fromAccountId;	// 発信者
        public string fromNickname;	// 発信者のプレーヤーネーム
        /// <summary>
        /// Filled only for duel replies; for raids it may stay 0.
        /// </summary>
        public ulong fromAvatarId;	//  応答者のアバターID、これはデュアル時だけ入る結果に注意
        public ulong to;			// 受信者

        /// <summary>
        /// 送信者のアカウントIDの取得
        /// </summary>
		public AccountId asFromAccountId => (AccountId)fromAccountId;
        /// <summary>
        /// 応答者のアバターIDの取得
        /// </summary>
		public AvatarId asFromAvatarId => (AvatarId)fromAvatarId;
        /// <summary>
        /// 受信者のアカウントIDの取得
        /// </summary>
        public AccountId accountIdTo => (AccountId)to;        
    }

	/// <summary>
	/// トランスフォーム情報
	/// </summary>
    [Serializable]
    public class AccountChatTransform {
        public ulong uid;	//	アカウントID
        public ChatTransform transform;	// トランスフォーム情報

        /// <summary>
        /// アカウントIDの取得
        /// </summary>
		public AccountId accountId => (AccountId)uid;
    }

	/// <summary>
	/// 結果情報
	/// </summary>
    [Serializable]
    public class AppearResult {
        public ChatCode code;
        public List<AccountChatTransform> transforms;	// トランスフォームの一覧

        /// <summary>
        /// 成功したか確認
        /// </summary>
		public bool isSucceeded => (code == ChatCode.ok);
    }
			
}
