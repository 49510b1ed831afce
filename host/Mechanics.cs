// The mechanic that a level's name introduces, on the ball's way to the flag, and the parts of the endless
// and survivor levels; wired as the scenes wire them.
using UnityEngine;

public static partial class Scenes
{
	/// <summary>
	/// Makes a tagged object at (x, y) with a 2D box collider of the given size, optionally a
	/// trigger and optionally under a parent. It returns the object so callers can chain
	/// AddComponent onto it.
	/// </summary>
	static GameObject Box(string name, float x, float y, float width, float height, string tag = "Untagged", bool trigger = false, GameObject parent = null)
	{
		GameObject box = Obj(name, parent, true, tag).At(x, y);
		BoxCollider2D collider = box.AddComponent<BoxCollider2D>();
		collider.size = new Vector2(width, height);
		collider.isTrigger = trigger;
		return box;
	}

	// A switch set into the ground, its top a hair under the ground's so the ball rolls on without catching its edge.
	static GameObject Pad(string name, float x, float width)
	{
		// Centred at -4.105 with height 0.2, the top sits at -4.005. The ground built in
		// BuildLevel is centred at -4.5 with height 1, so its top is at -4.0.
		GameObject pad = Box(name, x, -4.105f, width, 0.2f);
		// Each pad gets a sprite renderer and an audio source before the caller adds its handler
		// script.
		pad.AddComponent<SpriteRenderer>();
		pad.AddComponent<AudioSource>();
		return pad;
	}

	// A door across the way when closed, three units up when open.
	static DoorMover Door(string name, float x, bool closed)
	{
		// The door is 0.5 wide and 3 tall. Closed at y -2.5 it spans -4 to -1, standing on the
		// ground. Open at y 0.5 it spans -1 to 2. Both end positions are set whatever the starting
		// state, and isClosed matches the position the box was placed at.
		DoorMover door = Box(name, x, closed ? -2.5f : 0.5f, 0.5f, 3).AddComponent<DoorMover>();
		door.isClosed = closed;
		door.closedPosition = new Vector3(x, -2.5f, 0);
		door.openPosition = new Vector3(x, 0.5f, 0);
		return door;
	}

	static GameObject Body(GameObject gameObject, float drag = 0f)
	{
		// Adds a Rigidbody2D with the given drag and returns the same object for chaining.
		gameObject.AddComponent<Rigidbody2D>().drag = drag;
		return gameObject;
	}

	/// <summary>
	/// The circular counterpart of Box, except that it is never parented and always gets a sprite
	/// renderer.
	/// </summary>
	static GameObject Round(string name, float x, float y, float radius, string tag, bool trigger = false)
	{
		GameObject round = Obj(name, null, true, tag).At(x, y);
		CircleCollider2D collider = round.AddComponent<CircleCollider2D>();
		collider.radius = radius;
		collider.isTrigger = trigger;
		round.AddComponent<SpriteRenderer>();
		return round;
	}

	/// <summary>
	/// Runs last in BuildLevel, after the ball, flag, camera and GUI are in place. A level name not
	/// listed here gets only the shared layout.
	/// </summary>
	static partial void AddMechanics(Level level)
	{
		switch (level.name)
		{
			case "Tutorial_WeightTrigger":
				// With the star at 6 and the flag at 12, this door at 9 stands between the ball
				// and the flag.
				Pad("WeightTrigger", 7.5f, 4).AddComponent<TriggerWeightHandler>().doorMovers = new[] { Door("Door", 9, true) };
				break;
			case "Pistons":
				// One pad drives two doors. The one ahead at 9 starts closed, and the one behind
				// at -2.5 starts open, between the start at 0 and the spike at -5.
				Pad("Trigger", 4, 2).AddComponent<TriggerHandler>().doorMovers = new[] { Door("DoorAhead", 9, true), Door("DoorBehind", -2.5f, false) };
				break;
			case "TutorialGravitySwitch":
				Pad("GravitySwitch", 3, 2).AddComponent<TriggerGravityHandler>();
				Box("Wall", 8, -2.75f, 0.5f, 2.5f);
				// Spans x -6 to 11 at y 0.25 and carries the same gravity handler as the pad at 3.
				GameObject ceiling = Box("GravityCeiling", 2.5f, 0.25f, 17, 0.5f);
				ceiling.AddComponent<SpriteRenderer>();
				ceiling.AddComponent<AudioSource>();
				ceiling.AddComponent<TriggerGravityHandler>();
				Box("BackWall", 13.5f, 1, 0.5f, 10);
				break;
			case "Tutorial_Fans":
				Obj("Fan").At(6.5f, -4).AddComponent<FanHandler>();
				Box("Wall", 8, -2.5f, 0.5f, 3);
				Box("BackWall", 13.5f, 1, 0.5f, 10);
				break;
			case "SpikeBallCannon":
				GunHandler gun = Obj("Cannon").At(9, 1.5f).AddComponent<GunHandler>();
				// The spawn point is a child just under the cannon. It is turned -90 degrees about
				// z.
				gun.spawnPoint = Obj("SpawnPoint", gun.gameObject).At(9, 1);
				gun.spawnPoint.transform.rotation = Quaternion.Euler(new Vector3(0, 0, -90));
				// A trigger circle of radius 0.3, tagged Death and given a rigidbody, is passed to
				// Engine.Prefab. The gun keeps the result as its cannon ball.
				gun.cannonBall = Engine.Prefab(Body(Round("CannonBall", 0, 0, 0.3f, "Death", true)));
				break;
			case "Tutorial_BounceObstacle":
				BounceObstacle bounce = Pad("BouncePad", 5, 2).AddComponent<BounceObstacle>();
				bounce.reBound = false;
				bounce.forceAmount = 400;
				Box("Wall", 8, -3, 0.5f, 2);
				Box("BackWall", 13.5f, 1, 0.5f, 10);
				break;
			case "Breakit":
				GameObject wall = Box("BreakableWall", 9, -2.5f, 0.5f, 3);
				wall.AddComponent<BreakableObstacle>();
				for (int i = 0; i < 3; i++)
				{
					// Three pieces are centred at y -3.5, -2.5 and -1.5, one per unit of the
					// wall's span from -4 to -1.
					GameObject piece = Obj("WallPiece" + i, wall).At(9, -3.5f + i);
					piece.AddComponent<SpriteRenderer>();
					piece.AddComponent<AudioSource>();
					piece.AddComponent<BreakableObstaclePart>();
				}
				break;
			case "Moving_Platform":
				GameObject platform = Box("MovingPlatform", 8, -3, 1, 2);
				// PingPong lets the tween run back and forth. tweenAmount of (0, 3, 0) over 1.5
				// seconds sets how far it travels and how fast.
				platform.AddComponent<TweenPosition>().style = UITweener.Style.PingPong;
				MovableObstacle movable = platform.AddComponent<MovableObstacle>();
				movable.tweenAmount = new Vector3(0, 3, 0);
				movable.duration = 1.5f;
				// A second platform at 10.5 moves without a tween, towards (10.5, 0) in 1.5
				// seconds.
				MovableObstacleNoTween lift = Box("MovingPlatformNoTween", 10.5f, -3, 1, 2).AddComponent<MovableObstacleNoTween>();
				lift.endPosition = new Vector2(10.5f, 0);
				lift.timeToReachTarget = 1.5f;
				break;
			case "TutorialGhosts":
				Round("Ghost", -3, -1, 0.4f, "Death", true).AddComponent<GhostAI>();
				break;
			case "FirstLevelEvilBlocks":
				Box("TurnZoneLeft", 8, -3, 0.5f, 2, trigger: true);
				Box("TurnZoneRight", 16, -3, 0.5f, 2, trigger: true);
				// The block starts at 14 between the turn zones at 8 and 16, with drag 1. Its
				// input of -1 sends it left first.
				Body(Box("EvilBlock", 14, -3.5f, 1, 1, "Death"), 1f).AddComponent<EvilBlockAI>().horisontalInput = -1f;
				break;
			case "EvilBallFirstEncounter":
				Body(Round("EvilBall", 16, -3.5f, 0.5f, "Death")).AddComponent<EvilBallAI>();
				break;
			case "Endless_RollRight":
			case "Survivor_Spikes":
				AddModes(level);
				break;
		}
	}

	// The endless and survivor levels share their parts; each part's script leaves itself out of the other mode.
	static void AddModes(Level level)
	{
		// The level's own flag is hidden; the endless builder gets its own flag prefab below.
		level.flag.SetActive(false);
		level.camera.AddComponent<FollowPlayer>();
		Box("RightWall", 9, 0, 1, 10).AddComponent<RemoveRightBoundryOnEndless>();

		EndlessLevelBuilder builder = Obj("EndlessLevelBuilder").AddComponent<EndlessLevelBuilder>();
		builder.levelPieces = new GameObject[3];
		for (int i = 0; i < builder.levelPieces.Length; i++)
			builder.levelPieces[i] = Engine.Prefab(Box("Ground", 0, -4.5f, 35, 1, parent: Obj("Piece" + i)).transform.parent.gameObject);
		GameObject end = Obj("EndPiece");
		Box("Ground", 0, -4.5f, 35, 1, parent: end);
		// The 35-wide ground ends at x 17.5. A wall at 17 that is 1 wide spans 16.5 to 17.5, so it
		// closes the end flush.
		Box("Wall", 17, 0, 1, 10, parent: end);
		builder.endPiece = Engine.Prefab(end);
		GameObject flag = Box("EndlessFlag", 0, 0, 1, 2, "Flag", true);
		Fill(flag.AddComponent<FlagAnimationHandler>()).endPosition = new Vector3(0, 1, 0);
		builder.flag = Engine.Prefab(flag);

		AvoidanceHandler avoidance = Obj("AvoidanceHandler").AddComponent<AvoidanceHandler>();
		avoidance.startPositionX = -4.5f;
		avoidance.startPositionY = 4.5f;
		avoidance.objectToSpawn = Engine.Prefab(Box("FallingSpike", 0, 0, 0.2f, 0.5f, "Death", true));
		// The component goes on the object that Engine.Prefab returned, which is the one the
		// handler spawns.
		avoidance.objectToSpawn.AddComponent<FallMovementHandler>();
	}
}
