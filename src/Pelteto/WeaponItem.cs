/*
 * Adds combat behaviour to an equipped weapon: a trigger collider and an optional trail that
 * activate switches on and off, and hits forwarded to the hit detector set by setWeaponOwner. When
 * isShoveable is set, entities staying inside the trigger are hit again every 0.15 seconds.
 * Per-entity hit times are kept in a map that each activate call clears, and an entity's entry is
 * removed when it exits.
 */
using Pelteto;
using System.Collections.Generic;

using UnityEngine;

namespace Pelteto {

  public class WeaponItem : EquipItem {
    public Transform tip;
    public Collider weaponCcollider {
      get;
      private set;
    }//weaponCollider

    private MeleeWeaponTrail _trail;

    public bool isThrowWeapon {
      get {
        return this.equipTemplate != null && this.equipTemplate.isThrowWeapon;
      }//get
    }//isThrowWeapon
    
    //Shovel skill
    private Dictionary<BaseEntity, float> _entityDamageTimeMap; // 이벤트가 핸들링 되어진 시간.
    public bool isShoveable;

    #region Unity Monobehaviour Callback
    protected override void Awake() {
      base.Awake();

      // isShoveable must already be set when Awake runs, since the map is created only here.
      if (this.isShoveable) {
        this._entityDamageTimeMap = new Dictionary<BaseEntity, float>(2);
      }//if

      this.weaponCcollider = this.GetComponent<Collider>();
      this._trail = this.GetComponentInChildren<MeleeWeaponTrail>();

      if (this._trail != null) {
        // The trail's tip overrides any tip assigned directly.
        this.tip = this._trail.tip;
      }//if

      // The weapon starts with its collider and trail off.
      this.activate(false, false);
    }//Awake

    private void OnTriggerEnter(Collider collider) {
      this.hitted(collider);
    }//OnTriggerEnter

    private void OnTriggerStay(Collider collider) {
      if (this.isShoveable) {
        BaseEntity entity = collider.GetComponent<BaseEntity>();

        if (entity != null && !entity.isDead()) {
          float lastHitTime;
          // An entity not yet in the map reads as time 0. Example: after a hit at 2.00 s, a stay
          // at 2.10 s is skipped and one at 2.16 s hits again.
          this._entityDamageTimeMap.TryGetValue(entity, out lastHitTime);

          if (Time.timeSinceLevelLoad - lastHitTime >= 0.15f) {
            this.hitted(collider);
          }//if
        }//if
      }//if
    }//OnTriggerStay

    private void OnTriggerExit(Collider collider) {
			BaseEntity entity = collider.GetComponent<BaseEntity>();
      if (entity != null && this.isShoveable) {
        this._entityDamageTimeMap.Remove(entity);
      }//if
    }//OnTriggerExit
    #endregion

    protected override void attachedTo(Transform parent) {
      // Throw weapons are hidden as soon as they are attached.
      if (this.equipTemplate.isThrowWeapon) {
        this.show(false);
      }//if
    }//attachedTo

    #region Methods
    public void setWeaponOwner(BaseCharacter owner) {
      var skill = owner.cachedCharacterSkill;
      this.setHitDetector(skill);
      this.setLayer(owner);
    }//setWeaponOwner

    public void activate(bool on, bool trailOn) {
      if (this.weaponCcollider != null) {
        this.weaponCcollider.enabled = on;
      }//if

      if (this._trail != null) {
        this._trail.Emit = trailOn;
      }//if

      if (this.isShoveable) {
        if(this._entityDamageTimeMap != null)
          this._entityDamageTimeMap.Clear();
      }//if
    }//activate
    #endregion

    private void hitted(Collider collider) {
      var entity = collider.GetComponent<BaseEntity>();
      if (entity != null && !entity.isDead() && this.isShoveable) {
        this._entityDamageTimeMap[entity] = Time.timeSinceLevelLoad;
      }//if

      // hitDetector must be set by initialize or setWeaponOwner before any trigger fires.
      this.hitDetector.hitByWeapon(collider.gameObject, this);
    }//hitted

  }//class Weapon
}//namespace Pelteto
