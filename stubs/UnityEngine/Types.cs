// Stand-in for the Unity engine's small types: vectors, colours, attributes, audio, animation.
using System;

namespace UnityEngine {
	public struct Vector2 {
		public float x, y;
		public Vector2(float x, float y) {
			this.x = x;
			this.y = y;
		}
	}

	public struct Vector3 {
		public float x, y, z;
		public static implicit operator Vector3(Vector2 v) { return new Vector3 { x = v.x, y = v.y }; }
		public static implicit operator Vector2(Vector3 v) { return new Vector2(v.x, v.y); }
	}

	public struct Color {
		public float r, g, b, a;
		public Color(float r, float g, float b, float a = 1) {
			this.r = r;
			this.g = g;
			this.b = b;
			this.a = a;
		}
	}

	public static class Mathf {
		public static float Abs(float f) { return Math.Abs(f); }
	}

	public class WaitForSeconds {
		internal float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public class HeaderAttribute : Attribute {
		public HeaderAttribute(string header) { }
	}

	public class HideInInspector : Attribute { }

	public static class Resources {
		// Nothing is loaded, so nothing is unloaded.
		public static void UnloadUnusedAssets() { }
	}

	public class AudioSource : Behaviour {
		public bool mute;
	}

	// No renderer: the state played is only remembered.
	public class Animator : Behaviour {
		public string playingState;
		public void Play(string stateName) { playingState = stateName; }
	}
}
