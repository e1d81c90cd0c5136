// The host's part, in place of the Unity player: builds the scenes in code and passes a player's
// commands (click NAME, touch NAME, wait SECONDS, show, quit) to the engine stand-in.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static class Player {
	static readonly string[] Nicknames = { "Red", "Green", "Blue" };

	// Arguments: the leaderboard's URL, the PlayerPrefs file, "closed" for a closed vote.
	static void Main(string[] args) {
		PlayerPrefs.FilePath = args.Length > 1 ? args[1] : "PlayerPrefs.txt";
		AddScenes(args.Length > 0 ? args[0] : "http://localhost:8080/", args.Length > 2 && args[2] == "closed" ? VotePeriod.CloseVote : VotePeriod.OpenVote);
		Application.LoadLevel("Loading");
		Run(Console.In);
	}

	// Frames run by the real clock while the commands are read.
	public static void Run(TextReader input) {
		Stopwatch clock = Stopwatch.StartNew();
		double last = 0;
		Action frame = () => {
			Thread.Sleep(10);
			double now = clock.Elapsed.TotalSeconds;
			Engine.Step((float)(now - last));
			last = now;
		};
		Task<string> line = Task.Run(() => input.ReadLine());
		while (!Application.hasQuit) {
			if (!line.IsCompleted) {
				frame();
				continue;
			}
			if (line.Result == null || line.Result == "quit")
				return;
			string[] command = line.Result.Split(new[] { ' ' }, 2);
			if (command[0] == "click" || command[0] == "touch") {
				Press(command[1], command[0] == "touch");
				frame();
			}
			else if (command[0] == "wait") {
				double end = clock.Elapsed.TotalSeconds + double.Parse(command[1], CultureInfo.InvariantCulture);
				while (clock.Elapsed.TotalSeconds < end && !Application.hasQuit)
					frame();
			}
			else if (command[0] == "show")
				Console.Write(Show());
			line = Task.Run(() => input.ReadLine());
		}
	}

	public static GameObject Find(string name) {
		return Engine.Objects.FirstOrDefault(o => o.name == name && o.activeInHierarchy);
	}

	// A press at the centre of the live object of that name, in the next frame.
	public static void Press(string name, bool touch) {
		GameObject target = Find(name);
		if (target == null)
			Console.WriteLine("No live object " + name);
		else
			Input.Press(target.transform.position, touch);
	}

	// The stand-in for a screen: each live object with its text, fill or button state.
	public static string Show() {
		StringBuilder screen = new StringBuilder();
		foreach (GameObject o in Engine.Objects.Where(o => o.activeInHierarchy)) {
			Text text = o.GetComponent<Text>();
			Image image = o.GetComponent<Image>();
			Button button = o.GetComponent<Button>();
			screen.Append(o.name);
			if (text != null)
				screen.Append(" \"" + text.text + "\"");
			if (button != null)
				screen.Append(button.interactable ? " [button]" : " [button, disabled]");
			else if (image != null)
				screen.Append(" fill " + image.fillAmount.ToString("0.00"));
			screen.AppendLine();
		}
		return screen.ToString();
	}

	public static void AddScenes(string leaderboardURL, VotePeriod votePeriod) {
		Engine.AddScene("Loading", () => Loading(leaderboardURL, votePeriod));
		Engine.AddScene("MainMenu", MainMenu);
		Engine.AddScene("Gameplay", Gameplay);
	}

	static GameObject Make(string name, GameObject parent = null, float x = 0, float y = 0, float width = 0, float height = 0) {
		GameObject o = new GameObject(name);
		if (parent != null)
			o.transform.SetParent(parent.transform);
		o.transform.position = new Vector2(x, y);
		o.GetComponent<RectTransform>().sizeDelta = new Vector2(width, height);
		return o;
	}

	static Text Label(string name, GameObject parent, float x, float y, string text = "") {
		Text label = Make(name, parent, x, y, 120, 30).AddComponent<Text>();
		label.text = text;
		return label;
	}

	static Button MakeButton(string name, GameObject parent, float x, float y, Action onClick) {
		Button button = Label(name, parent, x, y, name).gameObject.AddComponent<Button>();
		button.onClick.AddListener(onClick);
		return button;
	}

	static void Loading(string leaderboardURL, VotePeriod votePeriod) {
		GameObject sound = Make("BackgroundSound");
		sound.AddComponent<AudioSource>();
		sound.AddComponent<BackgroundSound>();
		Make("DB_Core").AddComponent<DB_Core>();
		Make("DB_LB").AddComponent<DB_LB>().URL = leaderboardURL;
		Make("VoteTimer").AddComponent<VoteTimer>().VotePeriod = votePeriod;
		UnityEngine.Object.DontDestroyOnLoad(Make("EventSystem").AddComponent<EventSystem>());
		Make("ChangeSceneOnLoad").AddComponent<ChangeSceneOnLoad>();
	}

	static void MainMenu() {
		UI_CharacterSelection selection = null;
		GameObject characterPanel = Make("CharacterPanel");
		UI_PortraitManager portraits = Make("UI_PortraitManager").AddComponent<UI_PortraitManager>();
		portraits.Portraits = new List<UI_PortraitItem>();
		for (int i = 0; i < 3; i++) {
			int index = i;
			UI_PortraitItem item = MakeButton("Hero" + (i + 1), characterPanel, 200 + 200 * i, 400, () => portraits.SelectPortrait(index)).gameObject.AddComponent<UI_PortraitItem>();
			item.Portrait = (PortraitName)(i + 1);
			item.Nickname = Nicknames[i];
			item.NicknameText = item.GetComponent<Text>();
			portraits.Portraits.Add(item);
		}

		// Made before UI_CharacterSelection, so the items start before it hides their panel.
		GameObject weaponPanel = Make("WeaponPanel");
		UI_WeaponManager weapons = Make("UI_WeaponManager").AddComponent<UI_WeaponManager>();
		weapons.Weapons = new List<UI_WeaponItem>();
		for (int i = 0; i < 2; i++) {
			UI_WeaponItem item = null;
			float x = 250 + 300 * i;
			item = MakeButton("Weapon" + (i + 1), weaponPanel, x, 400, () => item.OnClick()).gameObject.AddComponent<UI_WeaponItem>();
			item.Weapon = (WeaponName)i;
			item.DamageNeedToUnlock = i == 0 ? 0 : 3125;
			item.UnlockPanel = Make("UnlockPanel" + (i + 1), item.gameObject);
			item.NeedDamageText = Label("NeedDamage" + (i + 1), item.UnlockPanel, x, 340);
			item.DamageDoneText = Label("DamageDone" + (i + 1), item.UnlockPanel, x, 300);
			weapons.Weapons.Add(item);
		}

		UI_MenuSelection tabs = Make("UI_MenuSelection").AddComponent<UI_MenuSelection>();
		tabs.ActiveColor = new Color(1, 1, 1);
		tabs.InactiveColor = new Color(0.5f, 0.5f, 0.5f);
		tabs.ChooseHeroText = new List<Text> { MakeButton("Heroes", null, 250, 550, () => { selection.SelectCharacterPanel(); tabs.OnChooseHeroMenu(); }).GetComponent<Text>() };
		tabs.ChooseWeaponText = new List<Text> { MakeButton("Weapons", null, 550, 550, () => { selection.SelectWeaponPanel(); tabs.OnChooseWeaponMenu(); }).GetComponent<Text>() };
		MakeButton("Next", null, 650, 200, () => selection.NextScene());
		Button play = MakeButton("Play", null, 400, 200, () => selection.StartGame());
		Image playInactive = Make("PlayInactive", play.gameObject, 400, 200, 120, 30).AddComponent<Image>();

		GameObject gamePrefs = new GameObject("GamePrefs", true);
		gamePrefs.AddComponent<GamePrefs>();

		UI_LeaderboardManager leaderboard = Make("UI_LeaderboardManager").AddComponent<UI_LeaderboardManager>();
		leaderboard.EntriesParent = Make("Leaderboard");
		for (int i = 1; i <= 3; i++) {
			UI_LeaderboardItem item = Label("Rank" + Nicknames[i - 1], leaderboard.EntriesParent, 650, 500 - 40 * i, "0").gameObject.AddComponent<UI_LeaderboardItem>();
			item.Portrait = (PortraitName)i;
			item.DamageText = item.GetComponent<Text>();
		}
		FacebookButton share = null;
		share = MakeButton("Share", null, 150, 50, () => share.Share()).gameObject.AddComponent<FacebookButton>();
		ExitButton exit = null;
		exit = MakeButton("Exit", null, 650, 50, () => exit.Exit()).gameObject.AddComponent<ExitButton>();

		selection = Make("UI_CharacterSelection").AddComponent<UI_CharacterSelection>();
		selection.PortraitManager = portraits;
		selection.WeaponManager = weapons;
		selection.CharacterPanel = characterPanel;
		selection.WeaponPanel = weaponPanel;
		selection.GamePrefsPrefab = gamePrefs;
		selection.PlayButtonIncative = playInactive;
	}

	static void Gameplay() {
		GameManager manager = Make("GameManager").AddComponent<GameManager>();
		GameObject hud = manager.HideElementsOnEnd = Make("HideElementsOnEnd");
		manager.TimerImage = Make("TimerImage", hud, 100, 560, 150, 30).AddComponent<Image>();
		manager.DamageText = Label("DamageText", hud, 700, 560);
		manager.HitFastText = Label("HitFastText", null, 400, 520);

		// A weapon's damage is the same in either hand.
		manager.Weapon_L = new List<WeaponAnim>();
		manager.Weapon_R = new List<WeaponAnim>();
		for (int i = 0; i < 2; i++) {
			manager.Weapon_L.Add(Make("WeaponLeft" + (i + 1)).AddComponent<WeaponAnim>());
			manager.Weapon_R.Add(Make("WeaponRight" + (i + 1)).AddComponent<WeaponAnim>());
			manager.Weapon_L[i].Damage = manager.Weapon_R[i].Damage = 5 + 5 * i;
		}

		manager.Portraits = new List<Portrait>();
		for (int i = 1; i <= 3; i++) {
			GameObject face = Make("Portrait" + i, null, 400, 300, 400, 400);
			face.AddComponent<Image>();
			face.AddComponent<Animator>();
			Portrait portrait = face.AddComponent<Portrait>();
			portrait.HeroName = (PortraitName)i;
			portrait.Masks = new List<BeatMask> { MakeMask("MaskLeft", face, 300, HitMaskSide.Left), MakeMask("MaskRight", face, 500, HitMaskSide.Right) };
			manager.Portraits.Add(portrait);
		}

		manager.CountDownPanel = Make("CountdownPanel").AddComponent<CountdownPanel>();
		manager.CountDownPanel.CountdownText = Label("CountdownText", manager.CountDownPanel.gameObject, 400, 300);
		manager.EndMenu = Make("EndLevelMenu").AddComponent<EndLevelMenu>();
		MakeButton("Restart", manager.EndMenu.gameObject, 300, 100, () => manager.RestartGame());
		MakeButton("Menu", manager.EndMenu.gameObject, 500, 100, () => Application.LoadLevel("MainMenu"));
	}

	static BeatMask MakeMask(string name, GameObject face, float x, HitMaskSide side) {
		GameObject mask = Make(name, face, x, 300, 200, 400);
		mask.AddComponent<Image>();
		BeatMask beatMask = mask.AddComponent<BeatMask>();
		beatMask.MaskPos = side;
		return beatMask;
	}
}
