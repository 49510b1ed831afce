/*
 * Moves through the campaign by scene name. The shared levelIndex selects the entry in levelNames
 * for next, reload and name lookups, and LoadLevel sets it directly. The endless and survivor
 * scenes load by fixed names outside that list, and ReloadLevel reloads those modes by the active
 * scene's name.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public static class Levels
{
    public static void LoadNextLevel()
    {
        // A call within 2 seconds of the last accepted one returns before the index moves, so a
        // trigger that fires several times advances only one level.
        if (Time.time - GameGlobals.lastTimeLoadNextLevelActivated < 2)
            return;

        levelIndex++;
      
        CGUtils.DebugLog("Loading next level, index=" + levelIndex);
        GameGlobals.lastTimeLoadNextLevelActivated = Time.time;
        // With 40 names, advancing from index 39 gives 40, which fails this test and loads
        // Completed; levelIndex keeps the value 40.
        if (levelIndex < Levels.levelNames.Length)
        {
            SceneManager.LoadScene(levelNames[levelIndex]);
        }
        else
        {
            SceneManager.LoadScene("Completed");
        }
    }

    public static void LoadLevel(int number)
    {
        CGUtils.DebugLog("Loading level, index=" + number);
        // Setting the index here lets later LoadNextLevel and ReloadLevel continue from the chosen
        // level.
        Levels.levelIndex = number;
        SceneManager.LoadScene(levelNames[levelIndex]);
        
    }

    public static void ReloadLevel()
    {
        // Normal mode reloads by index; other modes reload the active scene by name, since the
        // endless and survivor scenes below are not in levelNames.
        if (GameGlobals.gameMode == GameGlobals.GameModes.normal)
        {
            CGUtils.DebugLog("Loading same level, index=" + levelIndex);
            SceneManager.LoadScene(levelNames[levelIndex]);
        }
		else
           	SceneManager.LoadScene(SceneManager.GetActiveScene().name);
    }

    public static string GetLoadedLevelName()
    {
        // Reads by levelIndex, so it reports what LoadLevel or LoadNextLevel last selected, not
        // necessarily the active scene.
        return levelNames[levelIndex];
    }

    public static void LoadEndlessLevel()
    {
        SceneManager.LoadScene("Endless_RollRight");
    }

    public static void LoadSurvivorLevel()
    {
        SceneManager.LoadScene("Survivor_Spikes");
    }

    /// <summary>
    /// Array order is the campaign order, and each entry is passed to SceneManager.LoadScene as a
    /// scene name.
    /// </summary>
    public static string[] levelNames = new string[] { 			"Tutorial_RollRight",
																"Tutorial_RollLeft",
																"SimpleRightThenLeft",
																"SingleJump",
																"JumpNarrowGap",
																"FirstCrateLevel",
																"Crates",
																"TrippleJumpEasy",
																"Moving_Platform",
																"SpikeBallCannon", 
																"TutorialGhosts",
																"FirstLevelEvilBlocks",
																"ManyJumpsWithSpikes",
																"TutorialGravitySwitch",
																"Pistons",
																"Tutorial_BounceObstacle",
																"Tutorial_WeightTrigger",

																/*Release 2*/
																"Windmill",
																"BounceUpWards",
																"GravityGun",
																"SantasHelper",
																"SwingingSpikeRun_1Level",
																"SpikesMovingUpNDown",
																"RollingSpikes",
																"EvilBallFirstEncounter",

                                                                //Release 3
                                                                "BounceUpBoxes",
                                                                "EvilSquare_Boxes_Timing",
                                                                "Breakit",
                                                                "BreakItRollFast",

                                                                "GhostMaze",
                                                                "CrateMaze",
                                                                "EvilBlocksPatrol",
                                                                "Tutorial_Fans",
                                                                
                                                                //Release 4
                                                                "BounceNarrowAlot",
                                                                "PendulaTiming",
                                                                "Pistons2",
                                                                "FollowJohn",
                                                                "SwingingSpikeRun",
                                                                "EvilBalls_EscapeX4",
                                                                "SwingingSpikeRunX3"};


    // Indexes
    public static int levelIndex = 0;

}
