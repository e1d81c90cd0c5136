/*
 * Checks scene names, texts, components, saved prefs and the ad count after stepped frames and
 * presses on named objects. xUnit builds a new instance for each test, so the constructor's
 * Engine.Reset and a fresh temp prefs file give every test a clean start, and Dispose deletes that
 * file. Frames step fixed game time. Where a real HTTP request must finish, Frames also sleeps so
 * the background thread can complete between frames.
 */
using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Net;
using System.Threading;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.UI;
using Xunit;

// Plays the example's scenes as a player would, through the engine stand-in's input.
public class GameTests : IDisposable {
	readonly string prefsFile = Path.GetTempFileName();

	public GameTests() {
		Engine.Reset();
		PlayerPrefs.FilePath = prefsFile;
	}

	public void Dispose() {
		File.Delete(prefsFile);
	}

	// Nothing listens on port 9 of this machine, so without a server the leaderboard's calls fail.
	static void Load(VotePeriod vote = VotePeriod.OpenVote, string url = "http://127.0.0.1:9/") {
		Player.AddScenes(url, vote);
		Application.LoadLevel("Loading");
		Frames(0.2f);
	}

	/// <summary>
	/// Runs about seconds/step frames of fixed game time; realTime also sleeps each step so HTTP
	/// requests can complete.
	/// </summary>
	static void Frames(float seconds, float step = 0.05f, bool realTime = false) {
		for (float t = 0; t < seconds; t += step) {
			if (realTime)
				Thread.Sleep((int)(step * 1000));
			Engine.Step(step);
		}
	}

	static void Click(string name, bool touch = false) {
		Player.Press(name, touch);
		// One frame after the press lets its effects, such as a scene load, take hold before the
		// caller checks.
		Engine.Step(0.05f);
	}

	static string TextOf(string name) {
		return Player.Find(name).GetComponent<Text>().text;
	}

	static void ToGameplay(string hero = "Hero1") {
		// The first Next is expected to switch to the weapons tab and the second to start play.
		Click(hero);
		Click("Next");
		Click("Next");
	}

	// The countdown, then the whole round.
	static void PlayRound() {
		// 3.3 s outlasts the countdown, one hit per mask gives the 10 damage later tests expect,
		// and 10.1 s outlasts the round.
		Frames(3.3f);
		Click("MaskLeft");
		Click("MaskRight");
		Frames(10.1f);
	}

	[Fact]
	public void LoadingMovesToTheMenuAndTheSoundIsMutedInGameplayOnly() {
		Load();
		Assert.Equal("MainMenu", Application.loadedLevelName);
		AudioSource sound = Player.Find("BackgroundSound").GetComponent<AudioSource>();
		Assert.False(sound.mute);
		ToGameplay();
		Assert.Equal("Gameplay", Application.loadedLevelName);
		Assert.True(sound.mute);
		PlayRound();
		Click("Menu");
		Assert.Equal("MainMenu", Application.loadedLevelName);
		// The same AudioSource is expected back in the menu, unmuted again.
		Assert.Same(sound, Player.Find("BackgroundSound").GetComponent<AudioSource>());
		Assert.False(sound.mute);
	}

	[Fact]
	public void TheChosenHeroAndUnlockedWeaponAreCarriedIntoGameplay() {
		// 0.04 × 100000 = 4000 damage, above Weapon2's 3125 need, so Weapon2 is expected to be
		// usable and SelectedWeapon to become 1.
		PlayerPrefs.SetFloat("damage", 0.04f);
		Load();
		Click("Hero3");
		Click("Next");
		Assert.Null(Player.Find("CharacterPanel"));
		Click("Weapon2");
		// Play pressed twice in one frame: the second press replaces the first one's prefs.
		Button play = Player.Find("Play").GetComponent<Button>();
		play.onClick.Invoke();
		play.onClick.Invoke();
		Engine.Step(0.05f);
		Assert.Equal("Gameplay", Application.loadedLevelName);
		Assert.NotNull(Player.Find("Portrait3"));
		Assert.Null(Player.Find("Portrait1"));
		Assert.Null(Player.Find("Portrait2"));
		Assert.Equal("Hit Blue fast!", TextOf("HitFastText"));
		Assert.Equal(1, GameManager.Instance.SelectedWeapon);
	}

	[Fact]
	public void TheTabsColourTheirTexts() {
		Load();
		Click("Weapons");
		Assert.NotNull(Player.Find("WeaponPanel"));
		Assert.Null(Player.Find("CharacterPanel"));
		Assert.Equal(new Color(1, 1, 1), Player.Find("Weapons").GetComponent<Text>().color);
		Assert.Equal(new Color(0.5f, 0.5f, 0.5f), Player.Find("Heroes").GetComponent<Text>().color);
		Click("Heroes");
		Assert.NotNull(Player.Find("CharacterPanel"));
		Assert.Equal(new Color(1, 1, 1), Player.Find("Heroes").GetComponent<Text>().color);
		Assert.Equal(new Color(0.5f, 0.5f, 0.5f), Player.Find("Weapons").GetComponent<Text>().color);
	}

	[Fact]
	public void PlayDoesNothingInAClosedVoteOrWithALockedWeapon() {
		Load(VotePeriod.CloseVote);
		Assert.NotNull(Player.Find("PlayInactive"));
		Click("Next");
		Click("Next");
		Assert.Equal("MainMenu", Application.loadedLevelName);

		// A second load within one test needs its own reset, because the constructor's reset runs
		// only once.
		Engine.Reset();
		Load();
		Assert.Null(Player.Find("PlayInactive"));
		Click("Weapons");
		// Locked by hand, so the check does not depend on saved damage.
		Player.Find("Weapon1").GetComponent<UI_WeaponItem>().isLocked = true;
		Click("Play");
		Assert.Equal("MainMenu", Application.loadedLevelName);
	}

	[Fact]
	public void SavedDamageExactlyAtTheThresholdKeepsTheWeaponLocked() {
		// 0.03125 × 100000 = 3125, exactly the need, and the weapon is expected to stay locked, so
		// unlocking takes strictly more.
		PlayerPrefs.SetFloat("damage", 0.03125f);
		Load();
		Click("Weapons");
		Assert.False(Player.Find("Weapon2").GetComponent<Button>().interactable);
		Assert.Equal("3125", TextOf("NeedDamage2"));
		Assert.Equal("you have done 3125", TextOf("DamageDone2"));
		Assert.Null(Player.Find("UnlockPanel1"));
		Click("Weapon2");
		Click("Next");
		Assert.Equal(0, GameManager.Instance.SelectedWeapon);
	}

	[Fact]
	public void ARoundCountsHitsUntilTimeIsUpAndRestartsFresh() {
		Load();
		ToGameplay();
		BeatMask left = Player.Find("MaskLeft").GetComponent<BeatMask>(), right = Player.Find("MaskRight").GetComponent<BeatMask>();
		// A hit during the countdown is expected to count for nothing.
		Click("MaskLeft");
		Frames(2.9f);
		Assert.Equal(0, left.Damage);
		Assert.NotNull(Player.Find("CountdownPanel"));

		Frames(0.4f);
		Assert.Null(Player.Find("CountdownPanel"));
		Click("MaskLeft");
		Click("MaskLeft");
		Click("MaskRight", true);
		Frames(0.5f);
		Assert.Equal(5, left.Damage);
		Assert.Equal(5, right.Damage);
		Assert.Equal("10", TextOf("DamageText"));
		// About a second into a round of about ten, the fill is expected to be near a tenth.
		Assert.InRange(Player.Find("TimerImage").GetComponent<Image>().fillAmount, 0.05f, 0.1f);

		Frames(10);
		Assert.Null(Player.Find("HideElementsOnEnd"));
		Assert.NotNull(Player.Find("EndLevelMenu"));
		PlayerPrefs.FilePath = prefsFile;
		Assert.Equal(1, PlayerPrefs.GetInt("playedgames"));
		// Damage is saved divided by damageMultiplier, so the round's 10 is stored as 0.0001.
		Assert.Equal(10, PlayerPrefs.GetFloat("damage") * GameManager.damageMultiplier, 3);

		Click("Restart");
		Assert.Equal(0, left.Damage);
		Frames(3.3f);
		Assert.Null(Player.Find("EndLevelMenu"));
		Assert.Equal("00", TextOf("DamageText"));
	}

	[Fact]
	public void AnAdFollowsEveryThirdRound() {
		Load();
		ToGameplay();
		int shown = Advertisement.shownCount;
		for (int round = 1; round <= 3; round++) {
			if (round > 1)
				Click("Restart");
			PlayRound();
			// Only the third round's end is expected to raise the ad count, within the 0.6 s after
			// it.
			Frames(0.6f);
			Assert.Equal(round == 3 ? shown + 1 : shown, Advertisement.shownCount);
		}
	}

	[Fact]
	public void ShareOpensTheSharerAndExitEndsTheRun() {
		Load();
		TextWriter console = Console.Out;
		StringWriter output = new StringWriter();
		Console.SetOut(output);
		Stopwatch clock = Stopwatch.StartNew();
		try {
			// Exit is expected to end the run: the time limit and the missing name show that the
			// commands after it did not run.
			Player.Run(new StringReader("click Share\nclick Exit\nwait 20\nshow\n"));
		}
		finally {
			Console.SetOut(console);
		}
		Assert.True(clock.Elapsed.TotalSeconds < 10);
		Assert.Contains("OpenURL https://www.facebook.com/sharer/sharer.php?u=https://play.google.com/store/apps/details?id=com.ixtedor.truepoll", output.ToString());
		Assert.DoesNotContain("Exit", output.ToString());
	}

	[Fact]
	public void ARoundsDamageReachesTheLeaderboardInAnOpenVoteOnly() {
		string url = CoreTests.FreePrefix();
		HttpListener server = LeaderboardServer.Start(url);
		// The damage is sent with a dot, also where the device's locale uses a comma.
		CultureInfo culture = CultureInfo.CurrentCulture;
		CultureInfo.CurrentCulture = new CultureInfo("de-DE");
		try {
			Load(VotePeriod.OpenVote, url);
			for (int round = 1; round <= 3; round++) {
				ToGameplay("Hero2");
				if (round == 3)
					VoteTimer.instance.VotePeriod = VotePeriod.CloseVote;
				PlayRound();
				// Past DB_Connect's timeout, so the send has ended.
				Frames(2.1f, 0.01f, true);
				bool ready = false;
				// Subscribed before Menu so the event is not missed; up to 500 real 10 ms frames,
				// about five seconds, wait for it.
				DB_LB.Instance.onRanksReady += (s, e) => ready = true;
				Click("Menu");
				for (int i = 0; i < 500 && !ready; i++)
					Frames(0.01f, 0.01f, true);
				Assert.True(ready);
				Assert.Equal(round == 1 ? "10" : "20", TextOf("RankGreen"));
				Assert.Equal("0", TextOf("RankRed"));
			}
		}
		finally {
			server.Stop();
			CultureInfo.CurrentCulture = culture;
		}
	}
}
