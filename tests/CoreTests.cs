/*
 * Tests of the data layer: DB_Core's key=value parsing and date text, Leaderboard's row parsing,
 * and each outcome DB_Connect raises. DB_Connect is tried against a local HTTP server, a host that
 * cannot resolve and a socket that never answers. Outcome drives a DB_Connect coroutine frame by
 * frame and hands back the last event's arguments. FreePrefix finds a free loopback port and is
 * shared with GameTests.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using UnityEngine;
using Xunit;

// The engine stand-in is one static player, so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class CoreTests {
	[Fact]
	public void DBCoreParsesFieldsAndFallsBackOnMissingKeys() {
		// Splitting on '/' gives six pieces: the two empty ones are expected to be skipped and
		// "when=" kept with an empty value, so there are 4 keys.
		Dictionary<string, string> row = DB_Core.ConvertDataToDictionary("id=2//name=Green/damagetaken=0.5/when=/");
		Assert.Equal(4, row.Count);
		Assert.Equal(2, DB_Core.GetKeyInt("id", row));
		Assert.Equal("Green", DB_Core.GetKeyString("name", row));
		Assert.Equal(0.5f, DB_Core.GetKeyFloat("damagetaken", row));
		Assert.Equal(-1, DB_Core.GetKeyInt("missing", row));
		Assert.Equal(-1f, DB_Core.GetKeyFloat("missing", row));
		Assert.Equal(string.Empty, DB_Core.GetKeyString("missing", row));
		Assert.Throws<IndexOutOfRangeException>(() => DB_Core.ConvertDataToDictionary("id"));
	}

	[Fact]
	public void DBCoreDatesUseTheMysqlFormatAndFallBackToNow() {
		DateTime date = new DateTime(2024, 3, 5, 17, 4, 9);
		string text = DB_Core.ConvertDateTimeToMysqlFormat(date);
		Assert.Equal("2024-03-05 17:04:09", text);
		Dictionary<string, string> row = new Dictionary<string, string> { { "at", text }, { "empty", "" }, { "bad", "soon" } };
		Assert.Equal(date, DB_Core.GetKeyDateTime("at", row));
		// Empty, unparseable and missing values are expected to fall back to the current UTC time;
		// the upper bound is read after the call, so it cannot precede the result.
		foreach (string key in new[] { "empty", "bad", "missing" })
			Assert.InRange(DB_Core.GetKeyDateTime(key, row), DateTime.UtcNow.AddMinutes(-1), DateTime.UtcNow);
	}

	[Fact]
	public void LeaderboardSkipsEmptyRowsAndMultipliesDamageBack() {
		// Server numbers have a dot, also where the device's locale uses a comma.
		CultureInfo culture = CultureInfo.CurrentCulture;
		CultureInfo.CurrentCulture = new CultureInfo("de-DE");
		try {
			Leaderboard board = new Leaderboard();
			board.UpdateFromDB("id=9/name=Old/damagetaken=1/");
			// The second update is expected to replace the first one's rows and to skip the empty
			// ones between '|'. Damage comes back times 100000, so 0.0005 gives 50 and 0.00042
			// gives 42.
			board.UpdateFromDB("id=2/name=Hero2/damagetaken=0.0005/||id=3/name=Hero3/damagetaken=0.00042/|");
			Assert.Equal(2, board.Entries.Count);
			Assert.Equal(PortraitName.Hero2, board.Entries[0].Portrait);
			Assert.Equal("Hero2", board.Entries[0].Name);
			Assert.Equal(50f, board.Entries[0].DamageTaken, 3);
			Assert.Equal(PortraitName.Hero3, board.Entries[1].Portrait);
			Assert.Equal(42f, board.Entries[1].DamageTaken, 3);
		}
		finally {
			CultureInfo.CurrentCulture = culture;
		}
	}

	// Runs DB_Connect's coroutine, game time advancing by step each frame, and gives what it raised.
	static WWWEventArgs Outcome(Func<DB_Connect, IEnumerator> call, float step, out bool success) {
		DB_Connect connect = new DB_Connect();
		WWWEventArgs result = null;
		bool succeeded = false;
		connect.onGetDataSuccess += (s, e) => { result = e; succeeded = true; };
		connect.onSendDataSuccess += (s, e) => { result = e; succeeded = true; };
		connect.onGetDataFailed += (s, e) => result = e;
		connect.onSendDataFailed += (s, e) => result = e;
		IEnumerator routine = call(connect);
		// Each MoveNext is a frame: the 10 ms sleep lets the request finish on its own thread
		// while Engine.Step advances game time by step.
		while (routine.MoveNext()) {
			Thread.Sleep(10);
			Engine.Step(step);
		}
		success = succeeded;
		return result;
	}

	internal static string FreePrefix() {
		// Port 0 makes the system pick a free port, which is released at once so the server can
		// bind it.
		TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
		probe.Start();
		int port = ((IPEndPoint)probe.LocalEndpoint).Port;
		probe.Stop();
		return "http://127.0.0.1:" + port + "/";
	}

	[Fact]
	public void DBConnectTellsSuccessErrorBodyUnresolvedHostAndTimeout() {
		string url = FreePrefix();
		HttpListener server = LeaderboardServer.Start(url);
		bool success;
		try {
			WWWEventArgs got = Outcome(c => c.GetData(url, new WWWForm()), 0.01f, out success);
			Assert.True(success);
			Assert.False(got.HasError);

			WWWEventArgs refused = Outcome(c => c.SendData(url, new WWWForm()), 0.01f, out success);
			Assert.False(success);
			Assert.Equal(WWWError.Other, refused.Error);
			Assert.Contains("error", refused.Data);
		}
		finally {
			server.Stop();
		}

		Assert.Equal(WWWError.NotResolved, Outcome(c => c.GetData("http://nohost.invalid/", new WWWForm()), 0.01f, out success).Error);

		// The listener is started but never accepts or answers, so no reply comes and DB_Connect
		// times out; the range allows for 0.3 s frames carrying the elapsed time past the timeout.
		TcpListener silent = new TcpListener(IPAddress.Loopback, 0);
		silent.Start();
		try {
			string silentURL = "http://127.0.0.1:" + ((IPEndPoint)silent.LocalEndpoint).Port + "/";
			WWWEventArgs timedOut = Outcome(c => c.SendData(silentURL, new WWWForm()), 0.3f, out success);
			Assert.Equal(WWWError.TimedOut, timedOut.Error);
			Assert.InRange(timedOut.TimeElapsed, 2.01f, 3f);
		}
		finally {
			silent.Stop();
		}
	}
}
