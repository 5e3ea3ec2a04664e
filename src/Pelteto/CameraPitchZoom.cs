/*
 * Orbits a camera around a pivot point set at the head height of a target character: vertical
 * drags become pitch rotations and pinches become moves along the line to the pivot. Input comes
 * either from EasyTouch gesture events, added in OnEnable and removed in OnDisable, or from
 * OnDrag/OnPress messages, which are ignored while EasyTouch is in use. rotateCamera and
 * zoomCamera share the pivot rotateAxisX and the camera transform. Zooming in can raise the pivot
 * and camera together toward the head, and reaching camMinPosY starts coroutines that zoom or
 * pitch the camera automatically. setTarget must come first, since OnEnable builds the pivot and
 * default distances from the target. Taps on the target play an emote or, in equip mode, a chained
 * close-up attack that attackEndCallback advances.
 */
using UnityEngine;
using System.Collections;
using HedgehogTeam.EasyTouch;

/// <summary>
/// CustomizePopup ui의 카메라 동작.
/// 최초바라보고있는 방향에서 카메라의 각 값은 음수이다.
/// localEulerAngles == (turn_degree, -90, 0)
/// </summary>
namespace Pelteto
{
    public class CameraPitchZoom : MonoBehaviour
    {
        #region variable

        /// <summary>
        /// The code compares this with &lt;, &lt;= and ==, so behavior depends on AllowEventType's
        /// declared order. Rotation needs AllRotation or above, the head close-up needs CloseUp or
        /// above, and taps and pinches need exactly TotallyEnable.
        /// </summary>
        [SerializeField]
        private AllowEventType allowEvent = AllowEventType.AllRotation;

        /// <summary>
        /// Cached in Awake; every rotation, zoom and auto-move coroutine moves this transform.
        /// </summary>
        private Transform _transform = null;

        /// <summary>
        /// Assigned only through setTarget; OnEnable, assignTangentTheta and setEmoteAnimation all
        /// read it without their own null check.
        /// </summary>
        private Transform _target = null;

        /// <summary>
        /// target으로부터 rotateAxisX체크.
        /// 음수불가.
        /// </summary>
        private float lookAtOffsetY = 0f;

        /// <summary>
        /// 포물선.
        /// 줌인시 카메라는 유닛으로부터 멀어지고, value는 증가한다.
        /// </summary>
        private float zoomSpeed = 0.5f;

        /// <summary>
        /// 회전반경
        /// </summary>
        private float rotateSpeed = 1.0f;

        /// <summary>
        /// 줌 최소범위.
        /// </summary>
        private float minZoomDistance = 0.75f;

        /// <summary>
        /// 줌 최대범위
        /// </summary>
        private float maxZoomDistance = 4.0f;

        /// <summary>
        /// 줌 미세 조절.
        /// </summary>
        private float zoomAmountLimit = 0.25f;

        /// <summary>
        /// 드래그 제한치
        /// </summary>
        private float dragAmountLimit = 5.0f;

        /// <summary>
        /// 카메라의 position 값이 camMinPosY일때, 카메라 회전각이 midCamAngleX가 되도록.
        /// </summary>
        private float camMinPosY = 0.1f;

        /// <summary>
        /// camMinPosY
        /// </summary>
        private float midCamAngleX = -5.0f;

        /// <summary>
        /// 카메라의 localEulerAngles.x 최소회전각 
        /// </summary>
        private float minCamAngleX = -50.0f;

        /// <summary>
        /// 카메라의 localEulerAngles.x 최대 회전각
        /// </summary>
        private float maxCamAngleX = 55.0f;

        /// <summary>
        /// cached defaultPos
        /// </summary>
        private Vector3 defaultCamPos = Vector.one3;

        /// <summary>
        /// cached default eulerAngles
        /// </summary>
        private Vector3 defaultCamRot = Vector.one3;

        /// <summary>
        /// 카메라 회전축.
        /// </summary>
        private Vector3 rotateAxisX = Vector.zero3;

        /// <summary>
        /// getBodyTouchType matches collider names against these exactly with string.Compare, which
        /// is case-sensitive. The fields are static and writable, so a change applies to every
        /// instance.
        /// </summary>
        public static string UpperBodyName = "UpperBody";
        public static string LowerBodyName = "LowerBody"; 
        #endregion

        // local variable
        #region

        /// <summary>
        /// 카메라 루틴회전축과의 거리
        /// </summary>
        private float cameraDistance
        {
            get
            {
                // Recomputed on each read, so a value read before a move differs from one read
                // after it; processZoom keeps its own before/after copies for that reason.
                return (rotateAxisX - _transform.position).magnitude;
            }
        }

        /// <summary>
        /// 줌인에 따른 높이 변화를 위한 기준 head y값. 
        /// </summary>
        private float defaultHeadPos
        {
            // Set only when a head joint is found, and used as the upper bound for the pivot's y
            // during zoom-in elevation.
            get;
            set;
        }

        /// <summary>
        /// 이전 rotateAxisX offsetY와, head Y 값의 차.
        /// 이전.
        /// </summary>
        private float prevRotateAxisOffsetToHead
        {
            // The vertical gap still left between the pivot and the head; processElevation
            // subtracts each lift from it, and each drop adds back.
            get;
            set;
        }

        /// <summary>
        /// tangentTheta
        /// </summary>
        private float tangentTheta
        {
            // OnEnable sets this to 1 before the head search, and processElevation treats exactly
            // 1 as "no elevation".
            get;
            set;
        }

        /// <summary>
        /// 디폴트 Y를 시작하는 카메라 회전축.
        /// </summary>
        private float defaultRotateAxisPosY = 0f;

        /// <summary>
        /// 디폴트 거리.
        /// </summary>
        private float defaultCameraDistance = 0f;

        /// <summary>
        /// 최대 거리에서, 최소위치까지 내려가는데 걸린 시간.
        /// </summary>
        private float storedMaxDistance = 0f;

        /// <summary>
        /// CharacterController
        /// </summary>
        private CharacterController npcCharCtlr = null;

        /// <summary>
        /// EasyTouch 사용 중.
        /// </summary>
        private bool _usingEasyTouch = false;

        /// <summary>
        /// PinchI
        /// </summary>
        private bool _disablePinchInOut = false;

        /// <summary>
        /// 터치 타입
        /// </summary>
        private EasyEventType easyEventType = EasyEventType.None;

        /// <summary>
        /// 다음 콤보 스텍 배정
        /// </summary>
        private bool _nextComboSteb;

        /// <summary>
        /// equip 상태에서의 카메라 포지션
        /// </summary>
        private bool _equipMode = false;

        /// <summary>
        /// 로직이 돌고있는 코루틴
        /// </summary>
        private Coroutine autoZoomInCoroutine = null;

        /// <summary>
        /// 로직이 돌고있는 코루틴
        /// </summary>
        private Coroutine autoZoomOutCoroutine = null;

        /// <summary>
        /// 로직이 돌고있는 코루틴
        /// </summary>
        private Coroutine autoRotateUpCoroutine = null;

        /// <summary>
        /// 로직이 돌고있는 코루틴
        /// </summary>
        private Coroutine closeUpAttackCorutine = null;


        /// <summary>
        /// 1픽셀의 크기가 가지는 offset.
        /// 저해상도에서는 drag에 의한 카메라 각도가 커지므로 일정 offset을 두도록 한다
        /// 그리고 2048*1536 해상도 일때를 1 이라고 한다.
        /// </summary>
        private float _offsetRatio; 


        /// <summary>
        /// 어택 엔딩
        /// </summary>
        private bool _attackEnd = false;
        #endregion

        #region Unity_Monobehaviour

        void Awake()
        {
            _transform = transform;
            // Divides a fixed reference diagonal by the current screen diagonal, so pinch
            // distances in pixels are scaled to screen size. A screen with twice the reference
            // diagonal gets 0.5 and moves half as far per pixel.
            _offsetRatio = Mathf.Sqrt(1.63984e+06f) / Mathf.Sqrt(Screen.height * Screen.height + Screen.width * Screen.width);
        }

        void OnEnable()
        {
            // Without a target nothing is set up and no EasyTouch handlers are added; setTarget
            // enabling the component brings execution here again.
            if (null == _target)
            {
                return;
            }

            // The target must carry a CharacterController. headOffset is the midpoint between the
            // controller's center and its height: center 1 and height 2 give 1 + 0.5 = 1.5 above
            // the target's position.
            npcCharCtlr = _target.gameObject.GetComponent<CharacterController>();
            rotateAxisX = _target.position;
            float headOffset = npcCharCtlr.center.y + (npcCharCtlr.height - npcCharCtlr.center.y) / 2.0f;
            rotateAxisX.y = rotateAxisX.y + lookAtOffsetY + headOffset;

          
            // The camera's current scene placement becomes the default, and the pivot height
            // becomes the floor that elevation drops back to on zoom-out.
            defaultRotateAxisPosY = rotateAxisX.y;
            defaultCamPos = _transform.position;
            defaultCamRot = _transform.localEulerAngles;
            _transform.localEulerAngles = defaultCamRot;
            _transform.position = defaultCamPos;
            // Distance from the pivot at enable time; it is both the distance auto zoom-out
            // returns to and the span tangentTheta spreads the head lift over.
            defaultCameraDistance = cameraDistance;
            tangentTheta = 1f;


            // Only CloseUp and higher levels compute a real tangentTheta; lower levels keep the
            // sentinel 1, so zoom never changes height.
            if (AllowEventType.CloseUp <= allowEvent)
            {
                assignTangentTheta("Bip001 Head");
            }

            if (allowEvent < AllowEventType.CloseUp)
            {
                // Lower levels narrow the pitch range to [-5, 55] instead of [-50, 55].
                minCamAngleX = midCamAngleX;
            }


            // Clearing the handles lets the null checks in checkAndRunAutoZooms and zoomCamera
            // start new auto moves after re-enabling.
            autoZoomInCoroutine = null;
            autoZoomOutCoroutine = null;
            autoRotateUpCoroutine = null;

            setEasyTouch(true);
        }

        void OnDisable()
        {
            // Removes the handlers added in OnEnable. Clearing the combo handle lets the next tap
            // start a new combo from step 1.
            setEasyTouch(false);
            closeUpAttackCorutine = null;
            enabled = false;
        }

        #endregion

        /// <summary>
        /// if EasyTouch disable. 
        /// OnDrag message from UIeventlistener.
        /// </summary>
        private void OnDrag(Vector2 delta)
        {
            // without easytouch.
            if (_usingEasyTouch && EasyTouch.GetEnabled())
            {
                // While EasyTouch handlers are active, Easy_On_Drag does the rotating, so this
                // message path would rotate twice.
                return;
            }

            if (allowEvent == AllowEventType.None ||
                easyEventType == EasyEventType.Pinching)
            {
                // A pinch in progress blocks drag rotation until the pinch ends.
                return;
            }

            easyEventType = EasyEventType.Dragging;

            if (AllowEventType.AllRotation <= allowEvent)
            {
                // Screen drag maps to half a degree per unit: delta.y of 10 gives -5 degrees
                // before rotateCamera clamps it.
                rotateCamera(-0.5f * delta.y * rotateSpeed, true);
            }
        }

        /// <summary>
        /// OnPress message from UIeventlistener.
        /// </summary>
        private void OnPress(bool isDown)
        {
            // without easytouch.
            if (_usingEasyTouch && EasyTouch.GetEnabled())
            {
                return;
            }

            // Only a release clears the gesture state, so a drag or pinch started during the press
            // keeps its state until the finger lifts.
            if (isDown)
            {
                return;
            }

            easyEventType = EasyEventType.None;
        }
       
        #region Easy_Touch

        private void Easy_On_Drag(Gesture gesture)
        {
            // A gesture with no swipe direction has not moved, and there is nothing to rotate.
            if (gesture.swipe == EasyTouch.SwipeDirection.None ||
                allowEvent == AllowEventType.None)
            {
                return;
            }

            // Two-finger moves are left to the pinch handlers so a pinch does not also pitch the
            // camera.
            if (gesture.touchCount >= 2)
            {
                return;
            }

  

            Vector2 deltaPos = gesture.swipeVector;

            if (AllowEventType.AllRotation <= allowEvent)
            {
                // Same mapping as OnDrag: swipeVector.y of 10 gives -5 degrees before clamping.
                rotateCamera(-0.5f * deltaPos.y * rotateSpeed, true);
            }
        }

        private void Easy_On_DragStart(Gesture gesture)
        {
            if (gesture.touchCount >= 2)
            {
                return; 
            }

            // Marking a drag stops Easy_On_TouchUp from treating the same touch as a tap.
            easyEventType = EasyEventType.Dragging;
        }

        private void Easy_On_DragEnd(Gesture gesture)
        {
            if (gesture.touchCount >= 2)
            {
                return;
            }

            easyEventType = EasyEventType.None;
        }


        private void Easy_On_TouchStart(Gesture gesture)
        {
            // A tap is tracked only at TotallyEnable and only when no drag or pinch is in
            // progress.
            if (allowEvent != AllowEventType.TotallyEnable ||
                easyEventType != EasyEventType.None)
            {
                return;
            }

            easyEventType = EasyEventType.Touching;
        }

        private void Easy_On_TouchUp(Gesture gesture)
        {
            // A touch counts as a tap only if it is still Touching, meaning no drag or pinch
            // replaced its state before release.
            if (allowEvent != AllowEventType.TotallyEnable ||
                easyEventType != EasyEventType.Touching)
            {
                return;
            }

            setEmoteAnimation(gesture);

            easyEventType = EasyEventType.None;
        }

        private void Easy_On_Pinch(Gesture gesture)
        {
            // Marks pinching so OnDrag ignores drags until Easy_On_PinchEnd resets the state.
            easyEventType = EasyEventType.Pinching;
        }

        private void Easy_On_PinchOut(Gesture gesture)
        {
            if (_disablePinchInOut)
            {
                return;
            }

            // Pinching out moves the camera toward the pivot (zoom in); Easy_On_PinchIn does the
            // reverse.
            zoomCamera(gesture.deltaPinch, true);
        }

        private void Easy_On_PinchIn(Gesture gesture)
        {
            if (_disablePinchInOut)
            {
                return;
            }

            zoomCamera(gesture.deltaPinch, false);
        }

        private void Easy_On_PinchEnd(Gesture gesture)
        {
            easyEventType = EasyEventType.None;
        }
        #endregion

        #region public

        public void setTarget(Transform t)
        {
            _target = t;
            // Setting enabled to true runs OnEnable when the component was disabled, and that
            // rebuilds the pivot and defaults from the new target. Combo flags are reset so a new
            // target starts without a pending attack step.
            enabled = true;

            _nextComboSteb = false;
            _attackEnd = false;
        }
        /// <summary>
        /// equip 타입에 따른 카메라 타입.
        /// </summary>
        public void setCameraType(bool equipMode)
        {
            _equipMode = equipMode;
        }

        public void disablePinchiInOut(bool disable)
        {
            // Blocks only the pinch handlers; cameraPosByRatio and the auto-zoom coroutines still
            // call zoomCamera.
            _disablePinchInOut = disable;
        }

        #endregion

        #region EtcCallback
        /// <summary>
        /// 최대 치인 1249에 대하여,
        /// 넘어온 값에 대하여 줌 연출 
        /// </summary>
        public void cameraPosByRatio(float value)
        {
            // The sign chooses the direction and the magnitude goes through the same scaling as a
            // pinch: 30 zooms in and -30 zooms out by 30 screen units.
            zoomCamera(Mathf.Abs(value), value > 0);

        }

        #endregion

        public void attackEndCallback()
        {
            // Ends the wait loop inside closeUpAttackState so the combo can move to its next step
            // or finish.
            _attackEnd = true;
        }
        #region private

        private void setEasyTouch(bool enable)
        {
            if (enable)
            {
                // Returning here leaves _usingEasyTouch false, so OnDrag and OnPress take over
                // input.
                if (false == InputManager.isEasyTouchExists())
                {
                   return;
                }                
            }

            if (enable)
            {


                EasyTouch.On_DragStart += Easy_On_DragStart;
                EasyTouch.On_Drag += Easy_On_Drag;
                EasyTouch.On_DragEnd += Easy_On_DragEnd;

                // Touch and pinch handlers are added only at TotallyEnable; removal checks the
                // same condition so the add and remove sets match.
                if (allowEvent == AllowEventType.TotallyEnable)
                {
                    EasyTouch.On_TouchStart += Easy_On_TouchStart;
                    EasyTouch.On_TouchUp += Easy_On_TouchUp;

                    EasyTouch.On_Pinch += Easy_On_Pinch;
                    EasyTouch.On_PinchIn += Easy_On_PinchIn;
                    EasyTouch.On_PinchOut += Easy_On_PinchOut;
                    EasyTouch.On_PinchEnd += Easy_On_PinchEnd;
                }
            }
            else
            {
                // If nothing was added, for example because EasyTouch was missing at enable time,
                // there is nothing to remove.
                if (false == _usingEasyTouch)
                {
                    return;
                }

                EasyTouch.On_DragStart -= Easy_On_DragStart;
                EasyTouch.On_Drag -= Easy_On_Drag;
                EasyTouch.On_DragEnd -= Easy_On_DragEnd;

                if (allowEvent == AllowEventType.TotallyEnable)
                {
                    EasyTouch.On_TouchStart -= Easy_On_TouchStart;
                    EasyTouch.On_TouchUp -= Easy_On_TouchUp;

                    EasyTouch.On_Pinch -= Easy_On_Pinch;
                    EasyTouch.On_PinchIn -= Easy_On_PinchIn;
                    EasyTouch.On_PinchOut -= Easy_On_PinchOut;
                    EasyTouch.On_PinchEnd -= Easy_On_PinchEnd;
                }
            }

            _usingEasyTouch = enable;
            // Each change of input source starts from no gesture, so a stale Pinching or Touching
            // state cannot block later input.
            easyEventType = EasyEventType.None;
        }


        private void setEmoteAnimation(Gesture gesture)
        {
            GameObject obj = gesture.GetCurrentPickedObject();
            if (null == obj)
            {
                return;
            }


            GameObject parent = _target.gameObject;
            // The picked object must be the target itself; a hit on one of its child objects has a
            // different instance ID and is ignored.
            if (obj.GetInstanceID() != parent.GetInstanceID())
            {
                return;
            }

            Player player = parent.GetComponent<Player>();
            if (null == player)
            {
                return;
            }

            BodyTouchType touchType = getBodyTouchType(gesture);
            // Integer Random.Range excludes its maximum, so any body part picks emote 1 to 4, the
            // upper body picks 1 or 2, and the lower body picks 3 or 4.
            int emoteIndex = UnityEngine.Random.Range(1, 5);

            if (BodyTouchType.None != touchType)
            {
                if (BodyTouchType.Upper == touchType)
                {
                    emoteIndex = UnityEngine.Random.Range(1, 3);
                }
                else if (BodyTouchType.Lower == touchType)
                {
                    emoteIndex = UnityEngine.Random.Range(3, 5);
                }
            }


            // 터치한 곳에 따라 모션이 바뀐다.
            if (_equipMode)
            {
                //전투에서 soundDelay 없이 제작해서 넣어 달라 하셨다.
                if (_nextComboSteb)
                {
                    // Only one next step can be queued; more taps before it is consumed are
                    // dropped.
                    return;
                }

                if (null == closeUpAttackCorutine)
                {
                    // The first tap starts the combo, and taps while it runs queue the next step
                    // through _nextComboSteb.
                    closeUpAttackCorutine = StartCoroutine(closeUpAttackState(player));
                }
                else
                {
                    _nextComboSteb = true;
                }
            }
            else
            {
                player.cachedCharacterAnimation.emote(emoteIndex);
            }

            
        }

        IEnumerator closeUpAttackState(Player player)
        {
            // The combo length comes from the player's template; the first step is always 1.
            int maxCombo = player.playerTemplate.entry.combo_count;
            int comboSteb = 1;

            while (true)
            {
                // 공격중 버튼이 눌렸다.
                if (_nextComboSteb && comboSteb < maxCombo)
                {
                    // A tap queued before this pass advances the step, but never past maxCombo.
                    comboSteb++;
                }

                player.cachedCharacterAnimation.closeUpAttack(comboSteb);
                // Clearing after starting the animation means only taps made during this attack
                // count toward the next step.
                _nextComboSteb = false;

    
                // Waits one frame at a time until attackEndCallback reports that the animation
                // finished.
                while (!_attackEnd)
                {
                    yield return null;
                }

                _attackEnd = false;

                // 버튼이 눌리지 않거나 마지막 콤보면 탈출,
                if (false == _nextComboSteb|| comboSteb >= maxCombo)
                {
                    // Step 0 ends the attack. Example with maxCombo 3: a tap during step 1 gives
                    // step 2, a tap during step 2 gives step 3, and then the combo ends.
                    player.cachedCharacterAnimation.closeUpAttack(0);
                    yield return new WaitForSeconds(1.0f); 
                    break;
                }
            }

            // the end.
            closeUpAttackCorutine = null;

            _nextComboSteb = false;
        }

        /// <summary>
        /// 카메라를 절대 회전축을 중심으로 회전한다.
        /// true => 최소 최대각도 보정치를 적용한다.
        /// </summary>
        private void rotateCamera(float angleX, bool applyDragLimit)
        {
            if (angleX == 0)
            {
                return;
            }
            
            if (applyDragLimit)
            {
                // Each call turns at most dragAmountLimit degrees either way: a request of -12
                // becomes -5.
                if (dragAmountLimit < Mathf.Abs(angleX))
                {
                    if (0 < angleX)
                    {
                        angleX = dragAmountLimit;
                    }
                    else
                    {
                        angleX = dragAmountLimit * -1f;
                    }
                }
            }


            float currAngleX = _transform.localEulerAngles.x;
            // localEulerAngles.x is reported in 0..360, so values of 180 or more are mapped to
            // negatives: 350 becomes -10. The limits can then be compared as signed angles.
            if (180f <= currAngleX)
            {
                currAngleX = Mathf.Abs(360f - currAngleX) * -1f;
            }

            // max-min치를 넘어갔는지 체크한다.
            if (0 < angleX)
            {
                if (currAngleX >= maxCamAngleX)
                {
                    // Already at or past the upper limit, so a further positive turn is dropped.
                    angleX = 0;
                }
                else if (maxCamAngleX < angleX + currAngleX)
                {
                    // Shortened so the result lands on the limit: current 50 with +8 requested
                    // turns only +5, reaching 55.
                    angleX = maxCamAngleX - currAngleX;
                }
            }
            else
            {
                if (currAngleX <= minCamAngleX)
                {
                    angleX = 0;
                }
                else if (minCamAngleX > angleX + currAngleX)
                {
                    // Mirror of the upper case: current -47 with -5 requested turns only -3,
                    // reaching -50.
                    angleX = minCamAngleX - currAngleX;
                }
            }

            if (angleX == 0)
            {
                return;
            }


            // Rotating about the camera's own right axis through the pivot changes position and
            // orientation together, so the camera keeps facing the pivot while moving on a circle.
            _transform.RotateAround(rotateAxisX, _transform.right, angleX);

            if (allowEvent == AllowEventType.TotallyEnable)
            {
                // Only TotallyEnable gets automatic zoom when a turn carries the camera to or away
                // from camMinPosY.
                checkAndRunAutoZooms(0 < angleX, currAngleX);   // 자동 줌인, 자동 줌아웃.
            }
        }

        #region 자동줌
        IEnumerator zoomInToUponMinPosY()
        {
            while (true)
            {
                // Moves toward the pivot at 800 screen units per second through zoomCamera's
                // scaling: at a frame time of 0.016 and ratio 1 that is 12.8 × 0.0125 × 0.5 = 0.08
                // units per frame.
                zoomCamera(800f * TimeManager.gameDeltaTime, true);

                // Stops once the camera has risen back to camMinPosY.
                if (_transform.position.y >= camMinPosY)
                {
                    stopAutoZoomInCoroutine();
                    yield break;
                }

                if (minZoomDistance >= cameraDistance)
                {
                    stopAutoZoomOutCoroutine();
                    yield break;
                }

                yield return null;
            }
        }

        IEnumerator zoomOutToUponMinPosY()
        {
            while (true)
            {
                // Stops once the distance stored when auto zoom-in started is reached, and clears
                // it so later positive turns do not start another zoom-out.
                if (storedMaxDistance <= cameraDistance)
                {
                    stopAutoZoomOutCoroutine();
                    storedMaxDistance = 0f;
                    yield break;
                }

                // Each frame moves away from the pivot at the same rate auto zoom-in moves toward
                // it.
                zoomCamera(800f * TimeManager.gameDeltaTime, false);

                // Stops if backing away has brought the camera down to camMinPosY.
                if (_transform.position.y <= camMinPosY)
                {
                    stopAutoZoomOutCoroutine();
                    yield break;
                }

                yield return null;
            }
        }

        /// <summary>
        /// 회전값을 체크하여 자동줌인, 자동줌아웃을 체크한다.
        /// </summary>
        private void checkAndRunAutoZooms(bool pitchUp, float currCamAngleX)
        {
            if (pitchUp)
            {
                // 줌 in, out 코루틴을 돌리지 않았고 최대거리보다 현재거리가 작다면.....
                if (null == autoZoomOutCoroutine && storedMaxDistance > cameraDistance)
                {
                    if (_transform.position.y > camMinPosY)
                    {
                        // Only one direction of auto zoom runs at a time; starting one stops the
                        // other.
                        stopAutoZoomInCoroutine();
                        autoZoomOutCoroutine = StartCoroutine(zoomOutToUponMinPosY());
                    }
                }
            }
            else
            {
                if (null == autoZoomInCoroutine)
                {
                    // A negative turn that puts the camera at or under camMinPosY pulls the camera
                    // in, and the enable-time distance is stored so a later positive turn can
                    // return to it.
                    if (_transform.position.y <= camMinPosY)
                    {
                        stopAutoZoomOutCoroutine();

                        storedMaxDistance = defaultCameraDistance;
                        autoZoomInCoroutine = StartCoroutine(zoomInToUponMinPosY());
                    }
                }
            }
        }

        private void stopAutoZoomInCoroutine()
        {
            // Does nothing when no coroutine is running, so callers can call it without checking
            // first.
            if (null != autoZoomInCoroutine)
            {
                StopCoroutine(autoZoomInCoroutine);
                autoZoomInCoroutine = null;
            }
        }

        private void stopAutoZoomOutCoroutine()
        {
            if (null != autoZoomOutCoroutine)
            {
                StopCoroutine(autoZoomOutCoroutine);
                autoZoomOutCoroutine = null;
            }
        }
        #endregion

        /// <summary>
        /// 줌.
        /// deltaPinch은 스크린 상 이동, isZoomIn은 in or out 체크용.
        /// 최대 최소 회전체크를 하지않는다
        /// 카메라 포지션 Y값에 따른 회전은 싱크가 맞아야 하므로, 실제 이동한 거리를 넘져서 반환 해준다.
        /// </summary>
        private void zoomCamera(float deltaPinch, bool isZoomIn)
        {
            // post : zoom 계산.
            float afterZoomDistnace = processZoom(deltaPinch, isZoomIn);

            // A result of 0 means processZoom refused the step, so neither elevation nor auto
            // pitch-up should react.
            if (0f == afterZoomDistnace)
            {
                return;
            }

            // 3. 높이 조정.
            processElevation(isZoomIn, afterZoomDistnace);

            // 자동 직각 업.
            if (null == autoRotateUpCoroutine)
            {
                if (false == isZoomIn)
                {
                    if (_transform.position.y <= camMinPosY)
                    {
                        // Zooming out can lower the camera to camMinPosY; the coroutine then
                        // pitches it up until it is above that height again.
                        autoRotateUpCoroutine = StartCoroutine(rotateUpToUponMinPosY());
                    }
                }
            }
        }

        private IEnumerator rotateUpToUponMinPosY()
        {
            while (true)
            {
                // Turns rotateSpeed degrees per frame about the pivot directly, without the
                // per-call and angle-range clamps of rotateCamera.
                _transform.RotateAround(rotateAxisX, _transform.right, rotateSpeed);

                if (_transform.position.y >= camMinPosY)
                {
                    autoRotateUpCoroutine = null;
                    yield break;
                }

                yield return null;
            }
        }

        /// <summary>
        /// 줌인, 줌아웃 이 가능한 범위인가.
        /// </summary>
        private bool enableZoom(float currCameraDistance, bool isZoomIn)
        {
            if (isZoomIn)
            {
                // The bounds are inclusive: at exactly minZoomDistance zoom-in is refused, and at
                // exactly maxZoomDistance zoom-out is refused.
                if (currCameraDistance <= minZoomDistance)
                {
                    return false;
                }
            }
            else 
            {
                if (currCameraDistance >= maxZoomDistance)
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// 줌인, 줌아웃. deltaPinch는 스크린 상 이동, isZoomIn은 in or out 체크용.
        /// </summary>
        private float processZoom(float deltaPinch, bool isZoomIn)
        {
            float beforeZoomDist = cameraDistance;

            // 1. 예외처리.
            if (false == enableZoom(beforeZoomDist, isZoomIn))
            {
                // Distance before any move; needed both for the bounds check and for the landing
                // correction below.
                return 0f;
            }

            // 2. zoom 진행.
            // 2-1. 카메라 바라보는 방향.
            Vector3 zoomDir = (rotateAxisX - _transform.position).normalized;
            if (false == isZoomIn)
            {
                // Reversing the unit vector toward the pivot turns the same move into a step away
                // from it.
                zoomDir = zoomDir * -1f;
            }

            // Screen units become world units: 80 × 1 × 0.0125 = 1.0, and multiplying by zoomSpeed
            // 0.5 gives a 0.5-unit step.
            deltaPinch = deltaPinch * _offsetRatio * 0.0125f;
            // 2-2. 줌 값 변경.
            Vector3 zoomAmount = zoomDir * deltaPinch * zoomSpeed;
            Vector3 afterPos = rotateAxisX - (_transform.position + zoomAmount);
            float afterZoomDistnace = afterPos.magnitude;
            Vector3 afterDir = afterPos.normalized;

            //일정 이상 더라보지 못하게 막음.
            if (afterDir.x < 0)
            {
                // The step is refused when the vector from the new position to the pivot would
                // have a negative x, which keeps the camera on its starting side of the pivot
                // along x.
                return 0f;
            }

            // 2-3. 줌 값 보정.
            float zoomGapRatio = 0f;
            if (isZoomIn && minZoomDistance > afterZoomDistnace)
            {
                if (minZoomDistance > beforeZoomDist)
                {
                    // An overshooting zoom-in is replaced by a step along the same line that ends
                    // exactly at the limit: from 1.0 with a minimum of 0.75, a step that would
                    // reach 0.6 is cut to 0.25.
                    zoomGapRatio = minZoomDistance - beforeZoomDist;
                }
                else
                {
                    zoomGapRatio = beforeZoomDist - minZoomDistance;
                }
                zoomAmount = zoomDir * zoomGapRatio;
            }
            else if (false == isZoomIn && maxZoomDistance < afterZoomDistnace)
            {
                if (maxZoomDistance > beforeZoomDist)
                {
                    // Same landing correction at the far limit: from 3.8 with a maximum of 4.0, an
                    // overshooting step is cut to 0.2.
                    zoomGapRatio = maxZoomDistance - beforeZoomDist;
                }
                else
                {
                    zoomGapRatio = beforeZoomDist - maxZoomDistance;
                }
                zoomAmount = zoomDir * zoomGapRatio;
            }

            // 2-4. 보정치를 적용한 상태에서 zoom 마무리.
            afterZoomDistnace = (rotateAxisX - (_transform.position + zoomAmount)).magnitude;
            _transform.position += zoomAmount;

            return afterZoomDistnace;
        }

        /// <summary>
        /// 얼굴이 비스듬히 기울어져있는 경우.
        /// </summary>
        private void assignTangentTheta(string headBipName)
        {
            Transform headTransform = null;

            // GetComponentsInChildren also returns the target itself, and the first transform
            // whose name matches exactly is taken as the head.
            Transform[] childs = _target.GetComponentsInChildren<Transform>();
            for (int index = 0; index < childs.Length; ++index)
            {
                if (childs[index].name.CompareTo(headBipName) == 0)
                {
                    headTransform = childs[index];
                    break;
                }
            }

            if (null == headTransform)
            {
                // If the skeleton has no such bone, DynamicBone colliders with the same name are
                // searched instead; if neither exists, tangentTheta stays 1 and elevation stays
                // off.
                DynamicBone db = _target.GetComponent<DynamicBone>();
                if (null == db)
                {
                    return;
                }

                DynamicBoneCollider[] dbcArray = db.GetComponentsInChildren<DynamicBoneCollider>();
                if (null != dbcArray && 0 < dbcArray.Length)
                {
                    for (int index = 0; index < dbcArray.Length; ++index)
                    {
                        if (dbcArray[index].name.CompareTo(headBipName) == 0)
                        {
                            headTransform = dbcArray[index].transform;
                            break;
                        }
                    }
                }
            }

            // 조인트를 수집했다.
            if (null != headTransform)
            {
                Vector3 targetDummy = rotateAxisX;
                targetDummy.y = headTransform.position.y;
                defaultHeadPos = headTransform.position.y;
                // Only y differs between the two points, so this is the vertical gap between pivot
                // and head.
                prevRotateAxisOffsetToHead = (rotateAxisX - targetDummy).magnitude;
                // Spreads that gap over the zoom range from the default distance down to the
                // minimum. A 0.3 gap, default 2.25 and minimum 0.75 give 0.3 / 1.5 = 0.2, so the
                // pivot rises 0.2 for each unit zoomed in.
                tangentTheta = prevRotateAxisOffsetToHead / (defaultCameraDistance - minZoomDistance);
            }
        }

        /// <summary>
        /// 줌인시, offset의 변화에서 카메라의 높이 보정. 줌아웃시엔 원복.
        /// </summary>
        private bool enableElevation(bool isZoomIn)
        {
            if (isZoomIn)
            {
                // Zoom-in elevation stops once the pivot has reached the head height recorded in
                // assignTangentTheta.
                if (defaultHeadPos <= rotateAxisX.y)
                {
                    return false;
                }
            }
            else
            {
                // Zoom-out elevation stops once the pivot is back at its enable-time height.
                if (defaultRotateAxisPosY >= rotateAxisX.y)
                {
                    return false;
                }
            }

            return true;
        }

        private void processElevation(bool isZoomIn, float afterDist)
        {
            if (0f == afterDist || 1f == tangentTheta || false == enableElevation(isZoomIn))
            {
                return;
            }

            Vector3 currPos = _transform.position; // 현재 포지션
            // The gap that should remain at this distance is tangentTheta × (distance − min), and
            // the difference from the current gap is how far to move. With the figures above,
            // zooming in to 1.5 gives 0.3 − 0.2 × 0.75 = 0.15, a rise of 0.15.
            float prevCrt2Head = prevRotateAxisOffsetToHead - tangentTheta * (afterDist - minZoomDistance);

            // Zoom-in only raises and zoom-out only lowers; a change with the wrong sign is
            // skipped.
            if ((isZoomIn && 0f >= prevCrt2Head) || (false == isZoomIn && 0f <= prevCrt2Head))
            {
                return;
            }


            if (isZoomIn)
            {
                if (defaultHeadPos < rotateAxisX.y + prevCrt2Head)
                {
                    // Limits the rise so the pivot stops exactly at head height.
                    prevCrt2Head = defaultHeadPos - rotateAxisX.y;
                }

            }
            else
            {
                if (defaultRotateAxisPosY > rotateAxisX.y + prevCrt2Head)
                {
                    // Limits the drop so the pivot stops exactly at its enable-time height.
                    prevCrt2Head = defaultRotateAxisPosY - rotateAxisX.y;
                }
            }

            rotateAxisX.y += prevCrt2Head;
            // Pivot and camera move by the same amount, so the camera's offset and angle to the
            // pivot stay the same.
            currPos.y += prevCrt2Head;

            _transform.position = currPos;
            // Keeps the remaining gap in step with the move. Continuing the example, zooming back
            // out to 2.25 gives 0.15 − 0.2 × 1.5 = −0.15, which lowers the pivot back and restores
            // the gap to 0.3.
            prevRotateAxisOffsetToHead -= prevCrt2Head;
        }

        /// <summary>
        /// 입력받은 3d좌표로 ray를 쏘아 맞은 부위를 반환한다.
        /// </summary>
        private BodyTouchType getBodyTouchType(Gesture gesture)
        {
            if (null == gesture || null == gesture.pickedCamera)
            {
                return BodyTouchType.None;
            }

            Ray touchPositionRay = gesture.pickedCamera.ScreenPointToRay(gesture.position);
            // The ray length is twice the maximum zoom distance, 8 units with the defaults, so it
            // reaches the character from any allowed camera position.
            RaycastHit[] raycastHit = Physics.RaycastAll(touchPositionRay, maxZoomDistance * 2f);

            if (null == raycastHit)
            {
                return BodyTouchType.None;
            }

            // The first hit in array order whose collider name matches wins; Physics.RaycastAll
            // does not sort hits by distance.
            for (int index = 0; index < raycastHit.Length; ++index)
            {
                RaycastHit cHit = raycastHit[index];

                if (null == cHit.collider)
                {
                    continue;
                }

                string colName = cHit.collider.name;

                if (0 == string.Compare(UpperBodyName, colName))
                {
                    return BodyTouchType.Upper;
                }
                else if (0 == string.Compare(LowerBodyName, colName))
                {
                    return BodyTouchType.Lower;
                }
            }

            return BodyTouchType.None;
        }


        #endregion
    }
}
