// Stand-in for the leaderboard's web script (PHP over MySQL) and its table, rows held in memory.
// A POST with method=set adds damagetaken to the row of that id, made on first use with the name
// sent; method=get answers every row as "id=ID/name=NAME/damagetaken=TOTAL/", rows joined by '|'.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using System.Web;

public static class LeaderboardServer {
	class Row {
		public string Name;
		public double DamageTaken;
	}

	static void Main(string[] args) {
		string prefix = args.Length > 0 ? args[0] : "http://localhost:8080/";
		Start(prefix);
		Console.WriteLine("Leaderboard stand-in listening on " + prefix);
		Thread.Sleep(Timeout.Infinite);
	}

	// Serves in the background until the listener is stopped.
	public static HttpListener Start(string prefix) {
		HttpListener listener = new HttpListener();
		listener.Prefixes.Add(prefix);
		listener.Start();
		SortedDictionary<int, Row> rows = new SortedDictionary<int, Row>();
		new Thread(() => {
			while (listener.IsListening) {
				HttpListenerContext context;
				try {
					context = listener.GetContext();
				}
				catch (HttpListenerException) {
					return;
				}
				string body = new StreamReader(context.Request.InputStream).ReadToEnd();
				byte[] answer = Encoding.UTF8.GetBytes(Answer(rows, HttpUtility.ParseQueryString(body)));
				context.Response.OutputStream.Write(answer, 0, answer.Length);
				context.Response.Close();
			}
		}) { IsBackground = true }.Start();
		return listener;
	}

	static string Answer(SortedDictionary<int, Row> rows, NameValueCollection form) {
		int id;
		double damage;
		if (form["method"] == "get")
			return string.Join("|", rows.Select(r => "id=" + r.Key + "/name=" + r.Value.Name + "/damagetaken=" + r.Value.DamageTaken.ToString(CultureInfo.InvariantCulture) + "/"));
		if (form["method"] != "set" || !int.TryParse(form["id"], out id)
			|| !double.TryParse(form["damagetaken"], NumberStyles.Float, CultureInfo.InvariantCulture, out damage))
			return "error: unknown request";
		if (!rows.ContainsKey(id))
			rows[id] = new Row { Name = form["name"] };
		rows[id].DamageTaken += damage;
		return "ok";
	}
}
