/*
 * Holds the shared parts of pet growth panels: it forwards pet selection and removal to listeners
 * through public delegates and plays a one-shot effect animation. Subclasses call the protected
 * helpers, and each helper does nothing when its delegate is unset. The animation references are
 * cached on the first enable, so playEffect needs the object to have been enabled once.
 */
using UnityEngine;
using System.Collections;

namespace Pelteto
{
    public class UIPetBase : MonoBehaviour
    {
        #region declare delegates
        /// <summary>
        /// Delegate types for events a parent screen subscribes to; the select events carry the
        /// pet, and the others carry nothing.
        /// </summary>
        public delegate void onSelectBasePetItem(PetData petData);
        public delegate void onSelectMaterialPetItem(PetData petData);
        public delegate void onSelectedPetToBasePet();
        public delegate void onSelectedPetToMaterialPet();
        public delegate void onRemoveBasePet();
        public delegate void onRemoveMaterialPet();
        public delegate void onCompleteEffectAnimation();

        #endregion

        #region fields
        public onSelectBasePetItem OnSelectBasePetItem;
        public onSelectedPetToBasePet OnSelectedPetToBasePet;
        public onSelectMaterialPetItem OnSelectMaterialPetItem;
        public onSelectedPetToMaterialPet OnSelectedPetToMaterialPet;
        public onRemoveBasePet OnRemoveBasePet;
        public onRemoveMaterialPet OnRemoveMaterialPet;
        public onCompleteEffectAnimation OnCompleteEffectAnimation;
        /// <summary>
        /// Inspector link to the effect root, its Animation and the clip name.
        /// </summary>
        [SerializeField] protected GUIPetGrowthAnimation guiAnimation;

        /// <summary>
        /// Pets in the base and material slots, set by subclasses.
        /// </summary>
        protected PetData _basePet;
        protected PetData _materialPet;

        private GameObject animRoot;
        private Animation animation;
        private string animName;
        private float animTime;

        #endregion

        #region type definitions
        [System.Serializable]
        public struct GUIPetGrowthAnimation
        {
            public GameObject root;
            public Animation animation;
            public string animationName;
        }
        #endregion

        #region functions
        /// <summary>
        /// Copies the effect references once. An animTime of 0 means the clip length has not been
        /// read yet.
        /// </summary>
        private void OnEnable()
        {
            if (null == animRoot)
                animRoot = guiAnimation.root;

            if (null == animation)
                animation = guiAnimation.animation;

            if (string.IsNullOrEmpty(animName))
                animName = guiAnimation.animationName;

            if (animTime == 0f)
                animTime = animation[animName].length;
        }

        /// <summary>
        /// The object must be active for the coroutine to start.
        /// </summary>
        public void playEffect()
        {
            StartCoroutine(playEffectCoroutine());
        }

        protected void showBasePetTooltip(PetData petData)
        {
            if (OnSelectBasePetItem == null)
                return;

            OnSelectBasePetItem(petData);
        }

        protected void selectToBase()
        {
            if (OnSelectedPetToBasePet == null)
                return;

            OnSelectedPetToBasePet();
        }

        protected void showMaterialPetTooltip(PetData petData)
        {
            if (OnSelectMaterialPetItem == null)
                return;

            OnSelectMaterialPetItem(petData);
        }

        protected void selectToMaterial()
        {
            if (OnSelectedPetToMaterialPet == null)
                return;

            OnSelectedPetToMaterialPet();
        }

        /// <summary>
        /// Shows the effect root, plays the clip from the start and waits its length. It then stops
        /// the clip, fires OnCompleteEffectAnimation if set, and hides the root.
        /// </summary>
        private IEnumerator playEffectCoroutine()
        {
            animRoot.SetActive(true);
            animation.Rewind(animName);
            animation.Play(animName);

            yield return new WaitForSeconds(animTime);

            animation.Stop(animName);

            if (OnCompleteEffectAnimation != null)
                OnCompleteEffectAnimation();

            animRoot.SetActive(false);
        }
        #endregion
    }
}
