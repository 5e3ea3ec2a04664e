/*
 * Abstract particle that stores the caster and skill templates given to start for subclasses; this
 * start only stores them and does not play.
 */
using UnityEngine;

namespace Pelteto {
	public abstract class SkillParticle : Particle {

		protected BaseEntity caster {
			get; set;
		}
		protected SkillTemplate skillTemplate {
			get; set;
		}
		protected SkillStepTemplate skillStepTemplate {
			get; set;
		}

		public virtual void start(BaseEntity caster, SkillTemplate skillTemplate, SkillStepTemplate skillStepTemplate) {
			this.caster = caster;
			this.skillTemplate = skillTemplate;
			this.skillStepTemplate = skillStepTemplate;
		}
	}
}
