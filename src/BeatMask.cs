using UnityEngine;

public enum HitMaskSide {
	Left,
	Right
}

/// <summary>
/// A side of the face that counts the damage it takes.
/// </summary>
public class BeatMask : HitMask {
	public int Damage;

	public void TakeDamage(int damage) {
		Damage += damage;
	}
}
