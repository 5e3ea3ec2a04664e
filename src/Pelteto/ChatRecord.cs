/*
 * Holds one chat entry: type, sender ids and nicknames, recipient nickname for whispers, text,
 * channel and time, and answers questions about its type. Day separators use the same class, need
 * no text and are kept out of the lobby list. isFromSameSource compares a record with the one
 * before it, so views can group consecutive messages from one source.
 */
using System;
using UnityEngine;

/// <summary>
/// チャットメッセージの成分、日付けセパレータの時に別途使われる
/// </summary>

namespace Pelteto {
	public class ChatRecord {

		public ChatMessageType chatMessageType;	// タイプ
		public AccountId fromAccountId;			// 発信者ID
		public AvatarId fromAvatarId;			// アバターID
		public DataCode.Value fromAvatarCode;	// アバターDataCode
        public string fromAccountNickname;		// アカウントニックネーム
        public string toAccountNickname;		// 受信者ニックネーム(wisperの時だけ使われる)
		public string message;					// メッセージ内容
        public bool isHistory;					// 既存のメッセージか確認（WeSingから取得)
        public int channelId;					// チャットの発生したチャンネル番号
		/// <summary>
		/// Defaults to the moment of construction unless a caller overwrites it.
		/// </summary>
		public DateTime at = DateTime.Now;		// 時刻
        public bool shouldDisplyInMiniChat = true;	// ミニバルーンにメッセージを描くか
		
		/// <summary>
		/// 生成子
		/// </summary>
        public ChatRecord(ChatMessageType chatMessageType, string message, AccountId accountId = default(AccountId)) {
			// Only type, text and sender id are set here; when accountId is omitted it is
			// default(AccountId).
			this.chatMessageType = chatMessageType;
            this.message = message;
			this.fromAccountId = accountId;
		}

        /// <summary>
        /// ロビーチャット・リストに表示出来るメッセージかを判断
        /// </summary>
        public bool shouldDisplyInLobbyChat => !isDaySeparator();

		/// <summary>
		/// メッセージとして有効かを判断
		/// </summary>
		public bool isValid() {
			//日付けセパレータの時はメッセージが無くてもよい、注意
			if (chatMessageType != ChatMessageType.DaySeparator) {
				// Non-separator records need non-empty text, so both null and "" are invalid.
				return !string.IsNullOrEmpty(message);
			}
			return true;
		}
		/// <summary>
		/// システムチャットメッセージかを判断
		/// </summary>
        public bool isSystemMessage() {
            return chatMessageType == ChatMessageType.SystemMessage;
        }
		/// <summary>
		/// 一般チャットメッセージかを判断
		/// </summary>
        public bool isChannelMessage() {
            return chatMessageType == ChatMessageType.Channel;
        }
		/// <summary>
		/// パーティチャットメッセージかを判断
		/// </summary>
        public bool isPartyMessage() {
            return chatMessageType == ChatMessageType.Party;
        }
		/// <summary>
		/// ギルドチャットメッセージかを判断
		/// </summary>
        public bool isGuildMessage() {
            return chatMessageType == ChatMessageType.Guild;
        }
		/// <summary>
		/// 個人チャットメッセージかを判断
		/// </summary>
        public bool isWhisperMessage() {
            return chatMessageType == ChatMessageType.Whisper;
        }
		/// <summary>
		/// 日付けセパレータかを判断
		/// </summary>
        public bool isDaySeparator() {
            return chatMessageType == ChatMessageType.DaySeparator;
        }
		/// <summary>
		/// 自分が送ったチャットメッセージか判断
		/// </summary>
		public bool isMine() {
			// Compares with the signed-in account, so it depends on Account.instance being set.
			return fromAccountId == Account.instance.id;
		}
		/// <summary>
		/// 自分が送った個人チャットメッセージか判断
		/// </summary>
        public bool isMyWhisper() {
			// Requires a recipient nickname too, so a whisper received from someone else returns
			// false.
			return isMine() && !string.IsNullOrEmpty(toAccountNickname);
		}

		/// <summary>
		/// チャットフィルター情報へ変換（一般はAll)
		/// </summary>
		public ChatFilterType toChatFilterType() {
			// Channel, system and separator types all fall into the All filter.
			switch(chatMessageType) {
			case ChatMessageType.Guild:
				return ChatFilterType.Guild;
			case ChatMessageType.Party:
				return ChatFilterType.Party;
			case ChatMessageType.Whisper:
				return ChatFilterType.Whisper;
			default:
				return ChatFilterType.All;
			}
		}
		
		/// <summary>
		/// 同じソースから発生したメッセージか判断
		/// 前のメッセージと比較して名前を表示するかなとき利用
		/// </summary>
		public bool isFromSameSource(ChatRecord other) {
			// A missing previous record always starts a new group.
			if (other == null) {
				return false;
			}

			// メッセージタイプか、発信者か、チャンネルが違えば最初のメッセージ
			if (chatMessageType != other.chatMessageType || fromAccountId != other.fromAccountId || channelId != other.channelId) {
				return false;
			}
        
			// For whispers a change of recipient also breaks the group, e.g. whispering A and then
			// B.
			if (chatMessageType == ChatMessageType.Whisper) {
				// 宛先が変わっても新しい発信で
				if (toAccountNickname != other.toAccountNickname) {
					return false;
				}
	        }
			return true;
		}
	}
}
