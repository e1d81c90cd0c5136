/*
 * Runs one timed round. It loads the hero and weapon chosen in GamePrefs and starts a countdown,
 * then times the round while clicks on the hero's masks swing the selected weapon and each landed
 * hit adds damage. When time runs out, it shows the end menu, uploads the round's damage during an
 * open vote, adds it to the lifetime total in PlayerPrefs and shows an ad every third game. Damage
 * is kept internally divided by damageMultiplier and read back through TotalDamage.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.Advertisements;

public class GameManager : MonoBehaviour {
	public static GameManager Instance;

	[Header("UI")]
	public Image TimerImage;
	public Text DamageText;
	public Text HitFastText;
	public GameObject HideElementsOnEnd;

	float TimeStarted;

	[Header("Weapons")]
	public int SelectedWeapon;
	public List<WeaponAnim> Weapon_L;

	public List<WeaponAnim> Weapon_R;

	[Header("Portraits")]
	public int SelectedPortrait;
	public List<Portrait>  Portraits;

	public EndLevelMenu EndMenu;
	public CountdownPanel CountDownPanel;

	[Header("PrepairBuild")]
	public bool OptimizeScene;

	/// <summary>
	/// Reading TimeLeft after the round has run out ends the game as a side effect and returns 0;
	/// EndGame clears IsGameRunning, so Update stops reading it.
	/// </summary>
	public float TimeLeft {
		get {
			if (Time.timeSinceLevelLoad - TimeStarted > TimePerLevel) {
				OnTimeIsUp();
				return 0;
			}
			return TimePerLevel - Time.timeSinceLevelLoad + TimeStarted; 
		}
	}

	public float TimePerLevel = 10;
	public bool IsGameRunning { get; private set; }

	BeatMask lastHitRightBeatMask;
	BeatMask lastHitLeftBeatMask;


	/// <summary>
	/// Damage is stored divided by this factor and multiplied back for display, so a hit of 5 adds
	/// 0.00005 to totalDamage and 5 to TotalDamage.
	/// </summary>
	public static int damageMultiplier = 100000;
	[HideInInspector]
	public float TotalDamage {
		get {
			return totalDamage * damageMultiplier;
		}
	}
	float totalDamage { get; set; }

	void Awake() {
		if (Instance == null) {
			Instance = this;
		}
		HideAllPortraits();

		if (GamePrefs.instance != null) {
			// SelectedWeapon is the WeaponName value cast to int and indexes both weapon lists, so
			// the order of those lists must follow that enum.
			SelectedPortrait = Portrait.GetIndexOf(ref Portraits, GamePrefs.instance.HeroName);
			SelectedWeapon = (int)GamePrefs.instance.WeaponName;
			HitFastText.text = "Hit " + GamePrefs.instance.HeroNickname + " fast!";
		}

		// Only the selected weapon pair is wired, so hits from any other weapon are never counted.
		Weapon_L[SelectedWeapon].onHit += WeaponL_onHit;
		Weapon_R[SelectedWeapon].onHit += WeaponR_onHit;

		Portraits[SelectedPortrait].gameObject.SetActive(true);
		Portraits[SelectedPortrait].Load();
		EndMenu.Show(false);
		Resources.UnloadUnusedAssets();
	}

	void Start() {
		// Clicks on the selected portrait's masks go to Mask_onClick, which starts the weapon
		// swing.
		for (int i = 0; i < Portraits[SelectedPortrait].Masks.Count; i++) {
			Portraits[SelectedPortrait].Masks[i].onClick += Mask_onClick;
		}
		
		if (Application.isPlaying)
			CountDownPanel.onCountdownEnd += CountDownPanel_onCountdownEnd;

		RestartGame();
	}

	void CountDownPanel_onCountdownEnd(object sender, System.EventArgs e) {
		CountDownPanel.gameObject.SetActive(false);
		StartGame();
	}

	/// <summary>
	/// Starts the countdown; its end event calls StartGame, which resets the timer and the damage.
	/// </summary>
	public void RestartGame() {
		CountDownPanel.StartCountdown();
		Portraits[SelectedPortrait].Load(); 
		Portraits[SelectedPortrait].PlayAtaka();
	}


	void StartGame() {
		EndMenu.Show(false);
		TimeStarted = Time.timeSinceLevelLoad;
		IsGameRunning = true;
		HideElementsOnEnd.SetActive(true);
		totalDamage = 0;

		// Counts the games started; EndGame reads this count to decide when to show an ad.
		if (PlayerPrefs.HasKey("playedgames"))
			PlayerPrefs.SetInt("playedgames", PlayerPrefs.GetInt("playedgames") + 1);
		else
			PlayerPrefs.SetInt("playedgames", 1);
	}





	/// <summary>
	/// Damage goes first to the mask remembered when this weapon's swing began, then to the round
	/// total.
	/// </summary>
	void WeaponR_onHit(object sender, System.EventArgs e) {
		lastHitRightBeatMask.TakeDamage(Weapon_R[SelectedWeapon].Damage);
		AddDamage(Weapon_R[SelectedWeapon].Damage);
	}

	void WeaponL_onHit(object sender, System.EventArgs e) {
		lastHitLeftBeatMask.TakeDamage(Weapon_L[SelectedWeapon].Damage);
		AddDamage(Weapon_L[SelectedWeapon].Damage);
	}

	void AddDamage(int damage) {
		totalDamage += (float)damage / damageMultiplier;
		// Once display damage passes 30, the hint text switches to the crash warning.
		if (TotalDamage > 30f && GamePrefs.instance != null) {
			HitFastText.text = GamePrefs.instance.HeroNickname + " is about to crash!";
		}
	}

	void Mask_onClick(object sender, HitMaskEventArgs e) {
		var beatmask = sender as BeatMask;
		if (e.MaskPos == HitMaskSide.Left) {
			// A click is ignored while that side's weapon is still animating, so each swing hits
			// only the mask that was clicked when it started.
			if (!Weapon_L[SelectedWeapon].isPlaying) {
				lastHitLeftBeatMask = beatmask;
				Weapon_L[SelectedWeapon].transform.position = e.HitPosition;
				Weapon_L[SelectedWeapon].StartAnimation();
			}
		}
		else if (e.MaskPos == HitMaskSide.Right) {
			if (!Weapon_R[SelectedWeapon].isPlaying) {
				lastHitRightBeatMask = beatmask;
				Weapon_R[SelectedWeapon].transform.position = e.HitPosition;
				Weapon_R[SelectedWeapon].StartAnimation();
			}
		}
	}

	void HideAllPortraits() {
		for (int i = 0; i < Portraits.Count; i++) {
			Portraits[i].gameObject.SetActive(false);
		}
	}


	// Update is called once per frame
	void Update() {
		if (Application.isPlaying && IsGameRunning) {
			UpdateUI();
		}
	}

	void UpdateUI() {
		// The fill grows from 0 to 1 over the round; with a 10 s level and 4 s elapsed, TimeLeft
		// is 6 and the fill is 0.4.
		TimerImage.fillAmount = 1f - TimeLeft / TimePerLevel;

		// The 00 format rounds to a whole number shown with at least two digits, so 7.4 appears as
		// 07.
		DamageText.text = TotalDamage.ToString("00");
	}

	void OnTimeIsUp() {
		EndGame();
	}

	void EndGame() {
		IsGameRunning = false;
		HideElementsOnEnd.SetActive(false);
		EndMenu.Show(true);
		// The scaled-down totalDamage is uploaded, which is the scale that Leaderboard multiplies
		// back.
		if (VoteTimer.instance != null && VoteTimer.instance.VotePeriod == VotePeriod.OpenVote) {
			DB_LB.Instance.UpdateHero(Portraits[SelectedPortrait].HeroName, totalDamage);
		}

		if (PlayerPrefs.HasKey("damage"))
			PlayerPrefs.SetFloat("damage", PlayerPrefs.GetFloat("damage") + totalDamage);
		else
			PlayerPrefs.SetFloat("damage", totalDamage);

		PlayerPrefs.Save();

		// Ads follow games 3, 6, 9 and so on, using the count kept by StartGame.
		if (PlayerPrefs.GetInt("playedgames") % 3 == 0)
			StartCoroutine(ShowAd());
	}

	IEnumerator ShowAd() {
		// Waits half a second of game time before checking whether an ad is ready.
		yield return new WaitForSeconds(0.5f);
		if (Advertisement.IsReady(null)) {
			Advertisement.Show();
		}
	}

	/// <summary>
	/// Removes the chosen prefs along with this scene, so a return to the menu builds a fresh
	/// GamePrefs.
	/// </summary>
	void OnDestroy() {
		if (GamePrefs.instance != null) {
			Destroy(GamePrefs.instance);
			Destroy(GamePrefs.instance.gameObject);
		}
	}

}
