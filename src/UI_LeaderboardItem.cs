/*
 * A single leaderboard row tied to a portrait; SetDamage writes the value with the default float
 * format, without rounding.
 */
using UnityEngine;
using UnityEngine.UI;

public class UI_LeaderboardItem : MonoBehaviour {

	public PortraitName Portrait;
	public Text DamageText;

	public void SetDamage(float damage) {
		DamageText.text = damage.ToString();
	}
}
