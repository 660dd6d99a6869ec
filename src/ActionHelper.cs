/// <summary>
/// Turns this frame's swipes and tap from InputManager into one action. While a tutorial hint
/// waits for an action, only that action is reported; during the boss fight a swipe is an attack.
/// </summary>
public static class ActionHelper {

	public enum Action {
		None,
		Idle,
		MoveLeft,
		MoveRight,
		JumpDown,
		Slide,
		Shoot,
		AttackLeft,
		AttackRight,
		AttackUp,
		AttackDown
	}

	static Action expectedAction = Action.None;

	public static Action GetCurrentAction() {
		if(InBossFight()) {
			if(InputManager.IsSwipeLeft()) {
				return Action.AttackLeft;
			} else if(InputManager.IsSwipeRight()) {
				return Action.AttackRight;
			} else if(InputManager.GetJump()) {
				return Action.AttackUp;
			} else if(InputManager.GetSweep()) {
				return Action.AttackDown;
			}
			return Action.Idle;
		}

		Action action = Action.None;
		if(InputManager.IsSwipeLeft()) {
			action = Action.MoveLeft;
		} else if(InputManager.IsSwipeRight()) {
			action = Action.MoveRight;
		} else if(InputManager.GetJump()) {
			action = Action.JumpDown;
		} else if(InputManager.GetSweep()) {
			action = Action.Slide;
		} else if(InputManager.GetTap()) {
			action = Action.Shoot;
		}

		if(expectedAction != Action.None && action != expectedAction) {
			return Action.None;
		}
		return action;
	}

	public static void SetExpectedAction(Action action) {
		expectedAction = action;
	}

	static bool InBossFight() {
		if(!BossGameManager.IsAvailable()) {
			return false;
		}
		BossGameManager.State state = BossGameManager.Instance.CurrentState;
		return state != BossGameManager.State.None && state != BossGameManager.State.Win && state != BossGameManager.State.End;
	}
}
