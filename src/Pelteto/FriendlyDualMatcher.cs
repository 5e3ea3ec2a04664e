/*
 * Shows a progress popup while the local player is matched against a chosen friend's avatar for a
 * friendly duel. show() builds the popup from the shared "progress_box" prefab and stores it in
 * the static instance. start() then fills in the text, connects to the MatchingManager and runs a
 * 20-second timer. Each outcome goes through close(): a cancel the user confirms, the timer
 * running out, a failed request, an error, a match timeout or received room info. close() detaches
 * the static MatchingManager handlers, disconnects and destroys the popup. On room info, a
 * filtered pet list is stored on the account before the room login.
 */
using Pelteto;
using Pelteto.Protocol;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Pelteto
{
	public class FriendlyDualMatcher : MonoBehaviour
	{
		/// <summary>
		/// Set by show() and cleared by close(). close() destroys the object only while this is
		/// non-null.
		/// </summary>
		public static FriendlyDualMatcher instance { get; private set; }
		private ProgressBox _progressBox;
		/// <summary>
		/// Target avatar, sent in the match request once the matching connection is up.
		/// </summary>
		private AvatarId _toAvatarId;

		private void Awake()
		{
			_progressBox = GetComponent<ProgressBox>();
			_progressBox.setProgress(0f, null);
		}

		private void closeClicked()
		{
			string text = L10n.getText("txt_query_friendlydual_cancel_match");
			// Only a Yes answer cancels; any other answer leaves matching and the timer running.
			MonoSingleton<CommonMessageBox>.instance.showYesNo(text, delegate(MessageBoxAction action)
			{
				if (action == MessageBoxAction.Yes)
				{
					cancelMatching();
				}
			});
		}

		public static void show(UIRoot uiRoot, AccountId accountId, string nickname, AvatarId avatarId)
		{
			instance = loadPrefab(uiRoot);
			instance.start(accountId, nickname, avatarId);
		}

		public void matched()
		{
			close();
		}

		private static FriendlyDualMatcher loadPrefab(UIRoot uiRoot)
		{
			GameObject prefab = MonoSingleton<ResourceManager>.instance.loadGuiPrefab("progress_box");
			GameObject gameObject = NGUITools.AddChild(uiRoot.gameObject, prefab);
			gameObject.SetActive(value: true);
			return gameObject.GetComponent<FriendlyDualMatcher>();
		}

		private void start(AccountId accountId, string nickname, AvatarId avatarId)
		{
			GUIDepthObject gUIDepthObject = base.gameObject.GetComponent<GUIDepthObject>();
			// The depth object's close event and the box's close button both lead to closeClicked,
			// so either path asks for confirmation first.
			gUIDepthObject.closeEvent = new Action(closeClicked);
			ProgressBox progressBox = GetComponent<ProgressBox>();
			progressBox.eventClose += new ProgressBox.CloseDelegate(closeClicked);
			_progressBox.setTitle(L10n.getText("txt_ui_friendly_dual"));
			string arg = string.Format(Colors.accountNameColor, nickname);
			string message = string.Format(L10n.getText("txt_msg_friendlydual_matching_1"), arg);
			_progressBox.setMessage(message);
			_toAvatarId = avatarId;
			// Handlers are registered and the connection is started before the timer begins
			// counting.
			connect();
			StartCoroutine(doProgressTimer());
		}

		private void close()
		{
			// disconnect() runs on every call. Destroying the object and clearing instance happen
			// only while instance is set.
			disconnect();
			if (instance != null)
			{
				UnityEngine.Object.Destroy(base.gameObject);
				instance = null;
			}
		}

		private void cancelMatching()
		{
			close();
		}

		private IEnumerator doProgressTimer()
		{
			float elapsedTime = 0f;
			while (true)
			{
				elapsedTime += Time.deltaTime;
				// Example: at 7.4 s elapsed the label reads "7 / 20" and the bar is at 0.37. Once
				// elapsed reaches 20 the loop exits and matching is cancelled.
				string text = string.Format("{0} / {1}", (int)elapsedTime, 20);
				_progressBox.setProgress(elapsedTime / 20f, text);
				if (elapsedTime >= 20f)
				{
					break;
				}
				yield return null;
			}
			cancelMatching();
		}

		private void connect()
		{
			// These handlers are static fields on MatchingManager and are assigned rather than
			// added, so this popup replaces any earlier handlers. disconnect() resets them.
			MatchingManager.onConnected = new Action(onConnected);
			MatchingManager.onError = new Action<ErrorResult>(onError);
			MatchingManager.onRoomInfo = new Action<MultiPlayRoomInfo>(onRoomInfo);
			MatchingManager.onMatchTimedOver = new Action(onMatchTimedOver);
			MonoSingleton<MatchingManager>.instance.connect();
		}

		private void disconnect()
		{
			MatchingManager.resetEventHandlers();
			MonoSingleton<MatchingManager>.instance.disconnect();
		}

		private void onConnected()
		{
			sbyte pvpMatchType = 1;
			Account instance = Singleton<Account>.instance;
			SupporterManager instance2 = Singleton<SupporterManager>.instance;
			// A false return from the request closes the popup at once, without any error message.
			if (!MonoSingleton<MatchingManager>.instance.requestFriendlyStartMatch(instance.id, instance.activeAvatar.id, _toAvatarId, (int)instance2.selectedNormalPartyType, autoskill: false, pvpMatchType))
			{
				close();
			}
		}

		private void onError(ErrorResult error)
		{
			// The popup is closed before the message appears. A null error falls back to a generic
			// internal-error text.
			close();
			if (error != null)
			{
				MatchingManager.showMatchingErrorMessage(error.asErrorDataCode);
				return;
			}
			string text = L10n.getText("txt_msg_pvp_error_internal");
			MonoSingleton<CommonMessageBox>.instance.showOk(text);
		}

		private void onRoomInfo(MultiPlayRoomInfo result)
		{
			// Handlers are detached and matching is disconnected before the room login below. The
			// failure branch shows the error and stops there.
			close();
			if (result.isFailed)
			{
				MatchingManager.showMatchingErrorMessage(result.asErrorDataCode);
				return;
			}
			if (result.pets != null)
			{
				List<PetInfo> pets = new List<PetInfo>();
				for (int i = 0, count = result.pets.Count; i < count; i++)
				{
					PetInfo pet = new PetInfo(result.pets[i]);
					// Entries with petId 0 or slot -1 are dropped. For example, pets in slots 0,
					// -1 and 2 with nonzero ids keep only slots 0 and 2. When result.pets is null
					// the account's in-game pets are left as they were.
					if (pet.petId == 0)
					{
						continue;
					}
					if (pet.slot == -1)
					{
						continue;
					}
					pets.Add(pet);
				}
				Singleton<Account>.instance.setInGamePet(pets);
			}
			// Joins the room as a friendly multiplayer stage, using the address, port, room id and
			// secret returned by matching.
			MonoSingleton<Pelteto.Multi.MultiPlayManager>.instance.login(result.address, result.port, result.roomId, result.secret, StageType.Value.MultiPlayFriendly, DataCode.Value.Invalid);
		}

		private void onMatchTimedOver()
		{
			close();
		}
	}
}
