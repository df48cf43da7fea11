// Stand-in for the Unity engine's UI, which can't be had here: only the members that src/ and
// the example call.
namespace UnityEngine.UI {
	public class Text : Behaviour {
		public string text;
		public int fontSize;
	}

	public class Image : Behaviour {
		public Sprite sprite;
		public Color color = new Color(1f, 1f, 1f);
	}

	public class Button : Behaviour {
	}
}
