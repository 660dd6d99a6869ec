using UnityEngine;

public class ActionKey {
   public static KeyCode MOVE_LEFT = KeyCode.LeftArrow;
   public static KeyCode MOVE_LEFT_2 = KeyCode.A;
   public static KeyCode MOVE_RIGHT = KeyCode.RightArrow;
   public static KeyCode MOVE_RIGHT_2 = KeyCode.D;
   public static KeyCode MOVE_UP = KeyCode.UpArrow;
   public static KeyCode MOVE_UP_2 = KeyCode.W;
   public static KeyCode MOVE_DOWN = KeyCode.DownArrow;
   public static KeyCode MOVE_DOWN_2 = KeyCode.S;
   public static KeyCode JUMP = KeyCode.Space;
   public static KeyCode JUMP2 = KeyCode.X;   
   public static KeyCode JUMP3 = KeyCode.UpArrow;
   public static KeyCode JUMP4 = KeyCode.W;
   public static KeyCode DUCK = KeyCode.Z;
   public static KeyCode DUCK2 = KeyCode.DownArrow;
   public static KeyCode DUCK3 = KeyCode.LeftShift;   
   public static KeyCode SUPER_SPRINT = KeyCode.LeftShift;
}

public class InputManager : MonoBehaviour {

	enum DragDirection {
		None,
		Left,
		Right,
		Up,
		Down
	}

	const float SWIPE_THRESHOLD = 5;
	const float MAX_DISTANCE_POS = 0.05f;
	const float INCHES_TO_CM = 2.54f;
    const float SWIPE_MIN_DIFF = 0.05f;
    const float TIME_TO_ENABLE = 0.2f;
    const float TIME_TO_ENABLE_TAP = 0.25f;

	static bool isJumping;
	static bool isSweeping;
	static bool isTapping = false;
	static bool jumpAlreadyPressed;
	static bool isTappingEnabled = false;
	static bool willEnableTapping = false;

    static bool listenInput = true;
	static bool canSwipe = false;
	static bool swiping = false;
	static float direction;
	static Vector3 lastSwipePos = Vector3.zero;

	static bool swipeLeft = false;
	static bool swipeRight = false;
    static float enableTimer = 0;
    static bool enableInput = false;

    static float timerToEnableTap = 0f;
	static float lastDiff;

	void Start () {
        listenInput = true;
		enableInput = false;
		Reset();
    }

    public static void Reset() {
        isSweeping = isJumping = isTapping = false;
	}

    public static void Enable(bool enable) {

		if(enable) {
			listenInput = false;
			if(!enableInput) {
				enableTimer = TIME_TO_ENABLE;
				enableInput = true;
			}

			isTappingEnabled = false;
			willEnableTapping = true;
			timerToEnableTap = TIME_TO_ENABLE_TAP;
			
		} else {
			enableInput = false;
			listenInput = false;
			willEnableTapping = false;
		}
	}

	void LateUpdate() {

		if(MonoBehaviorSingleton<GameLogic>.IsAvailable() && MonoBehaviorSingleton<GameLogic>.Instance.CurrentState != GameLogic.GameState.InGame) {
			return;
		}

		if(willEnableTapping) {
			isTappingEnabled = false;
			timerToEnableTap -= Time.unscaledDeltaTime;
			if(timerToEnableTap <= 0) {
				willEnableTapping = false;
				isTappingEnabled = true;
			} 
		}
		
		isSweeping = isJumping = swipeRight = swipeLeft = isTapping = false;

		if(!listenInput) {
			if(enableInput && enableTimer > 0) {
				enableTimer -= Time.unscaledDeltaTime;

				if(enableTimer <= 0) {
					enableInput = false;
					listenInput = true;
				}
			}

			if(Input.GetButtonUp ("Fire1") && isTappingEnabled) {
				isTapping = true;
			}

			if(!listenInput) {
				return;
			}
		} else {
		#if UNITY_EDITOR
			EmulateSwipes();
		#else
			InputSwipes();
		#endif
		}
	}

	static void EmulateSwipes() {
		DragDirection dir = DragDirection.None;
		float swipeX = Input.GetKeyDown (ActionKey.MOVE_LEFT) ? -1f : (Input.GetKeyDown(ActionKey.MOVE_RIGHT)) ? 1f : 0f;
		float swipeY = Input.GetKeyDown (ActionKey.MOVE_DOWN) ? -1f : (Input.GetKeyDown(ActionKey.MOVE_UP)) ? 1f : 0f;
		isTapping = Input.GetKeyDown(ActionKey.JUMP2);
		
		if(swipeX > 0) {
			dir = DragDirection.Right;
		} else if(swipeX < 0) {
			dir = DragDirection.Left;
		}

		if(swipeY > 0) {
			dir = DragDirection.Up;
		} else if(swipeY < 0) {
			dir = DragDirection.Down;
		}

		if(dir != DragDirection.None) {
			Drag(dir);
		}

		direction = 0;
	}

	static void InputSwipes() {

		if(swiping) {
			
			if(Input.GetButton ("Fire1")) {
				Vector3 swipeDiff = Input.mousePosition - lastSwipePos;
				if(swipeDiff.sqrMagnitude >= SWIPE_THRESHOLD * SWIPE_THRESHOLD * Screen.dpi / INCHES_TO_CM) {

					DragDirection dir = DragDirection.None;

					if(Mathf.Abs(swipeDiff.x) < Mathf.Abs(swipeDiff.y)) {
						if(swipeDiff.y < -MAX_DISTANCE_POS) {
							dir = DragDirection.Down;
						} else if(swipeDiff.y > MAX_DISTANCE_POS) {
							dir = DragDirection.Up;
						}
					} else {
						if(swipeDiff.x < -MAX_DISTANCE_POS) {
							dir = DragDirection.Left;
						} else if(swipeDiff.x > MAX_DISTANCE_POS) {
							dir = DragDirection.Right;
						}
					}

					if(dir != DragDirection.None) {
						Drag(dir);
					}
					swiping = false;
					canSwipe = false;
				}
			} else {
				if(Input.GetButtonUp ("Fire1") && swiping) {
					if(!isJumping && !swipeRight && !swipeLeft) {
						isTapping = true;
					}
				}
				
				swiping = false;
			}
		} else {
			if (canSwipe) {
				if(Input.GetButton ("Fire1")) {
					lastSwipePos = Input.mousePosition;
					swiping = true;
				}
			} else {
				if(!Input.GetButton("Fire1")) {
					canSwipe = true;
				}
			}
		}

		direction = 0f;
	}

	static void Drag(DragDirection x) {
		if(x == DragDirection.Up) {
			isJumping = true;
		} else if(x == DragDirection.Down) {
			isSweeping = true;
		} else if(x == DragDirection.Left) {
			swipeLeft = true;
		} else if(x == DragDirection.Right) {
			swipeRight = true;
		}
	}

    public static float GetDirection() {
        if(!listenInput) {
            return 0f;
        }

        return direction;
    }

	public static bool IsSwipeLeft() {
		return swipeLeft;
	} 

	public static bool IsSwipeRight() {
		return swipeRight;
	}

    public static bool GetJumpDown() {
		if(!isJumping) {
			jumpAlreadyPressed = false;
		}		

		if(isJumping && !jumpAlreadyPressed) {
			jumpAlreadyPressed = true;
			return true;
		}

		return false;
	}

    public static bool GetJump() {
        return isJumping;
    }

    public static bool GetSweep() {
        return isSweeping;
    }

    public static bool GetTap() {
        return isTapping;
    }
}
