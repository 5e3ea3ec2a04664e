/*
 * Ties a world character to an Avatar and takes its level, name, code and stats from it. Awake
 * caches the player-specific forms of the base components, so it must run before anything reads
 * them. The character is set up through setAvatar for play, initializeForGui for menus, or
 * initializeForBattlePower for a stat-only copy. Fishing state changes can delay an equipment
 * refresh until fishing ends. Transform flags, supporter revival and pet placement sit on top of
 * these.
 */
using UnityEngine;

namespace Pelteto
{
    /// <summary>
    /// A player's character in the world, built from an Avatar whose stats it fights with. It
    /// takes its drops, keeps its supporters and places its pets behind itself.
    /// </summary>
    public class Player : BaseCharacter
    {
        public GameObject allyMark;

        /// <summary>
        /// Set while fishing so that transitState knows a weapon refresh is pending.
        /// refreshEquipModel clears it.
        /// </summary>
        bool _refreshEquipmentWhenExitFishing;

        public Avatar avatar { get; private set; }
        /// <summary>
        /// Throws if no avatar has been set yet, unlike getLevel and getName, which fall back.
        /// </summary>
        public PlayerTemplate playerTemplate { get { return avatar.playerTemplate; } }
        public bool isTransformed { get; private set; }
        public BuffTemplate activatedBuffAfterTransform { get; set; }

        public PlayerFx cachedPlayerFx { get; private set; }
        public PlayerMovement cachedPlayerMovement { get; private set; }
        public PlayerSkill cachedPlayerSkill { get; private set; }
        public CostumeController costumeController { get; private set; }
        public TransformController transformController { get; private set; }
        public SupporterFormation supporterFormation { get; private set; }

        protected override void Awake()
        {
            base.Awake();
            // These `as` casts give null when the base component is not the player subtype, so the
            // cached player fields can be null.
            cachedPlayerFx = cachedCharacterFx as PlayerFx;
            cachedPlayerMovement = cachedCharacterMovement as PlayerMovement;
            cachedPlayerSkill = cachedCharacterSkill as PlayerSkill;
            costumeController = GetComponent<CostumeController>();
            transformController = GetComponent<TransformController>();
            // Each player owns its own formation, created here so reviveSupporters works once
            // Awake has run.
            supporterFormation = new SupporterFormation(this);
        }

        /// <summary>
        /// The player's stats are the avatar's, so updates of the avatar reach the battle.
        /// </summary>
        public void setAvatar(Avatar avatar)
        {
            this.avatar = avatar;
            // entityCode is taken from the avatar's data code. initializeForBattlePower skips this
            // step.
            this.entityCode = (int)avatar.dataCode;
            setAvatarStats(avatar.avatarStats);
            // Runs after the stats are set, so the update works on the avatar's current stats.
            avatar.updateStats(this, true, false);
        }

        public bool isLocalPlayer()
        {
            // Checks hasInstance first, so this returns false rather than reaching for a
            // PlayManager that does not exist.
            return PlayManager.hasInstance() && PlayManager.instance.localPlayer == this;
        }

        public void initializeForGui(Avatar avatar, Transform parent, bool isForCreation = false)
        {
            this.avatar = avatar;
            this.entityCode = (int)avatar.dataCode;
            // Marks the character as a menu model, then parents it at the local origin with no
            // rotation under the given transform.
            isForGui = true;
            setAvatarStats(avatar.avatarStats);
            cachedTransform.SetParent(parent, false);
            cachedTransform.localPosition = Vector3.zero;
            cachedTransform.localRotation = Quaternion.identity;
            if (isForCreation && cachedCharacterFx != null)
            {
                // The spawn effect plays only for a newly created character and only when an Fx
                // component exists.
                cachedCharacterFx.playSpawnEffect();
            }
        }

        /// <summary>
        /// A hidden player used only to compute the avatar's battle power.
        /// </summary>
        public void initializeForBattlePower(Avatar avatar)
        {
            this.avatar = avatar;
            // Sets only the avatar, the GUI flag and the stats. It sets no entity code, no parent
            // and no effects.
            isForGui = true;
            setAvatarStats(avatar.avatarStats);
        }

        public override int getLevel()
        {
            // Falls back to level 1 when no avatar is set.
            return avatar != null ? avatar.currentLevel : 1;
        }

        public override string getName()
        {
            // Falls back to the GameObject's name when no avatar is set.
            return avatar != null ? avatar.name : name;
        }

        /// <summary>
        /// Equipment changed while fishing is put on once the player stops fishing.
        /// </summary>
        public void setRefreshEquipmentWhenExitFishing(bool on)
        {
            _refreshEquipmentWhenExitFishing = on;
        }

        public override void transitState(CharacterState.Code code)
        {
            // Fishing is read before the transition because the base call replaces currentState.
            bool wasFishing = currentState != null && currentState.isFishing();
            base.transitState(code);
            // Refreshes only on a move from fishing to something else while a refresh is pending.
            // Moves between two fishing states leave it pending.
            if (wasFishing && !currentState.isFishing() && _refreshEquipmentWhenExitFishing)
            {
                refreshEquipModel();
            }
        }

        public void refreshEquipModel()
        {
            // Clears the pending flag first, so a direct call also cancels a delayed refresh.
            _refreshEquipmentWhenExitFishing = false;
            if (cachedCharacterEquipment != null)
            {
                cachedCharacterEquipment.equipWeapons(avatar);
            }
        }

        public void transformActivated()
        {
            isTransformed = true;
        }

        public void transformDeactivated()
        {
            isTransformed = false;
            // Leaving the transform also drops the buff remembered for it.
            activatedBuffAfterTransform = null;
        }

        public void reviveSupporters(float hpRate)
        {
            supporterFormation.revive(hpRate);
        }

        public void dropItemTaken(DropItemInfo dropItemInfo, DropItemTemplate dropItemTemplate)
        {
            if (cachedCharacterFx != null)
            {
                // Taking a drop only plays the template's take sound, and only when an Fx
                // component exists.
                cachedCharacterFx.playSound(dropItemTemplate.entry.take_sound);
            }
        }

        /// <summary>
        /// Pets stand behind the player, odd slots to the right and even slots to the left.
        /// </summary>
        public Vector3 getPetSpawnPoint(sbyte slot, PetMovementTemplate petMovementTemplate)
        {
            // Odd slots go right. Even slots, and negative odd slots (where C# gives -1 for % 2),
            // go left.
            float side = slot % 2 == 1 ? 1f : -1f;
            float distance = petMovementTemplate.spawnDistance;
            // For example, with spawnDistance 2 and slot 1, the point is 2 units behind the player
            // and 1 unit to its right. Slot 2 puts it 1 unit to the left.
            return cachedTransform.position - cachedTransform.forward * distance + cachedTransform.right * side * distance * 0.5f;
        }

        public void showAllyMark()
        {
            if (allyMark != null)
            {
                allyMark.SetActive(true);
            }
        }

        public void hideAllyMark()
        {
            if (allyMark != null)
            {
                allyMark.SetActive(false);
            }
        }
    }
}
