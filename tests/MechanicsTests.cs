/*
 * Opens one level per mechanic inside a single test. Each level is loaded fresh with the key
 * released, the ball rolls right, and positions, colours, gravity or velocities are checked before
 * the flag completes the level. Further tests drive the endless and survivor modes end to end.
 * They then call those modes' rules directly, through reflection where the members are private.
 */
using System;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

public class MechanicsTests : GameTest
{
	static float X(string name) => Find<Transform>(name).position.x;
	static float Y(string name) => Find<Transform>(name).position.y;
	static bool Completed => GameGlobals.gameState == GameGlobals.GameState.LevelCompleted;

	// Opens a level, lets a second pass, then rolls right.
	static void Roll(string level, string seconds) => Run("hold Horizontal 0", "load " + level, "wait 1", "hold Horizontal 1", "wait " + seconds);

	[Fact]
	public void EachMechanicActsOnTheWayToTheFlag()
	{
		Roll("Pistons", "1.5");
		// By the time the flag is reached, the door ahead must be raised and the door behind
		// lowered.
		Assert.True(Y("DoorAhead") > -0.5f && Y("DoorBehind") < -1.5f && Completed);
		GameObject noDoors = Scenes.Obj("TriggerWithNoDoors");
		noDoors.AddComponent<SpriteRenderer>();
		// A trigger with an empty door list is built by hand; within a tenth of a second it must
		// turn its sprite red.
		noDoors.AddComponent<TriggerHandler>().doorMovers = new DoorMover[0];
		Run("wait 0.1");
		Assert.Equal(Color.red, Find<SpriteRenderer>("TriggerWithNoDoors").color);

		Roll("Tutorial_WeightTrigger", "0.8");
		Assert.True(Y("Door") > -2f);
		Run("wait 1.2");
		Assert.True(Y("Door") < -2.2f && Completed);

		Roll("TutorialGravitySwitch", "0.5");
		Assert.Equal(4, Physics2D.gravity.y);
		Run("wait 2.5");
		// Gravity flips to +4 at the switch and is back at −4 when the flag is reached.
		Assert.True(Physics2D.gravity.y == -4 && Completed);

		Roll("Tutorial_Fans", "5");
		Assert.True(Completed);
		Roll("Tutorial_BounceObstacle", "2.5");
		Assert.True(Completed);

		Roll("Breakit", "1");
		// After 1 s a wall piece is fading (alpha under 1) and is detached from its wall; by 2.3 s
		// the wall and its pieces are gone.
		Assert.True(Find<SpriteRenderer>("WallPiece0").color.a < 1 && Find<Transform>("WallPiece0").parent == null);
		Run("wait 1.3");
		Assert.True(!Shown("BreakableWall") && !Shown("WallPiece0") && Completed);

		// The ball stays put here, so both platforms can be measured; tweened or not, each must
		// climb more than 0.5 in half a second.
		Run("hold Horizontal 0", "load Moving_Platform", "wait 0.5");
		float[] heights = { Y("MovingPlatform"), Y("MovingPlatformNoTween") };
		Run("wait 0.5");
		Assert.True(heights[0] < Y("MovingPlatform") - 0.5f && heights[1] < Y("MovingPlatformNoTween") - 0.5f);
		Run("hold Horizontal 1", "wait 1.5");
		Assert.True(Completed);

		Roll("SpikeBallCannon", "1");
		Assert.True(Completed);
		// Waiting 2.2 s before rolling lets a cannon ball arrive first, so this time the ball dies
		// and the death counter is printed.
		Run("hold Horizontal 0", "load SpikeBallCannon", "wait 2.2", "hold Horizontal 1", "wait 1");
		Assert.True(Shown("CannonBall(Clone)") && !Shown("PlayerBall"));
		Assert.Contains("playerDeathCounter=1", Output);

		Run("hold Horizontal 0", "load TutorialGhosts", "wait 3");
		float ghost = X("PlayerBall") - X("Ghost");
		Run("wait 1.5");
		Assert.True(X("PlayerBall") - X("Ghost") < ghost - 0.5f);

		Run("load EvilBallFirstEncounter", "wait 3");
		float evilBall = X("EvilBall") - X("PlayerBall");
		Run("wait 1");
		Assert.True(X("EvilBall") - X("PlayerBall") < evilBall - 5);

		Run("load FirstLevelEvilBlocks", "wait 5.5");
		Assert.True(Find<Rigidbody2D>("EvilBlock").velocity.x < 0);
		Run("wait 1");
		Assert.True(Find<Rigidbody2D>("EvilBlock").velocity.x > 0);
		Assert.Contains("Trigger hit detected", Output);
	}

	[Fact]
	public void EndlessRunBuildsPiecesExtendsTimeAtFlagsAndEndsWhenTimeRunsOut()
	{
		Run("load Menu", "wait 1", "click GameModes", "click Endless", "wait 1", "hold Horizontal 1", "wait 5");
		// AllObjects includes inactive objects, so all 70 built pieces are found even though only
		// one or two near the ball are active.
		GameObject[] pieces = Engine.AllObjects.Where(o => o.name.StartsWith("Piece")).ToArray();
		Assert.Equal(70, pieces.Length);
		GameObject[] near = pieces.Where(p => p.activeSelf).ToArray();
		Assert.InRange(near.Length, 1, 2);
		Assert.All(near, p => Assert.True(Math.Abs(p.transform.position.x - X("PlayerBall")) < 45));
		Assert.InRange(X("Main Camera") - X("PlayerBall"), 0, 6);
		Assert.Equal(40, int.Parse(Text("uiLabelEndlessTimer")));
		// The distance label is the ball's x cut to whole metres plus "m"; e.g. x 57.8 shows
		// "57m".
		Assert.Equal((int)X("PlayerBall") + "m", Text("uiLabelDistanceTime"));

		// A new run: a tap starts the timer and the ball stays near the start until the time runs out.
		Run("click uiButtonRestart", "hold Horizontal 0", "wait 1", "hold Horizontal 1", "wait 0.02", "hold Horizontal 0", "wait 20");
		// Twenty seconds into the run the timer reads 5 and the music has sped past pitch 1.1; six
		// seconds more end the run.
		Assert.True(Find<MusicHandler>("Music").audioSourceMainMusic.pitch > 1.1f);
		Assert.Equal("5", Text("uiLabelEndlessTimer"));
		Run("wait 6");
		Assert.True(Shown("uiPanelEndlessGameOver") && Shown("uiLabelNewRecord"));
		int distance = PlayerPrefs.GetInt("longestDistance_Endless_RollRight");
		Assert.Equal(distance + "M", Text("uiLabelDistanceGameover"));
		Assert.Equal(distance.ToString(), Text("uiLabelBestDistanceGameover"));
		Assert.Equal("NICE TRY!", Text("uiLabelHeaderText"));
	}

	[Fact]
	public void SurvivorRunCountsTimeUntilASpikeHitsAndKeepsTheBest()
	{
		// Seeding the random generator makes the spike pattern the same on each run of the test,
		// so the 28 s wait ends in a hit.
		UnityEngine.Random.InitState(1);
		Run("load Menu", "wait 1", "click GameModes", "click Survivor", "wait 3");
		Assert.True(float.Parse(Text("uiLabelDistanceTime")) > 2);
		Run("wait 28");
		Assert.True(Shown("uiPanelEndlessGameOver") && Shown("uiLabelNewRecord") && !Shown("PlayerBall"));
		Assert.Equal("Time", Text("uiLabelEndlessFirstItemHeader"));
		Assert.Equal(Math.Round(GameGlobals.totalTime, 2).ToString(), Text("uiLabelDistanceGameover"));
		Assert.Equal(Text("uiLabelDistanceGameover"), Text("uiLabelBestDistanceGameover"));
		// The saved best is the time in hundredths, rounded: e.g. 12.347 s is stored as 1235.
		Assert.Equal(Mathf.RoundToInt(GameGlobals.totalTime * 100), PlayerPrefs.GetInt("Survivor_Spikes_surviorBestScore"));
		Assert.Equal("NICE TRY!", Text("uiLabelHeaderText"));
		Assert.Equal(1.025f, Find<MusicHandler>("Music").audioSourceMainMusic.pitch, 3);
	}

	static object Field(object owner, string name) => owner.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(owner);

	[Fact]
	public void SpikeDelayStepsDownSpikesFallAgainPiecesWakeWithinOneLengthAndFlagsGiveLessTime()
	{
		Run("load Survivor_Spikes", "wait 0.1");
		AvoidanceHandler spikes = Find<AvoidanceHandler>("AvoidanceHandler");
		FallMovementHandler spike = spikes.fallMovementHandlers[0];
		spike.isFalling = true;
		Run("wait 3.5");
		Assert.True(!spike.isFalling && spike.transform.position.y == 4.5f);
		Assert.Equal(3.3f, (float)Field(spike, "fallSpeed"));

		MethodInfo reduce = typeof(AvoidanceHandler).GetMethod("ReduceSpawnDelay", BindingFlags.NonPublic | BindingFlags.Instance);
		// ReduceSpawnDelay is private, so it is invoked by reflection 60 times, and the delay is
		// read after each call.
		float[] delays = Enumerable.Range(0, 60).Select(i => { reduce.Invoke(spikes, null); return (float)Field(spikes, "delayBetweenSpikes"); }).ToArray();
		// The first steps are 0.05 and then 0.025; rounding to three places absorbs float error.
		// After 60 calls the delay has reached 0.
		Assert.Equal(new[] { 0.6f, 0.55f, 0.5f, 0.475f }, delays.Take(4).Select(d => (float)Math.Round(d, 3)));
		Assert.Equal(0f, delays.Last());

		Run("load Endless_RollRight", "wait 0.1");
		Find<Rigidbody2D>("PlayerBall").bodyType = RigidbodyType2D.Static;
		Find<Transform>("PlayerBall").position = new Vector3(105, -3.5f, 0);
		Run("wait 0.5");
		Assert.Equal(new[] { 105f }, Engine.AllObjects.Where(o => o.name.StartsWith("Piece") && o.activeSelf).Select(o => o.transform.position.x));

		// Each flag gives 20 s less one for each flag before it, never under 12.
		GameGlobals.endTime = 0;
		// Worked: starting with no flags, ten calls add 20, 19, down to 12 for 144, plus a final
		// 12 at the floor, giving 156.
		for (int i = 0; i < 10; i++)
			GameGlobals.TimeExtended();
		Assert.Equal(156, GameGlobals.endTime);
	}
}
