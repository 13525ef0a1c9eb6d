using UnityEngine;

public class screehoter : MonoBehaviour {

	
	void Update () {
		if (Input.GetKeyDown("q")) {
			// The random name can repeat and overwrite an earlier file; supersize 3 gives three
			// times screen resolution.
			int rand1 = Random.Range(1, 999);
			ScreenCapture.CaptureScreenshot("screen" + rand1.ToString() + ".png", 3);
		}
	}
}
