/*
 * Keeps one audio source alive across scene loads and mutes it while the Gameplay scene is loaded,
 * unmuting it in any other scene.
 */
using UnityEngine;

public class BackgroundSound : MonoBehaviour {
	AudioSource AudioSource;

	void Awake() {
		DontDestroyOnLoad(this);
	}
	// Use this for initialization
	void Start () {
		AudioSource = GetComponent<AudioSource>();

	}

	void OnLevelWasLoaded(int level) {
		if (Application.loadedLevelName == "Gameplay") {
			AudioSource.mute = true;
		}
		else {
			AudioSource.mute = false;
		}
	}
}
