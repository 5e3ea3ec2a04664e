/*
 * Turns an Escape key release into a single back action, tried in a fixed order of priority.
 * Escape is ignored entirely while a waiting indicator is counting or PvP matching is flagged.
 * Otherwise the first open overlay box is closed, then the game-state gate is checked, then the
 * dialog and popup stack, and last a scene-specific action. Each handled case returns, so one
 * press acts at most once. The class is not a MonoBehaviour, so its owner must call Update every
 * frame.
 */
using UnityEngine;

namespace Pelteto
{
		public class BackButtonManager
		{
				private bool _PVPMatchingNow;
		
				/// <summary>
				/// While set, Escape is ignored entirely, even if dialogs are open.
				/// </summary>
				public void setPVPMatchingUI(bool isMatchingNow)
				{
						_PVPMatchingNow = isMatchingNow;
				}

				public void Update () {		
						// GetKeyUp is true only on the frame the key is released, so holding
						// Escape does not repeat the action.
						if (Input.GetKeyUp(KeyCode.Escape))
						{
								// A waitingCount above zero means a wait is in progress, so back
								// input is dropped.
								if (MonoSingleton<WaitingController>.hasInstance() == true && MonoSingleton<WaitingController>.instance.waitingCount > 0)
										return;
						
								if (_PVPMatchingNow == true)
										return;
						
								if (MonoSingleton<CommonMessageBox>.hasInstance() == true && MonoSingleton<CommonMessageBox>.instance.isOpen == true)
								{
										MonoSingleton<CommonMessageBox>.instance.back();
										return;
								}
						
								if (MonoSingleton<CommonPayBox>.hasInstance() == true && MonoSingleton<CommonPayBox>.instance.isOpen == true)
								{
										MonoSingleton<CommonPayBox>.instance.back();
										return;
								}
						
								if (MonoSingleton<CommonPostRewardNoticeBox>.hasInstance() == true && MonoSingleton<CommonPostRewardNoticeBox>.instance.isOpen == true)
								{
										MonoSingleton<CommonPostRewardNoticeBox>.instance.back();
										return;
								}
						
								if (MonoSingleton<CommonOtherUserInfo>.hasInstance() == true && MonoSingleton<CommonOtherUserInfo>.instance.isOpen == true)
								{
										MonoSingleton<CommonOtherUserInfo>.instance.back();
										return;
								}
						
								// The open state is read from ChatManager, but the close goes
								// through ChatDialogManager's instance, which is used without a
								// hasInstance check.
								if (MonoSingleton<ChatManager>.hasInstance() == true && MonoSingleton<ChatManager>.instance.wasChatWindowOpened == true)
								{
										MonoSingleton<ChatDialogManager>.instance.closeChatDialog();
										return;
								}
								
								if (MonoSingleton<CommonDamageMeter>.hasInstance() == true && MonoSingleton<CommonDamageMeter>.instance.wasDamageMeterOpened == true)
								{
										MonoSingleton<CommonDamageMeter>.instance.back();
										return;
								}
						
								if (MonoSingleton<CommonAvatarInfo>.hasInstance() == true && MonoSingleton<CommonAvatarInfo>.instance.isOpen == true)
								{
										MonoSingleton<CommonAvatarInfo>.instance.back();
										return;
								}
						
								// The overlay boxes above are still closed when this gate returns
								// false. The dialog stack and scene actions below only run when it
								// allows them. GameManager is read without a hasInstance check.
								if (MonoSingleton<GameManager>.instance.canActivatePauseOrBackButton() == false)
										return;
						
								if (Singleton<DialogBaseOrderController>.hasInstance() == true)
								{
										// Open dialogs and popups are closed through the order
										// controller before any scene action runs.
										if (Singleton<DialogBaseOrderController>.instance.hasOpenedDialog() == true || Singleton<DialogBaseOrderController>.instance.hasOpenedPopup() == true)
										{
												Singleton<DialogBaseOrderController>.instance.back();
												return;
										}
								}

								if (MonoSingleton<SceneManager>.hasInstance() == false)
								{
										return;
								}
								
								SceneManager scManager = MonoSingleton<SceneManager>.instance;
								// In the square scene, Escape asks whether to quit the
								// application.
								if (scManager.isSquare == true)
								{
										GameManager.queryAndQuitApplication();
								}
								else if (scManager.currentSceneType == SceneType.ScenarioStage)
								{
										if (MonoSingleton<HudController>.hasInstance() == false)
										{
												return;
										}
										
										HudController hudController = MonoSingleton<HudController>.instance;
										if (MonoSingleton<DialogMenuManager>.hasInstance() == false)
										{
												return;
										}
										
										// In a scenario stage, an open settings panel is closed
										// first; otherwise Escape toggles the pause button.
										if (hudController.isSettingOpen == true && MonoSingleton<DialogMenuManager>.instance.settingsController != null)
										{
												MonoSingleton<DialogMenuManager>.instance.settingsController.gevClose();
												return;
										}
										else
										{
												hudController.togglePauseBtn();
												return;
										}
								}
								else if (scManager.currentSceneType == SceneType.gymnasium_1)
								{
										if (MonoSingleton<HudController>.hasInstance() == false)
										{
												return;
										}
										
										MonoSingleton<HudController>.instance.gevQuitToJobChange();
										return;
								}
								else if (scManager.currentSceneType == SceneType.CharacterSelect)
								{
										// The controller is looked up by GameObject name on each
										// press.
										CharacterSelectSceneController characterSelectController = GameObject.Find("CharacterSelectSceneController").GetComponent<CharacterSelectSceneController>();
										if (characterSelectController == null)
										{
												return;
										}
										
										characterSelectController.Back();
										return;
								}
								else if (scManager.currentSceneType == SceneType.CharacterCreate)
								{
										CharacterCreateSceneController characterCreateSceneController = GameObject.Find("CharacterCreateSceneController").GetComponent<CharacterCreateSceneController>();
										if (characterCreateSceneController == null)
										{
												return;
										}
										
										characterCreateSceneController.Back();
										return;
								}
								else if (scManager.currentSceneType == SceneType.Title)
								{
										if (MonoSingleton<TitleSceneController>.hasInstance() == false)
										{
												return;
										}

										// On the title scene, an open change-account popup is
										// closed first; otherwise the title controller's quit is
										// called.
										if (MonoSingleton<TitleSceneController>.instance.isChangeAccountPopupOpen() == true)
										{
												MonoSingleton<TitleSceneController>.instance.gevCloseChangeAccountPopup();
										}
										else
										{
												MonoSingleton<TitleSceneController>.instance.quit();
										}
										
										return;
								}
						}
				}
		}
}
