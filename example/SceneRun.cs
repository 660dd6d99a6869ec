/*
 * The run's track is built as children of Level, and every Place call sets a world position along
 * z. Pickups come first, from z 10 to 240, then a robot section from z 290 to 480, and the boss
 * area at z 600. Managers are then added under Managers, and the Game and Boss screens get their
 * hint, counter and arrow. ShowRun reads this state back for the host.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

public partial class Scene {

	/// <summary>
	/// Player and Level are root objects. Level is made inactive at once.
	/// </summary>
	public GameObject Player, Level;

	// The run: the player, the track (switched on by GameLogic at each start) with its coin paths,
	// pickups, robots and the boss area, the managers of the run, the Game screen's hint and resume
	// counter and the Boss screen's arrow.
	partial void BuildRun() {
		Player = new GameObject("Player");
		CharStateMachine player = Player.AddComponent<CharStateMachine>();

		Level = new GameObject("Level");
		Level.SetActive(false);
		// The floor is centred at z 1000 and is 2000 long, so it covers z 0 to 2000, 12 wide.
		GameObject floor = Place("Floor", 0, -0.5f, 1000, typeof(BoxCollider));
		floor.layer = 8;
		floor.GetComponent<BoxCollider>().size = new Vector3(12, 1, 2000);
		Trigger(TutorialTriggerType.SwipeLeft, 10);
		Trigger(TutorialTriggerType.SwipeRight, 20);
		// A line from z 30 with points every 5 up to 50 makes 11 coins.
		CoinLine("Coins1", 0, 30, 50);
		GameObject magnet = Pickup("Magnet", typeof(PickUpPowerUp), PickupType.PowerUp, 0, 110);
		// powerUpType is private, so it is set through reflection.
		typeof(PickUpPowerUp).GetField("powerUpType", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(magnet.GetComponent<PickUpPowerUp>(), PowerUpTypes.PowerUpMagnet);
		CoinLine("Coins2", 3.5f, 130, 40);
		GameObject group = Place("PickUps", 0, 0, 200, typeof(PickUpsParent));
		GameObject special = Pickup("SpecialItem", typeof(PickupSpecial), PickupType.SpecialItem1, 0, 200);
		// The special item keeps its world position, z 200, when it is moved under the PickUps
		// group.
		special.transform.SetParent(group.transform, true);
		group.GetComponent<PickUpsParent>().specialChildGO = special;
		Trigger(TutorialTriggerType.Tap, 225);
		Pickup("Alien", typeof(PickUpAlien), PickupType.AlienRegular, 0, 240);

		// A robot in the right lane that walks towards the player until the obstacle behind it.
		GameObject obstacle = Place("Obstacle", 3.5f, 1, 290, typeof(BoxCollider));
		obstacle.layer = 10;
		obstacle.GetComponent<BoxCollider>().size = new Vector3(3, 2, 1);
		Robot_01MovingForward forward = Robot("RobotForward", typeof(Robot_01MovingForward), 3.5f, 300).GetComponent<Robot_01MovingForward>();
		// A negative z speed moves the robot back down the track, towards the player.
		forward.speed = new Vector3(0, 0, -8);
		forward.boxCollider = forward.GetComponent<BoxCollider>();
		forward.rb = forward.GetComponent<Rigidbody>();
		Robot_03 rising = Robot("RobotRising", typeof(Robot_03), 0, 400).GetComponent<Robot_03>();
		// startPosY is set to -1 for the rising robot.
		rising.startPosY = -1;
		Robot_01MovingASide aside = Robot("RobotAside", typeof(Robot_01MovingASide), 0, 480).GetComponent<Robot_01MovingASide>();
		aside.animationCurve = AnimationCurve.Linear(0, 0, 1, 1);
		aside.boxCollider = aside.GetComponent<BoxCollider>();
		aside.rb = aside.GetComponent<Rigidbody>();
		// The boss area at z 600 is handed to the player's state machine.
		player.BossArea = Place("BossArea", 0, 0, 600).transform;

		GameLogic logic = AddManager<GameLogic>();
		logic.Level = Level;
		AddManager<ScoreManager>();
		AddManager<ComboManager>();
		AddManager<PowerUpManager>();
		AddManager<AudioManager>();
		AddManager<InputManager>();
		BallManager balls = AddManager<BallManager>();
		balls.BallPrefab = Ball("Ball", ShootType.Ground);
		balls.BallAirKickPrefab = Ball("BallAirKick", ShootType.Jump);
		balls.BallBicycleKickPrefab = Ball("BallBicycleKick", ShootType.DoubleJump);
		CoinsManager coins = AddManager<CoinsManager>();
		coins.CoinPrefab = Prefab("Coin", typeof(PickupSoftCurrency));
		// Coins spawned from this prefab count as soft cash.
		coins.CoinPrefab.GetComponent<PickupSoftCurrency>().Type = PickupType.SoftCash;

		// The Game screen: the tutorial hint (text and icon), the text for a knocked-out alien and
		// the resume counter.
		GameObject game = Engine.Find("Gui/Game") ?? AddScreen("Game", typeof(GUI3D));
		TutorialHint tutorialHint = game.AddComponent<TutorialHint>();
		tutorialHint.hint = AddChild(game, "TutorialHint");
		tutorialHint.text = AddChild(tutorialHint.hint, "Text", typeof(GUI3DText)).GetComponent<GUI3DText>();
		tutorialHint.icon = AddChild(tutorialHint.hint, "Icon", typeof(RawImage)).GetComponent<RawImage>();
		// The hint starts hidden.
		tutorialHint.hint.SetActive(false);
		TutorialManager tutorial = AddManager<TutorialManager>();
		// The icon textures go in this order: SwipeLeft, SwipeRight, Tap, Jump, Slide.
		tutorial.swipeIcons = new List<Texture> { new Texture("SwipeLeft"), new Texture("SwipeRight"), new Texture("Tap"), new Texture("Jump"), new Texture("Slide") };
		AddManager<ExperienceManager>();
		game.AddComponent<EnemyCatchedText>();

		GameObject counter = AddChild(game, "ResumeCounter", typeof(ResumeCounterPopup));
		ResumeCounterPopup popup = counter.GetComponent<ResumeCounterPopup>();
		popup.TitleText = AddChild(counter, "TitleText", typeof(GUI3DText)).GetComponent<GUI3DText>();
		// The title and GO texts are preset; GO and the counter itself start hidden.
		popup.TitleText.text = "Get ready";
		popup.Text = AddChild(counter, "Text", typeof(GUI3DText)).GetComponent<GUI3DText>();
		popup.GoTxt = AddChild(counter, "GoTxt", typeof(GUI3DText)).GetComponent<GUI3DText>();
		popup.GoTxt.text = "GO!";
		popup.GoTxt.gameObject.SetActive(false);
		counter.SetActive(false);
		logic.ResumeCounter = popup;

		// The Boss screen: the arrow to swipe, shown while the fight is on.
		AddManager<BossGameManager>();
		GameObject bossScreen = Engine.Find("Gui/Boss") ?? AddScreen("Boss", typeof(GUI3D));
		BossArrow bossArrow = bossScreen.AddComponent<BossArrow>();
		bossArrow.content = AddChild(bossScreen, "Content");
		bossArrow.arrow = AddChild(bossArrow.content, "Arrow", typeof(GUI3DText)).GetComponent<GUI3DText>();
	}

	// What `show run` prints: the run's state, the player and the score.
	public static void ShowRun() {
		GameLogic logic = GameLogic.Instance;
		ScoreManager score = ScoreManager.Instance;
		Vector3 p = CharHelper.GetPlayerTransform().position;
		object move = typeof(CharStateMachine).GetField("state", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(CharHelper.GetCharStateMachine());
		Console.WriteLine("run: " + logic.CurrentState + " " + logic.CurrentMode + ", timeScale " + Time.timeScale + ", player " + move + " at " + p.x + " " + p.y + " " + p.z);
		string collected = "";
		foreach(PickupType type in Enum.GetValues(typeof(PickupType))) {
			// Only pickup types with a nonzero count are listed.
			if(score.GetCollectedCount(type) > 0) {
				collected += " " + type + " " + score.GetCollectedCount(type);
			}
		}
		// Time is rounded to one decimal. The combo and magnet markers appear only while they are
		// on.
		Console.WriteLine("score: " + score.Score + " m, " + Math.Round(score.GetTime(), 1) + " s, collected" + collected + (ComboManager.Instance.isOnCombo ? ", combo" : "")
			+ (PowerUpManager.Instance.IsPowerUpActivated(PowerUpTypes.PowerUpMagnet) ? ", magnet" : ""));
		Transform coins = CoinsManager.Instance.transform;
		int pooled = 0;
		for(int i = 0; i < coins.childCount; i++) {
			// An inactive child of CoinsManager counts as pooled; an active one counts as out.
			pooled += coins.GetChild(i).gameObject.activeSelf ? 0 : 1;
		}
		Console.WriteLine("coins: " + pooled + " pooled, " + (coins.childCount - pooled) + " out");
		foreach(RobotsBehaviour robot in UnityEngine.Object.FindObjectsOfType<RobotsBehaviour>()) {
			Vector3 r = robot.transform.position;
			// The parent's name is printed because Robot puts the behaviour on a child named
			// "Robot".
			Console.WriteLine("robot: " + robot.transform.parent.name + " at " + r.x + " " + r.y + " " + r.z);
		}
	}

	/// <summary>
	/// Adds the object under Level and sets its world position.
	/// </summary>
	GameObject Place(string name, float x, float y, float z, params Type[] components) {
		GameObject go = AddChild(Level, name, components);
		go.transform.position = new Vector3(x, y, z);
		return go;
	}

	void CoinLine(string name, float x, float z, int length) {
		CoinPath path = Place(name, x, 0, z, typeof(CoinPath)).GetComponent<CoinPath>();
		path.currentCoinsPath = new List<Vector3>();
		// Points run from 0 to length in steps of 5, relative to the path object: a length of 40
		// gives 9 points.
		for(int i = 0; i <= length; i += 5) {
			path.currentCoinsPath.Add(new Vector3(0, 0, i));
		}
	}

	/// <summary>
	/// Pickups sit at height 1. The component type passed in must be a PickUpItem, since its Type
	/// is set through that class.
	/// </summary>
	GameObject Pickup(string name, Type component, PickupType type, float x, float z) {
		GameObject go = Place(name, x, 1, z, component);
		go.GetComponent<PickUpItem>().Type = type;
		return go;
	}

	/// <summary>
	/// The parent holds the lane position. The returned child carries the behaviour, a 2 by 2 by 2
	/// BoxCollider and a Rigidbody.
	/// </summary>
	GameObject Robot(string name, Type component, float x, float z) {
		GameObject parent = Place(name, x, 0, z);
		GameObject robot = AddChild(parent, "Robot", component, typeof(BoxCollider), typeof(Rigidbody));
		robot.GetComponent<BoxCollider>().size = new Vector3(2, 2, 2);
		return robot;
	}

	GameObject Ball(string name, ShootType type) {
		GameObject ball = Prefab(name, typeof(BallBehaviour));
		ball.GetComponent<BallBehaviour>().type = type;
		return ball;
	}

	/// <summary>
	/// The trigger is named after its type, for example "SwipeLeftTrigger".
	/// </summary>
	void Trigger(TutorialTriggerType type, float z) {
		Place(type + "Trigger", 0, 0, z, typeof(TutorialTrigger)).GetComponent<TutorialTrigger>().Type = type;
	}
}
