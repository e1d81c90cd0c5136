using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections;

public class CountdownPanel : MonoBehaviour {
	public Text CountdownText;

	public event EventHandler onCountdownEnd;

	/// <summary>
	/// Shows the panel and counts 3, 2, 1, a second apiece, then raises onCountdownEnd.
	/// </summary>
	public void StartCountdown() {
		gameObject.SetActive(true);
		StartCoroutine(Countdown());
	}

	IEnumerator Countdown() {
		for (int i = 3; i > 0; i--) {
			CountdownText.text = i.ToString();
			yield return new WaitForSeconds(1);
		}
		if (onCountdownEnd != null)
			onCountdownEnd(this, EventArgs.Empty);
	}
}
