using UnityEngine;

public class EndLevelMenu : MonoBehaviour {

	public void Show(bool show) {
		gameObject.SetActive(show);
	}
}
