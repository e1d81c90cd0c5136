/*
 * Runs the hero and weapon selection screens. It switches between the two panels and blocks play
 * during a closed vote or while the weapon is locked. On play it replaces any existing GamePrefs
 * with a fresh one from the prefab, fills it from the portrait and weapon managers and loads the
 * Gameplay scene.
 */
using UnityEngine;
using UnityEngine.UI;

public class UI_CharacterSelection : MonoBehaviour {
	public UI_PortraitManager PortraitManager;
	public UI_WeaponManager WeaponManager;
	public GameObject CharacterPanel;
	public GameObject WeaponPanel;
	public GameObject GamePrefsPrefab;

	public Image PlayButtonIncative;


	// Use this for initialization
	void Start() {
		SelectCharacterPanel(true);

		// Without a VoteTimer, the inactive play overlay keeps whatever state the scene gave it.
		if (VoteTimer.instance != null) {
			if (VoteTimer.instance.VotePeriod == VotePeriod.CloseVote) {
				PlayButtonIncative.gameObject.SetActive(true);
			}
			else {
				PlayButtonIncative.gameObject.SetActive(false);
			}
		}

	}
	/// <summary>
	/// True while the weapon panel is shown; NextScene uses it to decide whether to advance to the
	/// weapon panel or start the game.
	/// </summary>
	bool isWeaponScreen;
	void SelectCharacterPanel(bool isSelected) {
		CharacterPanel.SetActive(isSelected);
		WeaponPanel.SetActive(!isSelected);
		isWeaponScreen = !isSelected;
	}

	public void SelectCharacterPanel() {
		SelectCharacterPanel(true);
	}

	public void SelectWeaponPanel() {
		SelectCharacterPanel(false);
	}

	/// <summary>
	/// Uses the same checks as the overlay in Start: a closed vote or a locked weapon leaves the
	/// scene unchanged.
	/// </summary>
	public void StartGame() {
		if (VoteTimer.instance != null) {
			if (VoteTimer.instance.VotePeriod == VotePeriod.CloseVote) {
				return;
			}
		}
		if (WeaponManager.IsWeaponLocked) {
			return;
		}

		if (GamePrefs.instance != null) {
			Destroy(GamePrefs.instance);
			Destroy(GamePrefs.instance.gameObject);
			// Destroy waits for the frame's end, so the new prefs' Awake must find no instance.
			GamePrefs.instance = null;
		}
		// The new object's Awake registers it as GamePrefs.instance, which GameManager reads in
		// its own Awake in the gameplay scene.
		GamePrefs prefs = Instantiate(GamePrefsPrefab).GetComponent<GamePrefs>();
		prefs.HeroName = PortraitManager.GetSelectedPortrait();
		prefs.WeaponName = WeaponManager.SelectedWeapon;
		prefs.HeroNickname = PortraitManager.GetSelectedNickname();


		Application.LoadLevel("Gameplay");
	}

	public void NextScene() {
		if (isWeaponScreen) {
			StartGame();
		}
		else
			SelectCharacterPanel(false);
	}
}
