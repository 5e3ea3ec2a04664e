/*
 * Displays the outcome of a supporter evolution. Callers fill the before and after avatar cards
 * through setBeforeInfo and setAfterInfo; setAfterInfo also picks the title and message from the
 * new groupIndex. Each time the object is enabled, the particle, animation, tween and sound
 * effects restart, and a running SupporterReformation tutorial is advanced after a short delay.
 * Closing, either through gevClose or the GUIDepthObject close event, runs the optional reload
 * callback and hides the dialog.
 */
using UnityEngine;
using System.Collections;
using Pelteto.Protocol;
using System;


namespace Pelteto
{
	public class DialogSupporterEvolutionResult : MonoBehaviour
	{
		[SerializeField] private Transform transformBefore;
		[SerializeField] private Transform transformAfter;
		[SerializeField] private UILabel menuTitle;
		[SerializeField] private UILabel resultMessage;
		[SerializeField] private TweenScale tweenScale;
		[SerializeField] private TweenAlpha tweenAlpha;
		[SerializeField] private ParticleSystem[] fxParticles;
		[SerializeField] private Animation[] fxAnimations;
		[SerializeField] private string animationName;

		private GameObject _avatarCardObjectBefore;
		private GameObject _avatarCardObjectAfter;
		private AvatarCard _avatarCardBefore;
		private AvatarCard _avatarCardAfter;

		private Action reloadAvatar;

		/// <summary>
		/// The GameObject must carry a GUIDepthObject. Its close event is routed to gevClose, so
		/// closing that way also runs reloadAvatar.
		/// </summary>
		void Awake()
		{
			GUIDepthObject closeHandleObj = this.gameObject.GetComponent<GUIDepthObject>();
			closeHandleObj.closeEvent = () => gevClose();
		}

		void OnEnable()
		{
			// Clear/Rewind and ResetToBeginning make every showing replay the effects from the
			// start instead of resuming them where they stopped.
			for (int i=0;i<fxParticles.Length;++i) { ParticleSystem particle = fxParticles[i]; particle.Clear(); particle.Play(); }
			for (int i=0;i<fxAnimations.Length;++i) { Animation animation = fxAnimations[i]; animation.Rewind(); animation.Play(); }
			tweenAlpha.ResetToBeginning();
			tweenAlpha.Play(true);
			tweenScale.ResetToBeginning();
			tweenScale.Play(true);

			// The sound is stopped and played again, so it restarts on each showing.
			AudioManager.instance.stopEffectSound("UI_Level up_Battle_001");
			AudioManager.instance.playEffectSound("UI_Level up_Battle_001");

			StartCoroutine(tutorialSupporterEvolve());
		}
		
		public void setReloadAvatar(Action action)
		{
			this.reloadAvatar = action;
		}
		public void setBeforeInfo(Supporter supporter)
		{
			// The field is passed by ref so activate can store the card object it uses, and the
			// returned AvatarCard is kept in its field.
			this._avatarCardBefore = GUIObject.activate< AvatarCard >(ref _avatarCardObjectBefore, "AvatarCard", transformBefore);
			this._avatarCardBefore.updateSupporterContents(supporter.npcTemplate, supporter, true, true);
		}
		public void setAfterInfo(Supporter supporter)
		{
			this._avatarCardAfter = GUIObject.activate< AvatarCard >(ref _avatarCardObjectAfter, "AvatarCard", transformAfter);
			this._avatarCardAfter.updateSupporterContents(supporter.npcTemplate, supporter, true, true);

            // A groupIndex remainder of 1 selects the grade-up texts. Any other remainder is the
            // evolution count, with 0 standing for 5. For example, groupIndex 6 gives grade-up, 7
            // gives count 2, and 10 gives count 5.
            if (supporter.groupIndex % 5 == 1)
            {
                this.menuTitle.text = L10n.getText("txt_ui_succeed_gradeup");
                this.resultMessage.text = L10n.getText("txt_msg_succeed_gradeup");
            }
            else
            {
                int evoCount = supporter.groupIndex % 5 == 0 ? 5 : supporter.groupIndex % 5;

                this.menuTitle.text = L10n.getText("txt_ui_succeed_evolute");
                this.resultMessage.text = string.Format(L10n.getText("txt_msg_succeed_evolute"), evoCount);
            }
		}
		
		/// <summary>
		/// Exits at once unless a TutorialManager exists and the SupporterReformation tutorial is
		/// playing. If the object is deactivated during the 0.8 s wait, Unity stops the coroutine
		/// and the step is not advanced.
		/// </summary>
		private IEnumerator tutorialSupporterEvolve()
        {
            if (!TutorialManager.hasInstance ()) {
                yield break;
            }

            if (!TutorialManager.instance.isPlaying(TutorialCategory.SupporterReformation)) {
                yield break;
            }

            yield return new WaitForSeconds(0.8f);

            TutorialManager.instance.tryNextStep();
		}

		
		public void gevClose()
		{
			// The reload callback is optional and runs before the dialog is hidden.
			if(reloadAvatar != null)
			{
				reloadAvatar();
			}
			
			this.gameObject.SetActive(false);
		}
	}
}
