// Stand-in for the game's online server (accounts, high scores, progress, billing, adverts):
// plain HTTP on loopback, form-urlencoded requests, JSON answers; kept in memory and, when a
// data file is given, in that file too.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Threading;
using System.Web;

public static class GameServer
{
	public static bool paid;

	class Account { public string name, password, email, referral, id, full_name = ""; }

	class Store
	{
		public List<Account> accounts = new List<Account>();
		public Dictionary<string, long> scores = new Dictionary<string, long>();
		public Dictionary<string, string> progress = new Dictionary<string, string>();
	}

	const string image = "banner.png";
	static readonly byte[] png = Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAAC0lEQVR42mNgAAIAAAUAAen63NgAAAAASUVORK5CYII=");
	static readonly JsonSerializerOptions json = new JsonSerializerOptions { IncludeFields = true, Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };

	public static void Main(string[] args)
	{
		string port = args.Length > 0 ? args[0] : Environment.GetEnvironmentVariable("GAME_SERVER_PORT") ?? "8080";
		string file = args.Length > 1 ? args[1] : Environment.GetEnvironmentVariable("GAME_SERVER_DATA");
		HttpListener listener = Start(int.Parse(port), file);
		Console.WriteLine("GameServer listening on " + listener.Prefixes.First());
		Thread.Sleep(Timeout.Infinite);
	}

	public static HttpListener Start(int port)
	{
		return Start(port, null);
	}

	static HttpListener Start(int port, string file)
	{
		string url = "http://localhost:" + port + "/";
		Store store = file != null && File.Exists(file) ? JsonSerializer.Deserialize<Store>(File.ReadAllText(file), json) : new Store();
		HttpListener listener = new HttpListener();
		listener.Prefixes.Add(url);
		listener.Start();
		Thread thread = new Thread(() => {
			while (true)
			{
				HttpListenerContext ctx;
				try { ctx = listener.GetContext(); } catch { return; }
				try { Serve(ctx, store, url, file); }
				catch (Exception e) { Console.WriteLine("GameServer: " + e.Message); }
				finally { ctx.Response.Close(); }
			}
		});
		thread.IsBackground = true;
		thread.Start();
		return listener;
	}

	static object Fail(string status, string message)
	{
		return new { status = status, message = message };
	}

	static void Serve(HttpListenerContext ctx, Store store, string url, string file)
	{
		HttpListenerRequest req = ctx.Request;
		var f = HttpUtility.ParseQueryString(new StreamReader(req.InputStream, Encoding.UTF8).ReadToEnd());
		string route = req.HttpMethod + " " + req.Url.AbsolutePath.Trim('/');
		Account user = store.accounts.Find(a => a.id == f["user_id"]);
		object answer = null;
		bool changed = false;
		if (route == "GET ads/" + image)
		{
			ctx.Response.ContentType = "image/png";
			ctx.Response.OutputStream.Write(png, 0, png.Length);
			return;
		}
		if (user == null && route is "POST score" or "POST progress/load" or "POST progress/save" or "POST purchase")
			answer = Fail("103", "Unknown user");
		else switch (route)
		{
			case "POST login":
				Account found = store.accounts.Find(a => a.name == f["username"] && a.password == f["password"]);
				answer = found != null ? new { status = "100", user_id = found.id } : Fail("101", "Wrong username or password");
				break;
			case "POST register":
				string name = f["username"] ?? "", password = f["password"] ?? "";
				if (name == "" || password == "")
					answer = Fail("102", "Username and password are required");
				else if (store.accounts.Exists(a => a.name == name))
					answer = Fail("102", "Username already taken");
				else
				{
					store.accounts.Add(new Account { name = name, password = password, email = f["email"] ?? "", referral = f["referral"] ?? "", id = (store.accounts.Count + 1).ToString() });
					answer = new { status = "100" };
					changed = true;
				}
				break;
			case "GET scores":
				answer = store.scores.OrderByDescending(s => s.Value).Take(10).Select(s => {
					Account a = store.accounts.Find(x => x.id == s.Key);
					return new { username = a.name, full_name = a.full_name, highscore = s.Value };
				}).ToList();
				break;
			case "POST score":
				long score;
				long.TryParse(f["score"], out score);
				long best;
				if (!store.scores.TryGetValue(user.id, out best) || score > best)
					store.scores[user.id] = score;
				answer = new { status = "100" };
				changed = true;
				break;
			case "POST progress/load":
				string data;
				answer = new { data = store.progress.TryGetValue(user.id, out data) ? data : "" };
				break;
			case "POST progress/save":
				store.progress[user.id] = f["data"] ?? "";
				answer = new { status = "100" };
				changed = true;
				break;
			// This stub never charges anything, and the static paid flag alone decides whether the
			// purchase succeeds.
			case "POST purchase":
				answer = paid ? new { is_transaction_created = "y", message = f["description"] + " paid" }
					: new { is_transaction_created = "n", message = "Payment not made,Billing is unavailable" };
				break;
			case "GET ads":
				answer = new { path = url + "ads", image = image };
				break;
		}
		if (answer == null)
		{
			ctx.Response.StatusCode = 404;
			return;
		}
		if (changed && file != null)
			File.WriteAllText(file, JsonSerializer.Serialize(store, json));
		byte[] body = Encoding.UTF8.GetBytes(JsonSerializer.Serialize(answer, json));
		ctx.Response.ContentType = "application/json";
		ctx.Response.OutputStream.Write(body, 0, body.Length);
	}
}
