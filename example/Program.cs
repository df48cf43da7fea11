// The engine's part, and no more: builds each level's objects as its scene would, runs their
// Awake, Start and FixedUpdate, and passes typed commands to them as button clicks.
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

public static class Program {
	// The panels that the scripts open and close by their activeSelf start hidden, as in the scenes.
	static readonly string[] hiddenAtStart = { "settingsGroupButtons", "bearsButtons", "creditsWindow", "signInWindow", "achievementButton" };

	static void Main () {
		Load (1);
		string line;
		while ((line = Console.ReadLine ()) != null) {
			try {
				Run (line);
			} catch (Exception e) {
				Console.WriteLine ((e.InnerException ?? e).Message);
			}
		}
	}

	public static GameObject Find (string name) {
		return GameObject.live.Find (go => go.name == name);
	}

	// OnDestroy on the old level's objects; a new set of objects wired into UIManager's fields,
	// then Awake, then Start on each.
	public static void Load (int level) {
		SendToAll ("OnDestroy");
		GameObject.live.Clear ();
		Application.loadedLevel = level;
		Application.levelToLoad = -1;
		GameObject ui = new GameObject ("UI");
		UIManager manager = ui.AddComponent<UIManager> ();
		ui.AddComponent<PurchaseBearsScript> ();
		foreach (FieldInfo field in typeof(UIManager).GetFields (BindingFlags.Instance | BindingFlags.Public | BindingFlags.DeclaredOnly)) {
			if (field.FieldType == typeof(GameObject)) {
				GameObject uiObject = new GameObject (field.Name);
				uiObject.AddComponent<Image> ();
				if (field.Name == "bestScore") {
					uiObject.AddComponent<Text> ();
				}
				bool isBear = field.Name.EndsWith ("Bear");
				if (isBear) {
					uiObject.AddComponent<BearScript> ();
				}
				uiObject.SetActive (!isBear && !hiddenAtStart.Contains (field.Name));
				field.SetValue (manager, uiObject);
			} else if (field.FieldType.IsSubclassOf (typeof(Component))) {
				field.SetValue (manager, new GameObject (field.Name).AddComponent (field.FieldType));
			} else {
				UnityEngine.Object asset = (UnityEngine.Object)Activator.CreateInstance (field.FieldType);
				asset.name = field.Name;
				field.SetValue (manager, asset);
			}
		}
		GameObject playButton = new GameObject ("playButton");
		playButton.AddComponent<Button> ();
		manager.lockTextObject.transform.parent = playButton.transform;
		for (int i = 1; i <= 2; i++) {
			new GameObject ("psBackground" + i).AddComponent<ParticleSystem> ().transform.parent = manager.psBackground.transform;
		}
		manager.scoreUIText.text = "0";

		if (level == 1) {
			new GameObject ("Title").AddComponent<TitleStartGame> ();
		} else {
			GameObject splashEffect = new GameObject ("splashEffect");
			// a prefab: an asset, not an object of the level
			GameObject.live.Remove (splashEffect);
			AddSalmon ("SalmonLeft", -10f, 0f, 8f, splashEffect);
			AddSalmon ("SalmonRight", 10f, 180f, -8f, splashEffect);
		}

		SendToAll ("Awake");
		SendToAll ("Start");
	}

	// The engine's own calls: to every object of the level that has the method.
	static void SendToAll (string message) {
		foreach (GameObject go in GameObject.live.ToArray ()) {
			go.SendMessage (message, null, SendMessageOptions.DontRequireReceiver);
		}
	}

	static void AddSalmon (string name, float x, float turnY, float flySpeed, GameObject splashEffect) {
		GameObject fish = new GameObject (name);
		fish.transform.position = new Vector3 (x, 0f, 0f);
		fish.transform.rotation = Quaternion.Euler (0f, turnY, 0f);
		fish.AddComponent<Rigidbody2D> ();
		for (int i = 0; i < 3; i++) {
			new GameObject (name + i).transform.parent = fish.transform;
		}
		SalmonScript salmon = fish.AddComponent<SalmonScript> ();
		salmon.flySpeed = flySpeed;
		salmon.splashSound = new AudioClip { name = "splashSound" };
		salmon.splashEffect = splashEffect;
	}

	// Each fixed step: FixedUpdate on every object, then every Rigidbody2D moves under gravity.
	public static void Step (int steps) {
		for (int i = 0; i < steps; i++) {
			SendToAll ("FixedUpdate");
			foreach (Rigidbody2D body in GameObject.live.SelectMany (go => go.GetComponents<Rigidbody2D> ())) {
				body.velocity.y -= 9.81f * Time.fixedDeltaTime;
				body.transform.position += (Vector3)body.velocity * Time.fixedDeltaTime;
			}
		}
	}

	// One command; then the level that was asked for, if any, is loaded.
	public static void Run (string line) {
		string[] words = line.Split (' ', StringSplitOptions.RemoveEmptyEntries);
		if (words.Length == 0) {
			return;
		}
		if (words [0] == "step") {
			Step (int.Parse (words [1]));
		} else if (words [0] == "show") {
			Show ();
		} else if (words [0] == "Time") {
			Time.timeScale = float.Parse (words [2], CultureInfo.InvariantCulture);
		} else {
			Click (words);
		}
		if (Application.levelToLoad >= 0) {
			Load (Application.levelToLoad);
		}
	}

	// Sets a public field or property of a component on the object to the value; else sends the
	// member as a message, with the value as an int, as a button's On Click would.
	static void Click (string[] words) {
		GameObject target = Find (words [0]);
		if (target == null) {
			Console.WriteLine ("No object " + words [0]);
			return;
		}
		if (words.Length > 2) {
			foreach (Component component in target.GetComponents<Component> ()) {
				FieldInfo field = component.GetType ().GetField (words [1]);
				PropertyInfo property = component.GetType ().GetProperty (words [1]);
				Type type = field != null ? field.FieldType : property != null && property.CanWrite ? property.PropertyType : null;
				if (type != null) {
					object value = Convert.ChangeType (words [2], type, CultureInfo.InvariantCulture);
					if (field != null) {
						field.SetValue (component, value);
					} else {
						property.SetValue (component, value);
					}
					return;
				}
			}
		}
		target.SendMessage (words [1], words.Length > 2 ? (object)int.Parse (words [2]) : null);
	}

	static void Show () {
		foreach (GameObject go in GameObject.live) {
			Text text = go.GetComponent<Text> ();
			Image image = go.GetComponent<Image> ();
			Console.WriteLine (go.name + (go.activeSelf ? " active " : " hidden ") + go.transform.position
				+ (text != null ? " text \"" + text.text + "\"" : "")
				+ (image != null ? " sprite " + (image.sprite != null ? image.sprite.name : "none") + " colour " + image.color : ""));
		}
		Console.WriteLine ("Time.timeScale " + Time.timeScale + ", AudioListener.volume " + AudioListener.volume);
		foreach (var pref in PlayerPrefs.values) {
			Console.WriteLine ("PlayerPrefs " + pref.Key + " " + pref.Value);
		}
	}
}
