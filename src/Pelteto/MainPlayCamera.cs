/*
 * Places the gameplay camera each LateUpdate while in Follow state. The zoom distance eases toward
 * distance plus extraDistance, and a smoothed anchor trails the target on XZ. The camera is then
 * set behind the anchor, tilted by rotationX and yawed by rotationY or a lock-on angle, with any
 * shake offset added last. Boss encounters and playFinish switch the state so LateUpdate stops
 * moving the camera, and a TweenTransform carries it to a shared destination transform;
 * finishBossEncounter returns to Follow. A coroutine drives BlackoutInfo, and Start waits for
 * level config before choosing the default spawn point as target.
 */
using System.Collections;
using UnityEngine;

namespace Pelteto
{
    /// <summary>
    /// 게임 내에서 카메라가 목표로 하는 대상을 계산하여 보여준다.
    /// </summary>
    public class MainPlayCamera: MonoSingleton<MainPlayCamera>
    {
        /// 카메라 상태 enum값.
        private enum CameraState
        {
            Follow,         // 추적 상태.
            BossEncounter,  // 보스 만남 상태.
            Finished,       // 끝 상태.
        }
        
        /// 세로축 오프셋.
        public float offsetY = 1f;
        /// 가로축 회전 각도.
        public float rotationX = 45f;
        /// 세로축 회전 각도.
        public float rotationY = 45f;
        /// 카메라의 기본 거리.
        public float distance = 10f;
        /// 빙의시 카메라의 추가 거리.
        public float extraDistance = 0f;
        /// 카메라 줌 여부.
        public bool useZoom = true;
        /// 카메라 줌속도.
        public float zoomSpeed = 5f;
        /// lockon시 회전 각도 변경 속도(느림정도).
        public float smoothAngleY = 2.0f;

        /// 화면 효과용 블렉아웃 정보
        public BlackoutInfo blackoutInfo;
        
        /// 추적 대상.
        [SerializeField] private Transform target;
        /// lockon 대상.
        [SerializeField] private Transform lockOnTarget;
        /// lockon 사용 여부.
        public bool useLockOn = false;
        [SerializeField] private float finishFxDuration = 20f;  // 보스 끝낼때의 fx처리 시간.

        #region cache
        /// 이 스크립트가 박힌 transform
        private Transform _transform;
        /// 현재 카메라 상태.
        private CameraState _cameraState;
        /// 카메라 줌 처리에 따른 현재 거리.
        public float currentDistance { get; private set; }
        /// 카메라 현재 줌 속도.
        public float currentZoomSpeed { get; private set; }
        #endregion 
        
        /// 카메라. 
        public Camera mainCamera { get; private set; }
        /// 카메라 transform.
        public Transform cachedTransform
        {
            get { return _transform; }
        }
        /// 추적 대상 transform.
        public Transform targetTS
        {
            get { return target; }
        }
        #region cache - for shake camera
        /// 카메라의 흔들림 여부.
        public bool isShaking { get; private set; }

        private float _shakeAmount;             // 흔들림양.
        private float _shakeDuration;           // 흔들림 seconds.
        private float _shakeStep = 0f;          // 흔들림 진행 정도.
        #endregion
        
        #region cache - for lockon
        /// 카메라 회전값(횡축)
        private float _currentAngleY;           // 설정된 회전값.
        private float _targetAngleY;            // 카메라가 해당되는 회전값
        private float _yVelocity;
        #endregion
        
        #region cache - for fx
        /// fx 전용 transform.
        private Vector3 _prevPosition;          // 이전 포지션.
        private Quaternion _prevRotation;       // 이전 회전.
        private Transform _fxDestination;       // 도착지.
        private UITweener _fxTween;             // fx tween.
        #endregion
        
        #region cache - blackout
        private Coroutine _blackoutCoroutine;           // 블랙화면 회복 코루틴.
        #endregion

        private GameObject _bgCameraObject;             // BG 카메라 오브젝트
        
        #region protected overrided method
        
        /// <summary>
        /// Caches this object's transform and Camera, which cachedTransform and mainCamera return
        /// as null until this runs. currentDistance starts at distance without extraDistance, and
        /// the lock-on yaw starts at rotationY.
        /// </summary>
        public override void Init()
        {
            base.Init();
            
            // cache
            _transform = transform;
            mainCamera = GetComponent<Camera>();
            
            // 초기화.
            currentDistance = distance;
            currentZoomSpeed = zoomSpeed;
            
            _currentAngleY = rotationY;
        }
        #endregion
        
        #region Unity Frame Event
        private Transform _smoothFollowTarget = null;
        /// <summary>
        /// Both values are read once when the component is created. The threshold is compared
        /// against a squared XZ distance, and the speed scales a per-frame lerp factor.
        /// </summary>
        private float _followCameraThreshold = PropertyTable.valueFollowCameraThreshold;
        private float _followCameraSpeed = PropertyTable.valueFollowCameraSpeed;
        
        private void Start()
        {
            StartCoroutine(waitAndInit());
        }

        private void LateUpdate()
        {
            // Only Follow moves the camera here; in BossEncounter and Finished the tween alone
            // drives the transform. Shake runs after followCamera, which rewrites the position
            // every frame, so each random offset lasts one frame and never accumulates.
            if (_cameraState == CameraState.Follow)
            {
                followCamera();
                
                if (isShaking)
                {
                    updateShakeCameraTransform();
                }
            }
        }
        #endregion
        
        /// <summary>
        /// 카메라 가동 유무 설정.
        /// - stage result 시, 카메라 이동 방지.
        /// </summary>
        public void enableMainCamera(bool enable)
        {
            if (this.mainCamera != null)
            {
                this.mainCamera.enabled = enable;
            }

            // Each HUD singleton is touched only if it exists and has its root, so this also works
            // in scenes that lack some of them.
            if (MonoSingleton<SquareManager>.hasInstance() && null != MonoSingleton<SquareManager>.instance.hudRoot)
            {
                MonoSingleton<SquareManager>.instance.hudRoot.SetActive(enable);
            }

            if (MonoSingleton<HudController>.hasInstance() && null != MonoSingleton<HudController>.instance.hudRoot)
            {
                MonoSingleton<HudController>.instance.hudRoot.SetActive(enable);
            }

            if (MonoSingleton<TargetIndicator>.hasInstance() && null != MonoSingleton<TargetIndicator>.instance.gameObject)
            {
                MonoSingleton<TargetIndicator>.instance.gameObject.SetActive(enable);
            }

            // The background camera is shown exactly while the main camera is off.
            activateBGCamera(!enable);
        }

        /// 대상 변경.
        public void setTarget(Transform t)
        {
            target = t;
        }
        
        /// 줌 대상 변경.
        public void lockOn(Transform t)
        {
            lockOnTarget = t;
        }
        
        /// 목표물 쓰러트렸을 때의 카메라 이펙트.
        public void playFinish()
        {
            _cameraState = CameraState.Finished;
            
            // The final pose sits at the target plus 4 times the horizontal part of the camera's
            // backward vector plus 1.2 along the target's up. It faces a point 1 unit above the
            // target and is reached over finishFxDuration seconds.
            Vector3 lookOffset = new Vector3(0f, 1f, 0f);
            Vector3 direction = -_transform.forward;
            direction.y = 0f;
            Vector3 destOffset = direction * 4f 
                               + target.up * 1.2f;
            
            lookAt(target, lookOffset, destOffset, finishFxDuration);
        }
        
        /// 카메라 흔들림 효과.
        public void playShake(float amount, float duration)
        {
            // A new shake is dropped while one is running or outside Follow, where LateUpdate
            // would not apply it.
            if (isShaking)
            {
                return; //진행중인 shake효과가 없을때만 shake시킨다.
            }
            
            if (_cameraState != CameraState.Follow)
            {
                return;
            }
            
            _shakeAmount = amount;
            _shakeDuration = duration;
            _shakeStep = 0f;

            isShaking = true;
        }
        public void stopShake()
        {
            isShaking = false;
        }

        public void zoom(float distance, float speed = 0)
        {
            if (!useZoom)
            {
                return;
            }

            // Only sets the goal; followCamera eases currentDistance toward distance plus
            // extraDistance. A speed of zero or less uses zoomSpeed.
            this.distance = distance;
            currentZoomSpeed = speed > 0 ? speed : zoomSpeed;
        }

        public void playBlackout(float delay, float duration, float maxFadeOutAlpha, bool isBossEncounter = false)
        {
            // A request made while a blackout is shown is dropped, not queued.
            if (!blackoutInfo.isActivated)
            {
                _blackoutCoroutine = StartCoroutine(doPlayBlackout(delay, duration, maxFadeOutAlpha, isBossEncounter));
            }
        }
        
        public void stopBlackout()
        {
            if (_blackoutCoroutine != null)
            {
                // deactivate runs here only when the coroutine is still running, because a
                // finished coroutine has already deactivated and cleared the handle.
                StopCoroutine(_blackoutCoroutine);
                _blackoutCoroutine = null;
                blackoutInfo.deactivate(mainCamera);
            }
        }

        #region boss encounter
        /// <summary>
        /// 보스와의 만남시, 보스 방향으로 전환.
        /// </summary>
        public void startBossEncounter(Transform bossT, float duration, Vector3 lookAtOffset, Vector3 destOffset)
        {
            // Saves the follow pose so stopBossEncounter can tween back to it. Calls go
            // startBossEncounter, then stopBossEncounter, then finishBossEncounter to resume
            // following.
            _cameraState = CameraState.BossEncounter;
            
            _prevPosition = _transform.position;
            _prevRotation = _transform.rotation;
            
            lookAt(bossT, lookAtOffset, destOffset, duration);
        }
        
        public void stopBossEncounter(float duration)
        {
            if (_fxDestination == null)
            {
                GameObject go = new GameObject("CameraTweenDestination");
                _fxDestination = go.transform;                
            }
            // Detached from any parent so the saved world pose holds while the tween runs.
            _fxDestination.parent = null;
            _fxDestination.position = _prevPosition;
            _fxDestination.rotation = _prevRotation;
            
            _fxTween = playFxTween(_transform, _fxDestination, duration);
        }

        public void finishBossEncounter()
        {
            if (_fxTween != null)
            {
                // Disabling the return tween keeps it from fighting followCamera once Follow
                // resumes.
                _fxTween.enabled = false;
            }
            
            _cameraState = CameraState.Follow;
        }
        #endregion
        #region private method
        
        /// <summary>
        /// 초기 target transform 설정
        /// </summary>
        private void setDefaultCameraTransform()
        {
            // Keeps any target already given through setTarget.
            if (null != target)
            {
                return;
            }

            if (!MonoSingleton<SceneManager>.instance.isTotalWar
                && MonoSingleton<PlayerSpawnPoints>.hasInstance())
            {
                target = MonoSingleton<PlayerSpawnPoints>.instance.defaultSpawnPoint.transform;
                // The distance jumps straight to the follow value instead of easing from the Init
                // value.
                currentDistance = distance + extraDistance;
                // A separate anchor object starts at the target for smoothing, so following
                // later never moves the spawn point itself.
                if (_smoothFollowTarget == null)
                {
                    _smoothFollowTarget = new GameObject("CameraSmoothFollowTarget").transform;
                }
                _smoothFollowTarget.position = target.position;

                updateCameraTransform();
            } 
        }
        
        /// 카메라 추적.
        private void followCamera()
        {
            // The lerp factor is currentZoomSpeed times deltaTime. With speed 5 at 60 fps, about
            // 8% of the remaining gap closes each frame.
            currentDistance = Mathf.Lerp (currentDistance, distance + extraDistance, currentZoomSpeed * Time.deltaTime);
            updateCameraTransform();
        }
        
        /// <summary>
        /// 카메라 회전각도 처리.
        /// - null인 경우, 설정된 카메라
        /// </summary>
        private float getRotationY()
        {
            // Without lock-on the fixed rotationY is used. With lock-on but no lock-on target, the
            // last smoothed angle is kept, which stays rotationY until a lock-on first turns it.
            if (!useLockOn)
            {
                return rotationY;
            }

            if (lockOnTarget != null)
            {
                bool lockOnIsFar = false;
                
                bool lockOnTargetIsVisible = CameraUtil.isVisible(mainCamera, lockOnTarget, 0.0f);
                
                if (lockOnTargetIsVisible)
                {
                    // 카메라 대상의 거리.
                    float cameraTargetDistanceSqr = Vector.getSqrDistanceXZ(target, _transform);
                    
                    // 카메라와 lockon 대상과의 거리 & 대상 가시 여부.
                    float lockOnTargetDistanceSqr = Vector.getSqrDistanceXZ(lockOnTarget, _transform);
                    
                    // True when the followed target is farther from the camera on XZ than the
                    // lock-on target, or when the lock-on target is off screen. Only then does the
                    // yaw turn; otherwise it holds its last value.
                    lockOnIsFar = (cameraTargetDistanceSqr > lockOnTargetDistanceSqr);
                }
                else
                {
                    lockOnIsFar = true;
                }
                
                if (lockOnIsFar)
                {
                    Vector3 fwd = lockOnTarget.position - target.position;
                    fwd.y = 0;
                    fwd.Normalize();
                    
                    // The goal yaw is the signed angle from world forward to the flattened
                    // direction from target to lock-on target. SmoothDampAngle eases toward it
                    // with smoothAngleY as its smooth time.
                    float signedAngleY = Vector.getSignedAngle(Vector.forward3, fwd, Vector.up3);
                    
                    _targetAngleY = signedAngleY;
                    _currentAngleY = Mathf.SmoothDampAngle(_currentAngleY, _targetAngleY, ref _yVelocity, smoothAngleY);
                }
            }
            
            return _currentAngleY;
        }
        
        /// <summary>
        /// 카메라 transform 업데이트.
        /// </summary>
        private void updateCameraTransform()
        {
            if(target == null)
            {
                return;
            }

            // The anchor is also created here in case a target arrived through setTarget before
            // setDefaultCameraTransform ran.
            if (_smoothFollowTarget == null)
            {
                _smoothFollowTarget = new GameObject("CameraSmoothFollowTarget").transform;
                _smoothFollowTarget.position = target.position;
            }

            // This local shadows the rotationY field and holds the lock-on-aware yaw.
            float rotationY = getRotationY();
            // 카메라 타겟 움직임 갱신
            {
                Vector3 prevPos = _smoothFollowTarget.position;
                Vector3 curPos = target.position;

                // _followCameraThreshold을 넘어서는 경우만 카메라 움직임 갱신 하도록 처리.
                // _followCameraSpeed에 따라서 카메라 따라가는 속도 조절.
                if (_followCameraSpeed == 0 && _followCameraThreshold == 0)
                {
                    // When both speed and threshold are zero, the anchor snaps to the target every
                    // frame.
                    _smoothFollowTarget.position = target.position;
                }
                else
                {
                    float xDistance = curPos.x - prevPos.x;
                    float zDistance = curPos.z - prevPos.z;

                    // The anchor moves only when the squared XZ gap exceeds the threshold. With
                    // the anchor at (0,0,0), the target at (0.5,0,0) and a threshold of 0.1, 0.25
                    // > 0.1, so X and Z move speed times deltaTime of the way and Y copies the
                    // target.
                    if ((xDistance * xDistance) + (zDistance * zDistance) > _followCameraThreshold)
                    {
                        float posX = Mathf.Lerp(prevPos.x, curPos.x, _followCameraSpeed * Time.deltaTime);
                        float posZ = Mathf.Lerp(prevPos.z, curPos.z, _followCameraSpeed * Time.deltaTime);

                        _smoothFollowTarget.position = new Vector3(posX, target.position.y, posZ);
                    }
                }
            }

            //플레이어 타겟에 맞게 카메라 위치 업데이트
            {
                Vector3 pos = _smoothFollowTarget.position;
                // Starts currentDistance behind the anchor along world -Z and offsetY up, looks at
                // the anchor, then orbits it: rotationX about world X, then the yaw about world Y.
                pos -= Vector.forward3 * currentDistance;
                pos.y += offsetY;
                
                _transform.position = pos;
                _transform.LookAt(_smoothFollowTarget);
                
                if (rotationX != 0)
                {
                    _transform.RotateAround(_smoothFollowTarget.position, Vector.right3, rotationX);
                }
                
                if (rotationY != 0)
                {
                     _transform.RotateAround(_smoothFollowTarget.position, Vector.up3, rotationY);
                }
            }
        }
        
        /// <summary>
        /// 카메라 흔들림 처리.
        /// </summary>
        private void updateShakeCameraTransform()
        {
            if (_shakeStep >= 1f)
            {
                isShaking = false;
                return;
            }
            
            // The step grows by deltaTime over duration, so a 0.5 s shake at 0.05 s frames takes
            // ten frames. The offset shrinks linearly with 1 minus step and reaches zero on the
            // last frame; the next call clears isShaking.
            _shakeStep = Mathf.Clamp01(_shakeStep+(Time.deltaTime/_shakeDuration));
            _transform.position += Random.onUnitSphere * _shakeAmount * (1 - _shakeStep);
        }
        
        /// <summary>
        /// target Transform 따라 보기(연출 상황 사용)
        /// </summary>
        private void lookAt(Transform entityT, Vector3 lookAtOffset, Vector3 destOffset, float duration)
        {
            // The shared destination transform is created lazily and reused by every effect tween.
            // It is placed at the entity plus destOffset and turned toward the entity plus
            // lookAtOffset.
            Vector3 targetPos = entityT.position + lookAtOffset;
            if (_fxDestination == null)
            {
                GameObject go = new GameObject("CameraTweenDestination");
                _fxDestination = go.transform;
            }
            _fxDestination.position = entityT.position + destOffset;
            _fxDestination.LookAt(targetPos);
            
            playFxTween(_transform, _fxDestination, duration);
        }
        
        /// <summary>
        /// 카메라 FX tween 처리 
        /// </summary>
        private UITweener playFxTween(Transform from, Transform to, float duration)
        {
            // ignoreTimeScale false lets Time.timeScale slow or pause the tween.
            TweenTransform tween = TweenTransform.Begin(gameObject, duration, from, to);
            tween.method = UITweener.Method.EaseOut;
            tween.steeperCurves = true;
            tween.ignoreTimeScale = false;
            return tween;
        }

        private void activateBGCamera(bool isActive)
        {
            // A first call with isActive false loads nothing. The first true call loads the
            // BGCamera GUI object and parks it 10000 units down. Later calls only toggle it.
            if (null == _bgCameraObject)
            {
                if (!isActive)
                {
                    return;
                }

                _bgCameraObject = MonoSingleton<ResourceManager>.instance.loadGui("BGCamera");
                _bgCameraObject.transform.localScale = Vector.one3;
                _bgCameraObject.transform.localPosition = new Vector3(0, -10000f, 0);                
            }
            else
            {
                _bgCameraObject.SetActive(isActive);
            }            
        }
        #endregion
        
        #region blackout method
        /// <summary>
        /// 블랙효과 활성 코루틴
        /// </summary>
        private IEnumerator doPlayBlackout(float delay, float duration, float maxFadeOutAlpha, bool isBossEncounter)
        {
            // activate runs before the delay, so the camera masks change at once while the tint
            // stays at zero alpha.
            blackoutInfo.activate(mainCamera, maxFadeOutAlpha, isBossEncounter, target);
            if (delay > 0f)
            {
                yield return new WaitForSeconds(delay);
            }

            while (!blackoutInfo.fadeOut())
            {
                yield return null;
            }

            // Holds the full tint for duration seconds before fading back in.
            yield return new WaitForSeconds(duration);

            while (!blackoutInfo.fadeIn())
            {
                yield return null;
            }

            blackoutInfo.deactivate(mainCamera);
            _blackoutCoroutine = null;
        }
        #endregion
        
        #region Unity Coroutine
        /// <summary>
        /// init 완료 대기 코루틴
        /// </summary>
        private IEnumerator waitAndInit()
        {
            // initialize작업 확인 for stage scene.
            while (MonoSingleton<LevelConfigManager>.hasInstance() && !MonoSingleton<LevelConfigManager>.instance.isLevelConfigLoaded)
            {
                yield return null;
            }
            
            // Reached once no LevelConfigManager exists or it reports loaded. Without one, this
            // runs on the first frame.
            setDefaultCameraTransform();
        }
        #endregion
    }
}
