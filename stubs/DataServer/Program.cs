// Stand-in for the game's data server (GameManagerScript.serverUrl): the game posts forms with
// action=set_cag (keep `data` under `codedkey`) or action=get_cag (hand back the data kept under
// `codedkey`; an empty answer for an unknown key, which the game reads as a failed import).
// Usage: DataServer [prefix, default http://127.0.0.1:8765/] [file to keep the data in]
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Text.Json;
using System.Web;

public static class DataServer
{
	static void Main(string[] args)
	{
		run(args.Length > 0 ? args[0] : "http://127.0.0.1:8765/", args.Length > 1 ? args[1] : null);
	}

	/// <summary>Listens on the prefix and answers until the process ends; a file, if given, keeps the data.</summary>
	public static void run(string prefix, string file)
	{
		Dictionary<string, string> store = file != null && File.Exists(file)
			? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(file))
			: new Dictionary<string, string>();
		HttpListener listener = new HttpListener();
		listener.Prefixes.Add(prefix);
		listener.Start();
		Console.WriteLine("Data server listening on " + prefix);
		while (true)
		{
			HttpListenerContext ctx = listener.GetContext();
			string body;
			using (StreamReader reader = new StreamReader(ctx.Request.InputStream, Encoding.UTF8)) body = reader.ReadToEnd();
			var form = HttpUtility.ParseQueryString(body);
			var query = ctx.Request.QueryString;
			string action = form["action"] ?? query["action"], key = form["codedkey"] ?? query["codedkey"] ?? "";
			string answer = null;
			lock (store)
			{
				if (action == "set_cag")
				{
					store[key] = form["data"] ?? query["data"] ?? "";
					if (file != null) File.WriteAllText(file, JsonSerializer.Serialize(store));
					answer = "OK";
				}
				else if (action == "get_cag")
				{
					answer = store.TryGetValue(key, out string data) ? data : "";
				}
			}
			ctx.Response.StatusCode = answer != null ? 200 : 400;
			byte[] bytes = Encoding.UTF8.GetBytes(answer ?? "unknown action");
			ctx.Response.ContentType = "text/plain; charset=utf-8";
			ctx.Response.ContentLength64 = bytes.Length;
			ctx.Response.OutputStream.Write(bytes, 0, bytes.Length);
			ctx.Response.Close();
		}
	}
}
