using UnityEngine;

public class screehoter : MonoBehaviour {

	
	void Update () {
		if (Input.GetKeyDown("q")) {
			// The time stamp gives each shot its own file; supersize 3 gives three times screen
			// resolution.
			string stamp = System.DateTime.Now.ToString("yyyyMMddHHmmssfff");
			ScreenCapture.CaptureScreenshot("screen" + stamp + ".png", 3);
		}
	}
}
