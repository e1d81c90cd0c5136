/*
 * Shows the item's Nickname in its text once at Start; later changes to Nickname are not
 * displayed.
 */
using UnityEngine;
using UnityEngine.UI;

public class UI_PortraitItem : MonoBehaviour {

	public PortraitName Portrait;
	public Text NicknameText;
	public string Nickname;

	void Start() {
		NicknameText.text = Nickname;
	}
}
