/*
 * Polls touches and mouse clicks every frame and raises onClick when a press lands on this mask's
 * UI object, passing the mask's side and the screen position. Each press is raycast against all UI
 * objects through the current EventSystem. A press counts only while GameManager reports a running
 * game.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

public class HitMask : MonoBehaviour {
	public HitMaskSide MaskPos;

	public event EventHandler<HitMaskEventArgs> onClick;

	// Use this for initialization
	void Start() {
		Vector2 size = GetComponent<RectTransform>().sizeDelta;
		size.x = Mathf.Abs(size.x);
		size.y = Mathf.Abs(size.y);
	}


	public void OnClick() {
	}


	void CheckInputTouches() {
		for (int i = 0; i < Input.touchCount; i++) {
			// Only touches that began this frame count, so a finger held down does not repeat
			// hits.
			if (Input.GetTouch(i).phase == TouchPhase.Began) {
				CheckInputIfHits(Input.GetTouch(i).position);
			}
		}
	}

	void GetInputMouse() {
		if (Input.GetMouseButtonDown(0)) {

			CheckInputIfHits(Input.mousePosition);

		}
	}

	void CheckInputIfHits(Vector2 position) {

		// GameManager.Instance must exist; presses outside a running game are dropped before any
		// raycast.
		if (!GameManager.Instance.IsGameRunning)
			return;



		PointerEventData pointer = new PointerEventData(EventSystem.current);
		pointer.position = position;
		List<RaycastResult> raycastResults = new List<RaycastResult>();
		EventSystem.current.RaycastAll(pointer, raycastResults);

		if (raycastResults.Count > 0) {

			// This mask is accepted when it is the topmost result, or when it is the second result
			// and there are more than two results in total.
			if (raycastResults[0].gameObject.GetInstanceID() == gameObject.GetInstanceID()) {
				if (onClick != null)
					onClick(this, new HitMaskEventArgs(MaskPos, position));
				return;
			}
			else if (raycastResults.Count > 2) {
				if (raycastResults[1].gameObject.GetInstanceID() == gameObject.GetInstanceID()) {
					if (onClick != null)
						onClick(this, new HitMaskEventArgs(MaskPos, position));
					return;
				}
			}
		}

	}

	void Update() {
		CheckInputTouches();
		GetInputMouse();
	}
}

/// <summary>
/// Povie ci bol klik laby alebo pravy
/// </summary>
public class HitMaskEventArgs : EventArgs {

	/// <summary>
	/// The side of the mask that was hit and the screen position of the press.
	/// </summary>
	public HitMaskSide MaskPos;
	public Vector2 HitPosition;

	public HitMaskEventArgs(HitMaskSide MaskPos, Vector2 HitPosition) {
		this.MaskPos = MaskPos;
		this.HitPosition = HitPosition;
	}
}
