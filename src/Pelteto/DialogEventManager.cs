/*
 * Plays NPC dialog events for the current scene. The static playDialogEvent picks a dialog group
 * from the scene template by event type. It then either starts a talk through runTalk or calls the
 * callback at once, so the caller's flow goes on. runTalk loads and creates one of two talk
 * objects on first use and reuses it after that. It then hands the group, reward and callback to
 * its controller. isPlaying follows that controller until completeTalk drops it.
 */
using UnityEngine;

namespace Pelteto {
	public class DialogEventManager : MonoSingleton<DialogEventManager> {

		private static readonly string npcTalkPrefabNameNormal = "NPCTalk_N";
		private static readonly string npcTalkPrefabNameLobby = "NPCTalk_Lobby";

		private GameObject	prefabNpcTalkNormal;
		private GameObject	prefabNpcTalkLobby;

		private GameObject npcTalkNormal;
		private GameObject npcTalkLobby;

		private DialogEventController eventController;

		/// <summary>
		/// False when no talk has started, completeTalk has run, or the controller has finished.
		/// </summary>
		public bool isPlaying {
			get {
				if( null == eventController || !eventController.isPlaying ) {
					return false;
				}
				return true;
			}
		}

		static public void playDialogEvent(DialogEventType type, System.Action callback) {

			var sceneTemplate = MonoSingleton<SceneManager>.instance.currentSceneTemplate;
			DataCode.Value sceneCode = sceneTemplate.sceneCode;

			// When the account says no dialog should show, the callback runs at once.
			if(!Account.instance.shouldShowDialogEvent(sceneCode)) {
				callback();
				return;
			}

			bool dialogEventStart = false;
			if(DialogEventType.Tutorial == type) {
				LoadingSceneController.hide();
				dialogEventStart = DialogEventManager.instance.runTalk(sceneTemplate.entry.begin_dialog_id, type, callback);
			} else if(DialogEventType.StageEnd == type) {
				dialogEventStart = DialogEventManager.instance.runTalk(sceneTemplate.entry.end_dialog_id, type, callback, sceneTemplate.entry.dialog_reward_group);
			} else if(DialogEventType.Trigger == type) {
				dialogEventStart = DialogEventManager.instance.runTalk(sceneTemplate.entry.begin_dialog_id, type, callback);
			}

			// Covers types with no branch and talks that runTalk refused, so the callback still
			// runs.
			if(!dialogEventStart) {
				callback();				
			}
		}

		/// <summary>
		/// Returns true only when a talk started; the callback then belongs to the controller.
		/// </summary>
		public bool runTalk(int groupId, DialogEventType type, System.Action callback = null, int rewardGroupId = 0, float duration = 0)
		{
			// Tutorial dialogs skip the stage-type check.
			if(DialogEventType.Tutorial != type && !StageType.canPlayDialogEvent(MonoSingleton<SceneManager>.instance.currentStageType)) {
				return false;
			}

			// A reward group alone is enough to start a talk.
			if(0 == groupId && 0 == rewardGroupId) {
				return false;
			}

			bool useDefaultNpcTalk = false;
			// The lobby talk object is used when SquareManager exists, and the normal one
			// otherwise.
			if(MonoSingleton<SquareManager>.hasInstance()) {
				useDefaultNpcTalk = false;
			} else {
				useDefaultNpcTalk = true;
			}

			GameObject talkingObj = getGameObjectForDialogEvent( useDefaultNpcTalk );
			talkingObj.SetActive(true);
			eventController = talkingObj.GetComponent<DialogEventController>();			
			eventController.startDialog(groupId, type, rewardGroupId, duration, callback);

			if(MonoSingleton<MainPlayCamera>.hasInstance()) {
				MonoSingleton<MainPlayCamera>.instance.stopShake();
			}
			return true;
		}

		public void completeTalk() {
			eventController = null;
		}

		/// <summary>
		/// Each prefab loads once and is cached. An instance that Unity has destroyed compares
		/// equal to null, so a new one is made from the cached prefab.
		/// </summary>
		GameObject getGameObjectForDialogEvent(bool useDefaultNpcTalk) {
			if(useDefaultNpcTalk) {
				if(null == npcTalkNormal) {
					if(null == prefabNpcTalkNormal) {
						prefabNpcTalkNormal = ResourceManager.instance.loadGuiPrefab( npcTalkPrefabNameNormal );
					}
					npcTalkNormal = Instantiate( prefabNpcTalkNormal );
				}
				return npcTalkNormal;
			}
			else {
				if(null == npcTalkLobby) {
					if(null == prefabNpcTalkLobby) {
						prefabNpcTalkLobby = ResourceManager.instance.loadGuiPrefab( npcTalkPrefabNameLobby );
					}
					npcTalkLobby = Instantiate( prefabNpcTalkLobby );
				}
				return npcTalkLobby;
			}
		}
	}
}
