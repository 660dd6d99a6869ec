using UnityEngine;

/// <summary>
/// The player. While the run is on it runs forward on three lanes and acts on ActionHelper's
/// action; touching a robot ends the run. In a boss mission it stops at BossArea for the boss
/// fight and, once it leaves the area, the run ends.
/// </summary>
public class CharStateMachine : MonoBehaviour {

	enum State {
		Running,
		Jumping,
		DoubleJumping,
		Sliding,
		BossFight,
		LeftBossArea,
		Dead
	}

	public Transform BossArea;

	//TWEAK VARIABLES
	public float Speed = 15f;
	public float LaneWidth = 3.5f;
	public float LaneChangeSpeed = 20f;
	public float JumpSpeed = 10f;
	public float Gravity = 30f;
	public float SlideTime = 0.6f;
	public float HitRadius = 1.5f;
	public float ShootCinematicTime = 1f;
	public float EndCinematicTime = 2f;

	private State state;
	private int lane;
	private float verticalSpeed;
	private float timer;
	private Vector3 startPosition;
	private bool bossFought;
	private RobotsBehaviour hitRobot;
	private Arrow lastArrow;

	void Awake() {
		startPosition = transform.position;
	}

	void Start() {
		MonoBehaviorSingleton<BossGameManager>.Instance.SpawnArrow += a => lastArrow = a;
	}

	public void ResetPlayer() {
		transform.position = startPosition;
		state = State.Running;
		lane = 0;
		verticalSpeed = 0;
		bossFought = false;
	}

	/// <summary>
	/// Back on the ground of its lane; the robot it hit is gone.
	/// </summary>
	public void Revive() {
		if(hitRobot) {
			hitRobot.gameObject.SetActive(false);
		}
		Vector3 pos = transform.position;
		pos.y = startPosition.y;
		transform.position = pos;
		verticalSpeed = 0;
		state = State.Running;
	}

	public void OnExitBossArea() {
		state = State.LeftBossArea;
	}

	void Update() {
		if(MonoBehaviorSingleton<GameLogic>.Instance.CurrentState != GameLogic.GameState.InGame) {
			return;
		}
		switch(state) {
			case State.BossFight:
				UpdateBossCinematics();
				return;
			case State.LeftBossArea:
				state = State.Running;
				MonoBehaviorSingleton<GameLogic>.Instance.EndRun();
				return;
			case State.Dead:
				return;
		}

		DoAction(ActionHelper.GetCurrentAction());
		Move(Time.deltaTime);
		CheckRobots();
		CheckBossArea();
	}

	void DoAction(ActionHelper.Action action) {
		switch(action) {
			case ActionHelper.Action.MoveLeft:
				if(lane > -1) {
					lane--;
				}
				break;
			case ActionHelper.Action.MoveRight:
				if(lane < 1) {
					lane++;
				}
				break;
			case ActionHelper.Action.JumpDown:
				if(state == State.Jumping) {
					state = State.DoubleJumping;
					verticalSpeed = JumpSpeed;
				} else if(state != State.DoubleJumping) {
					state = State.Jumping;
					verticalSpeed = JumpSpeed;
				}
				break;
			case ActionHelper.Action.Slide:
				if(state == State.Running) {
					state = State.Sliding;
					timer = SlideTime;
				}
				break;
			case ActionHelper.Action.Shoot:
				Kick();
				break;
		}
	}

	/// <summary>
	/// The ball's type follows the move: on the ground, in a jump or in a double jump.
	/// </summary>
	void Kick() {
		ShootType type = state == State.Jumping ? ShootType.Jump : state == State.DoubleJumping ? ShootType.DoubleJump : ShootType.Ground;
		BallBehaviour ball = MonoBehaviorSingleton<BallManager>.Instance.GetBall(type);
		ball.transform.position = transform.position + Vector3.forward;
	}

	void Move(float dt) {
		Vector3 pos = transform.position;
		pos.z += Speed * dt;
		float targetX = lane * LaneWidth;
		float step = LaneChangeSpeed * dt;
		pos.x = Mathf.Abs(targetX - pos.x) <= step ? targetX : pos.x + (targetX > pos.x ? step : -step);

		if(state == State.Jumping || state == State.DoubleJumping) {
			verticalSpeed -= Gravity * dt;
			pos.y += verticalSpeed * dt;
			if(pos.y <= startPosition.y) {
				pos.y = startPosition.y;
				state = State.Running;
			}
		} else if(state == State.Sliding) {
			timer -= dt;
			if(timer <= 0) {
				state = State.Running;
			}
		}
		transform.position = pos;
	}

	void CheckRobots() {
		foreach(RobotsBehaviour robot in Object.FindObjectsOfType<RobotsBehaviour>()) {
			if((robot.transform.position - transform.position).sqrMagnitude <= HitRadius * HitRadius) {
				hitRobot = robot;
				state = State.Dead;
				MonoBehaviorSingleton<GameLogic>.Instance.PlayerDied();
				return;
			}
		}
	}

	void CheckBossArea() {
		Mission mission = MonoBehaviorSingleton<MissionManager>.Instance.CurrentMission;
		if(!bossFought && mission != null && mission.isBossMission && transform.position.z >= BossArea.position.z) {
			bossFought = true;
			state = State.BossFight;
			timer = 0;
			MonoBehaviorSingleton<BossGameManager>.Instance.StartGame();
		}
	}

	/// <summary>
	/// Each shot, a kick or an arrow that crossed, and the ending have a cinematic (no art here)
	/// that ends after its time.
	/// </summary>
	void UpdateBossCinematics() {
		BossGameManager boss = MonoBehaviorSingleton<BossGameManager>.Instance;
		BossGameManager.State bossState = boss.CurrentState;
		bool crossed = bossState == BossGameManager.State.Playing && lastArrow != null && lastArrow.Percent >= 100;
		if(bossState == BossGameManager.State.WaitingForShootCinematic || crossed) {
			timer += Time.deltaTime;
			if(timer >= ShootCinematicTime) {
				timer = 0;
				boss.ShootCinematicEnd();
			}
		} else if(bossState == BossGameManager.State.WaitingWinCinematic || bossState == BossGameManager.State.WaitingLoseCinematic) {
			timer += Time.deltaTime;
			if(timer >= EndCinematicTime) {
				timer = 0;
				boss.CinematicEnd();
			}
		}
	}
}
