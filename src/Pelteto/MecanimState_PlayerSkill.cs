/*
 * Reacts to an animator state being entered on a Player whose avatar job is Mercenary. Skill 4
 * stores a buff template on the player, and skill 5 plays a configured casting effect only while
 * the player is transformed and that stored buff is active.
 */
using UnityEngine;
using Pelteto;

namespace Pelteto {
	public class MecanimState_PlayerSkill : StateMachineBehaviour {

		[Header("Mercernary Transform Skill Effects")]
		[SerializeField] string mercernaryTransformSkill5WithScytheCastingEffectName;

		/// <summary>
		/// Filled lazily on the first state entry from the animator's own object.
		/// </summary>
		Player _owner;

		public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
			if(_owner == null)
				_owner = animator.GetComponent<Player>();

			if(_owner.avatar.jobType == JobType.Value.Mercenary) {
				handleMercernary();
			}
		}

		void handleMercernary() {

			int skillNum = _owner.cachedCharacterSkill.currentSkillNumber;

			// Any other skill number does nothing.
			switch(skillNum) {
				case 4:
					handleMercernarySkill4();			// 변신 스킬
					break;
				case 5:
					handleMercernarySkill5();			// 낫 사용 스킬
					break;
			}
		}

		void handleMercernarySkill4() {
			// 변신 스킬 사용시
			_owner.activatedBuffAfterTransform = BaseDataTable<BuffTable, BuffTemplate, DataCode.Value>.instance.getTemplate((DataCode.Value)268492901);
		}
		void handleMercernarySkill5() {
			// 변신 상태시 5번째 스킬 사용시에는 연출 변경됨
			if(_owner.isTransformed) {
				// The null check comes first, so isApplyingBuff is never called when no buff has
				// been stored yet.
				bool isCurrentCastedBuffSkill = _owner.activatedBuffAfterTransform != null && _owner.cachedCharacterSkill.buffController.isApplyingBuff(_owner.activatedBuffAfterTransform);	//스킬이 적용되었는가.
				if(isCurrentCastedBuffSkill) {
					_owner.cachedCharacterFx.playCastingEffect(_owner.cachedCharacterSkill.currentSkillTemplate, mercernaryTransformSkill5WithScytheCastingEffectName);
				}
			}

		}
	}
}
