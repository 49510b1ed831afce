// The start of the game here: registers the scenes, loads build index 0 and runs the commands read from
// standard input, one a line, until the input ends or the game quits.
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;

public static class Program
{
	public static void Main(string[] args)
	{
		GameGlobals.isDebugEnabled = args.Contains("--debug");
		Start();
		string line;
		while (!Engine.quitRequested && (line = Console.ReadLine()) != null)
			Commands.Run(line);
		// As Unity does when the player quits
		PlayerPrefs.Save();
	}

	// As Unity starts a player: the scenes in build order, then scene 0.
	public static void Start()
	{
		Engine.Reset();
		Scenes.Register();
		SceneManager.LoadScene(0);
		Engine.Step();
	}
}
