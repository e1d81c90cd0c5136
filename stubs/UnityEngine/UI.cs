// Stand-in for Unity's UI (Text, Image, Button), its EventSystem raycasts and the ad service.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.UI {
	public class Text : Behaviour {
		public string text = "";
		public Color color;
	}

	public class Image : Behaviour {
		public float fillAmount = 1;
	}

	public class Button : Behaviour {
		public bool interactable = true;
		public ButtonClickedEvent onClick = new ButtonClickedEvent();

		public class ButtonClickedEvent {
			readonly List<Action> listeners = new List<Action>();
			public void AddListener(Action call) { listeners.Add(call); }
			public void Invoke() { foreach (Action call in listeners) call(); }
		}
	}
}

namespace UnityEngine.EventSystems {
	public class EventSystem : Behaviour {
		public static EventSystem current;

		public EventSystem() { current = this; }

		// The live objects with an Image or a Text whose rect holds the point, topmost (made last) first.
		public void RaycastAll(PointerEventData eventData, List<RaycastResult> raycastResults) {
			foreach (GameObject go in Engine.objects.AsEnumerable().Reverse()) {
				RectTransform rect = (RectTransform)go.transform;
				if (go.activeInHierarchy && (go.GetComponent<UI.Image>() != null || go.GetComponent<UI.Text>() != null)
					&& Mathf.Abs(eventData.position.x - rect.position.x) <= rect.sizeDelta.x / 2
					&& Mathf.Abs(eventData.position.y - rect.position.y) <= rect.sizeDelta.y / 2)
					raycastResults.Add(new RaycastResult { gameObject = go });
			}
		}
	}

	public class PointerEventData {
		public Vector2 position;
		public PointerEventData(EventSystem eventSystem) { }
	}

	public struct RaycastResult {
		public GameObject gameObject;
	}
}

namespace UnityEngine.Advertisements {
	// The ad service: always ready; an ad is a printed line, and counted.
	public static class Advertisement {
		public static int shownCount { get; private set; }
		public static bool IsReady(string placementId) { return true; }

		public static void Show() {
			shownCount++;
			Console.WriteLine("Advertisement shown");
		}
	}
}
