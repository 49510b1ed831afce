// A fresh launch of the game for each test: static state as at start, empty PlayerPrefs in a file of the
// test's own, no server, the platform Linux, ads to show, and everything the game prints kept in Output.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using GoogleMobileAds.Api;
using GooglePlayGames;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.Analytics;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test class builds on this base. xUnit makes a new instance for every test, so the
/// constructor runs before each test and Dispose runs after it.
/// </summary>
public abstract class GameTest : IDisposable
{
	static readonly Type[] staticTypes = { typeof(GameGlobals), typeof(Levels), typeof(GoogleAdsHandler), typeof(StoreHandler), typeof(MainMenu), typeof(Social), typeof(Advertisement), typeof(AudioListener), typeof(Screen) };
	/// <summary>
	/// The start values are read once, when the class is first used, before any test has changed
	/// them. Each constructor then writes them back. Constants and readonly fields are left out,
	/// and only the other static fields are put back.
	/// </summary>
	static readonly Dictionary<FieldInfo, object> initialValues = staticTypes
		.SelectMany(t => t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
		.Where(f => !f.IsLiteral && !f.IsInitOnly)
		.ToDictionary(f => f, f => f.GetValue(null));

	readonly StringWriter output = new StringWriter();
	/// <summary>
	/// This is the writer that was in use before the test, so Dispose can hand console output back
	/// to it.
	/// </summary>
	readonly TextWriter console = Console.Out;
	/// <summary>
	/// GetTempFileName creates an empty file with a new name, so no test reads another test's
	/// prefs. Dispose deletes it.
	/// </summary>
	readonly string prefsFile = Path.GetTempFileName();

	protected GameTest()
	{
		// Static state is reset first and the game is launched last, so Program.Start sees only
		// start values and this test's environment.
		foreach (KeyValuePair<FieldInfo, object> field in initialValues)
			field.Key.SetValue(null, field.Value);
		Fresh(typeof(PlayGamesPlatform));
		Fresh(typeof(RewardBasedVideoAd));
		Analytics.recorded.Clear();
		GameGlobals.isDebugEnabled = true;
		// Environment variables are process-wide, so a server, platform or ad setting left by an
		// earlier test is cleared here.
		Environment.SetEnvironmentVariable("PLAYERPREFS_FILE", prefsFile);
		Environment.SetEnvironmentVariable("WWW_SERVER", null);
		Environment.SetEnvironmentVariable("UNITY_PLATFORM", null);
		Environment.SetEnvironmentVariable("ADS_NO_FILL", null);
		PlayerPrefs.DeleteAll();
		// Output is redirected before the launch, so whatever the game prints while starting is
		// also kept.
		Console.SetOut(output);
		Program.Start();
	}

	// A new instance of a service's singleton, as on a new launch.
	static void Fresh(Type type)
	{
		type.GetProperty("Instance").SetValue(null, Activator.CreateInstance(type, true));
	}

	// The GameServer on a free loopback port, the game pointed at it by WWW_SERVER.
	protected GameServer server;

	protected void Serve(string newestVersion = "1.4.7", string updateUrl = "https://example.com/update")
	{
		// A test may call this again to change the answers; the earlier server is stopped first.
		server?.Stop();
		// Port 0 lets the system pick a free loopback port. The probe is stopped so that
		// GameServer can bind the same port.
		var probe = new TcpListener(IPAddress.Loopback, 0);
		probe.Start();
		int port = ((IPEndPoint)probe.LocalEndpoint).Port;
		probe.Stop();
		server = new GameServer(port, "DE", newestVersion, updateUrl);
		server.Start();
		Environment.SetEnvironmentVariable("WWW_SERVER", "http://127.0.0.1:" + port);
	}

	public void Dispose()
	{
		server?.Stop();
		Console.SetOut(console);
		File.Delete(prefsFile);
	}

	protected string Output => output.ToString();

	protected static void Run(params string[] commands)
	{
		foreach (string command in commands)
			Commands.Run(command);
	}

	protected static T Find<T>(string name) where T : Component => Commands.Find<T>(name);
	protected static string Text(string label) => Find<UILabel>(label)?.text;
	protected static bool Shown(string name) => GameObject.Find(name) != null;
	protected static string Scene => UnityEngine.SceneManagement.SceneManager.GetActiveScene().name;
}
