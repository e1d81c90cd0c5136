/*
 * Switches straight to the MainMenu scene as soon as this object starts.
 */
using UnityEngine;


public class ChangeSceneOnLoad : MonoBehaviour {

	
	void Start() {
		Application.LoadLevel("MainMenu");
	}
}
