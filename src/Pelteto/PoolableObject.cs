/*
 * Base for pooled components: caches the transform in Awake and records the owning pool in
 * initialize. release returns the object to that pool and does nothing when unpooled. An inactive
 * object counts as released.
 */
using UnityEngine;

using Debug = Prototype.Debug;

namespace Pelteto {
	public class PoolableObject : MonoBehaviour {

		Transform _transform;

		public Transform cachedTransform {
			get { return _transform; }
		}

		ObjectPool _objectPool;

		protected virtual void Awake() {
			_transform = transform;
		}

		public virtual void initialize(ObjectPool pool) {
			_objectPool = pool;
		}

		public void setPosition(Vector3 position) {
			_transform.position = position;
		}
		
		public void setRotation(Quaternion rotation) {
			_transform.rotation = rotation;
		}
		
		public void release() {
			if(_objectPool != null) {
				_objectPool.release(gameObject);
			}
		}
		
		public bool isReleased() {
			return !gameObject.activeSelf;
		}

		public bool isPooling() {
			return _objectPool != null;
		}
	}
}
