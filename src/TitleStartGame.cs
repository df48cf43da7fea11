using UnityEngine;

public class TitleStartGame : MonoBehaviour {

	void Start () {



	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public void titleStartGame() {
		// Loads scene index 2 from the build settings without blocking the title screen.
		Application.LoadLevelAsync(2);
	}
}
