/*
 * Exit closes the application through Application.Quit, which has no effect when run inside the
 * editor.
 */
using UnityEngine;

public class ExitButton : MonoBehaviour {

	public void Exit() {

		Application.Quit();
	}
}
