using UnityEngine;

public enum VotePeriod {
	OpenVote,
	CloseVote
}

/// <summary>
/// Tells whether the leaderboard's vote is open. The first instance becomes the static one.
/// </summary>
public class VoteTimer : MonoBehaviour {
	public static VoteTimer instance;
	public VotePeriod VotePeriod;

	void Awake() {
		if (instance == null) {
			instance = this;
		}
		DontDestroyOnLoad(this);
	}
}
