using UnityEngine;
using System;
using System.Collections;

/// <summary>
/// The values are indexes into GameManager.Weapon_L and Weapon_R.
/// </summary>
public enum WeaponName {
	Weapon1 = 0,
	Weapon2 = 1
}

/// <summary>
/// One swing: onHit at the moment of impact, isPlaying until the swing ends.
/// </summary>
public class WeaponAnim : MonoBehaviour {
	public int Damage;
	public float HitTime = 0.1f;
	public float SwingTime = 0.25f;

	public bool isPlaying { get; private set; }

	public event EventHandler onHit;

	public void StartAnimation() {
		StartCoroutine(Swing());
	}

	IEnumerator Swing() {
		isPlaying = true;
		yield return new WaitForSeconds(HitTime);
		if (onHit != null)
			onHit(this, EventArgs.Empty);
		yield return new WaitForSeconds(SwingTime - HitTime);
		isPlaying = false;
	}
}
