using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The values are the leaderboard's ids.
/// </summary>
public enum PortraitName {
	Hero1 = 1,
	Hero2 = 2,
	Hero3 = 3
}

public class Portrait : MonoBehaviour {
	public PortraitName HeroName;
	public List<BeatMask> Masks;

	/// <summary>
	/// The index of the portrait with that name, or -1 when none has it.
	/// </summary>
	public static int GetIndexOf(ref List<Portrait> portraits, PortraitName name) {
		for (int i = 0; i < portraits.Count; i++) {
			if (portraits[i].HeroName == name)
				return i;
		}
		return -1;
	}

	/// <summary>
	/// A fresh face for a round: no mask has taken damage.
	/// </summary>
	public void Load() {
		for (int i = 0; i < Masks.Count; i++) {
			Masks[i].Damage = 0;
		}
	}

	public void PlayAtaka() {
		GetComponent<Animator>().Play("Ataka");
	}
}
