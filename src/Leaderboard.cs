/*
 * Turns a response in the DB_Core format into leaderboard entries, one for each non-empty row,
 * reading the id, name and damage from each row.
 */
using System.Collections.Generic;
using System;
using System.Linq;
using UnityEngine;

[System.Serializable]
public class Leaderboard {
	public List<Leaderboard_entry> Entries = new List<Leaderboard_entry> ();

	/// <summary>
	/// Rebuilds the entries from DB data.
	/// </summary>
	/// <param name="dbData">String DB data.</param>
	public void UpdateFromDB(string dbData) {
		Entries = new List<Leaderboard_entry>();

		// Rows are split on RowSeparator and empty ones are skipped, so a trailing separator adds
		// no entry.
		string[] rows = dbData.Split(DB_Core.RowSeparator);
		for (int i = 0; i < rows.Length; i++) {
			if (rows[i] == string.Empty)
				continue ;

			var valuesDict = DB_Core.ConvertDataToDictionary(rows[i]);

			Leaderboard_entry entry = new Leaderboard_entry();
			entry.Id = DB_Core.GetKeyInt("id", valuesDict);
			entry.Name = DB_Core.GetKeyString("name", valuesDict);
			// Damage is stored in the database scaled down by damageMultiplier and is multiplied
			// back here, so 0.00005 becomes 5.
			entry.DamageTaken = DB_Core.GetKeyFloat("damagetaken", valuesDict) * GameManager.damageMultiplier;
			// The portrait is the id cast to PortraitName, so database ids must match the enum's
			// values; a missing id gives -1.
			entry.Portrait = (PortraitName)entry.Id;

			Entries.Add(entry);
		}
	}
}



[System.Serializable]
public class Leaderboard_entry {
	public PortraitName Portrait;
	public float DamageTaken;

	public int Id;
	public string Name;

}
