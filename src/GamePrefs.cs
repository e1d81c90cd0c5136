/*
 * Holds the chosen hero, weapon and nickname on an object that survives scene loads, so the
 * gameplay scene can read the choices made in the menu.
 */
using UnityEngine;

public class GamePrefs : MonoBehaviour {
	public static GamePrefs instance;
	public PortraitName HeroName;
	public WeaponName WeaponName;
	public string HeroNickname;

	void Awake() {
		DontDestroyOnLoad(this);
		if (instance == null) {
			instance = this;
		}
	}
}
