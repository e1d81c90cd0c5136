using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// The first weapon is selected until an unlocked item raises onSelected.
/// </summary>
public class UI_WeaponManager : MonoBehaviour {
	public List<UI_WeaponItem> Weapons;

	UI_WeaponItem selected;

	public WeaponName SelectedWeapon {
		get { return selected.Weapon; }
	}

	public bool IsWeaponLocked {
		get { return selected.isLocked; }
	}

	void Awake() {
		selected = Weapons[0];
		for (int i = 0; i < Weapons.Count; i++) {
			Weapons[i].onSelected += Weapon_onSelected;
		}
	}

	void Weapon_onSelected(object sender, EventArgs e) {
		selected = (UI_WeaponItem)sender;
	}
}
