/*
 * Drives the total-war HUD. It has a ready section shown during the start cut scene and a play
 * section with HP bars, per-round win markers, supporter portraits and a fever effect.
 * HudTotalWarController is loaded as a prefab under the HUD's UIRoot, stored in a static instance,
 * and forwards calls to its two serialized sections. playStartCutScene starts a per-frame
 * coroutine that copies the game mode's remaining HP rates onto the bars. roundFinished ends that
 * coroutine by clearing the shared _stateCoroutine field rather than stopping it. The play
 * section's effect coroutines run on a MonoBehaviour passed in by the caller.
 */
using System;
using System.Collections;
using UnityEngine;


namespace Pelteto
{
	[Serializable]
	public class GUITotalWarReady
	{
		[SerializeField] private GameObject[] gameObjectsToToggle;
		[SerializeField] private UILabel roundName;

		[SerializeField] private Animation startAnimation;

		[SerializeField] private UISprite roundNumber;

		/// <summary>
		/// Hides the shared HUD widgets owned by HudController; nothing in this class turns them
		/// back on.
		/// </summary>
		public void hideGameObjects()
		{
			HudWidgets widgets = MonoSingleton<HudController>.instance.hudWidgets;
			widgets.top.SetActive(false);
			widgets.topLeft.SetActive(false);
			widgets.bottomLeft.SetActive(false);
			widgets.bottomRight.SetActive(false);
			widgets.playTime.SetActive(false);
			widgets.gold.SetActive(false);
		}

		/// <summary>
		/// Passing true deactivates every listed object and false reactivates them, so the list
		/// holds what must vanish while the ready screen is up.
		/// </summary>
		public void ready(bool on)
		{
			for (int i = 0, count = gameObjectsToToggle.Length; i < count; i++)
			{
				gameObjectsToToggle[i].SetActive(!on);
			}
		}

		public void updateRound()
		{
			// The zero-based round index is offset by two: index 0 gives round 2, shown as Round 2
			// with sprite HUD_RoundNumb_2.
			int round = MonoSingleton<PlayManager>.instance.currentGameMode.getCurrentRoundIndex()+1+1;
			this.roundName.text = "Round " + round;
			this.roundNumber.spriteName = "HUD_RoundNumb_" + round;
		}

		public Animation getStartAnimation()
		{
			return startAnimation;
		}
	}

	[Serializable]
	public class GUITotalWarPlay
	{
		[Serializable]
		public class GUITotalWarPlayer
		{
			public UILabel		accountName;
			public UIProgressBar	hpBar;
			public GameObject[]	winFlash;
			public UISprite[]	winSprite;
		}

		public UILabel			playTime;

		[SerializeField] private GUITotalWarPlayer	allyInfo;
		[SerializeField] private GUITotalWarPlayer	enemyInfo;
		public SupporterPortrait[] allies;
		public SupporterPortrait[] enemies;

		[SerializeField] private Animation roundResultAnimation;
		[SerializeField] private UISprite[] roundResultSprites;

		// fever time
		[SerializeField] private GameObject fever;
		[SerializeField] private Animation feverAnimation;

		public void showGUI(bool on)
		{
			for (int i = 0, count = allies.Length; i < count; i++)
			{
				SupporterPortrait portrait = allies[i];
				portrait.setActive(on);
			}
			for (int i = 0, count = enemies.Length; i < count; i++)
			{
				SupporterPortrait portrait = enemies[i];
				portrait.setActive(on);
			}
		}

		public void setAccountNames(string allyName, string enemyName)
		{
			this.allyInfo.accountName.text = allyName;
			this.enemyInfo.accountName.text = enemyName;
		}

		public void updateState(float hpRateAlly, float hpRateEnemy)
		{
			this.allyInfo.hpBar.value = hpRateAlly;
			this.enemyInfo.hpBar.value = hpRateEnemy;
		}

		public void updateRoundResult(PlayResult result, MonoBehaviour mb)
		{
			// The current round index picks the slot in winFlash and winSprite, so each player's
			// arrays need more entries than the highest index reached.
			int round = MonoSingleton<PlayManager>.instance.currentGameMode.getCurrentRoundIndex();

			// update hud widget
			bool isWin = (result == PlayResult.win);

			// Any result other than PlayResult.win is shown as a loss for the ally and a win for
			// the enemy.
			if (isWin)
			{
				this.allyInfo.winFlash[round].SetActive(true);
			}
			else
			{
				this.enemyInfo.winFlash[round].SetActive(true);
			}

			UISprite currentAllySprite = this.allyInfo.winSprite[round];
			currentAllySprite.spriteName = (isWin ? "HUD_BattleResult_Win" : "HUD_BattleResult_Lose");
			currentAllySprite.gameObject.SetActive(true);

			UISprite currentEnemySprite = enemyInfo.winSprite[round];
			currentEnemySprite.spriteName = (isWin ? "HUD_BattleResult_Lose" : "HUD_BattleResult_Win");
			currentEnemySprite.gameObject.SetActive(true);

			mb.StartCoroutine(doPlayRoundResult(isWin));
		}

		public void showFever(bool on, MonoBehaviour mb)
		{
			// Turning on waits for the fever animation to finish before activating the fever
			// object; turning off hides it at once.
			if ( on == true )
			{
				System.Action action = delegate
				{
					this.fever.SetActive(true);
				};

				mb.StartCoroutine(doPlayFeverEffect(action));
			}
			else
			{
				this.fever.SetActive(false);
			}
		}

		/// <summary>
		/// Sets every result sprite to the win or lose art, activates the animation object, then
		/// polls isPlaying once per frame and deactivates it when playback stops; if nothing is
		/// playing right after activation, it is hidden without waiting a frame.
		/// </summary>
		IEnumerator doPlayRoundResult(bool isWin)
		{
			int i = 0;
			int count = roundResultSprites.Length;
			while (i < count)
			{
				roundResultSprites[i].spriteName = (isWin ? "HUD_Win" : "HUD_Lose");
				i++;
			}

			roundResultAnimation.gameObject.SetActive(true);

			while (roundResultAnimation.isPlaying)
			{
				yield return null;
			}


			roundResultAnimation.gameObject.SetActive(false);
		}

		/// <summary>
		/// Uses the same wait-until-stopped pattern as doPlayRoundResult, and runs the callback
		/// only after the animation object is hidden.
		/// </summary>
		IEnumerator doPlayFeverEffect(System.Action callback)
		{
			this.feverAnimation.gameObject.SetActive(true);
			while (this.feverAnimation.isPlaying)
			{
				yield return null;
			}
			this.feverAnimation.gameObject.SetActive(false);
			callback();
		}
	}

	public class HudTotalWarController : MonoBehaviour
	{
		public static HudTotalWarController instance
		{
			get;
			private set;
		}

		public UILabel playTime			{ get { return guiPlay.playTime; } }

		public SupporterPortrait[] allies { get { return guiPlay.allies; } }
		public SupporterPortrait[] enemies { get { return guiPlay.enemies; } }

		private const string prefabName = "hud_totalwar";

		[SerializeField] private GUITotalWarReady guiReady;
		[SerializeField] private GUITotalWarPlay guiPlay;

		private Coroutine	_stateCoroutine;
		
		/// <summary>
		/// Returns null and leaves instance unchanged when the prefab cannot be loaded; otherwise
		/// the new child's component replaces the static instance.
		/// </summary>
		public static HudTotalWarController load()
		{
			GameObject prefab = MonoSingleton<ResourceManager>.instance.loadGuiPrefab(prefabName);
			if ( prefab == null )
			{
				return null;
			}

			UIRoot uiRoot = MonoSingleton<HudController>.instance.GetComponentInChildren<UIRoot>();
			GameObject newObject = uiRoot.gameObject.AddChild(prefab);
			instance = newObject.GetComponent<HudTotalWarController>();

			return instance;
		}

		public void showGUI(bool on)
		{
			this.guiPlay.showGUI(on);
		}

		public void setAccountNames(string allyName, string enemyName)
		{
			this.guiPlay.setAccountNames(allyName, enemyName);
		}


		public void playStartCutScene()
		{
			this.guiReady.hideGameObjects();

			this.guiReady.ready(true);
			this.guiReady.updateRound();
			
			// Stopping the previous updater keeps a single coroutine writing the HP bars when the
			// cut scene is replayed.
			if (_stateCoroutine != null)
			{
                StopCoroutine(_stateCoroutine);
			}
			_stateCoroutine = StartCoroutine(doUpdateState());
		}

		public void stopStartCutScene()
		{
			this.guiReady.ready(false);
		}

		public void startFeverTime()
		{
			AlertMessage.showBottomMessage(L10n.getText("txt_msg_totalwar_fever_effects"), Colors.alertFeverEffectColor, 1f);
			
			this.guiPlay.showFever(true, this);
		}

		public void stopFeverTime()
		{
			this.guiPlay.showFever(false, this);
		}

		public void roundFinished(PlayResult result)
		{
			// Clearing the field instead of stopping the coroutine lets doUpdateState see the null
			// after its next yield, write the bars one last time and exit, so the final HP rates
			// stay on screen.
			if (_stateCoroutine != null)
			{
				_stateCoroutine = null;
			}

			this.guiPlay.updateRoundResult(result, this);
		}

		public Animation getStartAnimation()
		{
			return this.guiReady.getStartAnimation();
		}

		/// <summary>
		/// Reads both remaining-HP rates from the current game mode and passes them straight to the
		/// bars without clamping.
		/// </summary>
		void updateTotalHpBars()
		{
			GameMode gameMode = MonoSingleton<PlayManager>.instance.currentGameMode;
			
			float allyHpRate	= gameMode.getAllyRemainedHpRate();
			float enemyHpRate	= gameMode.getEnemyRemainedHpRate();

			this.guiPlay.updateState(allyHpRate, enemyHpRate);
		}

		IEnumerator doUpdateState()
		{
			while (true)
			{
				updateTotalHpBars();

				yield return null;

				// this must be check on each end of loop
				if (_stateCoroutine == null)
				{
					updateTotalHpBars();

					yield return null;

					yield break;
				}
			}
		}
	}
}
