/*
 * Colours the hero and weapon tab labels, so the chosen menu's texts use ActiveColor and the other
 * menu's texts use InactiveColor.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class UI_MenuSelection : MonoBehaviour {

	public Color ActiveColor;
	public Color InactiveColor;

	public List<Text> ChooseHeroText;
	public List<Text> ChooseWeaponText;


	public void OnChooseHeroMenu() {
		UpdateTexts(true);
	}

	public void OnChooseWeaponMenu() {
		UpdateTexts(false);
	}

	/// <summary>
	/// Both lists are repainted on every call, so one group is active afterwards; empty lists are
	/// simply skipped.
	/// </summary>
	void UpdateTexts(bool isHeroMenu) {
		for (int i = 0; i < ChooseHeroText.Count; i++) {
			ChooseHeroText[i].color = isHeroMenu ? ActiveColor : InactiveColor;
		}
		for (int i = 0; i < ChooseWeaponText.Count; i++) {
			ChooseWeaponText[i].color = !isHeroMenu ? ActiveColor : InactiveColor;
		}
	}
}
