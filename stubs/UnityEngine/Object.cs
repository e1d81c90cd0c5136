// Stand-in for the Unity engine's objects: Object, GameObject, Component, MonoBehaviour, Transform.
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {
	public class Object {
		static int lastId;
		int id = ++lastId;
		public string name;
		internal bool destroyed;

		public int GetInstanceID() { return id; }

		// As in Unity, a destroyed object equals null.
		public static bool operator ==(Object a, Object b) {
			bool aNull = (object)a == null || a.destroyed, bNull = (object)b == null || b.destroyed;
			return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public override bool Equals(object o) { return this == o as Object; }
		public override int GetHashCode() { return id; }

		internal Object Clone() {
			Object copy = (Object)MemberwiseClone();
			copy.id = ++lastId;
			return copy;
		}

		// Takes effect at the end of the frame.
		public static void Destroy(Object o) { Engine.destroys.Add(o); }

		public static void DontDestroyOnLoad(Object o) {
			Transform t = o is GameObject ? ((GameObject)o).transform : ((Component)o).transform;
			while (t.parent != null) t = t.parent;
			t.gameObject.kept = true;
		}

		public static GameObject Instantiate(GameObject original) {
			GameObject copy = new GameObject(original.name + "(Clone)");
			foreach (Component c in original.components.Skip(1)) {
				Component clone = (Component)c.Clone();
				clone.gameObject = copy;
				copy.components.Add(clone);
			}
			Engine.Wake(copy);
			return copy;
		}
	}

	public class GameObject : Object {
		internal readonly List<Component> components = new List<Component>();
		internal readonly bool prefab;
		internal bool kept;
		public bool activeSelf { get; private set; }
		public Transform transform { get; private set; }

		// A prefab is outside the scene: never live, and no message reaches it.
		public GameObject(string name, bool prefab = false) {
			this.name = name;
			this.prefab = prefab;
			activeSelf = true;
			transform = new RectTransform();
			transform.gameObject = this;
			components.Add(transform);
			if (!prefab) Engine.objects.Add(this);
		}

		public bool activeInHierarchy {
			get { return !prefab && !destroyed && activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
		}

		public void SetActive(bool value) {
			activeSelf = value;
			Engine.Wake(this);
		}

		public T AddComponent<T>() where T : Component, new() {
			T c = new T();
			c.gameObject = this;
			components.Add(c);
			Engine.Wake(this);
			return c;
		}

		public T GetComponent<T>() { return components.OfType<T>().FirstOrDefault(); }
	}

	public class Component : Object {
		public GameObject gameObject { get; internal set; }
		public Transform transform { get { return gameObject.transform; } }
		public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
	}

	public class Behaviour : Component { }

	public class MonoBehaviour : Behaviour {
		internal bool awoken, started;
		public void StartCoroutine(IEnumerator routine) { Engine.StartCoroutine(this, routine); }
	}

	public class Transform : Component, IEnumerable {
		internal readonly List<Transform> children = new List<Transform>();
		public Vector3 position;
		public Transform parent { get; private set; }

		public void SetParent(Transform newParent) {
			if (parent != null) parent.children.Remove(this);
			parent = newParent;
			if (parent != null) parent.children.Add(this);
		}

		public IEnumerator GetEnumerator() { return children.ToList().GetEnumerator(); }
	}

	// Its rect is centred on position.
	public class RectTransform : Transform {
		public Vector2 sizeDelta;
	}
}
