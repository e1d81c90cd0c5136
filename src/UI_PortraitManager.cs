using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The first portrait is selected until a portrait's button selects another.
/// </summary>
public class UI_PortraitManager : MonoBehaviour {
	public List<UI_PortraitItem> Portraits;

	int selected;

	public void SelectPortrait(int index) {
		selected = index;
	}

	public PortraitName GetSelectedPortrait() {
		return Portraits[selected].Portrait;
	}

	public string GetSelectedNickname() {
		return Portraits[selected].Nickname;
	}
}
