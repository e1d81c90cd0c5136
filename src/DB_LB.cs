using UnityEngine;
using System;
using System.Globalization;

public enum WWWError {
	NoError,
	NotResolved,
	TimedOut,
	Other
}

/// <summary>
/// The leaderboard's data through the web script at URL. The first instance becomes the static one.
/// </summary>
public class DB_LB : MonoBehaviour {
	public static DB_LB Instance;
	public string URL;
	public Leaderboard Leaderboard = new Leaderboard();

	public event EventHandler onRanksReady;

	void Awake() {
		if (Instance == null) {
			Instance = this;
		}
		DontDestroyOnLoad(this);
	}

	public void GetRanks() {
		DB_Connect connect = new DB_Connect();
		connect.onGetDataSuccess += Connect_onGetDataSuccess;
		StartCoroutine(connect.GetData(URL, new WWWForm()));
	}

	void Connect_onGetDataSuccess(object sender, WWWEventArgs e) {
		Leaderboard.UpdateFromDB(e.Data);
		if (onRanksReady != null)
			onRanksReady(this, EventArgs.Empty);
	}

	/// <summary>
	/// Adds the damage, scaled down as GameManager keeps it, to the hero's row.
	/// </summary>
	public void UpdateHero(PortraitName hero, float damage) {
		WWWForm form = new WWWForm();
		form.AddField("id", ((int)hero).ToString());
		form.AddField("name", hero.ToString());
		form.AddField("damagetaken", damage.ToString(CultureInfo.InvariantCulture));
		StartCoroutine(new DB_Connect().SendData(URL, form));
	}
}
