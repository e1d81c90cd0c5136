/*
 * Fills the leaderboard items under EntriesParent with damage values once DB_LB reports that the
 * ranks are ready.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class UI_LeaderboardManager : MonoBehaviour {

	public GameObject EntriesParent;
	public List<UI_LeaderboardItem> Entries = new List<UI_LeaderboardItem>();

	// Use this for initialization
	void Start() {

		// Only direct children are collected, in hierarchy order.
		foreach (Transform child in EntriesParent.transform) {
			Entries.Add(child.GetComponent<UI_LeaderboardItem>());
		}
		// The handler is attached before GetRanks is called, so the ready event reaches it.
		DB_LB.Instance.onRanksReady += Instance_onRanksReady;
		DB_LB.Instance.GetRanks();
	}

	void Instance_onRanksReady(object sender, EventArgs e) {
		// Each item is matched to entries by portrait; if several entries share a portrait the
		// last one's damage is shown, and items with no match keep their text.
		for (int i = 0; i < Entries.Count; i++) {
			for (int j = 0; j < DB_LB.Instance.Leaderboard.Entries.Count; j++) {
				if (Entries[i].Portrait == DB_LB.Instance.Leaderboard.Entries[j].Portrait)
					Entries[i].SetDamage(DB_LB.Instance.Leaderboard.Entries[j].DamageTaken);
			}
		}
	}
}
