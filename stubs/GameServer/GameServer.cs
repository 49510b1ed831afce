// Stands in for the game's web API (/API_General.asmx/<Method>) and the ip-api country look-up (/json): a plain in-memory stand-in, no database, no accounts.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;

public class GameServer
{
	class Score { public string Unique; public string Name; public string Country; public long Points; }

	public List<string> Received = new List<string>();

	readonly int port;
	readonly string countryCode, newestVersion, updateUrl;
	readonly object sync = new object();
	readonly Dictionary<string, Dictionary<string, Score>> scores = new Dictionary<string, Dictionary<string, Score>>();
	HttpListener listener;
	Thread thread;

	public GameServer(int port, string countryCode, string newestVersion, string updateUrl)
	{
		this.port = port;
		this.countryCode = countryCode;
		this.newestVersion = newestVersion;
		this.updateUrl = updateUrl;
	}

	public void Start()
	{
		listener = new HttpListener();
		listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
		listener.Start();
		thread = new Thread(Serve) { IsBackground = true, Name = "GameServer" };
		thread.Start();
	}

	public void Stop()
	{
		if (listener == null) return;
		listener.Close();
		listener = null;
	}

	void Serve()
	{
		HttpListener l = listener;
		while (l != null && l.IsListening)
		{
			HttpListenerContext ctx;
			try { ctx = l.GetContext(); } catch (Exception) { break; }
			int status = 200;
			string answer;
			try { answer = Answer(ctx.Request, out status); }
			catch (Exception e) { status = 500; answer = e.Message; }
			try
			{
				byte[] bytes = Encoding.UTF8.GetBytes(answer);
				ctx.Response.StatusCode = status;
				ctx.Response.ContentType = ctx.Request.Url.AbsolutePath == "/json" ? "application/json" : "text/plain; charset=utf-8";
				ctx.Response.ContentLength64 = bytes.Length;
				ctx.Response.OutputStream.Write(bytes, 0, bytes.Length);
				ctx.Response.Close();
			}
			catch (Exception) { }
		}
	}

	string Answer(HttpListenerRequest request, out int status)
	{
		status = 200;
		string path = request.Url.AbsolutePath;
		// The real ip-api answer holds many fields (status, country, region, city and more); this
		// one gives only countryCode, taken from the constructor whatever address the request
		// comes from.
		if (path == "/json") return "{\"countryCode\":\"" + countryCode + "\"}";
		const string prefix = "/API_General.asmx/";
		if (!path.StartsWith(prefix)) { status = 404; return "Not Found"; }
		string method = path.Substring(prefix.Length);
		string body;
		using (StreamReader reader = new StreamReader(request.InputStream, Encoding.UTF8)) body = reader.ReadToEnd();
		Dictionary<string, string> form = ParseForm(body);
		string Get(string key) { string v; return form.TryGetValue(key, out v) ? v : ""; }

		lock (sync)
		{
			switch (method)
			{
				case "SetLogger":
				case "SetLevelStats":
				case "SetSurveyResponse":
					Keep(method, body);
					return "OK";
				case "SetRankDataFIXED":
				{
					Keep(method, body);
					long points;
					long.TryParse(Get("points"), out points);
					Dictionary<string, Score> game = Game(Get("gameName"));
					Score s;
					if (!game.TryGetValue(Get("playerUniqueID"), out s))
						game[Get("playerUniqueID")] = s = new Score { Unique = Get("playerUniqueID"), Points = points };
					s.Points = Math.Max(s.Points, points);
					s.Name = Get("playerName");
					s.Country = Get("countryNameISO");
					return "OK";
				}
				case "GetRank":
				{
					Keep(method, body);
					Dictionary<string, Score> game = Game(Get("gameName"));
					Score s;
					int rank = game.TryGetValue(Get("playerUniqueID"), out s)
						? 1 + game.Values.Count(o => o.Points > s.Points)
						: game.Count + 1;
					return "rank=" + rank + "|playerCount=" + game.Count;
				}
				case "GetListFromRank":
				{
					Keep(method, body);
					int count;
					if (!int.TryParse(Get("numberOfRecordsRequested"), out count)) count = 100;
					IEnumerable<string> entries = Game(Get("gameName")).Values
						.OrderByDescending(o => o.Points).Take(Math.Max(0, count))
						.Select(o => "name=" + o.Name + ";points=" + o.Points + ";unique=" + o.Unique + ";country=" + o.Country);
					return string.Join("|", entries);
				}
				case "GetAlertsUpdates":
					Keep(method, body);
					return Get("gameVersion") != newestVersion ? "update|" + updateUrl : "noupdate";
			}
		}
		status = 404;
		return "Not Found";
	}

	Dictionary<string, Score> Game(string gameName)
	{
		Dictionary<string, Score> game;
		if (!scores.TryGetValue(gameName, out game)) scores[gameName] = game = new Dictionary<string, Score>();
		return game;
	}

	void Keep(string method, string body)
	{
		string line = method + " " + body;
		Received.Add(line);
		Console.WriteLine(line);
	}

	static Dictionary<string, string> ParseForm(string body)
	{
		Dictionary<string, string> form = new Dictionary<string, string>();
		foreach (string pair in body.Split('&', StringSplitOptions.RemoveEmptyEntries))
		{
			int eq = pair.IndexOf('=');
			string key = WebUtility.UrlDecode(eq < 0 ? pair : pair.Substring(0, eq));
			form[key] = eq < 0 ? "" : WebUtility.UrlDecode(pair.Substring(eq + 1));
		}
		return form;
	}

	static void Main(string[] args)
	{
		int port = args.Length > 0 ? int.Parse(args[0]) : 8089;
		GameServer server = new GameServer(port,
			args.Length > 1 ? args[1] : "SE",
			args.Length > 2 ? args[2] : "1.4.7",
			args.Length > 3 ? args[3] : "https://example.com/update");
		server.Start();
		Console.WriteLine("GameServer listening on http://127.0.0.1:" + port);
		ManualResetEvent done = new ManualResetEvent(false);
		Console.CancelKeyPress += (s, e) => { e.Cancel = true; done.Set(); };
		new Thread(() => { while (Console.In.ReadLine() != null) { } done.Set(); }) { IsBackground = true }.Start();
		done.WaitOne();
		server.Stop();
	}
}
