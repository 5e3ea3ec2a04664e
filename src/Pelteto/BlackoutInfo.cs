/*
 * Drives a screen blackout by showing a background camera and tinting filter renderers. activate
 * picks either the boss-encounter background or the normal filter, plus an optional floor filter
 * placed under a target. It starts the tint at zero alpha and removes the background camera's
 * layers from the main camera. fadeOut and fadeIn are then called once per frame until each
 * returns true, and deactivate writes back the main camera mask and clear flags that activate
 * saved, so activate must run first.
 */
using UnityEngine;

namespace Pelteto
{
    /// <summary>
    /// 화면 효과용 블랙아웃 정보.
    /// </summary>
    [System.Serializable]
    public class BlackoutInfo
    {
        public Camera backgroundCamera;         // 배경 카메라.
        public Renderer filter;                 // 화면 필터.
        public Renderer floorFilter;            // 바닥 필터.
        public GameObject bossEncounterBg;      // 보스 만남 배경.
        public float fadeSpeed = 3f;            // fade 속도.
        public float fadeOutAlpha = 0.9f;       // 기본 fade out alpha.

        // cache
        private float _maxFadeOutAlpha;                 // 최대 fade out alpha.
        private Color _color;                           // 현재 필터 색.
        private int _mainCameraLayerMask;               // 메인 카메라 원래 culling mask.
        private CameraClearFlags _mainCameraClearFlags; // 메인 카메라 원래 clear flags.

        /// 블랙아웃 활성 여부.
        public bool isActivated
        {
            // True from activate until deactivate. MainPlayCamera checks it so that a second
            // blackout cannot start over a running one.
            get { return backgroundCamera.gameObject.activeSelf; }
        }

        /// <summary>
        /// 블랙아웃 활성.
        /// </summary>
        public void activate(Camera mainCamera, float maxFadeOutAlpha, bool isBossEncounter, Transform targetFloorTransform)
        {
            if (isBossEncounter)
            {
                bossEncounterBg.SetActive(true);
                filter.gameObject.SetActive(false);
                if (null != floorFilter)
                {
                    floorFilter.gameObject.SetActive(false);
                }
            }
            else
            {
                bossEncounterBg.SetActive(false);
                filter.gameObject.SetActive(true);
                if (null != targetFloorTransform && null != floorFilter)
                {
                    floorFilter.gameObject.SetActive(true);
                    floorFilter.gameObject.transform.parent = targetFloorTransform.parent;
                    // The floor filter moves under the target's parent and sits 0.03 units below
                    // the ground point found under the target. deactivate parents it back under
                    // the background camera.
                    Vector3 floorPos = Position.raycastToGround(targetFloorTransform.position, 2048, 2f, 100f);
                    floorPos.y -= 0.03f;
                    floorFilter.gameObject.transform.position = floorPos;
                    floorFilter.gameObject.transform.localRotation = Quaternion.identity;
                }
            }

            backgroundCamera.gameObject.SetActive(true);
            // A maxFadeOutAlpha of zero or less falls back to fadeOutAlpha, so 0 gives 0.9 with
            // the defaults.
            _maxFadeOutAlpha = maxFadeOutAlpha > 0f ? maxFadeOutAlpha : fadeOutAlpha;
            // Keeps the filter material's RGB and animates only alpha, starting from zero.
            _color = filter.material.color;
            _color.a = 0f;
            setColor();

            _mainCameraClearFlags = mainCamera.clearFlags;
            // Depth-only clearing lets the main camera draw over the background camera's image
            // instead of wiping it.
            mainCamera.clearFlags = CameraClearFlags.Depth;
            _mainCameraLayerMask = mainCamera.cullingMask;
            if (isBossEncounter)
            {
                // For a boss encounter the main camera first keeps only layer 8. The next line
                // then strips any layer the background camera renders, so nothing is drawn twice.
                mainCamera.cullingMask = 1 << 8;
            }
            mainCamera.cullingMask &= ~backgroundCamera.cullingMask;
        }

        /// <summary>
        /// 블랙아웃 비활성.
        /// </summary>
        public void deactivate(Camera mainCamera)
        {
            _color.a = 0f;
            backgroundCamera.gameObject.SetActive(false);
            if (null != floorFilter)
            {
                floorFilter.gameObject.transform.parent = backgroundCamera.gameObject.transform;
            }
            mainCamera.cullingMask = _mainCameraLayerMask;
            mainCamera.clearFlags = _mainCameraClearFlags;
        }

        /// fade out 진행. 완료시 true.
        public bool fadeOut()
        {
            // Alpha grows by fadeSpeed per second. With 3 and 0.1 s frames it goes 0.3, 0.6, about
            // 0.9, then about 1.2 passes a 0.9 limit and returns true without writing, so the
            // filter keeps the last written value while fadeIn counts down from the stored one.
            _color.a += fadeSpeed * Time.deltaTime;
            if (_color.a > _maxFadeOutAlpha)
            {
                return true;
            }
            setColor();
            return false;
        }

        /// fade in 진행. 완료시 true.
        public bool fadeIn()
        {
            _color.a -= fadeSpeed * Time.deltaTime;
            if (_color.a < 0f)
            {
                return true;
            }
            setColor();
            return false;
        }

        private void setColor()
        {
            filter.material.color = _color;
            if (null != floorFilter)
            {
                floorFilter.material.color = _color;
            }
        }
    }
}
