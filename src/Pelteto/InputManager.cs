/*
 * Turns EasyTouch gestures into game input events by raycasting each touch from the main play
 * camera against touchableLayers. setEventHandlers subscribes one of two handler sets. The plain
 * set is onTouchStart, onTouchDown and onTouchUp. The square set first intercepts touches on
 * players and square NPCs, then falls through to the plain handlers. A short tap fires eventEvade,
 * a hold past tapToEvadeTimeout keeps firing eventMoveByTouch, and some hits move the player at
 * once. UI cameras are registered with EasyTouch, so that touches seen through them count as UI.
 */
using UnityEngine;
using HedgehogTeam.EasyTouch;

namespace Pelteto
{
public class InputManager : MonoSingleton<InputManager>
{
	public delegate bool TouchDelegate(Vector3 position);
	/// <summary>
	/// Subscribers receive the hit point and return true to claim the touch. A claimed touch skips
	/// the immediate move.
	/// </summary>
	public event TouchDelegate eventTouch;

	public delegate void EvadeDelegate(Vector3 position);
	public event EvadeDelegate eventEvade;

	public delegate void MoveByTouchDelegate(Transform target, Vector3 hitPosition);
	public event MoveByTouchDelegate eventMoveByTouch;

	public delegate void MoveByPressDelegate(Vector3 hitPosition);
	public event MoveByPressDelegate eventMoveByPress;

	public delegate void MoveToSquareNpc(Transform target, Vector3 hitPosition);
	public event MoveToSquareNpc eventMoveToSquareNpc;

	public bool isTouching{ get; private set; }

	/// <summary>
	/// Layer mask used by every touch raycast.
	/// </summary>
	public LayerMask touchableLayers = 2048;
	/// <summary>
	/// Seconds. A release sooner than this counts as a tap and triggers evade. A hold this long or
	/// longer starts continuous movement.
	/// </summary>
	public float tapToEvadeTimeout = 0.15f;   

	private Camera _mainCamera;
	/// <summary>
	/// Time at which the current touch started. getTapDeltaTime measures from it.
	/// </summary>
	private float _lastHoldingTime;
	/// <summary>
	/// Time of the last move sent while holding, used to limit moves to one per 0.01 seconds.
	/// </summary>
	private float _lastTouchTime;
	private bool squareMode = false;
	/// <summary>
	/// Prevents subscribing twice. squareMode records which handler set was added, so the same set
	/// is the one removed. To switch modes, call setEventHandlers(false) before subscribing again.
	/// </summary>
	private bool _isEventHandlerSet = false;
    private SquareNpc touchStartNpc = null;

    public static bool isEasyTouchExists() 
	{
		return Object.FindObjectOfType(typeof(EasyTouch)) != null;
	}
	
	void Start()
	{
		_mainCamera = MonoSingleton<MainPlayCamera>.instance.mainCamera;
		initEasyTouch();
	}
	
	void OnEnable()
	{
		if (MonoSingleton<ChatDialogManager>.hasInstance())
		{
			addUICamera(MonoSingleton<ChatDialogManager>.instance.getChatDialogCamera());
		}
	}

	void OnDisable()
	{
		if (MonoSingleton<ChatDialogManager>.hasInstance())
		{
			removeUICamera(MonoSingleton<ChatDialogManager>.instance.getChatDialogCamera());
		}
	}

	void OnDestroy()
	{
		setEventHandlers(false);
	}
	
	public void setEventHandlers(bool value, bool isInSquare = false)
	{
		if (value)
		{
			if (_isEventHandlerSet)
			{
				return;
			}
			
			_isEventHandlerSet = true;

			squareMode = isInSquare;
			if (squareMode) 
			{
				EasyTouch.On_TouchStart += square_OnTouchStart;
				EasyTouch.On_TouchDown += square_OnTouchDown;
				EasyTouch.On_TouchUp += square_OnTouchUp;
            }
			else
			{
				EasyTouch.On_TouchStart += onTouchStart;
				EasyTouch.On_TouchDown += onTouchDown;
				EasyTouch.On_TouchUp += onTouchUp;
			}
		}
		else
		{
			if (!_isEventHandlerSet)
			{
				return;
			}
			
			if (squareMode) 
			{
				EasyTouch.On_TouchStart -= square_OnTouchStart;
				EasyTouch.On_TouchDown -= square_OnTouchDown;
				EasyTouch.On_TouchUp -= square_OnTouchUp;
			} 
			else 
			{
				EasyTouch.On_TouchStart -= onTouchStart;
				EasyTouch.On_TouchDown -= onTouchDown;
				EasyTouch.On_TouchUp -= onTouchUp;
			}
			
			squareMode = false;
			
			_isEventHandlerSet = false;
		}
		
		isTouching = false;
	}
	
	/// <summary>
	/// Ignores null and duplicate cameras. Otherwise it ORs the camera's layer bit into nGUILayers;
	/// for example, a camera on layer 5 adds bit 32.
	/// </summary>
	public void addUICamera(Camera camera)
	{
		if (null == camera)
		{
			return;
		}
		
		EasyTouch easyTouch = EasyTouch.instance;
		int index = easyTouch.nGUICameras.FindIndex(delegate(Camera c) {
			return c == camera;
		});
		
		if (index > -1)
		{
			return;
		}
		
		easyTouch.nGUICameras.Add(camera);
		easyTouch.nGUILayers = easyTouch.nGUILayers | (1 << camera.gameObject.layer);
	}

	public void removeUICamera(Camera camera)
	{
		if (null == camera)
		{
			return;
		}

		EasyTouch easyTouch = EasyTouch.instance;
		int index = easyTouch.nGUICameras.FindIndex(delegate(Camera c) {
			return c == camera;
		});

		if (index > -1)
		{
			easyTouch.nGUICameras[index] = null;
			easyTouch.nGUICameras.RemoveAt(index);
			// XOR flips the camera's layer bit, which addUICamera had set with OR.
			easyTouch.nGUILayers = easyTouch.nGUILayers ^ (1 << camera.gameObject.layer);
		}
	}

	public bool isMoving() 
	{
		return false;
	}

	private void initEasyTouch()
	{
		var easyTouch = EasyTouch.instance;
		var camera = NGUITools.FindCameraForLayer(30);
		
		addUICamera(camera);
	}
	
	/// <summary>
	/// If there is no camera or nothing is hit, this returns a default RaycastHit whose transform
	/// is null. Callers check for that.
	/// </summary>
	private RaycastHit getTouchRaycastResult(Vector2 touchPosition)
	{
		if (null == _mainCamera)
		{
			return new RaycastHit();
		}
		
		Ray ray = _mainCamera.ScreenPointToRay(touchPosition);
		RaycastHit hit;
		
		Physics.Raycast(ray, out hit, Mathf.Infinity, touchableLayers);
		
		return hit;
	}
	
	private float getTapDeltaTime()
	{
		return Time.timeSinceLevelLoad - _lastHoldingTime;
	}
	
	/// <summary>
	/// Always false while the local player is fishing, so touches pass through players to the plain
	/// handlers.
	/// </summary>
	private bool pickedPlayer(RaycastHit hit)
	{
		if (isLocalPlayerFishing()) 
		{
			return false;
		}

		if (null == hit.transform)
		{
			return false;
		}
		
		Player player = hit.transform.GetComponent<Player>();
		
		                        return null != player;
    }

    private void square_OnTouchStart(Gesture gesture)
    {
        // Clears the state left by the previous touch on square NPCs.
        MonoSingleton<SquareManager>.instance.resetAllSquareNpcCollider();

        RaycastHit hit = getTouchRaycastResult(gesture.position);
        if (pickedPlayer(hit))
        {
            return;
        }

        // Records touchStartNpc as a side effect, for pickedSquareEventNpc to compare on release.
        // Normal touch handling continues either way.
        if (checkSquareEventNpc(hit))
        {
        }

        onTouchStart(gesture);
    }

    private void square_OnTouchDown(Gesture gesture)
    {
        RaycastHit hit = getTouchRaycastResult(gesture.position);
        if (pickedPlayer(hit))
        {
            return;
        }
        onTouchDown(gesture);
    }

	private void square_OnTouchUp(Gesture gesture)
	{
		RaycastHit hit = getTouchRaycastResult(gesture.position);
		if (pickedPlayer(hit))
		{
			Player player = hit.transform.GetComponent<Player> ();
			// Tapping another player opens that player's info popup, unless the popup is already
			// open.
			if (player != null && !player.isLocalPlayer ()) {
				
				AvatarId id = player.avatar.id;
				string nickName = player.headMessage.accountNickname;
				if (!MonoSingleton<CommonOtherUserInfo>.instance.isOpen) {
					MonoSingleton<CommonOtherUserInfo>.instance.openUserInfoPopup (id, nickName);
				}
			}
			return;
		}
        if (pickedSquareEventNpc(hit))
        {
            return;
        }
        onTouchUp(gesture);
    }

	private bool checkSquareEventNpc(RaycastHit hit)
	{
		if (isLocalPlayerFishing()) 
		{
			return false;
		}
		
		if (null == hit.transform)
		{
			return false;
		}
		
	    touchStartNpc = hit.transform.GetComponent<SquareNpc>();                              
	    return null != touchStartNpc;
    }

	/// <summary>
	/// Fires eventMoveToSquareNpc only when the release lands on the same NPC object where the
	/// touch began, compared by instance ID. On any other release, all NPC colliders are reset.
	/// </summary>
	private bool pickedSquareEventNpc(RaycastHit hit)
	{
		if (isLocalPlayerFishing())
		{
			return false;
		}

		if (null == hit.transform || null == touchStartNpc)
		{
			return false;
		}

		SquareNpc npc = hit.transform.GetComponent<SquareNpc>();
		if (null != npc && npc.GetInstanceID() == touchStartNpc.GetInstanceID())
		{
			npc.enableTriggerCollider(true);
			eventMoveToSquareNpc(hit.transform, hit.point);
			return true;
		}

		MonoSingleton<SquareManager>.instance.resetAllSquareNpcCollider();
		return false;
	}

	private bool isLocalPlayerFishing()
	{
		if (!MonoSingleton<SquareManager>.hasInstance())
		{
			return false;
		}

		Player localPlayer = MonoSingleton<SquareManager>.instance.localPlayer;
		if (null == localPlayer)
		{
			return false;
		}

		return CharacterState.Code.fishing == localPlayer.currentState.getCode();
	}

	private void onTouchStart(Gesture gesture)
	{
		RaycastHit hit = getTouchRaycastResult(gesture.position);
		if (null != hit.transform)
		{
			// A claimed touch, or a hit on the move layer mask below, returns before isTouching is
			// set. Such a touch therefore neither continues as a hold nor ends in an evade.
			bool handled = eventTouch != null && eventTouch(hit.point);
			if (!handled && eventMoveByTouch != null)
			{
				int layer = hit.transform.gameObject.layer;
				if (Layers.hasLayer(34092032, layer))
				{
					eventMoveByTouch(hit.transform, hit.point);
					return;
				}
			}
		}

		isTouching = true;
		_lastHoldingTime = Time.timeSinceLevelLoad;
		_lastTouchTime = Time.timeSinceLevelLoad;
	}

	private void onTouchDown(Gesture gesture)
	{
		if (!isTouching)
		{
			return;
		}

		// Sends the press point on every down event. When nothing is hit, the default hit point is
		// sent.
		if (eventMoveByPress != null)
		{
			RaycastHit pressHit = getTouchRaycastResult(gesture.position);
			eventMoveByPress(pressHit.point);
		}

		if (eventMoveByTouch == null)
		{
			return;
		}

		// For example, with a 0.15 timeout and a touch starting at 2.00, a down at 2.10 does
		// nothing. A down at 2.20 moves the player and sets _lastTouchTime to 2.20.
		if (getTapDeltaTime() >= tapToEvadeTimeout)
		{
			float touchDeltaTime = Time.timeSinceLevelLoad - _lastTouchTime;
			if (touchDeltaTime < 0.01f)
			{
				return;
			}

			_lastTouchTime = Time.timeSinceLevelLoad;
			RaycastHit hit = getTouchRaycastResult(gesture.position);
			if (null != hit.transform)
			{
				eventMoveByTouch(hit.transform, hit.point);
			}
		}
	}

	private void onTouchUp(Gesture gesture)
	{
		if (eventEvade == null)
		{
			return;
		}

		if (isTouching)
		{
			// For example, a touch starting at 2.00 and released at 2.10 gives 0.10, which is
			// under 0.15, so evade fires at the hit point.
			if (getTapDeltaTime() < tapToEvadeTimeout)
			{
				RaycastHit hit = getTouchRaycastResult(gesture.position);
				if (null != hit.transform)
				{
					eventEvade(hit.point);
				}
			}

			isTouching = false;
		}
	}
}
}
