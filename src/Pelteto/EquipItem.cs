/*
 * Wraps an equipped model object. It caches its transform and renderers, holds the equip template
 * and the hit detector, and lets callers place it on a parent transform, toggle its visibility and
 * set its layer. Awake caches the renderers, and initialize and attachTo search again only when
 * none were found. Effects registered through effectAttached are shown and hidden together with
 * the renderers, and that list is dropped when the object is disabled or unequipped.
 */
using Pelteto;
using System.Collections.Generic;

using UnityEngine;

namespace Pelteto {

  public class EquipItem : MonoBehaviour {
    #region Attribute
    public EquipTemplate equipTemplate {
      get;
      private set;
    }

    public EquipType.Value equipType {
      get {
        // Reads through the template, so it throws a NullReferenceException if accessed before
        // initialize has set one.
        return this.equipTemplate.equipType;
      }//get
    }//equipType

    public IHitDetectable hitDetector {
      get;
      private set;
    }//hitDetector
    #endregion

    #region For Cache
    public Transform cachedTransform {
      get;
      private set;
    }//cachedTransform
    #endregion

    #region Nested Instance
    public Transform effectNode;
    #endregion

    protected Renderer[] _renderers;
    private List<Particle> _attachedParticles;

    #region Unity MonoBehaviour Callback
    // 프리팹으로 들어오니 get했다가 매번 교체 해줘야할수 도있다.
    protected virtual void Awake() {
      this.cachedTransform = this.transform;
      this.initRenderer();
    }//Awake

    private void OnDisable() {
      this.detachEffect();
    }//OnDisable
    #endregion

    #region Implements
    public virtual void equipped() {
      return;
    }//equipped

    public virtual void unequipped() {
      this.detachEffect();
    }//unequipped

    /// <summary>
    /// Called at the end of attachTo, after placement and the renderer check; the base version does
    /// nothing and subclasses override it.
    /// </summary>
    protected virtual void attachedTo(Transform parent) {
      return;
    }//attachedTo
    #endregion

    public void initialize(EquipTemplate equipTemplate, IHitDetectable hitDetector, bool shouldSetTexture = true) {
      this.equipTemplate = equipTemplate;
      this.hitDetector = hitDetector;
      this.initRenderer();
      
      // The texture is applied after initRenderer, so the renderer array exists when setTexture
      // walks it.
      if (shouldSetTexture) {
        this.setTexture();
      }//if
    }//initialize

    public void show(bool isVisible) {
      if (this._renderers != null && this._renderers.Length > 0) {
        for (int i = 0, count = this._renderers.Length; i < count; ++i) {
          this._renderers[i].enabled = isVisible;
        }//for i
      }//if

      if (this._attachedParticles != null) {
        for (int i = 0, count = this._attachedParticles.Count; i < count; ++i) {
          this._attachedParticles[i].show(isVisible);
        }//for i
      }//if
    }//show

    public void setLayer(BaseCharacter owner) {
      NGUITools.SetLayer(this.gameObject, Layers.getWeaponLayer(owner));
    }//setLayer

    /// <summary>
    /// Assigning Transform.parent keeps the world pose, so copying the parent's position and
    /// rotation first makes the item sit on the parent's pivot. Mirroring negates the parent's
    /// local y scale. A null parent skips placement but still runs the renderer check and the
    /// attachedTo hook.
    /// </summary>
    public void attachTo(Transform parent, bool isMirrored) {
      if (parent != null) {
        this.cachedTransform.position = parent.position;
        this.cachedTransform.rotation = parent.rotation;

        if (isMirrored) {
          this.cachedTransform.localScale = new Vector3(parent.localScale.x, -parent.localScale.y, parent.localScale.z);
        }//if

        this.cachedTransform.parent = parent;
      }//if

      this.initRenderer();
      this.attachedTo(parent);
    }//attachTo

    public void effectAttached(Particle particle) {
      if (this._attachedParticles == null) {
        this._attachedParticles = new List<Particle>();
      }//if
      this._attachedParticles.Add(particle);
    }//effectAttached

    #region Private Method
    protected void setHitDetector(IHitDetectable hitDetector) {
      this.hitDetector = hitDetector;
    }//setHitDetector

    /// <summary>
    /// Keeps the first non-empty renderer set it finds. When the object and its children have none,
    /// it falls back to a single renderer on the parent, if the parent has one; otherwise the array
    /// stays empty and a later call searches again.
    /// </summary>
    private void initRenderer() {
      if (this._renderers != null && this._renderers.Length > 0) {
        return;
      }//if

      this._renderers = this.GetComponentsInChildren<Renderer>();

      if (this._renderers == null || this._renderers.Length == 0) {
        var parent = this.cachedTransform.parent;
        if (parent != null && parent.GetComponent<Renderer>() != null) {
          this._renderers = new Renderer[1];
          this._renderers[0] = parent.GetComponent<Renderer>();
        }//if
      }//if

    }//initRenderer

    private void setTexture() {
      if (this.equipTemplate == null) {
        return;
      }//if

      if (this.equipTemplate.hasTexture() == true) {
        var texture = MonoSingleton<ResourceManager>.instance.getTexture(this.equipTemplate.equipCode);

        if (texture == null) {
          return;
        }//if

        if (this._renderers == null) {
          return;
        }//if

        for (int i = 0, count = this._renderers.Length; i < count; ++i) {
          // Renderer.material gives each renderer its own material instance, so the texture change
          // does not reach other objects sharing the material.
          this._renderers[i].material.mainTexture = texture;
        }//for i
      }//if
    }//setTexture

    /// <summary>
    /// Only forgets the particle references; the particles themselves are not stopped here.
    /// </summary>
    private void detachEffect() {
      if (this._attachedParticles != null) {
        this._attachedParticles.Clear();
        this._attachedParticles = null;
      }//if
    }//detachEffect
    #endregion
  }//class EquipItem
}//namespace Pelteto
