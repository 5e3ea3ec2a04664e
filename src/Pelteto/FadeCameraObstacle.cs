/*
 * Every 0.1 seconds after setTargetPlayer, casts a ray from the target toward this object. The
 * first hit renderer on layersToFade gets fadeShader, and its old shader is remembered. Faded
 * renderers stay faded while checks keep hitting something. On the first check that hits nothing,
 * all of them get their old shaders back and the record is cleared.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Pelteto
{
    /// <summary>
    /// 카메라의 방해물 fade 처리.
    /// </summary>
    public class FadeCameraObstacle : MonoBehaviour 
    {
        private const float checkInterval = 0.1f;
        
        // 시작 파라메터
        public Transform target;        // 추적 대상.
        public LayerMask layersToFade = 1 << 27;       // fade 처리할 layer.
        public Shader fadeShader;       // fade shader.
        
        // cache
        private Transform _transform;   // 이 transform
        /// <summary>
        /// Maps each faded renderer to the shader it had before fading. The ContainsKey check stops
        /// a repeated hit from recording fadeShader as the original.
        /// </summary>
        private Dictionary<Renderer, Shader> _fadedRenderers = new Dictionary<Renderer, Shader>(10);    // 현재 fade처리중인 상태.
        private Coroutine _coroutine;   // obstacle check 코루틴.
        
        #region Unity Frame Event
        
        private void Awake()
        {
            _transform = transform;
        }
        
        private void OnDisable()
        {
            // Drops the handle so that setTargetPlayer later just starts a new loop instead of
            // stopping a stale one.
            _coroutine = null;
        }
        
        #endregion
        
        #region public method
        
        /// <summary>
        /// 추적 대상 및 체크 대상 사용 variable 초기화.
        /// </summary>
        public void setTargetPlayer(Transform t, float radius)
        {
            if (_coroutine != null)
            {
                // Only one check loop runs at a time, so a new target replaces the old loop.
                StopCoroutine(_coroutine);
                _coroutine = null;
            }
            
            target = t;
            _coroutine = StartCoroutine(doCheckObstacle());
        }
        #endregion
        
        #region private method
        /// <summary>
        /// 카메라와 대상사이의 방해물 체크.
        /// </summary>
        private void fadeObstacles()
        {
            // The ray runs from the target toward the camera and is limited to their distance, so
            // only objects between the two count.
            Vector3 direction = _transform.position - target.position;
            float distance = direction.magnitude;
            
            RaycastHit hit;
            if (Physics.Raycast(target.position, direction, out hit, distance, layersToFade))
            {
                Transform t = hit.transform;
                Renderer renderer = t.GetComponent<Renderer>();
                if (renderer != null && !_fadedRenderers.ContainsKey(renderer))
                {
                    Shader origShader = renderer.material.shader;

                    renderer.material.shader = fadeShader;
                    _fadedRenderers.Add(renderer, origShader);
                }
            }
            else
            {
                foreach (KeyValuePair<Renderer, Shader> item in _fadedRenderers)
                {
                    Renderer r = item.Key;
                    Shader origShader = item.Value;
                    
                    r.material.shader = origShader;
                }
                _fadedRenderers.Clear();
            }
        }
        #endregion
        
        #region coroutine
        /// <summary>
        /// 카메라와 대상사이의 obstacle 체크.
        /// </summary>
        private System.Collections.IEnumerator doCheckObstacle()
        {
            WaitForSeconds waiting = new WaitForSeconds(checkInterval);
            while (true)
            {
                // Waits first, so the first check comes 0.1 s after the loop starts. A null target
                // skips checks while the loop keeps running.
                yield return waiting;
                
                if (target != null)
                {
                    fadeObstacles();
                }
            }
        }
        #endregion  
    }
}
